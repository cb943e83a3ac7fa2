/*
 * Builds a vertically scrolling level map from stacked pages, each 511 units high. Each page has a
 * gradient background, a tile image and one button for each unlocked level. Awake prepares the
 * color pairs and reads each level's maximum crystal count from a text resource. Start decides how
 * many pages to build, sizes the scroll content and animates the view up to the current level's
 * page. Each button reports its level to OnGridClick, which opens the level dialog; the dialog's
 * play callback then loads the game scene with that level.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Map2 : MonoBehaviour
{
    /// <summary>
    /// Height of one map page in content units: page n's tile sits at y = n * 511.
    /// </summary>
    private const float MAP_HEIGHT = 511;

    [SerializeField]
    private RectTransform scrollContent;

    [SerializeField]
    private RectTransform bgView;

    [SerializeField]
    private RectTransform mapView;

    [SerializeField]
    private RectTransform gridView;

    [SerializeField]
    private MapDialog mapDialog;

    /// <summary>
    /// Ordered gradient stops set in the inspector. Awake expands them into colorList, so at least
    /// two are needed, because CreateMap takes index modulo colorList.Count.
    /// </summary>
    [SerializeField]
    private List<Color> colors;

    [SerializeField]
    private ScrollRect scrollRect;

    private List<Vector2> gridPositions = new List<Vector2>();

    // Material
    private Material bgMaterialPrefab;
    private Material mapMaterialPrefab;

    // Prefab
    private GameObject bgPrefab;
    private GameObject mapPrefab;

    // Color
    private Dictionary<int, Material> bgMaterialMap = new Dictionary<int, Material>();
    /// <summary>
    /// Cached per colorIndex, like bgMaterialMap, so every page using the same color pair shares
    /// one material instance instead of creating a new one.
    /// </summary>
    private Dictionary<int, Material> mapMaterialMap = new Dictionary<int, Material>();

    // Position map
    private Dictionary<int, Map2Grid> gridMap = new Dictionary<int, Map2Grid>();

    // Stage and crystal map
    private Dictionary<int, int> crystalMap = new Dictionary<int, int>();

    // Color pair
    private List<Color[]> colorList = new List<Color[]>();

    /// <summary>
    /// Set once the game scene load starts, so further play taps are ignored.
    /// </summary>
    private bool m_bClicked = false;

    private void Awake()
    {
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;

        // Builds pairs that alternate solid and blended colors, with element 0 at the bottom and
        // element 1 at the top. For colors A, B, C the pairs are [A,A] [A,B] [B,B] [B,C] [C,C]
        // [C,A], two per color. Adjacent pages therefore join seamlessly, and the last pair blends
        // back into the first color.
        for (int i = 0; i < colors.Count; ++i)
        {
            if (i == 0) continue;

            Color a = colors[i - 1];
            Color b = colors[i];
            colorList.Add(new Color[] { a, a });
            colorList.Add(new Color[] { a, b });

            if (i + 1 == colors.Count)
            {
                colorList.Add(new Color[] { b, b });

                Color c = colors[0];
                colorList.Add(new Color[] { b, c });
            }
        }

        // Each non-empty line holds two space-separated integers: a level and its maximum crystal
        // count.
        string path = "Level3/crystal";
        TextAsset textAsset = Resources.Load(path) as TextAsset;

        if (textAsset == null)
        {
            Debug.LogError("Crystal.txt not found");
            return;
        }

        string[] datas = textAsset.text.Split(new char[] { '\n' });

        foreach (string data in datas)
        {
            if (data == string.Empty) continue;

            string[] pair = data.Split(new char[] { ' ' });
            int[] nums = { int.Parse(pair[0]), int.Parse(pair[1]) };
            // If a level appears twice, the later line's value wins.
            crystalMap[nums[0]] = nums[1];
        }

        UserDataUtil.Load();
    }

    // Use this for initialization
    void Start()
    {
        int currentLevel = UserDataUtil.GetCurrentLevel();
        int maxIndex = 0;

        // Always creates at least five pages, then stops once the page holds levels beyond the
        // current level plus ten, or at page 99, the last one.
        for (maxIndex = 0; maxIndex < 100; ++maxIndex)
        {
            CreateMap(maxIndex);
            if (maxIndex == 99 || (maxIndex >= 4 && (maxIndex * 10) > (currentLevel + 10))) break;
        }

        // The loop leaves maxIndex at the last page built. For current level 25 it stops at page 4
        // (40 > 35), so pages 0 to 4 exist and the height is 4 * 511 + 1022 = 3066.
        Vector2 size = scrollContent.sizeDelta;
        size.y = (maxIndex * MAP_HEIGHT) + 1022;
        scrollContent.sizeDelta = size;

        // levelIndex is the zero-based page that holds the current level: level 25 gives page 2. v
        // puts the start position (levelIndex - 2) * 511 up the scrollable height, which is
        // content height minus Constant.FIX_HEIGHT. v2 targets the middle of page levelIndex. Both
        // are clamped to 0..1, where 0 is the bottom. For level 25, v's numerator is 0, so the
        // view starts at the very bottom.
        int levelIndex = (currentLevel - 1) / 10;
        float v = Mathf.Clamp01((MAP_HEIGHT + (levelIndex - 3) * MAP_HEIGHT) / ((maxIndex * MAP_HEIGHT) + 1022 - Constant.FIX_HEIGHT));
        float v2 = Mathf.Clamp01((MAP_HEIGHT / 2 + (levelIndex) * MAP_HEIGHT) / ((maxIndex * MAP_HEIGHT) + 1022 - Constant.FIX_HEIGHT));
        scrollRect.verticalNormalizedPosition = v;

        // After a 0.2 s pause the view glides to v2 over 2 s, slowing as it arrives.
        DOTween.Sequence()
            .AppendInterval(0.2f)
            .Append(scrollRect.DOVerticalNormalizedPos(v2, 2).SetEase(Ease.OutQuart));

        VoodooSauce.ShowGDPRBanner();
    }

    private void CreateMap(int index)
    {
        // Tile art and position layouts repeat every 14 pages (page 14 reuses layout 1). Color
        // pairs cycle independently over colorList.
        int mapIndex = (index % 14) + 1;
        int colorIndex = index % colorList.Count;

        //
        // Bg
        //

        if (bgMaterialPrefab == null)
        {
            bgMaterialPrefab = Resources.Load("Map2/Material/Bg") as Material;
        }

        if (!bgMaterialMap.ContainsKey(colorIndex))
        {
            // Element 1 of the pair goes to the top color, element 0 to the bottom.
            Color c1 = colorList[colorIndex][1]; // Top
            Color c2 = colorList[colorIndex][0]; // Bottom
            bgMaterialMap[colorIndex] = new Material(bgMaterialPrefab);
            bgMaterialMap[colorIndex].SetColor("_Color2", c1);
            bgMaterialMap[colorIndex].SetColor("_Color", c2);
        }

        Material bgMaterial = bgMaterialMap[colorIndex];

        //
        // Create bg
        //

        if (bgPrefab == null)
        {
            bgPrefab = Resources.Load("Map2/Prefab/Bg") as GameObject;
        }

        GameObject bgGo = GameObject.Instantiate(bgPrefab, bgView.transform);
        Image bgImage = bgGo.GetComponent<Image>();
        RectTransform bgRectTransform = bgGo.GetComponent<RectTransform>();
        bgImage.material = bgMaterial;
        Vector3 localPosition = bgRectTransform.localPosition;

        // Page 0's background sits at 0; every later background sits one page above its tile, at
        // (index + 1) * 511.
        if (index == 0)
            localPosition.y = (index * MAP_HEIGHT);
        else
            localPosition.y = (index * MAP_HEIGHT) + (MAP_HEIGHT);

        bgRectTransform.localPosition = localPosition;

        // The first and last possible pages get double-height backgrounds.
        if ((index == 0) || (index == 99))
        {
            Vector2 sizeDelta = bgRectTransform.sizeDelta;
            sizeDelta.y *= 2;
            bgRectTransform.sizeDelta = sizeDelta;
        }

        // Keeps the backgrounds in page order under bgView.
        bgRectTransform.SetSiblingIndex(index);

        //
        // Map
        //

        if (mapMaterialPrefab == null)
        {
            mapMaterialPrefab = Resources.Load("Map2/Material/Map") as Material;
        }

        if (!mapMaterialMap.ContainsKey(colorIndex))
        {
            Color c1 = colorList[colorIndex][1];
            Color c2 = colorList[colorIndex][0];
            mapMaterialMap[colorIndex] = new Material(mapMaterialPrefab);
            // The shader property roles are the reverse of the background material's: _Color takes
            // the pair's element 1 and _Color2 its element 0.
            mapMaterialMap[colorIndex].SetColor("_Color", c1);
            mapMaterialMap[colorIndex].SetColor("_Color2", c2);
        }

        Material mapMaterial = mapMaterialMap[colorIndex];

        //
        // Create map
        //

        if (mapPrefab == null)
        {
            mapPrefab = Resources.Load("Map2/Prefab/Map") as GameObject;
        }

        // {0:00} pads to two digits, so mapIndex 3 loads TILES-03.
        Sprite mapSprite = Resources.Load<Sprite>(string.Format("Map2/Texture/TILES-{0:00}", mapIndex));
        GameObject mapGo = GameObject.Instantiate(mapPrefab, mapView.transform);
        Image mapImage = mapGo.GetComponent<Image>();
        RectTransform mapRectTransform = mapGo.GetComponent<RectTransform>();
        mapImage.material = mapMaterial;
        mapImage.sprite = mapSprite;
        localPosition = mapRectTransform.localPosition;
        localPosition.y = (index * MAP_HEIGHT);
        mapRectTransform.localPosition = localPosition;
        // Each newly built tile goes behind all tiles created before it.
        mapRectTransform.SetAsFirstSibling();

        //
        // Position
        //

        GameObject positionsGo = Resources.Load(string.Format("Map2/Prefab/Position/Map{0}", mapIndex)) as GameObject;
        GameObject levelGo = Resources.Load("Map2/Prefab/Grid") as GameObject;
        GameObject bossGo = Resources.Load("Map2/Prefab/GridBoss") as GameObject;

        int positionIndex = 0;
        int currentLevel = UserDataUtil.GetCurrentLevel();

        // Levels are numbered index * 10 + positionIndex + 1, so page 2's first position is level
        // 21. positionIndex only advances when a button is created. Once a level exceeds the
        // current or maximum level, it stays too high for every later child, so only unlocked
        // levels get buttons.
        foreach (Transform position in positionsGo.transform)
        {
            int level = (index * 10) + (positionIndex) + 1;

            if (level > currentLevel) continue;
            if (level > Constant.MAX_LEVEL) continue;

            RectTransform positionRectTransform = position.GetComponent<RectTransform>();
            // Every fifth level on a page (positions 4 and 9, e.g. levels 25 and 30) uses the boss
            // prefab.
            GameObject levelGameObject = GameObject.Instantiate((positionIndex % 5) == 4 ? bossGo : levelGo, gridView.transform);
            Map2Grid levelScript = levelGameObject.GetComponent<Map2Grid>();
            levelScript.Setup(level, OnGridClick);
            RectTransform levelRectTransform = levelGameObject.GetComponent<RectTransform>();
            Vector3 gridPosition = positionRectTransform.localPosition;
            // Layout positions are page-relative; the buttons get the same one-page upward shift
            // as the backgrounds.
            gridPosition.y += (index * MAP_HEIGHT) + (MAP_HEIGHT);
            levelRectTransform.localPosition = gridPosition;
            ++positionIndex;
        }
    }

    public void OnGridClick(int level)
    {
        // Ignore big level
        int maxLevel = UserDataUtil.GetCurrentLevel();
        // Levels beyond the current one are ignored.
        if (level > maxLevel) return;

            UserDataUtil.UserLevelDataV3 levelData = UserDataUtil.GetUserLevelData(level);
            // With no saved data for the level, zero crystals count as collected.
            int getCrystalNum = levelData == null ? 0 : levelData.gotCrystals.Count;

            mapDialog.Show(level, getCrystalNum, GetMaxCrystalNum(level), OnPlayClick);
    }

    public void OnCloseClick()
    {
    }

    public void OnPlayClick(int level)
    {
        // Ignore big level
        int maxLevel = UserDataUtil.GetCurrentLevel();
        // Ignores repeat taps after a load has started, and ignores locked levels.
        if (m_bClicked || level > maxLevel) return;

        // The static level must be set before the scene loads, because GameMain reads it from
        // there.
        GameMain.s_Level = level;
        SceneManager.LoadScene("GameMain");
        m_bClicked = true;
    }

    private int GetMaxCrystalNum(int level)
    {
        // Returns 0 for levels missing from the crystal file.
        return crystalMap.ContainsKey(level) ? crystalMap[level] : 0;
    }
}
