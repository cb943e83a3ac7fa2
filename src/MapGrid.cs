/*
 * One level button on the map. Awake caches the RectTransform. Setup then reads the current level
 * and saved crystals through UserDataUtil and sets text colors, background images, crystal icons
 * and the Animator from three states: open, boss and current. Owners position the button through
 * GetRectTransform, assign OnClick, and read state through the getters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MapGrid : MonoBehaviour
{
	private static readonly Color OPEN_COLOR = new Color(1f, 1f, 1f, 1f);
	private static readonly Color CLOSE_COLOR = new Color(1f, 1f, 1f, 0.5f);
	private static readonly Color BOSS_OPEN_COLOR = new Color(0f, 0f, 0f, 1f);
	private static readonly Color BOSS_CLOSE_COLOR = new Color(0f, 0f, 0f, 0.25f);
	
	[SerializeField] private Text levelText;
	[SerializeField] private Text crystalText;
	[SerializeField] private Image bgOpen;
	[SerializeField] private Image bgClose;
	[SerializeField] private Image bgLeast;
	[SerializeField] private Image crystal;
	[SerializeField] private Image crystalFull;
	[SerializeField] private Image crystalClose;
	[SerializeField] private Image now;
	
	private RectTransform rect;
	private int level;
	private bool bOpen;
	private int crystalNum;
	private int crystalMax;
	public Action<int> OnClick;
	
	private Animator m_NowAnimator;

	public void Setup(int level, int crystalMax)
	{
		m_NowAnimator = GetComponent<Animator>();
		
		this.level = level;
		
		int currentLevel = UserDataUtil.GetCurrentLevel();
		// Every fifth level (5, 10, 15...) is a boss level; its dark colors replace the white ones
		// set just above.
		bool bBoss = level % 5 == 0;
		UserDataUtil.UserLevelDataV3 levelData = UserDataUtil.GetUserLevelData(level);
		// A level with no saved data counts as zero crystals collected.
		crystalNum = levelData == null ? 0 : levelData.gotCrystals.Count;
		this.crystalMax = crystalMax;
		
		
		
		// Levels up to and including the current level are open.
		bOpen = (level <= currentLevel);
		
		levelText.text = string.Empty + level;
		crystalText.text = string.Format("{0}/{1}", crystalNum, crystalMax);

		levelText.color = bOpen ? OPEN_COLOR : CLOSE_COLOR;
		crystalText.color = bOpen ? OPEN_COLOR : CLOSE_COLOR;

		if (bBoss)
		{
			levelText.color = bOpen ? BOSS_OPEN_COLOR : BOSS_CLOSE_COLOR;
			crystalText.color = bOpen ? BOSS_OPEN_COLOR : BOSS_CLOSE_COLOR;
		}
		if (this.crystalMax == 0)
		{
			crystalText.text = string.Empty;
		}
		
		// background 設定
		bgOpen.enabled = false;
		bgClose.enabled = false;
		bgLeast.enabled = false;
		now.enabled = false;
		m_NowAnimator.enabled = false;
		if (bOpen)
		{
			// Only the current level gets the highlight background, the now marker and the running
			// Animator; other open levels get the plain open background.
			bool least = (level == currentLevel);
			bgLeast.enabled = least;
			bgOpen.enabled = !least;
			now.enabled = least;
			m_NowAnimator.enabled = least;
		}
		else
		{
			bgClose.enabled = true;
		}
		
		// crystal 設定
		crystal.enabled = false;
		crystalClose.enabled = false;
		crystalFull.enabled = false;
		
		// Closed levels and levels without crystals both show the closed crystal icon.
		if (this.crystalMax == 0 || !bOpen)
		{
			crystalClose.enabled = true;
		}
		else if (bOpen)
		{
			bool full = (crystalNum == crystalMax);
			crystalFull.enabled = full;
            crystal.enabled = !full;
        }
	}

	public bool IsOpen()
	{
		return bOpen;
	}

	public int GetCrystalNum()
	{
		return crystalNum;
	}
	
	public int GetCrystalMax()
	{
		return crystalMax;
	}

	public RectTransform GetRectTransform()
	{
		return rect;
	}
	
	public Vector2 GetCenterPosition()
	{
		// Anchored position plus half the size; (100,200) with size (80,80) gives (140,240). This
		// is the visual center only when the pivot is at the lower-left corner.
		return rect.anchoredPosition + rect.sizeDelta / 2f;
	}

	public void OnGridClick()
	{
		// Depends on OnClick having been set, as MapParallax does right after Setup.
		OnClick(level);
	}

	private void Awake()
	{
		rect = GetComponent<RectTransform>();
	}

	private void Update()
	{
			
	}
}
