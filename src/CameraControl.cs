/*
 * Places a follow camera by screen orientation, pulls it along its forward axis to the distance
 * where the fixed design width fits the real screen, and records its offset from the player. Each
 * LateUpdate then eases it toward the player's position plus that offset. PlayOverview suspends
 * following while a DOTween sequence flies along the stage's shapes, and the flag it clears on
 * completion hands control back to Trace.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    [SerializeField]
    private float Speed = 8;
    private GameObject m_Player;
    private Vector3 m_Offset;
    private bool m_bOverview;
    private Sequence m_OverviewSquence;

    private Camera m_Camera;
    private Skybox m_Skybox;

    // Initial camera positions.
    private readonly Vector3 INIT_POS_PORTRAIT = new Vector3(0.0f, 11.2f, -13.0f);
    private readonly Vector3 INIT_POS_LANDSCAPE = new Vector3(0.0f, 6.5f, -7.4f);

    // Overview intervals.
    private readonly float OVERVIEW_DURATION_PER_SHAPE = 0.8f;




    private void Awake()
    {
        // Setup and the skybox setters use these cached components, so Setup must not run before
        // Awake.
        m_Camera = GetComponent<Camera>();
        m_Skybox = GetComponent<Skybox>();
    }

    public void Setup(GameObject player, ScreenOrientation orientation)
    {
        // Landscape swaps the fixed design width and height, so the fitting below always uses the
        // design size in the screen's orientation.
        float width, height;
        switch(orientation)
        {
            case ScreenOrientation.Portrait:
            case ScreenOrientation.PortraitUpsideDown:
                width = Constant.FIX_WIDTH;
                height = Constant.FIX_HEIGHT;
                transform.position = INIT_POS_PORTRAIT;
                break;
            default:    // Landscape both.
                width = Constant.FIX_HEIGHT;
                height = Constant.FIX_WIDTH;
                transform.position = INIT_POS_LANDSCAPE;
                break;
        }

        // World space radius.
        float radius = Vector3.Distance(Vector3.zero, transform.position);

        // World space Height.
        float worldHeight = 2f * radius * Mathf.Tan(m_Camera.fieldOfView * 0.5f * Mathf.Deg2Rad);

        // World space Width.
        float worldWidth = worldHeight * width / height;

        // Width2Height calculated.
        float aspectW2H = worldWidth / m_Camera.aspect;

        // Distance from top to bottom of game screen.
        float distance = (aspectW2H * 0.5f) / Mathf.Tan(m_Camera.fieldOfView * 0.5f * Mathf.Deg2Rad);

        // Move Camera to possible near its position that shows all width of the screen.
        transform.Translate(m_Camera.transform.forward * (radius - distance), Space.World);


        // The camera now sits where the design width fills the screen. With a 60° field of view at
        // the portrait start (radius about 17.2), the width is about 11.2 units; a 9:16 screen
        // needs a view height of about 19.9, reached at about 17.2, so the step is tiny. Narrower
        // screens pull the camera back.
        m_Offset = transform.position - player.transform.position;
        m_Player = player;
        m_bOverview = false;

        // Rotation is set only here; Trace and the overview tween change position alone.
        transform.LookAt(player.transform);
    }

    // Reset to initial position.
    public void Reset()
    {
        transform.position = m_Player.transform.position + m_Offset;
    }

    private void LateUpdate()
    {
        Trace();
    }

    // Trace to m_Player.
    public void Trace()
    {
        // Does nothing before Setup, and also during an overview so that it doesn't fight the path
        // tween.
        if(m_Player == null)
        {
            return;
        }

        if (m_bOverview)
        {
            return;
        }

        // Vector3.Lerp clamps its factor to 0..1. With Speed 8 at about 60 fps the factor is near
        // 0.13, so each frame closes about 13% of the gap.
        Vector3 tracePosition = Vector3.Lerp(transform.position, m_Player.transform.position + m_Offset, (Speed * Time.smoothDeltaTime));
        transform.position = tracePosition;
    }

    // Play overview camera working.
    public void PlayOverview(Vector3 posEnd, Stage stage)
    {
        m_bOverview = true;

        var paths = new List<Vector3>();
        int i = 0;
        foreach(var shape in stage.GetShapes())
        {
            if(i == 0)
            {
                // The first shape's point is the normal follow position at posEnd. Later shapes
                // use 1.5× the offset, the last one at its goal and the others at their midpoints.
                paths.Add(posEnd + m_Offset);
            }
            else if(i == (stage.GetShapeNum() - 1))
            {
                paths.Add(shape.GetGoalPosition() + (m_Offset * 1.5f));
            }
            else
            {
                paths.Add(shape.GetMidPosition() + (m_Offset * 1.5f));
            }

            ++i;
        }

        // After reversing, the flight starts at the last shape's goal and ends at the follow
        // position, so Trace resumes without a jump; paths[0] needs at least one shape.
        paths.Reverse();

        transform.position = paths[0];

        m_OverviewSquence = DOTween.Sequence();
        // Duration scales with shape count: 5 shapes take 4 s of linear travel after a 0.1 s
        // lead-in.
        m_OverviewSquence.
            PrependInterval(0.1f).
            Append(
                    transform.DOPath(paths.ToArray(), (stage.GetShapeNum() * OVERVIEW_DURATION_PER_SHAPE), PathType.CatmullRom, PathMode.Full3D, 5).
                        SetEase(Ease.Linear)
            );
        m_OverviewSquence.
            OnComplete(() => { m_bOverview = false; });
        m_OverviewSquence.
            Play();
    }

    // Get overview finished state.
    public bool IsOverviewFinished()
    {
        // Also true before any overview has been played, since Setup leaves the flag false.
        return !m_bOverview;
    }

    // Force finish overview working.
    public void ForceFinishOverview()
    {
        if (m_bOverview)
        {
            // Complete jumps the sequence to its end and runs OnComplete, which clears
            // m_bOverview.
            m_OverviewSquence.Complete();
        }
    }

    // Set skybox.
    private void SetSkybox(Material m)
    {
        m_Camera.clearFlags = CameraClearFlags.Skybox;
        m_Skybox.material = m;
    }

    private void SetSkybox(string pattern)
    {
        // Pattern "Pattern3" loads the asset at Material/Pattern3/Skybox from a Resources folder.
        var m = (Material)Resources.Load("Material/" + pattern + "/Skybox");
        SetSkybox(m);
    }

    private void SetSolidColor(Color c)
    {
        m_Camera.clearFlags = CameraClearFlags.SolidColor;
        m_Camera.backgroundColor = c;
    }

    // Set pattern.
    public void SetPattern(string pattern)
    {
        SetSkybox(pattern);
    }

    // Set environment, view skybox.
    public void SetEnvironment(int environmentId)
    {
    }
}
