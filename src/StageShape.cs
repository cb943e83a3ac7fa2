/*
 * Controls one stage shape prefab. Awake looks up the container, goal, goal base and flag marker
 * by fixed child paths, and Setup then configures the goal parts, materials, rotation, crystal and
 * optional goal light before hiding the shape until its owner shows it. SetMaterial swaps each
 * renderer's materials for the given material type by matching substrings of the current material
 * names. The remaining methods answer goal queries, toggle visibility and play the goal light.
 */
using UnityEngine;

public class StageShape : MonoBehaviour
{
    private GameObject m_Container = null;
    private GameObject m_GoalBottom = null;

    private GameObject m_GoalFlag = null;
    private FlagPosition m_FlagPosition = null;

    private GoalLight m_GoalLight = null;

    private Goal m_Goal = null;

    /// <summary>
    /// True only when Setup was given bGoal; StageContinuous passes that only for the final shape.
    /// </summary>
    private bool m_bGoal = false;

    /// <summary>
    /// index is handed to the crystal, bGoal marks the final shape, rotationY is added to the
    /// container's yaw, and crystalNo picks a crystal marker, where 0 or less means no crystal.
    /// </summary>
    public void Setup(int index, bool bGoal, string materialType, float rotationY, int crystalNo)
    {
        m_bGoal = bGoal;

        m_GoalBottom.SetActive(bGoal);
        if (bGoal)
        {
            var resource = (GameObject)Resources.Load("Shape/Shape_Flag");
            // The flag is parented to the container so it turns with it, then moved to the
            // FlagPosition marker.
            m_GoalFlag = Instantiate(resource, m_Container.transform);
            m_GoalFlag.transform.position = m_FlagPosition.transform.position;
        }

        // Runs after the flag exists so its BaseFlag material is swapped too; the crystal is
        // created later and is set up on its own.
        SetMaterial(materialType);

        Vector3 prevRotation = m_Container.transform.rotation.eulerAngles;
        Vector3 nextRotation = m_Container.transform.rotation.eulerAngles;
        nextRotation.y += rotationY;
        m_Container.transform.rotation = Quaternion.Euler(nextRotation);

        if (bGoal)
        {
            Vector3 flagRotation = m_GoalFlag.transform.rotation.eulerAngles;
            // Undoes the container's turn for the flag: with a previous container yaw of 0 and
            // rotationY 90, the flag's yaw rose from f to f + 90 and is set back to f.
            flagRotation.y = flagRotation.y - prevRotation.y - rotationY;
            m_GoalFlag.transform.rotation = Quaternion.Euler(flagRotation);
        }

        if (crystalNo > 0)
        {
            CrystalPosition[] crystalPositions = GetComponentsInChildren<CrystalPosition>();
            if (crystalPositions.Length > 0)
            {
                // Markers are chosen 1-based and wrap: with 3 markers, crystalNo 1 picks the first
                // and 4 picks the first again.
                CrystalPosition position = crystalPositions[(crystalNo - 1) % crystalPositions.Length];

                Crystal crystal = CreateCrystal();
                crystal.Setup(index, materialType);
                crystal.transform.position = position.GetPosition();
            }
        }

        // Each shape gets a goal light at its Goal when the ABTest flag is on, not just the final
        // one.
        if (ABTest.IsFlagAndGoalShinyEnabled())
        {
            var goalLightResource = (GameObject)Resources.Load("FX/GoalLight");
            var goalLightObj = Instantiate(goalLightResource, transform);
            this.m_GoalLight = goalLightObj.GetComponent<GoalLight>();
            m_GoalLight.gameObject.transform.position = m_Goal.transform.position;
        }

        // Left hidden; StageContinuous shows it when it becomes current.
        gameObject.SetActive(false);
    }

    // BaseFlatNoShadow
    // BaseFlat
    // BaseGradientLowNoShadow
    // BaseGradientLow
    // BaseMoverNoShadow
    // BaseMover
    // BaseGradientNoShadow
    // BaseFlag
    // DebugRoad
    // Crystal_diamond
    //
    // materialtype
    // Flat
    // FlatNoShadow
    // Gradient
    // GradientNoShadow

