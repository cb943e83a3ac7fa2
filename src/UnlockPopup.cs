/*
 * Shows a popup for an unlocked achievement reward: Play sets the sprite by reward type, then
 * slides the popup in from 110 units up, holds it for two seconds and slides it back, three
 * seconds in all. Awake must run first, since Play moves the RectTransform it caches.
 */
using UnityEngine;
using DG.Tweening;

public class UnlockPopup : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image m_Skin;

    private RectTransform m_RectTransform;

    private const float OFFSET_Y = 110;

    public void Play(int achievementId)
    {
        // An unknown id leaves the popup where it is.
        var achievement = Constant.GetAchievementData(achievementId);
        if (achievement == null)
        {
            return;
        }

        // Other reward types keep whatever sprite was shown before.
        switch (achievement.Value.rewardType)
        {
            case Constant.AchievementRewardType.Player:
                m_Skin.sprite = Resources.Load<Sprite>("UI/Ball/" + achievement.Value.itemId);
                break;
            case Constant.AchievementRewardType.Environment:
                m_Skin.sprite = Resources.Load<Sprite>("UI/Environment/" + achievement.Value.itemId);
                break;
        }

        // Starts off-screen at OFFSET_Y so the slide in always begins from the same place.
        var anchoredPos = m_RectTransform.anchoredPosition;
        anchoredPos.y = OFFSET_Y;
        m_RectTransform.anchoredPosition = anchoredPos;

        float toY = 0;
        // On a matching iPhone X screen size the popup stops lower, at the top offset, instead of
        // at 0.
        if (ViewHelper.IsMatchedIPhoneXScreenSize())
        {
            toY = ViewHelper.IPHONE_X_TOP_OFFSET_Y;
        }

        Sequence sequence = DOTween.Sequence();
        sequence.Append(m_RectTransform.DOAnchorPosY(toY, 0.5f));
        sequence.AppendInterval(2.0f);
        sequence.Append(m_RectTransform.DOAnchorPosY(OFFSET_Y, 0.5f));
    }


    private void Awake()
    {
        m_RectTransform = GetComponent<RectTransform>();
    }
}
