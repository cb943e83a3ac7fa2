/*
 * Keeps a trail renderer just under the player. It tunes the trail's lifetime so that its length
 * stays near five world units at any speed.
 */
using UnityEngine;

public class PlayerTrail : MonoBehaviour {

    private GameObject m_Player;
    private TrailRenderer m_TrailRenderer;
    private Rigidbody m_PlayerRigidbody;
    private readonly Vector3 m_Offset = new Vector3(0, -0.35f, 0);

    private const float TIME = 1.0f;
    private const float DISTANCE = 5.0f;

    private const float SMOOTH_SPEED_UP = 3.0f;
    private const float SMOOTH_SPEED_DOWN = 0.8f;

    public void Setup(GameObject player)
    {
        m_Player = player;

        m_PlayerRigidbody = m_Player.GetComponent<Rigidbody>();
        m_TrailRenderer = GetComponent<TrailRenderer>();

        transform.position = m_Player.transform.position + m_Offset;
        m_TrailRenderer.Clear();
        // Starts with an empty, zero-length trail so nothing is drawn from the previous position.
        m_TrailRenderer.time = 0;
    }

    private void Update()
    {
        if (m_Player == null) return;

        transform.position = m_Player.transform.position + m_Offset;

        float velocity = m_PlayerRigidbody.velocity.magnitude;

        // Speed is floored at 0.1, which avoids dividing by zero.
        if (velocity <= 0.1f)
            velocity = 0.1f;

        // Time equals distance over speed: at 10 units/s the trail lasts 0.5 s. At 2 units/s the
        // result, 2.5 s, exceeds the 1 s cap.
        float calculatedTime = DISTANCE / velocity;

        // Short target times are approached faster (rate 3) than the trail eases back to the full
        // second (rate 0.8).
        if (calculatedTime < TIME)
            calculatedTime = Mathf.Lerp(m_TrailRenderer.time, calculatedTime, Time.deltaTime * SMOOTH_SPEED_UP);
        else
            calculatedTime = Mathf.Lerp(m_TrailRenderer.time, TIME, Time.deltaTime * SMOOTH_SPEED_DOWN);

        m_TrailRenderer.time = Mathf.Clamp(calculatedTime, 0.01f, TIME);
    }
}
