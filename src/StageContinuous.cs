/*
 * Runs a vertical chain of stage shapes: the current shape is shown while the next one is built
 * hidden, and the two are swapped as the player falls from one onto the other. Setup builds the
 * first pair, and Update drives a state machine from Idle to FallFromShape to FallToShape and back
 * to Idle, or to Goal on the final shape. ChangeState runs exit actions for the old state and
 * entry actions for the new one, firing the onLand and onShapeChanged callbacks. FixedUpdate caps
 * the player's speed while falling, and when a new level uses a different material type the skybox
 * colours blend over about a third of a second. SetPlayer must supply the player before a fall or
 * an IsDead check, since both read its transform.
 */
using System;
using UnityEngine;

public class StageContinuous : MonoBehaviour
{
    /// <summary>
    /// Used twice: as how far below the goal point the player must drop before the shapes swap, and
    /// as how far below the player the next shape is placed.
    /// </summary>
    private static readonly float ENOUGH_FALLING_DISTANCE = -12.0f;
    /// <summary>
    /// Margin above the next shape's origin at which the player counts as landed.
    /// </summary>
    private static readonly float ENOUGH_CLOSE_DISTANCE = 0.5f;
    /// <summary>
    /// How far below the lower of the shape origin and its goal point the player must be before
    /// IsDead reports true.
    /// </summary>
    private static readonly float DISTANCE_SUFFICIENT_TO_JUDGE_DEATH = -20.0f;

    private enum State
    {
        Idle,
        FallFromShape,
        FallToShape,
        Goal,
    }

    /// <summary>
    /// currentShape is the shape the player stands on; nextShape is built hidden and becomes
    /// current on the swap, or is null once the final shape is current.
    /// </summary>
    private StageShape currentShape = null;
    private StageShape nextShape = null;

    private GameObject m_Player = null;
    private Rigidbody m_PlayerRigidbody = null;
    private PlayerControl m_PlayerControl = null;
    /// <summary>
    /// Set only when the final shape becomes current; until then GetGoalPosition and PlayGoalLight
    /// have no shape to use.
    /// </summary>
    private StageShape m_GoalShape;

    private StageBuilder.StageInfo currentStageInfo;
    private StageBuilder.ShapeIndex currentShapeIndex;
    /// <summary>
    /// Filled by CreateAndSetNextShape and copied into currentShapeIndex when the fall swaps
    /// shapes.
    /// </summary>
    private StageBuilder.ShapeIndex nextShapeIndex;

    /// <summary>
    /// Set on entering Goal and never cleared here; read through DetectedTouchingGoal.
    /// </summary>
    private bool m_bGoal;
    private float m_FallFromShapeY;
    private float m_FallToShapeY;

    private string m_MaterialType;
    /// <summary>
    /// A copy of the skybox resource made in Setup, so the background blend edits this copy rather
    /// than the loaded asset.
    /// </summary>
    private Material m_SkyboxMaterial;
    private Color m_BgPrevTop;
    private Color m_BgPrevBottom;
    private Color m_BgNextTop;
    private Color m_BgNextBottom;
    /// <summary>
    /// Blend factor for the skybox colours, from 0 up to at least 1.
    /// </summary>
    private float m_BgElapsedTime;
    private bool m_bBgPlay;

    private State m_TransitionState;

    private Action<StageShape> onShapeChanged { get; set; }
    /// <summary>
    /// Called with level, shape index and the level's shape count after each landing.
    /// </summary>
    private Action<int, int, int> onLand { get; set; }

    public string GetMaterial()
    {
        return this.m_MaterialType;
    }

    /// <summary>
    /// Walks the level's shape list counting entries; if an entry exists at index + 1 it returns
    /// that index in the same level, otherwise index 0 of the next level. With four shapes, index 1
    /// gives (level, 2) and index 3 gives (level + 1, 0).
    /// </summary>
    private StageBuilder.ShapeIndex GetNextShapeIndex(int level, int index)
    {
        StageBuilder.StageInfo stageInfo = StageBuilder.CachedStageInfo(level);

        var n = 0;
        foreach (var shapeInfo in stageInfo.shapeList)
        {
            if (n == index + 1)
            {
                return new StageBuilder.ShapeIndex
                {
                    level = level,
                    index = index + 1,
                };
            }

            n++;
        }

        return new StageBuilder.ShapeIndex
        {
            level = level + 1,
            index = 0,
        };
    }

