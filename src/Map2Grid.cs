/*
 * Stores the level and callback given to Setup, and passes the level to the callback when clicked;
 * before Setup, a click does nothing.
 */
using System;
using UnityEngine;

public class Map2Grid : MonoBehaviour
{
    private Action<int> m_OnClick;
    private int m_Level;

    public void Setup(int level, Action<int> onClick)
    {
        m_Level = level;
        m_OnClick = onClick;
    }
    public void OnGridClick()
    {
        if(m_OnClick != null)
        {
            m_OnClick(m_Level);
        }
    }
}
