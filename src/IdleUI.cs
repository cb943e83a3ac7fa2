/*
 * Runs the idle menu. Each button's listener calls a public Action property that other code
 * assigns; GameMain sets the no-ads, restore, privacy and shop actions. Start chooses which
 * buttons are visible from the A/B map and skin flags, and shows the privacy button only after the
 * GDPR applicability callback. Show resets the panels, hides the no-ads button for premium users
 * and shows the notification icon when AchievementUtil.HasNew returns true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IdleUI : MonoBehaviour
{
    [SerializeField]
    private Button m_NoAdsButton = null;

    [SerializeField]
    private Button m_RestorePurchaseButton = null;

    [SerializeField]
    private Button m_SettingButton = null;

    [SerializeField]
    private Button m_PlivacyPolicyButton = null;

    [SerializeField]
    private Button m_ShopButton = null;

    [SerializeField]
    private Button m_MapButton = null;

    [SerializeField]
    private RectTransform m_MainPanel = null;

    [SerializeField]
    private RectTransform m_SettingPanel = null;

    [SerializeField]
    private Image m_NotificationIcon = null;

    [SerializeField]
    private Button m_LeftButton = null;

    [SerializeField]
    private Button m_RightButton = null;

    [SerializeField]
    private RectTransform m_UnlockCondition = null;

    [SerializeField]
    private Text m_UnlockConditionText = null;

    [SerializeField]
    private Image m_UnlockConditionProgress = null;

    public System.Action onClickNoAds { get; set; }
    public System.Action onClickRestorePurchase { get; set; }
    public System.Action onClickPlivacyPlicy { get; set; }
    public System.Action onClickShop { get; set; }
    public System.Action onClickMap { get; set; }
    public System.Action onClickLeft { get; set; }
    public System.Action onClickRight { get; set; }

    void Start()
    {
        // Each listener reads its property at click time, so an action assigned after Start still
        // fires. An action left unassigned throws when its button is clicked.
        m_NoAdsButton.onClick.AddListener(() =>
        {
            onClickNoAds();
        });

        m_RestorePurchaseButton.onClick.AddListener(() =>
            {
                onClickRestorePurchase();
            });

        // Flips each panel's own active state. Show leaves the main panel on and the settings
        // panel off, so one click swaps them and a second click swaps them back.
        m_SettingButton.onClick.AddListener(() =>
            {
                m_MainPanel.gameObject.SetActive(!m_MainPanel.gameObject.activeSelf);
                m_SettingPanel.gameObject.SetActive(!m_SettingPanel.gameObject.activeSelf);
            });

        m_PlivacyPolicyButton.onClick.AddListener(() =>
            {
                onClickPlivacyPlicy();
            });

        m_ShopButton.onClick.AddListener(() =>
            {
                onClickShop();
            });

        m_MapButton.onClick.AddListener(() =>
            {
                onClickMap();
            });

        m_LeftButton.onClick.AddListener(() =>
            {
                onClickLeft();
            });

        m_RightButton.onClick.AddListener(() =>
            {
                onClickRight();
            });

        if (!ABTest.IsMapEnabled() && !ABTest.IsMap2Enabled())
        {
            m_MapButton.gameObject.SetActive(false);
        }

        m_LeftButton.gameObject.SetActive(ABTest.IsNewSkin());
        m_RightButton.gameObject.SetActive(ABTest.IsNewSkin());

        m_UnlockCondition.gameObject.SetActive(false);

        // Hidden first, then shown only if the callback reports that GDPR applies.
        m_PlivacyPolicyButton.gameObject.SetActive(false);
        VoodooSauce.RequestGdprApplicability((bool appliciable) =>
        {
            m_PlivacyPolicyButton.gameObject.SetActive(appliciable);
        });
    }

    public void Show()
    {
        // For premium users the map button takes the no-ads button's place. When both map flags
        // are also off, the next branch copies the local position as well.
        if (VoodooSauce.IsPremium())
        {
            m_NoAdsButton.gameObject.SetActive(false);
            m_MapButton.transform.position = m_NoAdsButton.transform.position;;
        }

        if (!ABTest.IsMapEnabled() && !ABTest.IsMap2Enabled() && VoodooSauce.IsPremium())
        {
            m_MapButton.GetComponent<RectTransform>().localPosition = m_NoAdsButton.GetComponent<RectTransform>().localPosition;
        }

        m_SettingButton.gameObject.SetActive(true);

        m_NotificationIcon.gameObject.SetActive(AchievementUtil.HasNew());
        // Hidden on every Show, whatever state Start left it in.
        m_RestorePurchaseButton.gameObject.SetActive(false);

        m_MainPanel.gameObject.SetActive(true);
        m_SettingPanel.gameObject.SetActive(false);

        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void HideNotification()
    {
        // For achievement/crystal.
        m_NotificationIcon.gameObject.SetActive(false);
    }

    public void ShowUnlockCondition(string text, float rate)
    {
        m_UnlockConditionText.text = text;
        m_UnlockCondition.gameObject.SetActive(true);
        // rate is the fill of the progress image, in Unity's 0–1 fill range; 0.25 shows a quarter
        // filled.
        m_UnlockConditionProgress.fillAmount = rate;
    }

    public void HideUnlockCondition()
    {
        // Clears the text as well, so a later ShowUnlockCondition always sets fresh text.
        m_UnlockConditionText.text = string.Empty;
        m_UnlockCondition.gameObject.SetActive(false);
    }
}