    /// <summary>
    /// Only shape index 3 of MAX_LEVEL counts as final, so the chain ends there.
    /// </summary>
    private bool IsFinalShape(int level, int index)
    {
        return level == Constant.MAX_LEVEL && index == 3;
    }

    /// <summary>
    /// Builds the starting shape shown and the following shape hidden, loads the level's material
    /// type and a skybox copy, then enters Idle. Because the default state is already Idle,
    /// ChangeState also runs Idle's exit action, pausing haptics before the entry action resumes
    /// them and reports the shape. onShapeChanged is called without a null check, so it must be
    /// non-null.
    /// </summary>
    public void Setup(int level, int beginningShapeIndex, Action<StageShape> onShapeChanged, Action<int, int, int> onLand)
    {
        this.currentShapeIndex = new StageBuilder.ShapeIndex
        {
            level = level,
            index = beginningShapeIndex,
        };

        this.onShapeChanged = onShapeChanged;
        this.onLand = onLand;

        this.currentStageInfo = StageBuilder.CachedStageInfo(level);

        this.currentShape = CreateShape(level, beginningShapeIndex);
        this.currentShape.gameObject.SetActive(true);

        this.CreateAndSetNextShape(level, beginningShapeIndex);

        this.m_MaterialType = StageBuilder.GetMaterialType(level);
        this.m_bGoal = false;
        this.m_FallFromShapeY = 0.0f;
        this.m_FallToShapeY = 0.0f;

        var skyboxResouce = GetSkyboxResource(this.m_MaterialType);
        m_SkyboxMaterial = new Material(skyboxResouce);
        SetSkybox(m_SkyboxMaterial);

        ChangeState(State.Idle);
    }

