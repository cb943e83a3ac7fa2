/*
 * Builds the achievement grid for ball skins and handles picks from it. Each Show destroys the
 * previous cells, refreshes day and visit tracking, updates and saves achievement progress, then
 * instantiates one cell per achievement in three columns and sizes the scroll content to fit. Cell
 * clicks come back through OnCellClick. A click on a cleared entry either picks it as the player's
 * ball or, if it is already the pick, returns to the game; a click on an uncleared entry opens the
 * detail panel. Show depends on the cell prefab that Start loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour {
	[SerializeField] private RectTransform m_Content;
	[SerializeField] private RectTransform m_Wrap;
	[SerializeField] private Text m_Progress;
	[SerializeField] private RectTransform m_Detail;
	[SerializeField] private Image m_DetailImage;
	[SerializeField] private Text m_DetailDescription;
	[SerializeField] private Text m_DetailProgress;

	/// <summary>
	/// Cells keyed by achievement id. OnCellClick uses it to flip selection marks, so it must hold
	/// every cell spawned by the latest Show.
	/// </summary>
	private Dictionary<int, AchievementCell> m_CellMap = new Dictionary<int, AchievementCell>();
	private GameObject m_AchievementCell;
	/// <summary>
	/// Achievement id whose item is the ball in use. OnCellClick only clears a previous mark when
	/// this is above zero, so 0 acts as "nothing marked".
	/// </summary>
	private int m_Selected;
	private const float OFFSET_Y = -250f;
	private const float INTERVAL_X = 210;
	private const float INTERVAL_Y = -210; 

	public void Show() {
		// Clear cell from last time
		foreach (KeyValuePair<int, AchievementCell> pair in m_CellMap) {
			Destroy(pair.Value.gameObject);
		}
		m_CellMap.Clear();

		// Update achievement data
		UserDataUtil.UpdateConsecutiveDays();
		UserDataUtil.UpdateShopCheckedAt();

		foreach (Constant.AchievementData rawData in Constant.GetAchievementDataList()) {
			UserDataUtil.UserAchievement userAchievement = UserDataUtil.GetUserAchievement(rawData.id);
			if (userAchievement.bClear) {
				continue; // Cleared don't need to update
			}
			// The update call takes no id, so it runs once for each achievement not yet cleared,
			// and not at all if every one is cleared.
			AchievementUtil.UpdateAchievement();
		}
		UserDataUtil.Save();

		// Spawn and assign cell
		int cnt = 0;
		// Tracks the grid bottom for the content height. It starts at -270 and each new row of
		// three adds -210, so seven cells (three rows) end at -900 and the content becomes 900
		// tall.
		float lastY = OFFSET_Y - 20;
		int clearCnt = 0;
		int totalCnt = 0;

		foreach (Constant.AchievementData rawData in Constant.GetAchievementDataList()) {
			UserDataUtil.UserAchievement userAchievement = UserDataUtil.GetUserAchievement(rawData.id);
			int id = UserDataUtil.GetPlayerId();
			
			if (cnt % 3 == 0) {
				lastY += INTERVAL_Y;
			}
			GameObject achievementCellObject = Instantiate(m_AchievementCell, m_Wrap.gameObject.transform);
			RectTransform achievementCellRectTransform = achievementCellObject.GetComponent<RectTransform>();
			// Columns map to -1, 0 and 1, giving x of -210, 0 and 210. The row is cnt / 3, so cell
			// 4 sits at (0, -460).
			int column = cnt % 3 - 1;
			float x = column * INTERVAL_X;
			float y = (cnt / 3) * INTERVAL_Y + OFFSET_Y;
			achievementCellRectTransform.anchoredPosition = new Vector2(x, y);

			AchievementCell cell = achievementCellObject.GetComponent<AchievementCell>();
			// The cell is marked selected when its reward item is the stored player id, and shown
			// as locked when the achievement is not cleared.
			bool bSelected = (rawData.itemId == id);
			cell.Setup(rawData.id, rawData.rewardType, rawData.itemId, !userAchievement.bClear, bSelected, OnCellClick);
			if (bSelected) {
				m_Selected = rawData.id;
			}

			if (userAchievement.bClear) {
				clearCnt++;
			}
			m_CellMap[rawData.id] = cell;
			totalCnt++;
			cnt++;
		}

		// On iPhone X-sized screens the content grows by the bottom offset so the last row can
		// scroll clear of the screen edge.
		if (ViewHelper.IsMatchedIPhoneXScreenSize()) {
			lastY -= ViewHelper.IPHONE_X_BOTTOM_OFFSET_Y;
		}
		m_Content.sizeDelta = new Vector2(m_Content.sizeDelta.x, Mathf.Abs(lastY));
		m_Progress.text = $"{clearCnt}/{totalCnt}";
		m_Detail.gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	public void OnBack() {
		// Rebuilds the in-game player from the saved id, so a ball picked in the shop takes effect
		// before the shop hides.
		GameMain.Instance.ReCreatePlayer(UserDataUtil.GetPlayerId());
		gameObject.SetActive(false);
	}

	private void Start() {
		m_AchievementCell = Resources.Load("UI/AchievementCell") as GameObject;
		if (m_AchievementCell == null) {
			Debug.LogError("AchievementCell not found");
		}

		// Shift UI for iPhoneX
		if (ViewHelper.IsMatchedIPhoneXScreenSize()) {
			ViewHelper.MoveRectTransform(m_Wrap.gameObject, 0.0f, ViewHelper.IPHONE_X_TOP_OFFSET_Y);
		}
		
		gameObject.SetActive(false);
	}

	private void ShowDetail(int achievementId) {
		// The detail panel is only for achievements still locked; cleared ones are handled as
		// selections by OnCellClick.
		if (AchievementUtil.IsCleared(achievementId)) {
			return;
		}

		Constant.AchievementData? item = Constant.GetAchievementData(achievementId);
		m_DetailDescription.text = AchievementUtil.GetDescription(achievementId);
		m_DetailProgress.text = AchievementUtil.GetProgress(achievementId);
		// item.Value assumes the id exists; OnCellClick checks for null before calling here.
		m_DetailImage.sprite = Resources.Load<Sprite>("UI/Ball/" + item.Value.itemId);
		m_Detail.gameObject.SetActive(true);
	}

	private void OnCellClick(int achievementId) {
		Constant.AchievementData? item = Constant.GetAchievementData(achievementId);
		if (item == null) {
			return;
		}
		if (AchievementUtil.IsCleared(achievementId)) {
			if (m_Selected == achievementId) {
				// If click selected cell, just go back
				OnBack();
			} else {
				// The previous cell is unmarked before the new one is marked, so only one cell
				// shows as selected.
				if (m_Selected > 0) {
					m_CellMap[m_Selected].SetSelected(false);
				}

				m_CellMap[achievementId].SetSelected(true);
				m_Selected = achievementId;
				// Only the stored id changes here; the in-game ball is rebuilt when OnBack runs.
				UserDataUtil.SetPlayerId(item.Value.itemId);
			}
		} else {
			ShowDetail(achievementId);
		}
	}
	
	public void OnDetailOkClick() {
		m_Detail.gameObject.SetActive(false);
	}
}
