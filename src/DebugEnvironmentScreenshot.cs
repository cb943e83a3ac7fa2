/*
 * Editor capture tool that renders each environment reward in turn and saves one PNG per reward
 * id. Update takes the next id, applies that environment material to the shape and shows the
 * matching entry of m_Envs, or the skybox when that entry is null, then sets bToTake. OnPostRender
 * runs after the camera renders; it reads the screen, writes the file and clears the flag so the
 * next id can start.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public class DebugEnvironmentScreenshot : MonoBehaviour
{
    [SerializeField] StageShape m_Shape;
    [SerializeField] GameObject[] m_Envs;
    [SerializeField] Material m_SkyboxMaterial;

    Skybox m_Skybox;
    Camera m_Camera;

    void Start()
    {
        m_Skybox = GetComponent<Skybox>();
        m_Camera = GetComponent<Camera>();

        // Only achievements whose reward is an Environment are queued, in list order.
        List<Constant.AchievementData> list = Constant.GetAchievementDataList().Where(m => m.rewardType == Constant.AchievementRewardType.Environment).ToList();

        foreach(Constant.AchievementData data in list)
        {
            ids.Add(data.itemId);
        }
    }

    bool bToTake;
    int m_Id;
    int m_Index;

    List<int> ids = new List<int>();

    void Update()
    {
        if(bToTake)
        {
            return;
        }

        if (ids.Count<=0)
        {
            return;
        }

        m_Id = ids[0];
        ids.RemoveAt(0);

        string env = "Environment" + m_Id;

        m_Shape.SetMaterial(env);

        foreach (var e in m_Envs)
        {
            if(e!=null)
            { 
                e.SetActive(false);
            }
        }

        // m_Envs is indexed by capture count rather than by id, so its order must match the order
        // of the queued ids.
        var target = m_Envs[m_Index];

        if(target==null)
        {
            m_Camera.clearFlags = CameraClearFlags.Skybox;
            m_Skybox.material = m_SkyboxMaterial;
        }
        else
        {
            // 환경 사진
            m_Camera.clearFlags = CameraClearFlags.SolidColor;
            m_Camera.backgroundColor = Color.black;
            target.SetActive(true);

        }

        Thread.Sleep(1000);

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

        string path = Application.dataPath + "/Resources/UI/Environment/" + m_Id + ".png";
        File.WriteAllBytes(path, bytes);
        m_Index++;

        bToTake = false;
    }
}
