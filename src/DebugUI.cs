/*
 * Debug panel that edits the skybox colours and pattern, the stage material, the level, the AB
 * test setting and saved data at runtime, passing each change to GameMain.Instance. Choices are
 * remembered in fields so Reset can reapply them after clearing PlayerPrefs, while OnResetAll
 * forgets them and reloads the GameMain scene. The level, old-level and AB test actions clear the
 * StageBuilder cache before reloading the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

public class DebugUI : MonoBehaviour
{
    [SerializeField] UnityEngine.UI.InputField m_UpBgColorInputField;
    [SerializeField] UnityEngine.UI.InputField m_DownBgColorInputField;

    [SerializeField] UnityEngine.UI.Dropdown m_BgPatternList;
    [SerializeField] UnityEngine.UI.Dropdown m_StagePatternList;
    [SerializeField] UnityEngine.UI.Dropdown m_LevelList;
    [SerializeField] UnityEngine.UI.Dropdown m_AbTestList;

    Material m_BgMaterial;
    Material m_StageMaterial;

    string m_BgUpValue;
    string m_BgDownValue;
    int? m_BgPattern;
    int? m_StagePattern;
    bool m_bUIEnable = true;

    void Start()
    {
        m_UpBgColorInputField.onEndEdit.AddListener(OnUpBgColorEditEnd);
        m_DownBgColorInputField.onEndEdit.AddListener(OnDownBgColorEditEnd);
        m_BgPatternList.onValueChanged.AddListener(OnBgPatternChanged);
        m_StagePatternList.onValueChanged.AddListener(OnStagePatternChanged);

        // Appends one option per level from MIN_LEVEL to MAX_LEVEL inclusive, after any options
        // already in the dropdown.
        for (int i = Constant.MIN_LEVEL; i <= Constant.MAX_LEVEL; i++)
            m_LevelList.options.Add(new Dropdown.OptionData(string.Empty + i));

        // The panel starts hidden. Show fills its fields from the current state and activates it.
        gameObject.SetActive(false);
    }

    public void Show()
    {
        var mat = GameMain.Instance.GetDebugSkybox();
        if (mat != null)
        {
            m_UpBgColorInputField.text = ColorUtility.ToHtmlStringRGB(mat.GetColor("_Color1"));
            m_DownBgColorInputField.text = ColorUtility.ToHtmlStringRGB(mat.GetColor("_Color2"));
        }

        var str = GameMain.Instance.GetDebugStageMaterial();

        // Finds the option whose text equals the current stage material. When nothing matches, pos
        // ends at the option count.
        var pos = 0;
        foreach (var item in m_StagePatternList.options)
        {
            if (item.text == str)
                break;

            pos++;
        }
        m_StagePatternList.value = pos;

        // Maps the level to a dropdown index by subtracting one, so level 1 selects the first
        // option.
        m_LevelList.value = UserDataUtil.GetCurrentLevel() - 1;

        m_LevelList.Select();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Replays the remembered background and stage choices, then deletes all PlayerPrefs. A null
    /// field means no choice was made, and it is skipped.
    /// </summary>
    public void Reset()
    {
        if (m_BgUpValue != null)
            OnUpBgColorEditEnd(m_BgUpValue);

        if (m_BgDownValue != null)
            OnDownBgColorEditEnd(m_BgDownValue);

        if (m_BgPattern != null)
            OnBgPatternChanged(m_BgPattern.Value);
        if (m_StagePattern != null)
            OnStagePatternChanged(m_StagePattern.Value);

        PlayerPrefs.DeleteAll();
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    public void OnUpBgColorEditEnd(string value)
    {
        SetBgColor("_Color1", value);
        m_BgUpValue = value;
    }

    public void OnDownBgColorEditEnd(string value)
    {
        SetBgColor("_Color2", value);
        m_BgDownValue = value;
    }

    public void OnBgPatternChanged(int value)
    {
        var str = m_BgPatternList.options[value].text;

        GameMain.Instance.SetDebugSkybox(str);
        GameMain.Instance.SetDebugProgressColor(str);
        m_BgPattern = value;
    }

    public void OnStagePatternChanged(int value)
    {
        var str = m_StagePatternList.options[value].text;

        GameMain.Instance.SetDebugStageMaterial(str);

        m_StagePattern = value;
    }

    /// <summary>
    /// Accepts codes with or without a leading #, so FF8000 and #FF8000 both parse. Text that fails
    /// to parse leaves the skybox unchanged.
    /// </summary>
    void SetBgColor(string key, string colorCode)
    {
        if (colorCode.StartsWith("#") == false)
        {
            colorCode = "#" + colorCode;
        }

        Color color;
        if (ColorUtility.TryParseHtmlString(colorCode, out color) == false)
        {
            return;
        }

        // The first edit copies GameMain's debug skybox into m_BgMaterial. Later edits change that
        // copy, so both colour keys build up on one material.
        if (m_BgMaterial == null)
            m_BgMaterial = new Material(GameMain.Instance.GetDebugSkybox());

        m_BgMaterial.SetColor(key, color);

        GameMain.Instance.SetDebugSkybox(m_BgMaterial);
    }

    public void OnNoAds()
    {
        if (VoodooSauce.IsPremium() == false)
        {
            VoodooSauce.EnablePremium();
        }

        VoodooSauce.HideBanner();
        VoodooSauce.HideCrossPromo();
    }

    public void OnAddCrystal()
    {
        int cnt = UserDataUtil.GetCrystalNum();

        cnt += 100;
        UserDataUtil.SetCrystalNum(cnt);
        GameMain.Instance.SetDebugCrystalNum(cnt);
    }

    public void OnToggleUI()
    {
        // Passes the inverted flag. The first press hides the UI and also hides the banner and
        // cross-promo; the next press enables the UI again.
        GameMain.Instance.SetDebugActiveUI(m_bUIEnable == false);
        if (m_bUIEnable == true)
        {
            VoodooSauce.HideBanner();
            VoodooSauce.HideCrossPromo();
        }

        m_bUIEnable = !m_bUIEnable;
    }

    public void OnReboot()
    {
        SceneManager.LoadScene("GameMain");
    }

    public void OnUnlock()
    {
        // Marks every uncleared achievement as cleared with the current timestamp. Achievements
        // already cleared keep their original time.
        foreach (var achievement in Constant.GetAchievementDataList())
        {
            var userAchievement = UserDataUtil.GetUserAchievement(achievement.id);
            if (userAchievement.bClear == false)
            {
                userAchievement.bClear = true;
                userAchievement.clearedAt = UserDataUtil.UnixTimestamp();
            }
        }

        UserDataUtil.Save();
    }

    public void OnResetAll()
    {
        m_BgDownValue = null;
        m_BgUpValue = null;
        m_BgPattern = null;
        m_StagePattern = null;
        UserDataUtil.ResetAll();
        UserDataUtil.Save();
        SceneManager.LoadScene("GameMain");
    }

    public void OnLevel()
    {
        StageBuilder.ClearCache();

        // The level is read back from the selected option's text, not from its index.
        int level = int.Parse(m_LevelList.options[m_LevelList.value].text);

        if (Constant.MIN_LEVEL <= level && level <= Constant.MAX_LEVEL)
        {
            UserDataUtil.SetCurrentLevel(level,true);
            SceneManager.LoadScene("GameMain");
        }
    }

    public void OnOldLevel()
    {
        // Sets the old-level debug flag before going through the shared level-loading path.
        ABTest.SetDebugOldLevel(true);
        OnLevel();
    }

    public void OnABTest()
    {
        var str = m_AbTestList.options[m_AbTestList.value].text;
        ABTest.SetDebugSetting(str);
        StageBuilder.ClearCache();
        SceneManager.LoadScene("GameMain");
    }

    public void OnBallMarker()
    {
        GameMain.Instance.ShowPlayerMalker();
    }
}
