/*
 * Sets up and drives one game scene. Awake registers the singleton, fixes frame pacing, turns off
 * logging, loads saved user data and starts analytics. Start wires the idle-menu buttons and
 * purchase callback to the store and ads service, then picks continuous or separated game logic
 * from A/B flags, picks the starting level and calls Setup. After that, Update hands every frame
 * to that logic. The other methods swap the player prefab, apply environments and count crystals
 * through the shared gameContent references, which the game logic also receives.
 */
using System;
using UnityEngine;

public class GameMain : MonoBehaviour
{
    void Awake()
    {
        // Set in Awake so other objects can reach the instance from their own Start. If several
        // GameMain objects exist, the last one to wake wins.
        Instance = this;

        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;

        // Turns off all UnityEngine.Debug logging for the whole app, not only this class.
        Debug.unityLogger.logEnabled = false;

        // Runs in Awake so that saved data is loaded before Start reads
        // UserDataUtil.GetCurrentLevel.
        UserDataUtil.Load();

        GameAnalyticsSDK.GameAnalytics.Initialize();
    }

    public static GameMain Instance = null;
    /// <summary>
    /// A static, so it keeps its value across scene reloads. Start uses it only in map modes and
    /// only when it is above 0; for example, s_Level 5 with saved level 3 starts level 5.
    /// </summary>
    public static int s_Level = 0;
    [SerializeField]
    private GameContent gameContent = null;
    private GameLogicBase gameLogic;
    private VoodooPurchaseDelegate purchaseDelegate;

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Initialize Tweening
        DG.Tweening.DOTween.Init();

        // Initialize GameContent
        var goalParticle = UnityEngine.Object.Instantiate<GameObject>(Resources.Load("FX/GoalParticle") as GameObject);
        // The particle is created as a separate root object, so OnDestroy destroys it by hand.
        gameContent.goalParticle = goalParticle.GetComponent<ParticleSystem>();

        gameContent.idleUI.onClickNoAds = () =>
        {
            VoodooSauce.Purchase(VoodooPurchaseDelegate.PRODUCT_ID_OF_NO_ADS);
        };

        gameContent.idleUI.onClickRestorePurchase = () =>
        {
            VoodooSauce.RestorePurchases();
        };

        gameContent.idleUI.onClickPlivacyPlicy = () =>
        {
            VoodooSauce.ShowGDPRSettings();
        };

        gameContent.idleUI.onClickShop = () =>
        {
            // The A/B skin flag picks which of the two shop objects opens. Either way, the menu's
            // notification icon is cleared afterwards.
            if (ABTest.IsNewSkin())
            {
                gameContent.shopB.Show();
            }
            else
            {
                gameContent.shop.Show();
            }

            gameContent.idleUI.HideNotification();
        };

        purchaseDelegate = GetComponent<VoodooPurchaseDelegate>();
        // Only the no-ads product is handled; other product ids are ignored. Show runs after
        // EnablePremium because IdleUI.Show checks IsPremium to hide the no-ads button.
        purchaseDelegate.onPurchaseComplete = (productId) =>
        {
            if (productId == VoodooPurchaseDelegate.PRODUCT_ID_OF_NO_ADS)
            {
                VoodooSauce.EnablePremium();
                gameContent.idleUI.Show();
                VoodooSauce.HideBanner();
                VoodooSauce.HideCrossPromo();
            }
        };

        AppendDebug();

        // Initialize GameMain
        if (ABTest.IsContinuousLevelEnabled())
        {
            // Chosen once per scene; every later Update and SetEnvironment call goes to this
            // instance.
            gameLogic = new GameLogicContinuous();
        }
        else
        {
            gameLogic = new GameLogicSeparated();
        }

        int level = UserDataUtil.GetCurrentLevel();
        if (ABTest.IsMapEnabled() || ABTest.IsMap2Enabled())
        {
            if (s_Level > 0)
            {
                level = s_Level;
            }
        }

        // Must run in Start, before the first Update, because Update dereferences gameLogic.
        gameLogic.Setup(this, gameContent, level);

