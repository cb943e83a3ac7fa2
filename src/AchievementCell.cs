/*
 * A clickable achievement tile. Setup stores the achievement id and callback, then loads the
 * reward sprite from Resources using a path chosen by reward type and item id. The six-argument
 * Setup also applies the cover and check state through Reflect. A pointer click passes the stored
 * id back through the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AchievementCell : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Image m_Cover;
    
    [SerializeField]
    private Image m_Check;
    
    [SerializeField]
    private Image m_Skin;

    [SerializeField]
    private Image m_Bg;

    private Action<int> m_OnClick;
    private int m_AchievementId;

    /// <summary>
    /// Loads the sprite the same way as the four-argument overload, then calls Reflect. For
    /// example, type Player with itemId 3 loads "UI/Ball/3".
    /// </summary>
    public void Setup(int achieveId, Constant.AchievementRewardType type, int itemId, bool bDisabled,bool bSelected, Action<int> onClick)
    {
        m_AchievementId = achieveId;
        m_OnClick = onClick;

        switch (type)
        {
            case Constant.AchievementRewardType.Player:
                m_Skin.sprite = Resources.Load<Sprite>("UI/Ball/" + itemId);
                break;
            case Constant.AchievementRewardType.Environment:
                // Only the Environment branch sets the background colour. The Player branch leaves
                // whatever colour m_Bg already has.
                m_Bg.color = Color.black;
                m_Skin.sprite = Resources.Load<Sprite>("UI/Environment/" + itemId);
                break;
            default:
                // Any other reward type throws before the sprite changes, but the id and callback
                // have already been stored.
                throw new ArgumentOutOfRangeException("type", type, null);
        }
        Reflect(bDisabled, bSelected);
    }

    /// <summary>
    /// Leaves the cover and check as they were, so call Reflect afterwards to set them.
    /// </summary>
    public void Setup(int achieveId, Constant.AchievementRewardType type, int itemId, Action<int> onClick)
    {
        m_AchievementId = achieveId;
        m_OnClick = onClick;

        switch (type)
        {
            case Constant.AchievementRewardType.Player:
                m_Skin.sprite = Resources.Load<Sprite>("UI/Ball/" + itemId);
                break;
            case Constant.AchievementRewardType.Environment:
                m_Bg.color = Color.black;
                m_Skin.sprite = Resources.Load<Sprite>("UI/Environment/" + itemId);
                break;
            default:
                throw new ArgumentOutOfRangeException("type", type, null);
        }
    }

    public void Reflect(bool bDisabled,bool bSelected)
    {
        // The cover image is shown exactly when the cell is disabled.
        m_Cover.enabled = bDisabled;
        SetSelected(bSelected);
    }

    public void SetSelected(bool flg)
    {
        m_Check.enabled = flg;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks arriving before Setup, or with a null callback, do nothing.
        if (m_OnClick != null)
        {
            m_OnClick(m_AchievementId);
        }
    }
}
