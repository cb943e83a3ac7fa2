/*
 * Turns first-finger swipes into rotation of a target shape about the player's position; a
 * tilt-based path (UpdateGyro) and a flatness check (IsFlat) read the device attitude. FixedUpdate
 * runs UpdateSwipe each physics step, while Update also records where a touch begins. Swipe deltas
 * build up in m_LastValue and become a target tilt clamped to ±45° on x and z. Each step the shape
 * turns toward that tilt by an amount that grows with the remaining difference. Nothing rotates
 * while paused or until both SetPlayer and SetTargetShape have been called.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private Constant.PlayMode m_PlayMode;

	/// <summary>
	/// Used as the Lerp factor fixedDeltaTime / 0.1; at a 0.02 s fixed step each update moves 20%
	/// of the way toward the newest acceleration.
	/// </summary>
	private static readonly float LowPassKernelWidthInSeconds = 0.1f;
	private bool m_bGyroSupport;
	private bool isPaused;

	private Vector3 m_LastValue = Vector3.zero;
	private Vector2 m_LastPosition = Vector2.zero;
	private float m_Sensitivity = 0.1f;
	private Transform m_Player;
	private Transform m_TargetShape;
	private Vector3 lowPassValue = Vector3.zero;

	private void Awake()
	{
		// Gyro availability is read only once. Without a gyro, the filter is seeded with the
		// current acceleration so it does not start from zero.
		m_bGyroSupport = Input.gyro.enabled;

		if(!m_bGyroSupport)
		{
			lowPassValue = Input.acceleration;
		}
	}
	
	public void Pause()
	{
		isPaused = true;
	}

	public void Resume()
	{
		isPaused = false;
	}

	public void SetPlayer(Transform t)
	{
		m_Player = t;
	}

	public void SetTargetShape(Transform t)
	{
		m_TargetShape = t;
		// A new shape starts from zero accumulated swipe, so its target tilt is level.
		m_LastValue = Vector3.zero;
	}

	private void FixedUpdate()
	{
		UpdateSwipe();
	}

	// A touch can begin in a frame with no fixed step, so its start is also recorded every frame.
	private void Update()
	{
		if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) m_LastPosition = Input.GetTouch(0).position;
	}
	
	void UpdateGyro()
	{
		if(isPaused) return;
		if(m_Player == null || m_TargetShape == null) return;

		Debug.Log("Gyro");

		Quaternion q;

		Quaternion quat = Input.gyro.attitude;
		q = new Quaternion(-quat.x, -quat.z, -quat.y, quat.w);
		Vector3 v = q.eulerAngles;
		if(!m_bGyroSupport)
		{
			lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration, Time.fixedDeltaTime / InputManager.LowPassKernelWidthInSeconds);
			// The filtered acceleration is scaled by 90, so 0.5 g on an axis becomes 45°, which is
			// the clamp limit.
			v = new Vector3(lowPassValue.y, -lowPassValue.z, -lowPassValue.x) * 90;
		}
		// DeltaAngle maps Euler values from 0..360 into -180..180 so the clamp works on signed
		// tilt; for example 350 becomes -10.
		v.x = Mathf.Clamp(Mathf.DeltaAngle(0.0f, v.x), -45.0f, 45.0f);
		v.y = 0;
		v.z = Mathf.Clamp(Mathf.DeltaAngle(0.0f, v.z), -45.0f, 45.0f);
		
		q = Quaternion.Euler(v);
		
		// Rotation still needed to get from the shape's current rotation to the target.
		Quaternion qDiff = q * Quaternion.Inverse(m_TargetShape.rotation);
		Vector3 v3Diff = new Vector3(Mathf.DeltaAngle(0.0f, qDiff.eulerAngles.x), 
		                             Mathf.DeltaAngle(0.0f, qDiff.eulerAngles.y), 
		                             Mathf.DeltaAngle(0.0f, qDiff.eulerAngles.z));	
		// Each axis of the remaining difference is capped at ±3, which limits how fast the shape
		// turns.
		v3Diff.x = Mathf.Clamp(v3Diff.x, -3.0f, 3.0f);
		v3Diff.y = Mathf.Clamp(v3Diff.y, -3.0f, 3.0f);
		v3Diff.z = Mathf.Clamp(v3Diff.z, -3.0f, 3.0f);
		
		// The angle is 180 × magnitude × step. For a difference of (3,0,3), magnitude 4.24, at a
		// 0.02 s step this gives about 15.3°. Because the turn is about the player's position, the
		// shape orbits as well as turns.
		m_TargetShape.RotateAround(m_Player.position, v3Diff, 180 * v3Diff.magnitude * Time.fixedDeltaTime);
	}
	
	void UpdateSwipe()
	{
		Vector2 delta = Vector2.zero;
		
		// Only the first touch is read.
		if(Input.touchCount <= 0) return;
		
		Touch touch = Input.GetTouch(0);
		
		switch(touch.phase)
		{
		// A touch start only sets the reference point, so the first Moved delta is measured from
		// where the finger landed.
		case TouchPhase.Began:
			m_LastPosition = touch.position;
			return;
		case TouchPhase.Moved:
			delta = touch.position - m_LastPosition;
			m_LastPosition = touch.position;
			break;
		// Stationary, Ended and Canceled touches leave the state unchanged.
		default:
			return;
		}

		// The pause check comes after the position update, so the reference point stays current
		// and resuming does not produce a jump.
		if(isPaused) return;
		if(m_Player == null || m_TargetShape == null) return;
		
		Vector3 v = new Vector3(delta.x, 0, delta.y);
		v *= m_Sensitivity;
		
		// Lerp(a, a + v, t) equals a + v·t, so the swipe adds up scaled by the step. A 50-pixel
		// swipe right gives v.x = 5, which adds 0.1 at a 0.02 s step.
		m_LastValue = Vector3.Lerp(m_LastValue, m_LastValue  + v, Time.fixedDeltaTime);
		
		// Horizontal swipe drives z tilt (negated) and vertical swipe drives x tilt, at 90° per
		// unit; m_LastValue.x = 0.1 gives -9° on z.
		v = new Vector3(m_LastValue.z , m_LastValue.y, -m_LastValue.x) * 90;
		v.x = Mathf.Clamp(Mathf.DeltaAngle(0.0f, v.x), -45.0f, 45.0f);
		v.y = 0;
		v.z = Mathf.Clamp(Mathf.DeltaAngle(0.0f, v.z), -45.0f, 45.0f);
		
		Quaternion q = Quaternion.Euler( v );
		Quaternion qDiff = q * Quaternion.Inverse(m_TargetShape.rotation);		
		Vector3 v3Diff = new Vector3(Mathf.DeltaAngle(0.0f, qDiff.eulerAngles.x), 
		                             Mathf.DeltaAngle(0.0f, qDiff.eulerAngles.y), 
		                             Mathf.DeltaAngle(0.0f, qDiff.eulerAngles.z));
		
		v3Diff.x = Mathf.Clamp(v3Diff.x, -3.0f, 3.0f);
		v3Diff.y = Mathf.Clamp(v3Diff.y, -3.0f, 3.0f);
		v3Diff.z = Mathf.Clamp(v3Diff.z, -3.0f, 3.0f);
		
		m_TargetShape.RotateAround(m_Player.position, v3Diff, 180 * v3Diff.magnitude * Time.fixedDeltaTime);
	}

	/// <summary>
	/// Returns true in UNCHECKED mode. Otherwise it compares the remapped gyro attitude with
	/// identity and treats the device as flat when x and z are each within 25°.
	/// </summary>
	public bool IsFlat()
	{
		if (m_PlayMode == Constant.PlayMode.UNCHECKED) return true ;

		Quaternion q;

		Quaternion quat = Input.gyro.attitude;
		q = new Quaternion(-quat.x, -quat.z, -quat.y, quat.w);

		Quaternion qA = Quaternion.Euler(Vector3.zero);
		
		Quaternion qDiff = q * Quaternion.Inverse (qA);
		Vector3 v3Diff = new Vector3(Mathf.DeltaAngle(0.0f, qDiff.eulerAngles.x), 
			Mathf.DeltaAngle(0.0f, qDiff.eulerAngles.y), 
			Mathf.DeltaAngle(0.0f, qDiff.eulerAngles.z));
		if (Mathf.Abs(v3Diff.x) > 25) return false;
		if (Mathf.Abs(v3Diff.z) > 25) return false;
		return true;
	}
}
