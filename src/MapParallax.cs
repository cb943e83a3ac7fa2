/*
 * Builds and drives the level map scene. Awake loads user data and a crystal table of "level
 * count" lines. Start shifts decoration for parallax, reads grid positions, creates one MapGrid
 * per level with border lines joining consecutive grids, sizes the scroll content up to the
 * current level and animates the scroll toward the top. While scrolling, three background layers
 * follow the content at 0.7, 0.8 and 0.9 of its offset. Tapping an open grid shows MapDialog,
 * whose play button loads GameMain with that level.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapParallax : MonoBehaviour
{
	[SerializeField] private ScrollRect scrollRect;
	[SerializeField] private RectTransform scrollContent;
	[SerializeField] private RectTransform distantView;
	[SerializeField] private RectTransform closeView;
	[SerializeField] private RectTransform nearView;
	[SerializeField] private RectTransform gridView;
	[SerializeField] private MapDialog mapDialog;

	private bool m_bClicked = false;
	
	private readonly float ratioDistant = 0.7f;
	private readonly float ratioClose = 0.8f;
	private readonly float ratioNear = 0.9f;
	
	private List<Vector2> gridPositions = new List<Vector2>();
	private List<MapGrid> mapGrids = new List<MapGrid>();
	
	private readonly Color OPEN_COLOR = new Color(1f, 1f, 1f, 1f);
	private readonly Color CLOSE_COLOR = new Color(1f, 1f, 1f, 0.5f);
	
	private Dictionary<int, int> crystalMap = new Dictionary<int, int>();

	private void Awake()
	{
		// Syncs to every vertical blank and targets 60 frames per second.
		QualitySettings.vSyncCount = 1;
		Application.targetFrameRate = 60;
		
		UserDataUtil.Load();

		// クリスタル情報の読み込み
		string assetPath = "Level3/crystal";
		TextAsset textAsset = (TextAsset) Resources.Load(assetPath);
		if (textAsset == null)
		{
			Debug.LogError("Crystal.txt not found");
			return;
		}

		// Each non-empty line is "level count" separated by one space. A repeated level overwrites
		// the earlier entry; "12 3" sets crystalMap[12] = 3.
		string[] lines = textAsset.text.Split('\n');
		foreach (var line in lines)
		{
			if(line == string.Empty) continue;

			string[] parameters = line.Split(' ');
			int level = int.Parse(parameters[0]);
			int crystalNum = int.Parse(parameters[1]);
			crystalMap[level] = crystalNum;
		}
	}

	private void Start()
	{

		
		// 近景、中景のコンテンツ位置補正
		for (int i = 0; i < closeView.childCount; i++)
		{
			Transform child = closeView.GetChild(i);
			
			RectTransform rect = child.GetComponent<RectTransform>();
			Vector2 pos = rect.anchoredPosition;
			// Close-view children have their y scaled by 0.8/0.7, about 1.14, so 700 becomes 800,
			// matching their faster layer against the distant one.
			float ratio = ratioClose / ratioDistant;
			
			pos.y *= ratio;
			rect.anchoredPosition = pos;
		}
		for (int i = 0; i < nearView.childCount; i++)
		{
			Transform child = nearView.GetChild(i);
			
			RectTransform rect = child.GetComponent<RectTransform>();
			Vector2 pos = rect.anchoredPosition;
			float ratio = ratioNear / ratioDistant;
			
			pos.y *= ratio;
			rect.anchoredPosition = pos;
		}
		
		
		
		
		string gridText = GetGridText();
		// Entry i holds the position of level i + 1.
		gridPositions = ParseGridText(gridText);
		
		CreateAndArrangementGrids();
		
		int currentLevel = UserDataUtil.GetCurrentLevel();
		// The current level is capped at the map's size so it can index gridPositions.
		if (currentLevel > Constant.MAX_LEVEL_MAP)
		{
			currentLevel = Constant.MAX_LEVEL_MAP;
		}
		
		Vector2 size = scrollContent.sizeDelta;
		// Content height reaches 650 above the current level's grid, capped at 12000; a grid y of
		// 3050 gives 3700. Grids higher up stay out of scroll reach until they are reached in
		// play.
		size.y = Mathf.Min(gridPositions[currentLevel - 1].y + 650f, 12000f);
		scrollContent.sizeDelta = size;
		
		// Starts at 0.9 and, after 0.2 s, eases to 1.0 (the top in ScrollRect terms) over 2 s.
		float to = 1.0f;
		float current = 0.9f;
		scrollRect.verticalNormalizedPosition = current;
		DOTween.Sequence()
			.AppendInterval(0.2f)
			.Append(scrollRect.DOVerticalNormalizedPos(to, 2f)
				.SetEase(Ease.OutQuart));

		mapDialog.Close();
		
		VoodooSauce.ShowGDPRBanner();
	}

	public void OnScrollValueChanged(Vector2 posRatio)
	{
		float y;
		Vector2 pos;

		// Each layer's y is the content's y times its ratio: content at -1000 puts the distant,
		// close and near layers at -700, -800 and -900, so lower ratios lag as if farther away.
		y = scrollContent.anchoredPosition.y * ratioDistant;
		pos = distantView.anchoredPosition;
		pos.y = y;
		distantView.anchoredPosition = pos;

		y = scrollContent.anchoredPosition.y * ratioClose;
		pos = closeView.anchoredPosition;
		pos.y = y;
		closeView.anchoredPosition = pos;

		y = scrollContent.anchoredPosition.y * ratioNear;
		pos = nearView.anchoredPosition;
		pos.y = y;
		nearView.anchoredPosition = pos;
	}

	private void CreateAndArrangementGrids()
	{
		GameObject original = (GameObject)Resources.Load("Map/UI/Grid");
		GameObject originalBoss = (GameObject) Resources.Load("Map/UI/GridBoss");
		
		for (int index = 0; index < Constant.MAX_LEVEL_MAP; index++)
		{
			int level = index + 1;
			
			bool bBoss = (level % 5 == 0);
			GameObject obj = bBoss ? originalBoss : original;
			
			GameObject go = Instantiate(obj, gridView.transform);
			
			MapGrid mapGrid = go.GetComponent<MapGrid>();
			// Instantiate has already run Awake, so GetRectTransform below returns the cached
			// rect.
			mapGrid.Setup(level, GetMaxCrystalNum(level));
			mapGrid.OnClick = OnGridClick;
			mapGrids.Add(mapGrid);

			RectTransform rect = mapGrid.GetRectTransform();
			rect.anchoredPosition = gridPositions[index];
		}

		GameObject borderObj = (GameObject) Resources.Load("Map/UI/Border");
		
		MapGrid before = null;
		
		// ボーダーライン制作
		foreach (var current in mapGrids)
		{
			if (before != null)
			{
				// ボーダーライン設定
				GameObject border = Instantiate(borderObj, gridView.transform);
				RectTransform borderRect = border.GetComponent<RectTransform>();
				var borderImage = border.GetComponent<Image>();
				Vector2 beforePos = before.GetCenterPosition();
				Vector2 currentPos = current.GetCenterPosition();
				Vector2 borderPos = (currentPos + beforePos) / 2;
				// The angle points from current to before; the line looks the same either way.
				float angle = GetAngle(currentPos, beforePos);
				Quaternion q = Quaternion.Euler(0, 0, angle);
				
				// どれだけ離れているか
				float distance = (currentPos - beforePos).magnitude;
				
				// 星座の隙間を作る調整
				float angleAbs = Mathf.Abs(angle) % 90 - 45;
				float gap = Mathf.Abs(angleAbs / 45) * 29f + 71f;
				distance -= gap;
				
				Vector2 borderSize = borderRect.sizeDelta;
				borderSize.x = distance;
				borderRect.anchoredPosition = borderPos;
				borderRect.rotation = q;
				borderRect.sizeDelta = borderSize;
				
				// open / close color設定
				borderImage.color = (current.IsOpen())? OPEN_COLOR : CLOSE_COLOR;
				
				// 階層を一番下に
				borderRect.SetAsFirstSibling();
			}
			
			before = current;
		}
	}
	
	private static float GetAngle(Vector2 a, Vector2 b)
	{
		// Atan2 gives -180..180°; v = (0,1) returns 90.
		Vector2 v = b - a;
		
		// atan2ラジアンを取得
		float rad = Mathf.Atan2(v.y, v.x);
		
		// ラジアンを度数法の角度に変換して返します
		return rad * Mathf.Rad2Deg;
	}

	private static string GetGridText()
	{
		TextAsset textAsset = (TextAsset) Resources.Load("Map/grid");
		if (textAsset == null)
		{
			Debug.LogError("Grid Text not found.");
			return null;
		}
		return textAsset.text;
	}

	private static List<Vector2> ParseGridText(string text)
	{
		List<Vector2> list = new List<Vector2>();

		// Rows are "x y" in grid units, and parsing stops at the first empty row. "2 3" gives
		// (220, 350), with y raised by 130 more on iPhone X-sized screens.
		string[] rows = text.Split('\n');
		foreach (string row in rows)
		{
			if (row == string.Empty)
			{
				break;
			}
			
			string[] xy = row.Split(' ');
			
			int x = int.Parse(xy[0]) * 100 + 20;
			int y = int.Parse(xy[1]) * 100 + 50;
			if (ViewHelper.IsMatchedIPhoneXScreenSize())
			{
				y += 130;
			}
			
			list.Add(new Vector2(x, y));
		}
		
		return list;
	}

	public void OnGridClick(int level)
	{
		int currentLevel = UserDataUtil.GetCurrentLevel();
		// Clicks on closed levels are ignored; index level − 1 matches the order the grids were
		// created in.
		if (level <= currentLevel)
		{
			int index = level - 1;
			MapGrid mapGrid = mapGrids[index];
			mapDialog.Show(level, mapGrid.GetCrystalNum(), mapGrid.GetCrystalMax(), OnPlayClick);
		}
	}

	private int GetMaxCrystalNum(int level)
	{
		// Levels missing from the crystal file get 0, which hides crystal counts in both grid and
		// dialog.
		return crystalMap.ContainsKey(level) ? crystalMap[level] : 0;
	}

	public void OnPlayClick(int level)
	{
		int currentLevel = UserDataUtil.GetCurrentLevel();
		// m_bClicked stops repeated taps from loading the scene twice. The level is passed through
		// the static GameMain.s_Level before the load.
		if (!m_bClicked && level <= currentLevel)
		{
			GameMain.s_Level = level;
			SceneManager.LoadScene("GameMain");
			m_bClicked = true;
		}
	}
}
