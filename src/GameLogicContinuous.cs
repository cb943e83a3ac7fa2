/*
 * Runs the continuous game mode as a state machine. Setup wires the UI callbacks and enters Reset,
 * ChangeState runs each state's one-time entry work, and the per-frame Update polls the stage and
 * UI to choose the next state. A round goes Reset, WaitingToStart, Playing, then Clear or Dead,
 * then Result. From Result a start click begins a fresh Reset, sometimes through an interstitial
 * ad, and the continue button goes through a rewarded video back to WaitingToStart at the shape
 * the player reached. The level is kept in user data: Reset reloads it, and the stage's landing
 * callback moves it forward mid-run when the stage reports a new level.
 */
using System;
using UnityEngine;

public class GameLogicContinuous : GameLogicBase
{
    /// <summary>
    /// Minimum gap between interstitial ads, in the same units as UserDataUtil.UnixTimestamp, used
    /// by ShouldDisplayInterstitial.
    /// </summary>
    private const int INTERSTITIAL_DURATION = 30;

    /// <summary>
    /// States of a round; ChangeState runs each state's entry work, and Update polls the ones that
    /// wait on time, input or the stage.
    /// </summary>
    public enum GameState
    {
        None,
        WaitingToStart,
        Playing,
        NextLevel,
        Clear,
        Dead,
        Result,
        Interstitial,
        RewardAdsContinue,
        Continue,
        Reset,
    }

    /// <summary>
    /// Starts at None so the first ChangeState(Reset) gets past the same-state guard.
    /// </summary>
    private GameState state = GameState.None;

    private GameMain gameMain = null;
    private GameContent gameContent = null;

    private int level = 0;

    /// <summary>
    /// Set by the HUD start-button callback and read by Update; cleared on entering WaitingToStart
    /// and Result so a click from an earlier state does not carry over.
    /// </summary>
    private bool bStartClicked = false;
    /// <summary>
    /// True while the swipe hint is shown, so entering Playing knows to fade it out.
    /// </summary>
    private bool bNotification = false;
    private bool bCleared = false;
    /// <summary>
    /// Counts down from 2 in WaitingToStart before the hint appears, and counts up from 0 in Clear
    /// and Dead to delay the switch to Result.
    /// </summary>
    private float waitTime = 0;

    /// <summary>
    /// Score captured on entering Result, before a failed run resets it, so the rewarded-continue
    /// callback can put it back.
    /// </summary>
    int tempScore = 0;

    public GameLogicContinuous()
    {
    }

    public override int GetLevel()
    {
        return level;
    }

    /// <summary>
    /// The level argument is not used here because Reset reads the level from user data; the
    /// callbacks are wired before Reset so the first round already routes here.
    /// </summary>
    public override void Setup(GameMain gameMain, GameContent gameContent, int level)
    {
        this.gameMain = gameMain;
        this.gameContent = gameContent;

        // Continue acts only in Result, so taps in any other state are ignored.
        this.gameContent.resultControl.onClickContinue = delegate {
            if (this.state == GameState.Result)
            {
                this.ChangeState(GameState.RewardAdsContinue);
            }
        };

        this.gameContent.hud.onClickStart = delegate
        {
            bStartClicked = true;
        };

        ChangeState(GameState.Reset);
    }

    /// <summary>
    /// Rebuilds the stage, player, camera and HUD for a new attempt and leaves input paused until
    /// Playing resumes it; a beginningShapeIndex above 0 resumes a continued run at that shape.
    /// </summary>
    private void Reset(int beginningShapeIndex = 0)
    {
        // The previous run's stage is destroyed first so only one stage exists at a time.
        if (gameContent.stageContinuous != null)
        {
            gameContent.stageBuilder.DestroyStage(gameContent.stageContinuous.gameObject);
        }

        // ステージのセットアップ
        level = UserDataUtil.GetCurrentLevel();
        // A stored level past the last one replays the last level.
        if (level > Constant.MAX_LEVEL)
        {
            level = Constant.MAX_LEVEL;
        }
        var stage = new GameObject("stage");
        gameContent.stageContinuous = stage.AddComponent<StageContinuous>();
        // The stage reports shape changes and landings back through OnShapeChanged and OnLand.
        gameContent.stageContinuous.Setup(level, beginningShapeIndex, OnShapeChanged, OnLand);

        // プレイヤーを再構成する
        gameMain.ReCreatePlayer(UserDataUtil.GetPlayerId());

        // カメラをリセットする
        gameContent.camaraControl.Reset();

        // HUDをステージ設定でセットアップする
        gameContent.hud.Setup(level, gameContent.stageContinuous.GetMaterial(), UserDataUtil.GetCrystalNum(), UserDataUtil.GetScore());
        // On a continue the HUD progress is set to the shape already reached; a fresh run keeps
        // the progress that HUD Setup gives.
        if (beginningShapeIndex > 0)
        {
            gameContent.hud.Progress(UserDataUtil.GetScore(), beginningShapeIndex, gameContent.stageContinuous.GetShapeNum());
        }

        // アイドルUIを有効にする
        gameContent.idleUI.Show();

        // ゴールパーティクルを無効化
        gameContent.goalParticle.Stop();
        gameContent.goalParticle.gameObject.SetActive(false);

        // ユーザー操作を不可能にする
        gameContent.inputManager.Pause();

        // リザルト表示を無効にする
        gameContent.resultControl.gameObject.SetActive(false);
    }

