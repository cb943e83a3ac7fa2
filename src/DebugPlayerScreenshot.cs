/*
 * Editor capture tool that saves a PNG of the player model for each achievement item id. Update
 * picks the next id, activates one of four player objects according to the id's range and sets
 * bToTake. OnPostRender then reads the rendered screen, writes it under Resources/UI/Ball named by
 * the id and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Threading;

public class DebugPlayerScreenshot : MonoBehaviour
{
    [SerializeField] GameObject player1;
    [SerializeField] GameObject player2;
    [SerializeField] GameObject player3;
    [SerializeField] GameObject player4;

    // Use this for initialization
    void Start()
    {
        // Every achievement is queued, whatever its reward type.
        foreach (var data in Constant.GetAchievementDataList())
        {
            ids.Add(data.itemId);
        }
    }

    bool bToTake;
    int ballId;

    List<int> ids = new List<int>();

    // Update is called once per frame
    void Update()
    {
        if (bToTake)
            return;

        if (ids.Count <= 0)
            return;

        ballId = ids[0];
        ids.RemoveAt(0);


        player1.SetActive(false);
        player2.SetActive(false);
        player3.SetActive(false);
        player4.SetActive(false);
        // Ids below 200 use player1 and ids from 200 to 299 use player2, each with the material
        // Player/Player{id}. Ids from 300 to 399 show player3, and anything else shows player4.
        // For example, id 215 shows player2 with material Player215.
        if (ballId < 300)
        {
            player1.SetActive(ballId < 200);
            player2.SetActive(ballId >= 200);

            var target = ballId < 200 ? player1 : player2;
            Material mat = Resources.Load(string.Format("Player/Player{0}", ballId)) as Material;

            var renderers = target.GetComponentsInChildren<MeshRenderer>();

            foreach (var renderer in renderers)
            {
                renderer.material = mat;
            }
        }
        else if (ballId < 400)
        {
            player3.SetActive(true);
        }
        else
        {
            player4.SetActive(true);
        }

        Thread.Sleep(100);

        bToTake = true;
    }

    void OnPostRender()
    {
        if (bToTake == false)
            return;

        var width = Screen.width;
        var height = Screen.height;
        var tex = new Texture2D(width, height);

        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();

        var bytes = tex.EncodeToPNG();
        Destroy(tex);

        string path = Application.dataPath + "/Resources/UI/Ball/" + ballId + ".png";
        File.WriteAllBytes(path, bytes);

        bToTake = false;
    }
}
