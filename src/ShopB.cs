/*
 * Tabbed achievement shop that splits rewards into player balls and environments. Each tab's cells
 * are built once by CreateAndAssignCellsIfNeed and kept in m_CellMap. Every Show updates the
 * active tab's achievements and then calls Reflect on the cached cells to refresh their locked and
 * selected marks. Tab buttons call OnTabClick, which switches m_RewardType and reruns Show.
 * m_SelectedMap remembers the chosen achievement per tab, so picking a cleared cell moves the mark
 * and stores the matching player or environment id, which OnBack applies to the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopB : MonoBehaviour {
	[SerializeField] private RectTransform m_PlayeView;
	[SerializeField] private RectTransform m_EnvironmentView;
	[SerializeField] private Text m_Progress;
	[SerializeField] private RectTransform m_Detail;
	[SerializeField] private Image m_DetailImage;
	[SerializeField] private Text m_DetailDescription;
	[SerializeField] private Text m_DetailProgress;
	[SerializeField] private SkinTabButton m_TabPlayer;
	[SerializeField] private SkinTabButton m_TabEnvironment;
	[SerializeField] private RectTransform m_Content;
	[SerializeField] private ScrollRect m_ScrollRect;

	/// <summary>
	/// Set only by Start; CreateAndAssignCellsIfNeed instantiates it.
	/// </summary>
	private GameObject m_AchievementCell;
	private const float OFFSET_Y = -110f;
	private const float INTERVAL_X = 210;
	private const float INTERVAL_Y = -210; 

	private Constant.AchievementRewardType m_RewardType;
	/// <summary>
	/// Cells per reward type, then per achievement id. A type's key exists only once its cells are
	/// built, which is what CreateAndAssignCellsIfNeed checks.
	/// </summary>
	private Dictionary<Constant.AchievementRewardType, Dictionary<int, AchievementCell>> m_CellMap = new Dictionary<Constant.AchievementRewardType, Dictionary<int, AchievementCell>>();
	/// <summary>
	/// Achievement id chosen in each tab. A type has no entry until Show finds its selected item or
	/// a click picks one.
	/// </summary>
	private Dictionary<Constant.AchievementRewardType, int> m_SelectedMap = new Dictionary<Constant.AchievementRewardType, int>();

	/// <summary>
	/// Builds the grid for one reward type into that type's view on first request and sets the
	/// view's height. Later calls return at once, so cells are never rebuilt, only refreshed
	/// through Reflect.
	/// </summary>
	private void CreateAndAssignCellsIfNeed(Constant.AchievementRewardType type) {
		if (m_CellMap.ContainsKey(type)) {
			return;
		}
		
		m_CellMap[type] = new Dictionary<int, AchievementCell>();
		RectTransform wrap = type == Constant.AchievementRewardType.Player ? m_PlayeView : m_EnvironmentView;
		// Starts at -110 and each new row of three adds -210: five cells make two rows, so lastY
		// ends at -530 and the view is 530 tall.
		float lastY = OFFSET_Y;
		List<Constant.AchievementData> targetAchievements = Constant.GetAchievementDataList().Where(m => m.rewardType == type).ToList();
		for (int cnt = 0; cnt < targetAchievements.Count(); cnt++) {
			Constant.AchievementData rawData = targetAchievements[cnt];

			if (cnt % 3 == 0) {
				lastY += INTERVAL_Y;
			}
			GameObject achievementCellObject = Instantiate(m_AchievementCell, wrap);
			RectTransform achievementCellRectTransform = achievementCellObject.GetComponent<RectTransform>();
			// Column -1, 0 or 1 gives x of -210, 0 or 210. For cnt 5 that is x 210 and y -320.
			int column = cnt % 3 - 1;
			float x = column * INTERVAL_X;
			float y = (cnt / 3) * INTERVAL_Y + OFFSET_Y;
			achievementCellRectTransform.anchoredPosition = new Vector2(x, y);

			AchievementCell cell = achievementCellObject.GetComponent<AchievementCell>();
			// Setup only binds id, type, item and click handler; locked and selected marks come
			// from Reflect in Show.
			cell.Setup(rawData.id, rawData.rewardType, rawData.itemId, OnCellClick);
			m_CellMap[type][rawData.id] = cell;
		}

		wrap.sizeDelta = new Vector2(wrap.sizeDelta.x, Mathf.Abs(lastY));
	}

	public void Show() {
		// Update achievement data
		UserDataUtil.UpdateConsecutiveDays();
		UserDataUtil.UpdateShopCheckedAt();

		// Only the active tab's achievements are updated and counted, so the progress text covers
		// that tab alone.
		List<Constant.AchievementData> targetAchievements = Constant.GetAchievementDataList().Where(m => m.rewardType == m_RewardType).ToList();

		foreach (Constant.AchievementData rawData in targetAchievements) {
			UserDataUtil.UserAchievement userAchievement = UserDataUtil.GetUserAchievement(rawData.id);
			if (userAchievement.bClear) {
				continue; // Cleared don't need to update
			}
			AchievementUtil.UpdateAchievement();
		}
		UserDataUtil.Save();

		// The cells must exist before the loop below indexes m_CellMap by type and id.
		CreateAndAssignCellsIfNeed(m_RewardType);

		// Reflect achievement data
		int clearCnt = 0;
		int totalCnt = 0;
		int playerId = UserDataUtil.GetPlayerId();
		int environmentId = UserDataUtil.GetEnvironmentId();

		foreach (Constant.AchievementData rawData in targetAchievements) {
			UserDataUtil.UserAchievement userAchievement = UserDataUtil.GetUserAchievement(rawData.id);
			// Player tab entries compare against the stored player id, environment entries against
			// the stored environment id.
			bool selected = m_RewardType == Constant.AchievementRewardType.Player ? rawData.itemId == playerId : rawData.itemId == environmentId;
			if (selected) {
				// This is only overwritten when a match is found; if none matches, an earlier
				// entry for this tab stays.
				m_SelectedMap[m_RewardType] = rawData.id;
			}

			if (userAchievement.bClear) {
				clearCnt++;
			}
			m_CellMap[m_RewardType][rawData.id].Reflect(!userAchievement.bClear, selected);
			totalCnt++;
		}

		// The active tab gets true, which makes its button non-interactable and hides its
		// m_Disable image.
		m_TabPlayer.SetEnabled(m_RewardType == Constant.AchievementRewardType.Player);
		m_TabEnvironment.SetEnabled(m_RewardType == Constant.AchievementRewardType.Environment);
		m_PlayeView.gameObject.SetActive(m_RewardType == Constant.AchievementRewardType.Player);
		m_EnvironmentView.gameObject.SetActive(m_RewardType == Constant.AchievementRewardType.Environment);
		// The scroll resets to the top, and the shared content takes the visible view's size so
		// scrolling fits the active grid.
		m_ScrollRect.verticalNormalizedPosition = 1.0f;
		m_Content.sizeDelta = m_RewardType == Constant.AchievementRewardType.Player ? m_PlayeView.sizeDelta : m_EnvironmentView.sizeDelta;
		m_Progress.text = $"{clearCnt}/{totalCnt}";
		m_Detail.gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	public void OnBack() {
		GameMain.Instance.ReCreatePlayer(UserDataUtil.GetPlayerId());
		// Applies both stored choices, since either tab may have changed while the shop was open.
		GameMain.Instance.SetEnvironment(UserDataUtil.GetEnvironmentId());
		gameObject.SetActive(false);
	}

	private void Start() {
		m_AchievementCell = Resources.Load("UI/AchievementCell") as GameObject;
		if (m_AchievementCell == null) {
			Debug.LogError("AchievementCell not found");
		}

		// Each tab reports its own type back to OnTabClick.
		m_TabPlayer.Setup(Constant.AchievementRewardType.Player, OnTabClick);
		m_TabEnvironment.Setup(Constant.AchievementRewardType.Environment, OnTabClick);
		
		// The player tab is the one shown on the first Show.
		m_RewardType = Constant.AchievementRewardType.Player;
		
		gameObject.SetActive(false);
	}

	private void OnTabClick(Constant.AchievementRewardType type) {
		m_RewardType = type;
		Show();
	}
	
	private void ShowDetail(int achievementId) {
		if (AchievementUtil.IsCleared(achievementId)) {
			return;
		}

		Constant.AchievementData? item = Constant.GetAchievementData(achievementId);
		m_DetailDescription.text = AchievementUtil.GetDescription(achievementId);
		m_DetailProgress.text = AchievementUtil.GetProgress(achievementId);
		// The sprite folder follows the reward type; any other type throws.
		switch (item.Value.rewardType) {
			case Constant.AchievementRewardType.Player:
				m_DetailImage.sprite = Resources.Load<Sprite>("UI/Ball/" + item.Value.itemId);
				break;
			case Constant.AchievementRewardType.Environment:
				m_DetailImage.sprite = Resources.Load<Sprite>("UI/Environment/" + item.Value.itemId);
				break;
			default:
				throw new ArgumentOutOfRangeException();
		}
		m_Detail.gameObject.SetActive(true);
	}

	private void OnCellClick(int achievementId) {
		Constant.AchievementData? item = Constant.GetAchievementData(achievementId);
		if (item == null) {
			return;
		}
		if (AchievementUtil.IsCleared(achievementId)) {
			// ContainsKey guards the lookup because a tab may have no selection yet. Clicking the
			// current choice closes the shop.
			if (m_SelectedMap.ContainsKey(m_RewardType) && m_SelectedMap[m_RewardType] == achievementId) {
				// If click selected cell, just go back
				OnBack();
			} else {
				if (m_SelectedMap.ContainsKey(m_RewardType)) {
					// The previous choice's cell is unmarked first, so only one cell per tab shows
					// as selected.
					m_CellMap[m_RewardType][m_SelectedMap[m_RewardType]].SetSelected(false);
				}

				m_CellMap[m_RewardType][achievementId].SetSelected(true);
				m_SelectedMap[m_RewardType] = achievementId;
				switch (m_RewardType) {
					case Constant.AchievementRewardType.Player:
						UserDataUtil.SetPlayerId(item.Value.itemId);
						break;
					case Constant.AchievementRewardType.Environment:
						UserDataUtil.SetEnvironmentId(item.Value.itemId);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		} else {
			ShowDetail(achievementId);
		}
	}
	
	public void OnDetailOkClick() {
		m_Detail.gameObject.SetActive(false);
	}
}
