/*
 * Fits safeAreaContent to the device safe area. Each frame it compares Screen.safeArea with the
 * last rectangle applied. On any change it converts the pixel rectangle into anchors between 0 and
 * 1. E.g. a safe area spanning y 102 to 2325 on a 2436-pixel screen gives vertical anchors of
 * about 0.042 and 0.954.
 */
using UnityEngine;

public class SafeAreaResize : MonoBehaviour
{
    [SerializeField]
    private RectTransform safeAreaContent;

    private Rect m_SafeArea;

    void Update()
    {
        Rect safeArea = Screen.safeArea;
        // m_SafeArea starts as an empty rectangle, so the first frame applies anchors unless the
        // safe area is itself empty.
        if (safeArea == m_SafeArea) return;

        Vector2 anchorMin = safeArea.position;
        Vector2 anchorMax = safeArea.position + safeArea.size;

        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        safeAreaContent.anchorMin = anchorMin;
        safeAreaContent.anchorMax = anchorMax;
        m_SafeArea = safeArea;
    }
}