        VoodooSauce.ShowGDPRBanner();
    }

    void OnDestroy()
    {
        // The particle from Start and the player from ReCreatePlayer are created without a parent,
        // so both are destroyed here along with this object.
        if (gameContent.goalParticle != null)
        {
            UnityEngine.Object.Destroy(gameContent.goalParticle.gameObject);
        }

        if (gameContent.playerControl != null)
        {
            UnityEngine.Object.Destroy(gameContent.playerControl.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        gameLogic.Update();
        UpdateDebug();
    }

    /// <summary>
    /// Destroys any current player, then builds a new one from a prefab picked by id range. Below
    /// 200 gives type 1, below 300 type 2, below 400 type 3, else type 4; so 250 loads
    /// Player/PlayerPrefs2. The new player is then registered with the camera, whichever stages
    /// exist, the trail and the input manager.
    /// </summary>
    public void ReCreatePlayer(int playerId)
    {
        if (gameContent.playerControl != null)
        {
            UnityEngine.Object.Destroy(gameContent.playerControl.gameObject);
            gameContent.playerControl = null;
        }

        int playerType = playerId < 200 ? 1 : playerId < 300 ? 2 : playerId < 400 ? 3 : 4;
        var prefab = Resources.Load(string.Format("Player/PlayerPrefs{0}", playerType)) as GameObject;
        var gameObj = UnityEngine.Object.Instantiate<GameObject>(prefab);
        gameContent.playerControl = gameObj.GetComponent<PlayerControl>();

        gameContent.playerControl.Reset();

        // The player starts kinematic, so physics does not move it until something clears this
        // flag.
        gameContent.playerControl.GetComponent<Rigidbody>().isKinematic = true;

        gameContent.camaraControl.Setup(gameContent.playerControl.gameObject, ScreenOrientation.Portrait);

        // Only one stage type may exist depending on the logic mode, so each is null-checked.
        if (gameContent.stage != null)
        {
            gameContent.stage.SetPlayer(gameContent.playerControl.gameObject);
        }

        if (gameContent.stageContinuous != null)
        {
            gameContent.stageContinuous.SetPlayer(gameContent.playerControl.gameObject);
        }

        gameContent.playerTrail.Setup(gameContent.playerControl.gameObject);
        gameContent.inputManager.SetPlayer(gameContent.playerControl.transform);

        // Only types 1 and 2 get a per-id material, for example Player/Player150; types 3 and 4
        // keep the prefab's own materials.
        if (playerId < 300)
        {
            var playerMaterial = Resources.Load(string.Format("Player/Player{0}", playerId)) as Material;
            var renderers = gameContent.playerControl.GetComponentsInChildren<MeshRenderer>();
            foreach (var renderer in renderers)
            {
                renderer.material = playerMaterial;
            }
        }
    }

    public void SetEnvironment(int environmentId)
    {
        // The default id takes its pattern from the current level's material type; any other id
        // gives "Environment" plus the id, so 3 gives "Environment3".
        string pattern = environmentId == Constant.DEFAULT_ENVIRONMENT_ID ? StageBuilder.GetMaterialType(gameLogic.GetLevel()) : "Environment" + environmentId;
        SetDebugStageMaterial(pattern);

        gameContent.hud.SetProgressColor(pattern);

        // Ids above the default go to the camera as an environment id. The default id and anything
        // below it go as the pattern string.
        if (environmentId > Constant.DEFAULT_ENVIRONMENT_ID)
        {
            gameContent.camaraControl.SetEnvironment(environmentId);
        }
        else
        {
            gameContent.camaraControl.SetPattern(pattern);
        }

        // Notify to any logic if necessary.
        gameLogic.OnUpdatedEnvironment(environmentId);
    }

    public void OnGotCrystal(int shapeIndex)
    {
        // In map modes crystals go to a temporary store and the HUD shows that count. Otherwise
        // the saved total goes up by one (7 becomes 8) and the shape index is recorded.
        if (ABTest.IsMapEnabled() || ABTest.IsMap2Enabled())
        {
            UserDataUtil.SetTempCrystal(shapeIndex);
            gameContent.hud.SetCrystalNum(UserDataUtil.GetTempCrystalNum());
        }
        else
        {
            // Save crystal stats.
            int num = UserDataUtil.GetCrystalNum() + 1;
            UserDataUtil.SetCrystalNum(num);
            gameContent.hud.SetCrystalNum(num);
            // Save crystal status information.
            UserDataUtil.AddGotCrystal(shapeIndex);
        }
    }

    #region Debug

    public Material GetDebugSkybox()
    {
        // The continuous stage is preferred. Without it, the separated stage must exist or this
        // throws; the same fallback applies to the four debug methods below.
        if (gameContent.stageContinuous != null)
        {
            return gameContent.stageContinuous.GetSkybox();
        }
        else
        {
            return gameContent.stage.GetSkybox();
        }
    }

    public void SetDebugSkybox(Material material)
    {
        if (gameContent.stageContinuous != null)
        {
            gameContent.stageContinuous.SetSkybox(material);
        }
        else
        {
            gameContent.stage.SetSkybox(material);
        }
    }

    public void SetDebugSkybox(string pattern)
    {
        if (gameContent.stageContinuous != null)
        {
            gameContent.stageContinuous.SetSkybox(pattern);
        }
        else
        {
            gameContent.stage.SetSkybox(pattern);
        }
    }

    public string GetDebugStageMaterial()
    {
        if (gameContent.stageContinuous != null)
        {
            return gameContent.stageContinuous.GetMaterial();
        }
        else
        {
            return gameContent.stage.GetMaterial();
        }
    }

    public void SetDebugStageMaterial(string pattern)
    {
        if (gameContent.stageContinuous != null)
        {
            gameContent.stageContinuous.SetMaterial(pattern);
        }
        else
        {
            gameContent.stage.SetMaterial(pattern);
        }
    }

    public void SetDebugActiveUI(bool bActive)
    {
        // Hides or shows the HUD's gauge, crystal, score and notification elements together with
        // the idle menu.
        gameContent.hud.SetDebugActive(bActive);

        if (bActive)
        {
            gameContent.idleUI.Show();
        }
        else
        {
            gameContent.idleUI.Hide();
        }
    }

    public void SetDebugProgressColor(string materialType)
    {
        gameContent.hud.SetProgressColor(materialType);
    }

    public void SetDebugCrystalNum(int num)
    {
        gameContent.hud.SetCrystalNum(num);
    }

    public void ShowPlayerMalker()
    {
        // Hides the player mesh so that only the debug marker shows where the player is.
        gameContent.playerControl.HideMesh();
        gameContent.debugUIOnGame.ShowPlayerMalker();
    }
    #endregion

    #region Debug
    private Vector2 m_DebugTouchBeginPos;

    void AppendDebug()
    {
    }

    void UpdateDebug()
    {
    }
    #endregion
}
