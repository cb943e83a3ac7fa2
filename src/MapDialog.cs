/*
 * Popup for one map level. Show stores the level and callback, writes the level number and crystal
 * count, picks the normal or full crystal icon, then activates the object. OnClick hands the
 * stored level to the callback, and Close hides the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MapDialog : MonoBehaviour
{
	[SerializeField] private Text levelText;
	[SerializeField] private Text crystalText;
	[SerializeField] private Image crystalImage;
	[SerializeField] private Image crystalFullImage;
	private int m_Level;

	private Action<int> m_OnClick;
	
	public void Show(int level, int crystalNum, int crystalMax, Action<int> onClick)
	{
		m_Level = level;
		m_OnClick = onClick;
		
		levelText.text = string.Empty + level;

		// A level with no crystals hides both icons and the count.
		if (crystalMax == 0)
		{
			crystalImage.enabled = false;
			crystalFullImage.enabled = false;
			crystalText.text = string.Empty;
		}
		else
		{
			// Full only when the counts match exactly, e.g. 3/3; 2/3 shows the normal icon.
			bool full = crystalNum == crystalMax;
			crystalImage.enabled = !full;
			crystalFullImage.enabled = full;
			
			crystalText.text = string.Empty + crystalNum + "/" + crystalMax;
		}
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	public void OnClick()
	{
		if (m_OnClick != null)
		{
			m_OnClick(m_Level);
		}
	}
}
