/*
 * Modal message box that hides itself at Start. Show sets the text of its Window/Text child and
 * activates it. OnClose or the Escape key hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageDialog : MonoBehaviour
{
    bool isShowing;

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
        isShowing = false;
    }

    public void Show(string message)
    {
        Text txt = this.transform.Find("Window/Text").GetComponent<Text>();
        txt.text = message;
        gameObject.SetActive(true);
        isShowing = true;
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
        isShowing = false;
    }

    public bool IsShowing()
    {
        return isShowing;
    }

    private void Update()
    {
        // Update only runs while the object is active, so Escape is only handled while the dialog
        // is on screen.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (IsShowing()) OnClose();
        }
    }
}