    public void SetMaterial(string materialType)
    {
        // Renderers named with Beam Geometry are skipped. The checks are ordered so longer names
        // come first, because BaseFlatNoShadow also contains BaseFlat and BaseGradientLowNoShadow
        // contains BaseGradientLow. Mover materials are shared for all types, crystal materials
        // are kept, and any other name falls back to the type's Gradient. The new array is
        // assigned once per renderer.
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            if (meshRenderer.gameObject.name.Contains("Beam Geometry"))
            {
                continue;
            }

            Material[] materials = new Material[meshRenderer.materials.Length];
            for (int n = 0; n < meshRenderer.materials.Length; n++)
            {
                Material material;
                if (meshRenderer.materials[n].name.Contains("BaseFlatNoShadow"))
                {
                    material = (Material)Resources.Load("Material/" + materialType + "/FlatNoShadow");
                }
                else if (meshRenderer.materials[n].name.Contains("BaseFlat"))
                {
                    material = (Material)Resources.Load("Material/" + materialType + "/Flat");
                }
                else if (meshRenderer.materials[n].name.Contains("BaseGradientLowNoShadow"))
                {
                    material = (Material)Resources.Load("Material/" + materialType + "/GradientNoShadow");
                }
                else if (meshRenderer.materials[n].name.Contains("BaseGradientLow"))
                {
                    material = (Material)Resources.Load("Material/" + materialType + "/Gradient");
                }
                else if (meshRenderer.materials[n].name.Contains("BaseMoverNoShadow"))
                {
                    material = (Material)Resources.Load("Material/BaseMoverNoShadow");
                }
                else if (meshRenderer.materials[n].name.Contains("BaseMover"))
                {
                    material = (Material)Resources.Load("Material/BaseMover");
                }
                else if (meshRenderer.materials[n].name.Contains("BaseGradientNoShadow"))
                {
                    material = (Material)Resources.Load("Material/" + materialType + "/GradientNoShadow");
                }
                else if (meshRenderer.materials[n].name.Contains("BaseFlag"))
                {
                    // The flag gets its own material only with the ABTest flag on; otherwise it
                    // looks like plain flat geometry.
                    if (ABTest.IsFlagAndGoalShinyEnabled())
                    {
                        material = (Material)Resources.Load("Material/" + materialType + "/Flag");
                    }
                    else
                    {
                        material = (Material)Resources.Load("Material/" + materialType + "/FlatNoShadow");
                    }
                }
                else if (meshRenderer.materials[n].name.Contains("DebugRoad"))
                {
                    material = (Material)Resources.Load("Material/" + materialType + "/Gradient");
                }
                else if (meshRenderer.materials[n].name.Contains("Crystal"))
                {
                    material = meshRenderer.materials[n];
                }
                else
                {
                    material = (Material)Resources.Load("Material/" + materialType + "/Gradient");
                }

                materials[n] = material;
            }
            meshRenderer.materials = materials;
        }

    }

    /// <summary>
    /// Loads the crystal prefab and parents it to the container so it follows the shape's rotation;
    /// a missing prefab is only logged.
    /// </summary>
    private Crystal CreateCrystal()
    {
        var resource = (GameObject)Resources.Load("Crystal/Crystal_diamond");
        if (resource == null)
        {
            Debug.LogError("Crystal not found");
        }
        var crystal = Instantiate(resource, m_Container.transform);
        return crystal.GetComponent<Crystal>();
    }

    // ゴール地点にいるかではない
    // そのシェイプがゴール地点かどうか

    public bool IsGoalShape()
    {
        // Reports the bGoal value given to Setup.
        return m_bGoal;
    }

    /// <summary>
    /// Delegates to the Goal child's own detection.
    /// </summary>
    public bool DetectedTouchingGoal()
    {
        return m_Goal.IsPlayerDetected();
    }

    public Vector3 GetGoalPosition()
    {
        return m_Goal.transform.position;
    }

    /// <summary>
    /// Midpoint between the shape's origin and its goal point.
    /// </summary>
    public Vector3 GetMidPosition()
    {
        return (m_Goal.transform.position + transform.position) / 2;
    }

    // けしける
    public void Fadeout()
    {
        // Hides the shape at once, with no gradual fade.
        gameObject.SetActive(false);
    }

    public void Fadein()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// m_GoalLight exists only if Setup ran with the ABTest flag on.
    /// </summary>
    public void PlayGoalLight()
    {
        this.m_GoalLight.PlayGoalAnimation();
    }

    //
    // MonoBehaviour
    //

    private void Awake()
    {
        // The prefab must contain container, container/Goal, container/GoalBottom and
        // container/FlagPosition, with the matching components, since Setup and the goal queries
        // use them.
        m_Container = transform.Find("container").gameObject;
        m_Goal = transform.Find("container/Goal").GetComponent<Goal>();
        m_GoalBottom = transform.Find("container/GoalBottom").gameObject;
        m_FlagPosition = transform.Find("container/FlagPosition").GetComponent<FlagPosition>();
    }

    /// <summary>
    /// Removes the goal light together with the shape.
    /// </summary>
    private void OnDestroy()
    {
        if (m_GoalLight != null)
        {
            Destroy(m_GoalLight.gameObject);
        }
    }

}
