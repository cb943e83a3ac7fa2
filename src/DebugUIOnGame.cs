/*
 * Shows a marker that follows the player's screen position each LateUpdate once ShowPlayerMalker
 * is called. Setup must provide the GameContent before that.
 */
using UnityEngine;

public class DebugUIOnGame : MonoBehaviour
{
    GameContent gameContent;

    [SerializeField] RectTransform ballMarker;

    bool bPlayerMalker;

    public void Start()
    {
        ballMarker.gameObject.SetActive(false);
    }

    public void Setup(GameContent gameContent)
    {
        this.gameContent = gameContent;
    }

    public void ShowPlayerMalker()
    {
        ballMarker.gameObject.SetActive(true);

        bPlayerMalker = true;
    }

    void LateUpdate()
    {
        if(bPlayerMalker)
        {
            // Converts the player's world position through the main camera into screen space for
            // the marker's RectTransform.
            Vector3 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, gameContent.playerControl.gameObject.transform.position);
            ballMarker.position = pos;
        }
    }
}
