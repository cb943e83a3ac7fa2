/*
 * Runs the per-level game mode as a state machine. Setup wires the idle, result and HUD callbacks
 * and enters Reset, ChangeState runs each state's entry work, and Update polls the camera and
 * stage each frame. A round goes Reset, an optional camera Overview, WaitingToStart, Playing, then
 * Clear or Dead, then Result; from Result the next, retry, continue and map buttons decide what
 * follows. m_Level is the level the next Reset builds and goes up by one on a clear, while
 * m_TempLevel keeps the level actually played for the result screen and the buttons. ABTest flags
 * switch the map scenes, level caps, scoring, ad frequency and an environment picker whose unlock
 * state controls whether a round can start.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GameLogicSeparated : GameLogicBase
{
    /// <summary>
    /// Minimum gap between interstitials, in the same units as UserDataUtil.UnixTimestamp, used by
    /// IsOverInterstitialDuration.
    /// </summary>
    private const int INTERSTITIAL_DURATION = 30;

    public enum GameState
    {
        None,
        Overview,
        WaitingToStart,
        Playing,
        Clear,
        Dead,
        Result,
        Interstitial,
        RewardAdsContinue,
        Continue,
        Reset,
        Map,
    }

    /// <summary>
    /// Starts at None so the first ChangeState(Reset) gets past the same-state guard.
    /// </summary>
    private GameState state = GameState.None;

    private GameMain gameMain = null;
    private GameContent gameContent = null;

    /// <summary>
    /// Level the next Reset builds; a clear raises it by one before Result, and the next and retry
    /// buttons overwrite it from m_TempLevel.
    /// </summary>
    private int m_Level = 0;
    /// <summary>
    /// Level of the round in progress, set in Reset and unchanged through Result, so the buttons
    /// and the result screen still see the level that was played.
    /// </summary>
    private int m_TempLevel = 0;

    private bool bStartClicked = false;
    private bool bNotification = false;
    private bool bCleared = false;
    /// <summary>
    /// Counts down from 2 in WaitingToStart, only while starting is allowed, and counts up from 0
    /// in Clear and Dead.
    /// </summary>
    private float waitTime = 0;

    int tempScore = 0;

    /// <summary>
    /// Environments the idle UI cycles through, each paired with the achievement that unlocks it
    /// and the itemId used as the environment id.
    /// </summary>
    private List<Constant.AchievementData> m_EnvironmentList;
    private int m_EnvironmentIndex = 0;
    /// <summary>
    /// False while the selected environment is locked; Update then drops start clicks in
    /// WaitingToStart.
    /// </summary>
    private bool m_bCanStart = false;

    public GameLogicSeparated()
    {
    }

    public override int GetLevel()
    {
        return m_Level;
    }

    public override void Setup(GameMain gameMain, GameContent gameContent, int level)
    {
        // Here the starting level comes from the caller, unlike the continuous mode, which reads
        // it from user data.
        m_Level = level;
        this.gameMain = gameMain;
        this.gameContent = gameContent;

        // New Score Logicの場合はアイコンのサイズが変化するのでユニットの大きさによる見切れを防ぐためにScreenSpaceCameraにする
        gameContent.resultControl.GetComponent<Canvas>().renderMode = ABTest.IsPositiveDeath() || ABTest.IsNewScoreLogic() ? RenderMode.ScreenSpaceCamera : RenderMode.ScreenSpaceOverlay;

        this.gameContent.idleUI.onClickLeft = OnLeftClick;
        this.gameContent.idleUI.onClickRight = OnRightClick;

        this.gameContent.resultControl.onClickContinue = OnContinueClick;
        this.gameContent.resultControl.onClickNext = OnNextClick;
        this.gameContent.resultControl.onClickRetry = OnRetryClick;
        // Both map buttons act only in the state that shows them.
        this.gameContent.resultControl.onClickMap = delegate {
            if (this.state == GameState.Result)
            {
                ChangeState(GameState.Map);
            }
        };
        this.gameContent.idleUI.onClickMap = delegate {
            if (this.state == GameState.WaitingToStart)
            {
                ChangeState(GameState.Map);
            }
        };

        this.gameContent.hud.onClickStart = delegate
        {
            bStartClicked = true;
        };

        // The environment selection restarts at index 0 on every Setup.
        m_EnvironmentList = Constant.GetEnvironmentDataList();
        m_EnvironmentIndex = 0;
        ChangeState(GameState.Reset);
    }

    /// <summary>
    /// Destroys the previous stage, caps m_Level, builds the new stage with its material and camera
    /// look, recreates the player and HUD, and leaves input paused and the result view hidden.
    /// bContinue is true only when coming from Continue.
    /// </summary>
    private void Reset(int beginningShapeIndex = 0, bool bContinue = false)
    {
        if (gameContent.stage != null)
        {
            gameContent.stageBuilder.DestroyStage(gameContent.stage.gameObject);
        }

        // ステージのセットアップ
        if (ABTest.IsMapEnabled())
        {
            // Map mode caps at MAX_LEVEL_MAP, and every other mode caps at MAX_LEVEL.
            if (m_Level > Constant.MAX_LEVEL_MAP)
            {
                m_Level = Constant.MAX_LEVEL_MAP;
            }
        }
        else
        {
            if (m_Level > Constant.MAX_LEVEL)
            {
                m_Level = Constant.MAX_LEVEL;
            }
        }
        // Snapshot taken before a clear can increment m_Level.
        m_TempLevel = m_Level;

        if (ABTest.IsMapEnabled() || ABTest.IsMap2Enabled())
        {
            // Temporary level data is prepared only for a fresh attempt, so a continue keeps the
            // data of the interrupted attempt.
            if (bContinue == false)
            {
                UserDataUtil.PrepareTempUserLevelData(m_Level);
            }
        }

        int environmentId = UserDataUtil.GetEnvironmentId();
        // The default environment uses the material for the level; any other id names a material
        // directly, e.g. id 3 gives Environment3.
        string material = environmentId == Constant.DEFAULT_ENVIRONMENT_ID ? StageBuilder.GetMaterialType(m_Level) : "Environment" + environmentId;
        GameObject stage = gameContent.stageBuilder.Build(m_Level, beginningShapeIndex, ABTest.IsOverviewOfLevelEnabled(), material, OnShapeChanged, OnLand);
        gameContent.stage = stage.GetComponent<Stage>();

        // Only ids above the default get the environment camera setup; all others get the pattern
        // for the material.
        if (environmentId > Constant.DEFAULT_ENVIRONMENT_ID)
        {
            gameContent.camaraControl.SetEnvironment(environmentId);
        }
        else
        {
            gameContent.camaraControl.SetPattern(material);
        }

        // プレイヤーを再構成する
        gameMain.ReCreatePlayer(UserDataUtil.GetPlayerId());

        // カメラをリセットする
        gameContent.camaraControl.Reset();

        // HUDをステージ設定でセットアップする
        if (ABTest.IsMapEnabled() || ABTest.IsMap2Enabled())
        {
            // Map modes show the temporary crystal count for this attempt rather than the stored
            // total.
            gameContent.hud.Setup(m_Level, gameContent.stage.GetMaterial(), UserDataUtil.GetTempCrystalNum(), UserDataUtil.GetScore());
        }
        else
        {
            gameContent.hud.Setup(m_Level, gameContent.stage.GetMaterial(), UserDataUtil.GetCrystalNum(), UserDataUtil.GetScore());
        }

        if (beginningShapeIndex > 0)
        {
            gameContent.hud.Progress(UserDataUtil.GetScore(), beginningShapeIndex, gameContent.stage.GetShapeNum());
        }

        // アイドルUIを有効にする
        gameContent.idleUI.Show();

        // ゴールパーティクルを無効化
        gameContent.goalParticle.Stop();
        gameContent.goalParticle.gameObject.SetActive(false);
        // The result particle is used only by the PositiveDeath variant, so only that variant
        // needs it stopped.
        if (ABTest.IsPositiveDeath())
        {
            gameContent.resultParticle.Stop();
            gameContent.resultParticle.gameObject.SetActive(false);
        }

        // ユーザー操作を不可能にする
        gameContent.inputManager.Pause();

        // リザルト表示を無効にする
        gameContent.resultControl.gameObject.SetActive(false);
    }

    /// <summary>
    /// Enters a state and runs its entry work once; asking for the current state does nothing, and
    /// Reset, a skipped Overview and Continue chain on through nested calls.
    /// </summary>
    private void ChangeState(GameState nextState)
    {
        if (this.state == nextState)
        {
            return;
        }

        this.state = nextState;
        switch (this.state)
        {
            case GameState.Reset:
                {
                    Reset(0, false);
                    // Reset always goes through Overview, which falls straight through to
                    // WaitingToStart unless the overview test is on and the level is 6 or higher.
                    ChangeState(GameState.Overview);
                    break;
                }
            case GameState.Overview:
                {
                    if (ABTest.IsOverviewOfLevelEnabled() && m_Level >= 6)
                    {
                        // Cleared so a leftover click does not cut the overview short on its first
                        // polled frame.
                        bStartClicked = false;
                        gameContent.camaraControl.PlayOverview(gameContent.playerControl.transform.position, gameContent.stage);
                    }
                    else
                    {
                        ChangeState(GameState.WaitingToStart);
                    }
                    break;
                }
            case GameState.WaitingToStart:
                {
                    VoodooSauce.ShowBanner(null);
                    VoodooSauce.ShowCrossPromo(null);

                    gameContent.hud.gameObject.SetActive(true);

                    // Decides m_bCanStart for the selected environment before Update starts
                    // accepting start clicks.
                    ShowUnlockConditionIfNeed();

                    bStartClicked = false;
                    bNotification = false;
                    waitTime = 2.0f;

                    break;
                }
            case GameState.Playing:
                {
                    gameContent.inputManager.Resume();
                    gameContent.idleUI.Hide();

                    VoodooSauce.HideCrossPromo();

                    if (bNotification)
                    {
                        gameContent.hud.PlayFadeoutNotificationMessage();
                        bNotification = false;
                    }

                    bCleared = false;

                    gameContent.playerControl.GetComponent<Rigidbody>().isKinematic = false;
                    gameContent.playerControl.Play();

                    VoodooSauce.OnGameStarted();
                    break;
                }
            case GameState.Clear:
                {
                    HapticManager.Play(HapticManager.Type.Success);
                    gameContent.playerControl.PauseHaptic();

                    // With the new score logic, clearing level 12 adds 12; otherwise every clear
                    // adds 1, the same rule as OnLand.
                    int add = ABTest.IsNewScoreLogic() ? m_Level : 1;
                    UserDataUtil.AddScore(add);

                    UserDataUtil.IncrementPlayCount();
                    UserDataUtil.UpdateConsecutiveDays();

                    int shapeNum = gameContent.stage.GetShapeNum();
                    // Passing shapeNum as both the index and the count shows the progress as
                    // complete.
                    gameContent.hud.Progress(UserDataUtil.GetScore(), shapeNum, shapeNum);

                    // 「+n」のテキストを表示する
                    Vector3 pos = gameContent.playerControl.transform.position + new Vector3(0.0f, 1.0f, 0.0f);
                    gameContent.hud.PlayGetScoreTextAnimation(pos, add);
                    // ゴールに踏み込んだ
                    {
                        gameContent.goalParticle.gameObject.transform.position = gameContent.stage.GetGoalPosition() + new Vector3(0f, 0.5f, 0f);
                        gameContent.goalParticle.gameObject.SetActive(true);
                        gameContent.goalParticle.Play();
                        if (ABTest.IsFlagAndGoalShinyEnabled())
                        {
                            gameContent.stage.PlayGoalLight();
                        }
                        bCleared = true;

                        // データの方も更新しておかないと、
                        // リザルトの表示中にゲームを閉じられたら次のゲーム時に
                        // このステージからやり直しになってしまう。
                        m_Level++;
                        UserDataUtil.SetCurrentLevel(m_Level);

                        UserDataUtil.ClearCurrentGotCrystal();

                        UserDataUtil.IncrementLossesNum();

                        if (ABTest.IsMapEnabled() || ABTest.IsMap2Enabled())
                        {
                            // Map modes commit the temporary data of the attempt only on a clear.
                            UserDataUtil.FixTempUserLevelData();
                        }

                    }

                    VoodooSauce.OnGameFinished(true, 0.0f);
                    // Reports the cleared level, which is m_Level - 1 after the increment.
                    VoodooSauce.TrackCustomEvent("Level Complete", new Dictionary<string, object>(){{"level", m_Level - 1}});
                    {
                        waitTime = 0.0f;
                    }
                    {
                        VoodooSauce.TryToShowAppRater();
                    }

                    break;
                }
            case GameState.Dead:
                {
                    gameContent.playerControl.GetComponent<Rigidbody>().isKinematic = true;
                    gameContent.inputManager.Pause();
                    bCleared = false;

                    // The loss count feeds the three-or-more rule in the default branch of
                    // ShouldDisplayInterstitial.
                    UserDataUtil.IncrementLossesNum();

                    UserDataUtil.IncrementPlayCount();
                    UserDataUtil.UpdateConsecutiveDays();

                    VoodooSauce.OnGameFinished(false, 0.0f);
                    {
                        waitTime = 0.0f;
                    }
                    break;
                }
            case GameState.Result:
                {
                    var clearedAchievements = AchievementUtil.UpdateAchievement();
                    if (clearedAchievements.Count > 0) {
                        // Only the first newly cleared achievement gets a popup.
                        gameContent.unlockPopup.Play(clearedAchievements[0].id);
                    }
                    tempScore = UserDataUtil.GetScore();
                    // A failed run resets the score after tempScore has captured it; a continue's
                    // ad callback writes tempScore back.
                    if (!bCleared)
                    {
                        UserDataUtil.ResetScore();
                    }
                    UserDataUtil.Save();

                    bStartClicked = false;
                    gameContent.playerControl.Stop();

                    {
                        gameContent.resultControl.gameObject.SetActive(true);
                        int shapeNum = gameContent.stage.GetShapeNum();
                        // A clear shows full progress; a death shows the shape index reached.
                        int reachingShapeIndex = bCleared ? shapeNum : gameContent.stage.GetCurrentIndex();
                        if (ABTest.IsMapEnabled())
                        {
                            // Next is enabled only when the following level is already unlocked in
                            // user data and within the cap. Example: after clearing 7 the stored
                            // level is 8, so 8 <= 8 enables it; dying on 7 with the stored level
                            // still 7 gives 8 <= 7, so it stays disabled.
                            int nextLevel = m_TempLevel + 1;
                            gameContent.resultControl.Show(bCleared, true, nextLevel <= UserDataUtil.GetCurrentLevel() && nextLevel <= Constant.MAX_LEVEL_MAP, m_TempLevel, reachingShapeIndex, shapeNum, gameContent.stage.GetMaterial(), tempScore, UserDataUtil.GetTempCrystalNum());
                        }
                        else if (ABTest.IsMap2Enabled())
                        {
                            int nextLevel = m_TempLevel + 1;
                            // Same rule as the first map variant, but capped by MAX_LEVEL.
                            gameContent.resultControl.Show(bCleared, true, nextLevel <= UserDataUtil.GetCurrentLevel() && nextLevel <= Constant.MAX_LEVEL, m_TempLevel, reachingShapeIndex, shapeNum, gameContent.stage.GetMaterial(), tempScore, UserDataUtil.GetTempCrystalNum());
                        }
                        else
                        {
                            // Without a map the third argument is false, and the second is true
                            // when the player got past the first shape or held any score.
                            gameContent.resultControl.Show(bCleared, gameContent.stage.GetCurrentIndex() > 0 || tempScore > 0, false, m_TempLevel, reachingShapeIndex, shapeNum, gameContent.stage.GetMaterial(), tempScore, UserDataUtil.GetCrystalNum());
                        }

                        if (ABTest.IsPositiveDeath())
                        {
                            // The result particle starts half a second after the result view, and
                            // meanwhile the HUD is hidden with its start button disabled.
                            DOVirtual.DelayedCall(0.5f, delegate {
                                gameContent.resultParticle.gameObject.SetActive(true);
                                gameContent.resultParticle.Play();
                            });
                            gameContent.hud.SetStartButtonEnabled(false);
                            gameContent.hud.gameObject.SetActive(false);
                        }

                        if (ABTest.IsNewScoreLogic())
                        {
                            // The new score logic shows the best score and disables the HUD start
                            // button, so the result buttons drive what follows.
                            gameContent.hud.ReflectBestScore(UserDataUtil.GetBestScore());
                            gameContent.hud.SetStartButtonEnabled(false);
                        }
                    }
                    break;
                }
            case GameState.Interstitial:
                {
                    Debug.Log("Show Interstitial");
                    // The state stays Interstitial until the ad callback runs; the callback then
                    // resets the loss count, records the ad time, saves, and starts a fresh round
                    // at m_Level.
                    VoodooSauce.ShowInterstitial(delegate () {
                        UserDataUtil.ResetLossesNum();
                        UserDataUtil.RefreshLastAdsCompletedAt();
                        UserDataUtil.Save();
                        ChangeState(GameState.Reset);
                    });            break;
                }
            case GameState.RewardAdsContinue:
                {
                    // On success the score is restored and the run continues. On failure the score
                    // is also restored and Result is entered again, which recaptures tempScore
                    // and, with bCleared false, resets it once more.
                    VoodooSauce.ShowRewardedVideo(delegate (bool flg) {
                        if (flg)
                        {
                            UserDataUtil.ResetLossesNum();
                            UserDataUtil.RefreshLastAdsCompletedAt();
                            UserDataUtil.SetScore(tempScore);
                            ChangeState(GameState.Continue);
                        }
                        else
                        {
                            UserDataUtil.SetScore(tempScore);
                            ChangeState(GameState.Result);
                        }
                    });
                    break;
                }
            case GameState.Continue:
                {
                    // Resumes at the reached shape and skips both the temporary-data preparation
                    // and the overview.
                    Reset(gameContent.stage.GetCurrentIndex(), true);
                    ChangeState(GameState.WaitingToStart);
                    break;
                }
            case GameState.Map:
                {
                    // Leaves the game scene; the map test decides which scene loads.
                    if (ABTest.IsMap2Enabled())
                    {
                        UnityEngine.SceneManagement.SceneManager.LoadScene("Map2");
                    }
                    else
                    {
                        UnityEngine.SceneManagement.SceneManager.LoadScene("Map");
                    }
                    break;
                }
        }

    }

    /// <summary>
    /// Polls once per frame for the active state; any frame in which Escape is pressed skips all
    /// state logic.
    /// </summary>
    public override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }

        switch (this.state)
        {
            case GameState.Overview:
                {
                    // A start click during the overview only asks the camera to finish early; the
                    // state changes once the camera reports it is done.
                    if (bStartClicked)
                    {
                        gameContent.camaraControl.ForceFinishOverview();
                    }

                    if (gameContent.camaraControl.IsOverviewFinished())
                    {
                        // After the overview, only the current shape is left active.
                        gameContent.stage.ActivateCurrentShapeAndDeactivateOthers();
                        ChangeState(GameState.WaitingToStart);
                    }
                    break;
                }
            case GameState.WaitingToStart:
                {
                    // The hint appears once, after the countdown runs out, if the player has not
                    // started.
                    if (!bNotification && waitTime <= 0.0f)
                    {
                        string message = "Swipe and tilt the stage.";
                        gameContent.hud.PlayFadeinNotificationMessage(message);

                        bNotification = true;
                    }

                    // While the environment is locked, clicks are dropped and the hint countdown
                    // is held.
                    if (!m_bCanStart)
                    {
                        bStartClicked = false;
                    }
                    else
                    {
                        if (bStartClicked)
                        {
                            ChangeState(GameState.Playing);
                        }

                        waitTime -= Time.deltaTime;
                    }
                    break;
                }
            case GameState.Playing:
                {
                    // The goal is checked before death, so touching the goal wins if both hold in
                    // the same frame.
                    if (gameContent.stage.DetectedTouchingGoal())
                    {
                        ChangeState(GameState.Clear);
                    }
                    else if (gameContent.stage.IsDead())
                    {
                        ChangeState(GameState.Dead);
                    }
                    break;
                }

            case GameState.Clear:
                {
                    // Checked before the increment, so Result is entered on the first frame after
                    // waitTime has passed 0.1.
                    if (waitTime > 0.1f)
                    {
                        ChangeState(GameState.Result);
                    }
                    waitTime += Time.deltaTime;
                    break;
                }
            case GameState.Dead:
                {
                    if (waitTime > 0.1f)
                    {
                        ChangeState(GameState.Result);
                    }
                    waitTime += Time.deltaTime;
                    break;
                }
            // Result does no polling here; the result buttons drive it through their callbacks.
            case GameState.Result:
                {
                    break;
                }
        }
    }

    // ネクスト
    private void OnNextClick()
    {
        // Ignored outside Result. In map modes the next level is the one after the level just
        // played, whether or not it was cleared; otherwise m_Level is already one higher after a
        // clear and unchanged after a death.
        if (state != GameState.Result)
        {
            return;
        }

        // 見えてるミッションの面
        if (ABTest.IsMapEnabled() || ABTest.IsMap2Enabled())
        {
            m_Level = m_TempLevel + 1;
        }

        if (ShouldDisplayInterstitial())
        {
            ChangeState(GameState.Interstitial);
        }
        else
        {
            ChangeState(GameState.Reset);
        }
    }
    // リトライ
    private void OnRetryClick()
    {
        // Retry replays the level just played, undoing the increment a clear made.
        if (state != GameState.Result)
        {
            return;
        }

        // 見えてるミッションの面
        m_Level = m_TempLevel;

        if (ShouldDisplayInterstitial())
        {
            ChangeState(GameState.Interstitial);
        }
        else
        {
            ChangeState(GameState.Reset);
        }
    }
    // コンティニュー
    public void OnContinueClick()
    {
        // Continue acts only from Result and leads through a rewarded video.
        if (state != GameState.Result)
        {
            return;
        }
        ChangeState(GameState.RewardAdsContinue);
    }
    // マップクリック
    public void OnMapClick()
    {
        if (state != GameState.Result)
        {
            return;
        }
    }

    /// <summary>
    /// The ad-frequency test picks the rule, and m_Level is read after next or retry has set it.
    /// Freq1 shows an ad only after a clear when m_Level - 1 is even: next after clearing 4 gives
    /// m_Level 5 and 4 % 2 == 0, so it shows; after clearing 5 it does not. Freq2 uses elapsed time
    /// up to level 20 and the Freq1 rule above that. Otherwise three losses or elapsed time show
    /// one.
    /// </summary>
    private bool ShouldDisplayInterstitial()
    {
        if (ABTest.IsIntrAdsFreq1())
        {
            if (bCleared && (m_Level - 1) % 2 == 0)
            {
                return true;
            }
        }
        else if (ABTest.IsIntrAdsFreq2())
        {
            if (m_Level <= 20)
            {
                if (IsOverInterstitialDuration())
                {
                    return true;
                }
            }
            else
            {
                if (bCleared && (m_Level - 1) % 2 == 0)
                {
                    return true;
                }
            }
        }
        else
        {
            if (UserDataUtil.GetLossesNum() >= 3)
            {
                return true;
            }
            if (IsOverInterstitialDuration())
            {
                return true;
            }
        }

        return false;
    }

    private bool IsOverInterstitialDuration()
    {
        // Example: with the last ad at 1000, 1029 gives 1030 <= 1029, so false; from 1030 on it is
        // true.
        int lastAdsCompletedAt = UserDataUtil.GetLastAdsCompletedAt();
        if (lastAdsCompletedAt == 0) // 一度も表示されたことないなら、
                                     // 今回のプレイでは表示しない
        {
            return false;
        }

        if (lastAdsCompletedAt + INTERSTITIAL_DURATION <= UserDataUtil.UnixTimestamp())
        {
            return true;
        }

        return false;
    }

    // @note	Shapeが変更された
    // @param	変更した後のStageShape
    private void OnShapeChanged(StageShape shape)
    {
        // Points input at the new shape's transform, or at null when the stage passes no shape.
        gameContent.inputManager.SetTargetShape(shape == null ? null : shape.transform);
    }

    // @note	接地状態が切り替わった
    // @param	接地状態
    private void OnLand(int index, int num)
    {
        // Runs on each landing: it adds score by the same rule as a clear and then shows progress
        // as index of num; unlike the continuous mode, the level never changes here.
        int add = ABTest.IsNewScoreLogic() ? m_Level : 1;
        UserDataUtil.AddScore(add);
        HapticManager.Play(HapticManager.Type.Midium);

        gameContent.hud.Progress(UserDataUtil.GetScore(), index, num);

        // 「+n」のテキストを表示する
        Vector3 pos = gameContent.playerControl.transform.position + new Vector3(0.0f, 1.0f, 0.0f);
        gameContent.hud.PlayGetScoreTextAnimation(pos, add);
    }

    /// <summary>
    /// Sets m_Bcanstart for the selected environment. With the new-skin test off, starting is
    /// always allowed. Otherwise the environment's achievement decides: when it is cleared, the
    /// environment becomes the stored one and the condition is hidden; when it is not, starting is
    /// blocked, the hint fades out, and the description and progress rate are shown.
    /// </summary>
    private void ShowUnlockConditionIfNeed()
    {
        if (!ABTest.IsNewSkin())
        {
            m_bCanStart = true;
            return;
        }

        Constant.AchievementData achievementData = m_EnvironmentList[m_EnvironmentIndex];
        UserDataUtil.UserAchievement userAchievementData = UserDataUtil.GetUserAchievement(achievementData.id);
        if (userAchievementData.bClear)
        {
            m_bCanStart = true;
            gameContent.idleUI.HideUnlockCondition();
            UserDataUtil.SetEnvironmentId(achievementData.itemId);
        }
        else
        {
            m_bCanStart = false;
            string description = AchievementUtil.GetDescription(achievementData.id);
            float percent = AchievementUtil.GetProgressRate(achievementData.id);
            gameContent.hud.PlayFadeoutNotificationMessage();
            gameContent.idleUI.ShowUnlockCondition(description, percent);
        }
    }

    /// <summary>
    /// Selects the first environment whose itemId matches; if none matches, the index stays as it
    /// was, and the unlock state is rechecked either way.
    /// </summary>
    public override void OnUpdatedEnvironment(int environmentId)
    {
        for (int i=0;i<m_EnvironmentList.Count;++i)
        {
            if (m_EnvironmentList[i].itemId == environmentId)
            {
                m_EnvironmentIndex = i;
                break;
            }
        }

        ShowUnlockConditionIfNeed();
    }

    private void OnLeftClick()
    {
        if (!ABTest.IsNewSkin())
        {
            return;
        }
        if (m_EnvironmentList.Count == 0)
        {
            return;
        }
        
        // Wraps around: with 4 entries, moving left from index 0 gives 3.
        m_EnvironmentIndex--;
        m_EnvironmentIndex = m_EnvironmentIndex < 0 ? m_EnvironmentList.Count - 1 : m_EnvironmentIndex;

        Constant.AchievementData achievementData = m_EnvironmentList[m_EnvironmentIndex];
        // Applies the environment through GameMain, then rechecks whether the round can start.
        GameMain.Instance.SetEnvironment(achievementData.itemId);

        ShowUnlockConditionIfNeed();
    }

    private void OnRightClick()
    {
        if (!ABTest.IsNewSkin())
        {
            return;
        }
        if (m_EnvironmentList.Count == 0)
        {
            return;
        }

        m_EnvironmentIndex++;
        // Wraps around: with 4 entries, moving right from index 3 gives 0.
        m_EnvironmentIndex = m_EnvironmentIndex >= m_EnvironmentList.Count ? 0 : m_EnvironmentIndex;

        Constant.AchievementData achievementData = m_EnvironmentList[m_EnvironmentIndex];
        GameMain.Instance.SetEnvironment(achievementData.itemId);

        ShowUnlockConditionIfNeed();
    }
}
