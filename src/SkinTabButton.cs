/*
 * Tab button that passes the reward type given in Setup to its callback when clicked.
 * SetEnabled(true) marks it as the current tab by making it non-interactable and hiding m_Disable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkinTabButton : MonoBehaviour {
	[SerializeField] private Image m_Disable;
	[SerializeField] private Button m_Button;
	private Action<Constant.AchievementRewardType> m_OnClick;
	private Constant.AchievementRewardType m_Type;

	public void Setup(Constant.AchievementRewardType type, Action<Constant.AchievementRewardType> onClick) {
		m_Type = type;
		m_OnClick = onClick;
	}
	
	public void OnClick() {
		m_OnClick?.Invoke(m_Type);
	}

	public void SetEnabled(bool flg) {
		m_Button.interactable = !flg;
		m_Disable.gameObject.SetActive(!flg);
	}
}