    /// <summary>
    /// Enters a state and runs its entry work once; asking for the current state does nothing.
    /// Reset and Continue chain on to WaitingToStart through a nested call, so they are never the
    /// resting state.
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
                    Reset();
                    ChangeState(GameState.WaitingToStart);
                    break;
                }
            case GameState.WaitingToStart:
                {
                    VoodooSauce.ShowBanner(null);
                    VoodooSauce.ShowCrossPromo(null);

                    gameContent.hud.gameObject.SetActive(true);

                    bStartClicked = false;
                    bNotification = false;
                    // Two seconds before Update fades in the swipe hint, if start has not been
                    // clicked by then.
                    waitTime = 2.0f;

                    break;
                }
            case GameState.Playing:
                {
                    gameContent.inputManager.Resume();
                    gameContent.idleUI.Hide();

                    VoodooSauce.HideCrossPromo();

                    // The hint is faded out only if it was actually shown.
                    if (bNotification)
                    {
                        gameContent.hud.PlayFadeoutNotificationMessage();
                        bNotification = false;
                    }

                    bCleared = false;

                    // Lets physics move the player again, since Dead makes the body kinematic.
                    gameContent.playerControl.GetComponent<Rigidbody>().isKinematic = false;
                    gameContent.playerControl.Play();

                    VoodooSauce.OnGameStarted();
                    break;
                }
            case GameState.NextLevel:
                {
                    break;
                }
            case GameState.Clear:
                {
                    HapticManager.Play(HapticManager.Type.Success);
                    gameContent.playerControl.PauseHaptic();

                    // With the new score logic, clearing level 12 adds 12; otherwise every clear
                    // adds 1. OnLand uses the same rule for each landing.
                    int add = ABTest.IsNewScoreLogic() ? level : 1;
                    UserDataUtil.AddScore(add);

                    UserDataUtil.IncrementPlayCount();
                    UserDataUtil.UpdateConsecutiveDays();

                    int shapeNum = gameContent.stageContinuous.GetShapeNum();
                    // Passing shapeNum as both the index and the count shows the progress as
                    // complete.
                    gameContent.hud.Progress(UserDataUtil.GetScore(), shapeNum, shapeNum);

                    // 「+n」のテキストを表示する
                    Vector3 pos = gameContent.playerControl.transform.position + new Vector3(0.0f, 1.0f, 0.0f);
                    gameContent.hud.PlayGetScoreTextAnimation(pos, add);

                    // ゴールに踏み込んだ
                    {
                        // The goal particle is placed 0.5 units above the goal position.
                        gameContent.goalParticle.gameObject.transform.position = gameContent.stageContinuous.GetGoalPosition() + new Vector3(0f, 0.5f, 0f);
                        gameContent.goalParticle.gameObject.SetActive(true);
                        gameContent.goalParticle.Play();
                        if (ABTest.IsFlagAndGoalShinyEnabled())
                        {
                            gameContent.stageContinuous.PlayGoalLight();
                        }
                        bCleared = true;

                        // データの方も更新しておかないと、
                        // リザルトの表示中にゲームを閉じられたら次のゲーム時に
                        // このステージからやり直しになってしまう。
                        UserDataUtil.SetCurrentLevel(level+1);

                        UserDataUtil.ClearCurrentGotCrystal();
                        UserDataUtil.IncrementLossesNum();
                    }

                    VoodooSauce.OnGameFinished(true, 0.0f);
                    {
                        // Restarts the counter that Update uses to switch to Result after about
                        // 0.1.
                        waitTime = 0.0f;
                    }
                    {
                        VoodooSauce.TryToShowAppRater();
                    }

                    break;
                }
            case GameState.Dead:
                {
                    // The player is frozen in place while the result is shown.
                    gameContent.playerControl.GetComponent<Rigidbody>().isKinematic = true;
                    gameContent.inputManager.Pause();
                    bCleared = false;

                    // The loss count feeds the three-or-more rule in ShouldDisplayInterstitial.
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
                    // Only the first newly cleared achievement gets a popup.
                    var clearedAchievements = AchievementUtil.UpdateAchievement();
                    if (clearedAchievements.Count > 0) {
                        gameContent.unlockPopup.Play(clearedAchievements[0].id);
                    }
                    tempScore = UserDataUtil.GetScore();
                    // tempScore already holds the score, so a failed run can reset it here; the
                    // saved data carries the reset score unless a rewarded continue restores it.
                    if (!bCleared)
                    {
                        UserDataUtil.ResetScore();
                    }
                    UserDataUtil.Save();

                    bStartClicked = false;
                    gameContent.playerControl.Stop();

                    gameContent.resultControl.gameObject.SetActive(true);
                    // The second argument is true when the player got past the first shape or held
                    // any score.
                    gameContent.resultControl.Show(bCleared, gameContent.stageContinuous.GetCurrentIndex() > 0 || tempScore > 0, false, 1, 1, 1, string.Empty, tempScore, UserDataUtil.GetTempCrystalNum());
                    break;
                }
            case GameState.Interstitial:
                {
                    // The state stays Interstitial until the ad callback runs; the callback then
                    // resets the loss count, records the ad time, saves, and starts a fresh round.
                    VoodooSauce.ShowInterstitial(delegate () {
                        UserDataUtil.ResetLossesNum();
                        UserDataUtil.RefreshLastAdsCompletedAt();
                        UserDataUtil.Save();
                        ChangeState(GameState.Reset);
                    });
                    break;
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
                    // Resumes from the shape index the stage had reached before the death.
                    Reset(gameContent.stageContinuous.GetCurrentIndex());
                    ChangeState(GameState.WaitingToStart);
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
            case GameState.WaitingToStart:
                {
                    // The hint appears once, after the 2-second countdown runs out, if the player
                    // still has not started.
                    if (!bNotification && waitTime <= 0.0f)
                    {
                        string message = "Swipe and tilt the stage.";
                        gameContent.hud.PlayFadeinNotificationMessage(message);

                        bNotification = true;
                    }

                    if (bStartClicked)
                    {
                        ChangeState(GameState.Playing);
                    }

                    waitTime -= Time.deltaTime;
                    break;
                }
            case GameState.Playing:
                {
                    // The goal is checked before death, so touching the goal wins if both hold in
                    // the same frame.
                    if (gameContent.stageContinuous.DetectedTouchingGoal())
                    {
                        ChangeState(GameState.Clear);
                    }
                    else if (gameContent.stageContinuous.IsDead())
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

            case GameState.Result:
                {
                    // Clicks made while the result animation plays are dropped, so that animation
                    // cannot be skipped straight into the next round.
                    if (gameContent.resultControl.IsPlaying())
                    {
                        bStartClicked = false;
                    }
                    else
                    {
                        if (bStartClicked)
                        {
                            if (ShouldDisplayInterstitial())
                            {
                                ChangeState(GameState.Interstitial);
                            }
                            else
                            {
                                ChangeState(GameState.Reset);
                            }
                        }
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// True when three or more losses have built up, or when INTERSTITIAL_DURATION has passed since
    /// the last completed ad. Example: last ad at 1000 and now 1029 gives 1030 &lt;= 1029, so
    /// false; at 1030 it becomes true.
    /// </summary>
    private bool ShouldDisplayInterstitial()
    {
        if (UserDataUtil.GetLossesNum() >= 3)
        {
            return true;
        }

        int lastAdsCompletedAt = UserDataUtil.GetLastAdsCompletedAt();
        if (lastAdsCompletedAt == 0) // 一度も表示されたことないなら、
                                     // 今回のプレイで表示する
        {
            return true;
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
    private void OnLand(int level, int index, int num)
    {
        // Called by the stage on each landing with the stage's level, the reached index and the
        // shape count. The score is added before the HUD update, so the HUD shows the new total.
        // Both level checks below read user data before SetCurrentLevel changes it, so they agree.
        int add = ABTest.IsNewScoreLogic() ? level : 1;
        UserDataUtil.AddScore(add);
        HapticManager.Play(HapticManager.Type.Midium);

        // When the stage has moved to a new level, the HUD is set up again for it instead of
        // showing progress.
        if (UserDataUtil.GetCurrentLevel() != level)
        {
            gameContent.hud.Setup(level, gameContent.stageContinuous.GetMaterial(), UserDataUtil.GetCrystalNum(), UserDataUtil.GetScore());
        }
        else
        {
            gameContent.hud.Progress(UserDataUtil.GetScore(), index, num);
        }

        // 「+n」のテキストを表示する
        Vector3 pos = gameContent.playerControl.transform.position + new Vector3(0.0f, 1.0f, 0.0f);
        gameContent.hud.PlayGetScoreTextAnimation(pos, add);

        // Adopts the stage's new level and saves it right away, so a restart resumes there.
        if (UserDataUtil.GetCurrentLevel() != level)
        {
            this.level = level;
            UserDataUtil.SetCurrentLevel(level);

            UserDataUtil.ClearCurrentGotCrystal();

            UserDataUtil.Save();
        }
    }

    /// <summary>
    /// This mode does not react to environment changes.
    /// </summary>
    public override void OnUpdatedEnvironment(int environmentId)
    {
    }
}