    /// <summary>
    /// On the final shape, the goal shape is taken from currentShape, so currentShape must already
    /// hold the shape at (level, index); both callers assign it first.
    /// </summary>
    private void CreateAndSetNextShape(int level, int index)
    {
        if (IsFinalShape(level, index))
        {
            this.m_GoalShape = currentShape;
            nextShape = null;
        }
        else
        {
            var nextIndex = GetNextShapeIndex(level, index);

            this.nextShapeIndex = nextIndex; // メンバに持たせておく必要はない

            // Kept hidden so only one shape shows until the fall swaps them.
            nextShape = CreateShape(nextIndex.level, nextIndex.index);
            nextShape.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Finds the shapeIndex-th entry of the level's shape list, logging an error and returning null
    /// if the list is shorter. Otherwise it instantiates the named shape under this object and sets
    /// it up with its rotation, final flag and crystal number.
    /// </summary>
    private StageShape CreateShape(int level, int shapeIndex)
    {
        var stageInfo = StageBuilder.CachedStageInfo(level);
        var materialType = StageBuilder.GetMaterialType(level);

        StageBuilder.ShapeInfo? shapeInfoNull = null;
        var n = 0;
        foreach (var shapeInfo in stageInfo.shapeList)
        {
            if (n == shapeIndex)
            {
                shapeInfoNull = shapeInfo;
                break;
            }
            n++;
        }

        if (shapeInfoNull == null)
        {
            Debug.LogError("ShapeInfo not found. level=" + level + ", index=" + shapeIndex);
            return null;
        }

        GameObject shapeObj = StageBuilder.GenerateShape(shapeInfoNull.Value.name, gameObject);
        StageShape shape = shapeObj.GetComponent<StageShape>();

        bool isFinal = IsFinalShape(level, shapeIndex);
        // A crystal already recorded as collected is passed as 0, which StageShape.Setup treats as
        // no crystal.
        int crystal = UserDataUtil.HasGotCrystal(level, shapeIndex) ? 0 : shapeInfoNull.Value.crystal;
        shape.Setup(shapeIndex, isFinal, materialType, shapeInfoNull.Value.rotation, crystal);

        return shape;
    }

    /// <summary>
    /// Idle waits for the current shape's goal trigger, the two fall states wait for the player's
    /// height to cross a threshold, and Goal has no case, so once reached it is final. The
    /// background blend advances every frame whatever the state.
    /// </summary>
    private void Update()
    {
        var currentShape = this.currentShape;

        switch (m_TransitionState)
        {
            case State.Idle:
                // A goal touch on the final shape ends the run; on any other shape it starts the
                // drop towards the next one.
                if (currentShape.DetectedTouchingGoal() == true)
                {
                    if (currentShape.IsGoalShape() == true)
                    {
                        ChangeState(State.Goal);
                    }
                    else
                    {
                        ChangeState(State.FallFromShape);
                    }
                }
                break;

            case State.FallFromShape:
                // Waits until the player is 12 units below the goal point before swapping shapes.
                if (m_Player.transform.position.y <= m_FallFromShapeY)
                {
                    ChangeState(State.FallToShape);
                }
                break;

            case State.FallToShape:
                // Landing is declared once the player is within 0.5 units above the new shape's
                // origin.
                if (m_Player.transform.position.y <= m_FallToShapeY)
                {
                    ChangeState(State.Idle);
                }
                break;
        }

        UpdateBackground();
    }

    /// <summary>
    /// Idle and Goal leave the velocity untouched; the cap applies only while falling.
    /// </summary>
    private void FixedUpdate()
    {
        switch (m_TransitionState)
        {
            case State.FallFromShape:
            case State.FallToShape:
                {
                    // 自由落下の速度が速すぎるため、強制的に fixed update で速度を制限しています。
                    Vector3 velocity = Vector3.ClampMagnitude(m_PlayerRigidbody.velocity, 40.0f);
                    // ClampMagnitude keeps the direction and shortens the vector only when its
                    // length exceeds 40.
                    m_PlayerRigidbody.velocity = velocity;
                }
                break;
        }
    }

    /// <summary>
    /// Leaving FallToShape reports the landing with the index of the shape just landed on, which
    /// entry to FallToShape already made current.
    /// </summary>
    private void ChangeState(State state)
    {
        switch (m_TransitionState)
        {
            case State.FallToShape:
                if (onLand != null)
                {
                    onLand(currentShapeIndex.level, currentShapeIndex.index, currentStageInfo.shapeList.Count);
                }
                break;

            case State.Idle:
                if (m_PlayerControl != null)
                {
                    m_PlayerControl.PauseHaptic();
                }
                break;
        }

        m_TransitionState = state;

        switch (m_TransitionState)
        {
            case State.Goal:
                m_bGoal = true;
                break;

            case State.Idle:
                currentShape.gameObject.SetActive(true);
                if (m_PlayerControl != null)
                {
                    m_PlayerControl.ResumeHaptic();
                }
                onShapeChanged(currentShape);
                break;

            case State.FallFromShape:
                // Threshold is relative to the goal: a goal point at y = 5 gives -7.
                m_FallFromShapeY = currentShape.GetGoalPosition().y + ENOUGH_FALLING_DISTANCE;
                break;

            case State.FallToShape:
                // Horizontal speed is zeroed so the player drops straight down onto the shape
                // placed directly below.
                m_PlayerRigidbody.velocity = new Vector3(0.0f, m_PlayerRigidbody.velocity.y, 0.0f);
                Vector3 position = m_Player.transform.position;
                position.y += ENOUGH_FALLING_DISTANCE;
                // Places the next shape 12 units below the player's position at this moment, under
                // where the player is falling.
                nextShape.transform.position = position;

                currentShape.gameObject.SetActive(false);
                // The old shape is destroyed here; its OnDestroy also removes any goal light it
                // created.
                Destroy(currentShape.gameObject);
                nextShape.gameObject.SetActive(true);
                // With the new shape at y = -19, landing is declared at y = -18.5.
                m_FallToShapeY = nextShape.transform.position.y + ENOUGH_CLOSE_DISTANCE;

                // Null reports that no shape is underfoot while falling.
                onShapeChanged(null);

                currentShape = nextShape;
                // Takes the index computed when this next shape was built, so the shape and its
                // index stay paired.
                currentShapeIndex = nextShapeIndex;
                currentStageInfo = StageBuilder.CachedStageInfo(currentShapeIndex.level);

                var prevMaterialType = this.m_MaterialType;
                // The old type is kept so a level change to a different material can be detected
                // below.
                this.m_MaterialType = StageBuilder.GetMaterialType(currentShapeIndex.level);

                // Must follow the swap, because on the final shape it records currentShape as the
                // goal shape.
                CreateAndSetNextShape(currentShapeIndex.level, currentShapeIndex.index);

                if (prevMaterialType != this.m_MaterialType)
                {
                    // マテリアルが変化する場合は背景を変化させるアニメーションを再生する
                    PlayBackground(this.m_MaterialType);
                }

                break;
        }
    }

    /// <summary>
    /// Caches the Rigidbody and PlayerControl of the given object; a missing PlayerControl only
    /// skips the haptic calls.
    /// </summary>
    public void SetPlayer(GameObject player)
    {
        m_Player = player;
        m_PlayerRigidbody = m_Player.GetComponent<Rigidbody>();
        m_PlayerControl = m_Player.GetComponent<PlayerControl>();
    }

    public void SetSkybox(Material material)
    {
        RenderSettings.skybox = material;
    }

    /// <summary>
    /// Assigns the loaded resource itself, not the copy, so a later background blend edits
    /// m_SkyboxMaterial while this other material is shown.
    /// </summary>
    public void SetSkybox(string pattern)
    {
        var skybox = GetSkyboxResource(pattern);
        SetSkybox(skybox);
    }

    private Material GetSkyboxResource(string materialType)
    {
        // Loads Material/<type>/Skybox from Resources; a missing asset gives null.
        return (Material)Resources.Load("Material/" + materialType + "/Skybox");
    }

    public Material GetSkybox()
    {
        return RenderSettings.skybox;
    }

    /// <summary>
    /// Only judged in Idle, since the fall states take the player far below the shape on purpose.
    /// With the shape origin at y = 0 and its goal at y = -3, the player dies at y &lt;= -23.
    /// </summary>
    public bool IsDead()
    {
        if (m_TransitionState != State.Idle)
        {
            return false;
        }

        return m_Player.transform.position.y <= Mathf.Min(currentShape.transform.position.y, currentShape.GetGoalPosition().y) + DISTANCE_SUFFICIENT_TO_JUDGE_DEATH;
    }

    public bool DetectedTouchingGoal()
    {
        return m_bGoal;
    }

    public Vector3 GetGoalPosition()
    {
        return m_GoalShape.GetGoalPosition();
    }

    public int GetCurrentIndex()
    {
        return currentShapeIndex.index;
    }

    public int GetShapeNum()
    {
        return currentStageInfo.shapeList.Count;
    }

    // 指定した背景に変更するアニメーションを再生する
    private void PlayBackground(string materialTypeTo)
    {
        // Starts from the copy's current colours, so a blend already running resumes from its mid
        // colours rather than jumping; _Color2 holds the top and _Color1 the bottom.
        m_BgPrevTop = m_SkyboxMaterial.GetColor("_Color2");
        m_BgPrevBottom = m_SkyboxMaterial.GetColor("_Color1");

        var skyboxResouce = this.GetSkyboxResource(materialTypeTo);
        m_BgNextTop = skyboxResouce.GetColor("_Color2");
        m_BgNextBottom = skyboxResouce.GetColor("_Color1");

        m_BgElapsedTime = 0.0f;
        m_bBgPlay = true;
    }

    // 背景のアニメーションを更新する
    private void UpdateBackground()
    {
        // The blend factor grows by 3 × deltaTime per frame, so the blend lasts about a third of a
        // second (about 20 frames at 60 fps). Color.Lerp clamps the factor to 1, and the flag is
        // cleared only after colours have been written at a factor of 1 or more, so the final
        // colours are exact.
        if (!m_bBgPlay)
        {
            return;
        }

        var colorTop = Color.Lerp(m_BgPrevTop, m_BgNextTop, m_BgElapsedTime);
        m_SkyboxMaterial.SetColor("_Color2", colorTop);

        var colorBottom = Color.Lerp(m_BgPrevBottom, m_BgNextBottom, m_BgElapsedTime);
        m_SkyboxMaterial.SetColor("_Color1", colorBottom);

        if (m_BgElapsedTime >= 1.0f)
        {
            m_bBgPlay = false;
        }

        m_BgElapsedTime += Time.deltaTime * 3.0f;
    }

    /// <summary>
    /// Shows the current shape and hides the next one if there is one.
    /// </summary>
    public void ActivateCurrentShapeAndDeactivateOthers()
    {
        currentShape.gameObject.SetActive(true);
        if (nextShape != null)
        {
            nextShape.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Needs the final shape to be current and its goal light created, which StageShape only does
    /// when the ABTest flag is on.
    /// </summary>
    public void PlayGoalLight()
    {
        this.m_GoalShape.PlayGoalLight();
    }

    /// <summary>
    /// Applies the material to both built shapes so the hidden next shape matches once shown.
    /// </summary>
    public void SetMaterial(string pattern)
    {
        currentShape.SetMaterial(pattern);

        if (nextShape != null)
        {
            nextShape.SetMaterial(pattern);
        }
    }
}
