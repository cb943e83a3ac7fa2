using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game HUD showing score, best score, progress gauge, crystal count, notifications and the start
/// button.
/// </summary>
public class Hud : MonoBehaviour
{
    private struct ViewInfo
    {
        public GameObject Time;
        public Text notificationText;
    }

    // Bar that shows the progress in the stage.
    private ProgressGauge m_ProgressGauge = null;

    // Labels display score and number of crystals.
    private Text m_Score = null;
    private Text m_BestScore;
    private Text m_CrystalText;

    // Object display number of crystals.
    private RectTransform m_Crystal = null;

    // Animation object.
    private GetScoreTextAnimation m_GetScoreAnimation;

    // Callback method of start button.
    public System.Action onClickStart { get; set; }

    private RectTransform m_ButtonStart;

    private ViewInfo viewInfo;

    private const float NOTIFICATION_FADE_DURATION = 0.5f;

    /// <summary>
    /// Sets up the components of the UnityEngine.UI.Objects.
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="material">Progress gauge material.</param>
    /// <param name="crystalNum">Crystal number.</param>
    /// <param name="score">Score.</param>
    public void Setup(int level, string material, int crystalNum, int score)
    {
        // Best score is cleared on setup and only shown once ReflectBestScore is called.
        m_Score.text = "" + score;
        m_BestScore.text = "";
        m_ProgressGauge.Setup(level, material);
        SetCrystalNum(crystalNum);

        SetStartButtonEnabled(true);
    }
    /// <summary>
    /// Initialization.
    /// </summary>
    private void Awake()
    {
        // These child paths must exist under SafeArea or Awake throws.
        m_Score = transform.Find("SafeArea/Score").GetComponent<Text>();
        m_BestScore = transform.Find("SafeArea/BestScore").GetComponent<Text>();
        m_Crystal = transform.Find("SafeArea/Crystal").GetComponent<RectTransform>();
        m_CrystalText = transform.Find("SafeArea/Crystal/Text").GetComponent<Text>();
        m_ProgressGauge = transform.Find("SafeArea/ProgressGauge").GetComponent<ProgressGauge>();
        m_GetScoreAnimation = this.GetComponentInChildren<GetScoreTextAnimation>();
        m_ButtonStart = transform.Find("SafeArea/btnStart").GetComponent<RectTransform>();
        viewInfo.notificationText = transform.Find("SafeArea/txtNotification").GetComponent<Text>();
        // Cleared so no notification text shows before the first message.
        viewInfo.notificationText.text = string.Empty;
    }

    /// <summary>
    /// Sets the 'Start' button enabled.
    /// </summary>
    /// <param name="flg">If set to <c>true</c> flg.</param>
    public void SetStartButtonEnabled(bool flg)
    {
        m_ButtonStart.gameObject.SetActive(flg);
    }

    /// <summary>
    /// Reflects the best score.
    /// </summary>
    /// <param name="score">Score.</param>
    public void ReflectBestScore(int score)
    {
        m_BestScore.text = "BEST: " + score;
    }

    /// <summary>
    /// Update progress gauge.
    /// </summary>
    /// <param name="score">Score.</param>
    /// <param name="val">Value.</param>
    /// <param name="max">ProgressGauge maximum.</param>
    public void Progress(int score, int val, int max)
    {
        m_Score.text = "" + score;
        m_ProgressGauge.Progress(val, max);
    }

    /// <summary>
    /// Updates the displaying number of crystals.
    /// </summary>
    /// <param name="num">Number.</param>
    public void SetCrystalNum(int num)
    {
        m_CrystalText.text = "" + num;
    }

    public void PlayFadeinNotificationMessage(string message)
    {
        viewInfo.notificationText.text = message;

        var color = viewInfo.notificationText.color;
        // Alpha is reset to zero so the fade always starts from hidden.
        color.a = 0f;
        viewInfo.notificationText.color = color;

        viewInfo.notificationText.DOFade(1.0f, NOTIFICATION_FADE_DURATION);
    }

    public void PlayFadeoutNotificationMessage()
    {
        viewInfo.notificationText.DOFade(0f, NOTIFICATION_FADE_DURATION);
    }

    public void PlayGetScoreTextAnimation(Vector3 pos, int score)
    {
        m_GetScoreAnimation.PlayAnimation(pos, score);
    }

    public void OnClickStart()
    {
        // Throws if onClickStart has not been assigned.
        this.onClickStart();
    }

    public void SetProgressColor(string materialType)
    {
        m_ProgressGauge.SetColor(materialType);
    }

    /// <summary>
    /// Only the gameplay labels are toggled; the best score and start button stay as they are.
    /// </summary>
    public void SetDebugActive(bool bActive)
    {
        m_ProgressGauge.gameObject.SetActive(bActive);
        m_Crystal.gameObject.SetActive(bActive);
        m_CrystalText.gameObject.SetActive(bActive);
        m_Score.gameObject.SetActive(bActive);
        viewInfo.notificationText.gameObject.SetActive(bActive);
    }
}
