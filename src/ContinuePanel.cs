/*
 * Shows a continue prompt whose progress image drains from full to empty over a countdown, then
 * hides itself. Show restarts the countdown, and a click is passed on to the onClickContinue
 * callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ContinuePanel : MonoBehaviour
{
    [SerializeField] private Image m_Progress;

    private float m_Elapsed;
    private bool  m_bShow;

    private float m_Duration = 5.0f;

    public System.Action onClickContinue { get; set; }

    private void Start()
    {
        if (ABTest.IsMapEnabled()||ABTest.IsMap2Enabled())
        {
            // Shortens the countdown from 5 to 3 seconds when either map test is enabled.
            m_Duration = 3;
        }
    }

    public bool IsShowing() { return m_bShow; }

    public void Show()
    {
        m_Elapsed = 0.0f;
        m_bShow = true;
        m_Progress.fillAmount = 1.0f;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        m_bShow = false;
        gameObject.SetActive(false);
    }

    public void OnClickContinue()
    {
        onClickContinue();
    }

    private void Update()
    {
        if(false == m_bShow)
        {
            return;
        }

        m_Elapsed += Time.deltaTime;
        // The fill falls linearly. With a 5 second duration, 2 seconds elapsed gives 1 - 0.4 =
        // 0.6.
        m_Progress.fillAmount = Mathf.Clamp01(1.0f - m_Elapsed / m_Duration);
        if(m_Elapsed >= m_Duration)
        {
            Hide();
        }
    }
}
