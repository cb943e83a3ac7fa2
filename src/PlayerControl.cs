/*
 * Adds a looping rolling sound to the ball and drives its volume and stereo pan every frame.
 * Volume follows the horizontal speed, and the sound is muted while airborne. FixedUpdate
 * estimates acceleration from velocity changes to fire haptics, with a cooldown between pulses.
 * Play and Stop start and stop the sound and switch haptics on or off. Reset returns the ball to
 * its starting pose.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerControl : MonoBehaviour {

	public AudioClip rollingClip;
	public AudioClip hitClip;

	AudioSource rollingSound;
	Rigidbody rBody;
	float screenCenter;

    /// <summary>
    /// Minimum time in seconds between haptic pulses.
    /// </summary>
    private static readonly float INTERVAL = 0.1f;
    private float m_Impact;
    private float m_Magnitude;
    private float m_Interval;

    private bool m_bHaptic;

    private Vector3 m_InitialPosition;
    private Quaternion m_InitialRotation;
    private Vector3 m_LastVelocity;
    private float m_Volume;

    void Awake()
    {
        m_InitialPosition = transform.position;
        m_InitialRotation = transform.rotation;
    }

    void Start () 
	{
		rollingSound = gameObject.AddComponent<AudioSource>();
		rollingSound.loop = true;
		rollingSound.playOnAwake = false;
		rollingSound.clip = rollingClip;

		rBody = GetComponent<Rigidbody>();
		// Screen midpoint in pixels, used to map the ball's screen x to a pan of -1 at the left
		// edge, 0 at the centre and +1 at the right edge.
		screenCenter = Screen.width/2f;

        rollingSound.enabled = true;

        m_bHaptic = true;
    }

    public void PauseHaptic()
    {
        m_bHaptic = false;
    }

    public void ResumeHaptic()
    {
        m_bHaptic = true;
    }

    public void Reset()
    {
        transform.position = m_InitialPosition;
        transform.rotation = m_InitialRotation;

        m_bHaptic = true;
    }

    public void SetSeEnabled(bool enabled)
    {
        if (rollingSound == null) return;
        // When disabled, the AudioSource does not play, and Play and Stop skip it.
        rollingSound.enabled = enabled;
    }

    public void Play()
    {
        if (rollingSound != null && rollingSound.enabled)
            rollingSound.Play();

        ResumeHaptic();
    }

    public void Stop()
    {
        if (rollingSound != null && rollingSound.enabled)
            rollingSound.Stop();

        PauseHaptic();
    }

    /// <summary>
    /// Update recalculates the volume every frame, so a value set here lasts only until the next
    /// Update.
    /// </summary>
    public void SetVolume(float volume)
    {
         if (rollingSound != null)
            rollingSound.volume = volume;
    }

	void Update () 
	{
        if (rollingSound == null) return;

		Vector2 playerScreenPoint = Camera.main.WorldToScreenPoint(this.transform.position);
		float posX = (playerScreenPoint.x- screenCenter)/screenCenter;

        if (isGrounded())
        {
            Vector3 velocity = m_LastVelocity;
            velocity.y = 0;
            // The horizontal speed of the last physics step is scaled so that 20 units/s or more
            // is full volume; 10 units/s gives 0.5.
            rollingSound.volume = Mathf.Clamp01(velocity.magnitude / 20);
        }
        else
        {
            rollingSound.volume = 0;
        }

		rollingSound.panStereo = posX;
	}

    private void FixedUpdate()
    {
        // Velocity change per physics step divided by the step length. With a 0.02 s step, a
        // change of 8 units/s gives 400 (a Select pulse), and a change of 12 gives 600 (a Light
        // pulse).
        Vector3 acceleration = (rBody.velocity - m_LastVelocity) / Time.fixedDeltaTime;
        m_LastVelocity = rBody.velocity;

        m_Magnitude = acceleration.magnitude;

        if (m_bHaptic && m_Interval <= 0)
        {
            if (m_Magnitude >= 600)
            {
                HapticManager.Play(HapticManager.Type.Light);
                m_Interval = INTERVAL;
            }
            else if (m_Magnitude >= 300)
            {
                HapticManager.Play(HapticManager.Type.Select);
                m_Interval = INTERVAL;
            }
        }

        if (m_Interval > 0)
        {
            // The cooldown counts down in physics time, so 0.1 s is about five steps at 0.02 s.
            m_Interval -= Time.fixedDeltaTime;
        }
    }

    bool isGrounded()
    {
		// Counts the ball as grounded when a collider lies within 2 units straight below its
		// centre.
		return Physics.Raycast(transform.position, -Vector3.up, 2.0f);
    }

	public void ShowMesh()
	{
        GetComponent<MeshRenderer>().enabled = true;
    }

	public void HideMesh()
	{
        GetComponent<MeshRenderer>().enabled = false;
    }
}
