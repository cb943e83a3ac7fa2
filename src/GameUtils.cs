using System;
using UnityEngine;

/// <summary>
/// Static helpers that load ball, skybox and stage resources by level and difficulty.
/// </summary>
public class GameUtils : MonoBehaviour
{
    /// <summary>
    /// Returns null when no material named Player plus the id exists.
    /// </summary>
    public static Material GetBallMaterial(int ballId)
    {
        return Resources.Load(string.Format("Player/Player{0}", ballId)) as Material;
    }

    /// <summary>
    /// Gets proper skybox in current level.
    /// </summary>
    public static Material GetSkyboxMaterial(LevelInfo levelInfo)
    {
        Material skyboxMaterial;

        // Any difficulty other than Hard and Expert falls back to the Normal skybox.
        switch (levelInfo.difficulty)
        {
            case Difficulty.Hard:
                skyboxMaterial = Resources.Load("Material/SkyboxHard") as Material;
                break;

            case Difficulty.Expert:
                skyboxMaterial = Resources.Load("Material/SkyboxExpert") as Material;
                break;

            case Difficulty.Normal:
            default:
                skyboxMaterial = Resources.Load("Material/SkyboxNormal") as Material;
                break;
        }

        return skyboxMaterial;
    }

    /// <summary>
    /// Creates the stage of current level and sets proper materials.
    /// </summary>
    /// <param name="levelInfo"></param>
    public static GameObject CreateStage(LevelInfo levelInfo)
    {
        // Stage prefabs are named with a two-digit level, e.g. level 7 loads Stage/Level07 and
        // level 123 loads Stage/Level123.
        var resource = Resources.Load(string.Format("Stage/Level{0:D2}", levelInfo.level));
        var stageObj = Instantiate(resource as GameObject);
        // The prefab must have a child named "container"; Expert rotates it.
        var subContainerObj = stageObj.transform.Find("container").gameObject;

        Material material, simpleRoute, objectMaterial, flatMaterial;
        switch (levelInfo.difficulty)
        {
            case Difficulty.Hard:
                material = Resources.Load("Material/Hard") as Material;
                simpleRoute = Resources.Load("Material/HardSimple") as Material;
                objectMaterial = Resources.Load("Material/HardObject") as Material;
                flatMaterial = Resources.Load("Material/HardFlat") as Material;
                break;

            case Difficulty.Expert:
                material = Resources.Load("Material/Expert") as Material;
                simpleRoute = Resources.Load("Material/ExpertSimple") as Material;
                objectMaterial = Resources.Load("Material/ExpertObject") as Material;
                flatMaterial = Resources.Load("Material/ExpertFlat") as Material;
                // Expert reuses the same geometry as Hard but turns the container by -45 degrees
                // around Y.
                subContainerObj.transform.rotation = Quaternion.Euler(0f, -45f, 0f);
                break;

            case Difficulty.Normal:
            default:
                material = Resources.Load("Material/Normal") as Material;
                simpleRoute = Resources.Load("Material/NormalSimple") as Material;
                objectMaterial = Resources.Load("Material/NormalObject") as Material;
                flatMaterial = Resources.Load("Material/NormalFlat") as Material;
                break;
        }

        // Renewal Meshes.
        //
        // Daytime routes are same between Hard/Expert so they are placed in same hierarchy.
        // Their materials are prepared by Environment and Difficulty, then they are choiced
        // by their hierarchy.
        // Night routes are prepared by Environment, Difficulty and Geometry. So we choice
        // one here.
        var renderers = stageObj.GetComponentsInChildren<MeshRenderer>();
        // Each renderer is matched by the name of its Normal material in the prefab, so prefabs
        // must be authored with Normal materials for this mapping to work.
        for (int i = 0, max = renderers.Length; i < max; i++)
        {
            // The shared material is read, so checking a name makes no per-renderer copy.
            if (renderers[i].sharedMaterial.name.Contains("NormalSimple"))
            {
                // Day time simply
                renderers[i].material = simpleRoute;
            }
            else if (renderers[i].sharedMaterial.name.Contains("NormalObject"))
            {
                // Night time Ball holders.
                renderers[i].material = objectMaterial;
            }
            else if (renderers[i].sharedMaterial.name.Contains("NormalFlat"))
            {
                // Night time Flat stage.
                renderers[i].material = flatMaterial;
            }
            else
            {
                // Day time stage with normal/complicated routes.
                renderers[i].material = material;
            }
        }

        return stageObj;
    }
}
