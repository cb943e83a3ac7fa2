/*
 * Holds references to the scene's gameplay, UI, shop and debug components so other code can reach
 * them all through one object.
 */
using UnityEngine;

public class GameContent : MonoBehaviour
{
    [SerializeField] public CameraControl camaraControl;
    [SerializeField] public ResultControl resultControl;
    [SerializeField] public Hud hud;
    [SerializeField] public PlayerTrail playerTrail;
    [SerializeField] public IdleUI idleUI;
    [SerializeField] public Shop shop;
    [SerializeField] public UnlockPopup unlockPopup;
    [SerializeField] public StageBuilder stageBuilder;
    [SerializeField] public InputManager inputManager;
    [SerializeField] public ParticleSystem resultParticle;
    [SerializeField] public ShopB shopB;

    /// <summary>
    /// Unity also serializes public fields, so these can be assigned in the Inspector as well as
    /// set at runtime.
    /// </summary>
    public Stage stage;
    public StageContinuous stageContinuous;
    public ParticleSystem goalParticle;
    public PlayerControl playerControl;
    public DebugUI debugUI;
    public DebugUIOnGame debugUIOnGame;
}
