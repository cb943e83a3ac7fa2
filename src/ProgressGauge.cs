/*
 * Level progress bar with a level number on the left and the next level number on the right. Awake
 * finds the child images and texts by name. Setup sets the labels and the bar color. Progress
 * fills the front bar and colors the right octagon once the level is complete.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressGauge : MonoBehaviour {

    private Image m_LeftOctagon;
    private Image m_RightOctagon;
    private Image m_FrontBar;
    private Image m_BackBar;
    private Text m_Level;
    private Text m_NextLevel;

    private int m_Value;
    private int m_Max;

	// Use this for initialization
	void Awake () {
        m_LeftOctagon = transform.Find("LeftOctagon").GetComponent<Image>();
        m_RightOctagon = transform.Find("RightOctagon").GetComponent<Image>();
        m_FrontBar = transform.Find("FrontBar").GetComponent<Image>();
        m_BackBar = transform.Find("BackBar").GetComponent<Image>();
        m_Level = transform.Find("Level").GetComponent<Text>();
        m_NextLevel = transform.Find("NextLevel").GetComponent<Text>();

        m_Level.text = m_NextLevel.text = string.Empty;

        Progress(0, 1);
    }

    public void Setup(int level, string materialType)
    {
        m_Level.text = string.Empty + level;

        if (ABTest.IsMapEnabled())
        {
            // At the last level the next-level label is left blank. The last level comes from the
            // map limit when the map variant is on, otherwise from the general limit.
            m_NextLevel.text = level < Constant.MAX_LEVEL_MAP ? string.Empty + (level + 1) : string.Empty;
        }
        else
        {
            m_NextLevel.text = level < Constant.MAX_LEVEL ? string.Empty + (level + 1) : string.Empty;
        }

        Color color = Constant.GetColor(materialType);
        m_FrontBar.color = m_LeftOctagon.color = color;

        Progress(0, 1);
    }
	
	public void Progress(int val, int max)
    {
        // Skips work when the value and maximum are unchanged. The fields start at 0/0, so the
        // Progress(0, 1) call in Awake always runs.
        if (val == m_Value && max == m_Max) return;

        // A full bar also fills the right octagon with the bar color; otherwise it shows the
        // background bar color.
        if (val >= max)
            m_RightOctagon.color = m_FrontBar.color;
        else
            m_RightOctagon.color = m_BackBar.color;

        // E.g. 3 of 4 fills three quarters.
        m_FrontBar.fillAmount = (float)val / max;

        m_Value = val;
        m_Max = max;
    }

    public void SetColor(string materialType)
    {
        Color color = Constant.GetColor(materialType);
        m_FrontBar.color = m_LeftOctagon.color = color;
    }
}
