/*
 * Shows a floating "+score" label that rises and fades above a world position. PlayAnimation
 * places the label and resets the timer, and Update then animates it linearly for 1.5 s. Over that
 * time it moves up to 20 pixels higher and its alpha falls from 1 to 0; at 0.75 s it is 10 pixels
 * up at alpha 0.5.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GetScoreTextAnimation : MonoBehaviour
{
    private const float DURATION = 1.5f;
    private const float SPEED = 20f;

    private Vector3 m_Position;
    /// <summary>
    /// Starts at DURATION, so Update does nothing until the first PlayAnimation.
    /// </summary>
    private float m_ElapsedSec = DURATION;
    private RectTransform m_RectTransform;
    private Text m_Text;

    void Start()
    {
        m_RectTransform = GetComponent<RectTransform>();
        m_Text = GetComponent<Text>();
        m_Text.text = string.Empty;
    }

    /// <summary>
    /// Uses the Text and RectTransform fetched in Start, so Start must have run first.
    /// </summary>
    public void PlayAnimation(Vector3 pos, int score)
    {
        m_Position = pos;
        m_Position.y += 0.1f;

        m_Text.text = "+" + score;

        Vector3 position = RectTransformUtility.WorldToScreenPoint(Camera.main, m_Position);
        m_RectTransform.position = position;

        Color color = m_Text.color;
        color.a = 1.0f;
        m_Text.color = color;

        m_ElapsedSec = 0f;
    }

    void Update()
    {
        if (m_ElapsedSec >= DURATION)
        {
            return;
        }

        m_ElapsedSec += Time.deltaTime;

        float ease = DG.Tweening.DOVirtual.EasedValue(0f, 1f, m_ElapsedSec / DURATION, Ease.Linear);

        // The world point is projected again each frame, so the label follows camera movement.
        Vector3 position = RectTransformUtility.WorldToScreenPoint(Camera.main, m_Position);
        position.y += ease * SPEED;
        m_RectTransform.position = position;

        Color color = m_Text.color;
        color.a = 1.0f - ease;
        m_Text.color = color;
    }
}
