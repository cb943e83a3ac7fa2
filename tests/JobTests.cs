/*
 * Plays the game end to end through the host's text screen. Each test starts a session on a new
 * save folder, sends it taps, swipes and waits, and checks the printed screen. Play.Elsewhere
 * first reruns the test in a fresh load context, so each test starts with reset statics, and only
 * that inner run does the work. Besides the screen, the tests read the state VoodooSauce records,
 * the saved data through UserDataUtil and AchievementUtil, and live objects reached by reflection
 * through Play.Content. Play's helpers chain the common sequences: clearing level 1, failing, and
 * failing then retrying once the continue offer has run out.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test a job of shared/JOBS.md, played through the host's scenes and actions.</summary>
public class JobTests
{
	[Fact]
	public void StartShowsIdleMenuHudStageAndHintAfterTwoSeconds()
	{
		// In the default context this reruns this same method in a new load context and returns
		// true, so this outer call stops here. Inside the new context it returns false and the
		// body runs. An assertion failing inside is rethrown here with its own stack.
		if (Play.Elsewhere(this)) return;
		var game = Play.Start();
		var screen = game.Screen();
		Assert.Contains("== GameMain ==", screen);
		// Carriage returns are stripped so the two lines match whatever line ending the screen
		// uses.
		Assert.Contains("Level: 1\nNextLevel: 2", screen.Replace("\r", ""));
		Assert.Contains("Score: 0", screen);
		Assert.Contains("Crystal/Text: 0", screen);
		Assert.Contains("buttons: btnStart btnNoAds btnShop btnMap btnSettings", screen);
		Assert.Contains("ball: (0.00, 0.40, 0.00)", screen);
		Assert.Contains("goal: (5.00, -1.00, 0.00)", screen);
		Assert.Contains("banner shown", screen);
		Assert.True(VoodooSauce.GdprBannerShown);
		// The hint must appear between 1.5 s and 2.5 s: it is still absent after the first 1.5 s
		// and present after one more second.
		Assert.DoesNotContain("Swipe and tilt", game.Do("wait 1.5"));
		Assert.Contains("txtNotification: Swipe and tilt the stage.", game.Do("wait 1"));
	}

	[Fact]
	public void ClearingALevelScoresEachLandingAndSavesTheNextLevel()
	{
		if (Play.Elsewhere(this)) return;
		var game = Play.Start();
		// Swiping right tilts the first shape of level 1 toward its goal. After 3.5 s the ball has
		// landed once.
		var screen = game.Do("tap btnStart", "swipe 100 0", "wait 3.5");
		Assert.Contains("Score: 1", screen);
		Assert.Contains("GetScore: +1", screen);
		// One landing out of level 1's three shapes fills the HUD bar to 1/3, compared to three
		// decimal places.
		Assert.Equal(1f / 3, Play.Content.hud.GetComponentsInChildren<UnityEngine.UI.Image>().First(i => i.name == "FrontBar").fillAmount, 3);
		// The remaining two shapes. The 3.5 s and 0.5 s waits add up to the 4 s that ClearLevel1
		// allows per shape.
		screen = game.Do("wait 0.5", "swipe 100 0", "wait 4", "swipe 100 0", "wait 2");
		Assert.Contains("txtProgress: 100% COMPLETED", screen);
		Assert.Contains("txtScore: 3", screen);
		Assert.Contains("txtCrystal: 1", screen);
		Assert.Contains("btnNext btnRetry btnMap", screen);
		Assert.True(Play.Content.goalParticle.isPlaying);
		// The saved current level moves on to 2, and only level 1 is marked cleared.
		Assert.Equal(2, UserDataUtil.GetCurrentLevel());
		Assert.True(UserDataUtil.IsCleared(1));
		Assert.False(UserDataUtil.IsCleared(2));
	}

	[Fact]
	public void CrystalsCountOnTheHudAndAreKeptPerLevelAfterAClear()
	{
		if (Play.Elsewhere(this)) return;
		var game = Play.Start();
		Assert.Contains("crystal: (1.50, 0.50, 0.00)", game.Screen());
		// The crystal on the first shape is picked up in the first second, and the HUD counter and
		// its particle show it at once.
		Assert.Contains("Crystal/Text: 1", game.Do("tap btnStart", "swipe 100 0", "wait 1"));
		Assert.Contains(Engine.All(), g => g.name == "CrystalParticle");
		game.Do("wait 3", "swipe 100 0", "wait 4", "swipe 100 0", "wait 2");
		Assert.DoesNotContain(Engine.All(), g => g.name == "CrystalParticle");
		// Once the level is cleared, the pickup is kept in level 1's saved data and in the total
		// crystal count.
		Assert.Equal(new[] { 0 }, UserDataUtil.GetUserLevelData(1).gotCrystals);
		Assert.Equal(1, UserDataUtil.GetCrystalNum());
		// Retry replays level 1 even though the saved level is now 2. The crystal already kept for
		// it is not placed again.
		var screen = game.Do("tap btnRetry", "wait 0.5");
		Assert.Contains("Level: 1", screen);
		Assert.DoesNotContain("crystal:", screen);
	}

	[Fact]
	public void FailingOffersAContinueFromTheShapeReachedThenRetryAndMap()
	{
		if (Play.Elsewhere(this)) return;
		var game = Play.Start();
		game.Do("tap btnStart", "swipe 100 0", "wait 4");
		// The first shape lands. Swiping left on the second shape then drops the ball, so the
		// result screen shows with the continue offer.
		var screen = game.Do("swipe -100 0", "wait 4");
		Assert.Contains("txtProgress: 50% COMPLETED", screen);
		Assert.Contains("buttons: Bg btnContinue", screen);
		// A refused video leaves the result screen up, and the offer can be taken again.
		VoodooSauce.RewardedVideoRefused = true;
		Assert.Contains("txtScore: 1", game.Do("tap btnContinue", "wait 0.5"));
		VoodooSauce.RewardedVideoRefused = false;
		screen = game.Do("tap btnContinue", "wait 0.5");
		Assert.Contains("last ad: rewarded video (watched)", screen);
		Assert.Contains("Score: 1", screen);
		// A watched video resumes play at the shape reached, index 1 (the second shape), with the
		// score kept.
		Assert.Equal(1, Play.Content.stage.GetCurrentIndex());
		// The extra 3.1 s outlast the 3 s offer, after which only retry and map remain.
		screen = game.Do("tap btnStart", "swipe -100 0", "wait 4", "wait 3.1");
		Assert.DoesNotContain("btnContinue", screen);
		Assert.Contains("btnRetry btnMap", screen);
	}

	[Fact]
	public void NextAndRetryRestartAndTheThirdFinishedGameShowsAnInterstitial()
	{
		if (Play.Elsewhere(this)) return;
		var game = Play.Start();
		game.ClearLevel1();
		Assert.Contains("Level: 2", game.Do("tap btnNext", "wait 0.5"));
		Assert.Equal("none", VoodooSauce.LastAd);
		// On level 2 a right swipe fails. Retrying after this second finished game shows no ad.
		game.FailAndRetry("swipe 100 0");
		Assert.Equal("none", VoodooSauce.LastAd);
		game.Fail("swipe 100 0");
		// The count reads 3 after one clear and two fails, so it counts every finished game.
		// Retrying the third shows the interstitial and sets the count back to 0.
		Assert.Equal(3, UserDataUtil.GetLossesNum());
		var screen = game.Do("wait 3.1", "tap btnRetry", "wait 0.5");
		Assert.Equal("interstitial", VoodooSauce.LastAd);
		Assert.Equal(0, UserDataUtil.GetLossesNum());
		Assert.Contains("Level: 2", screen);
		Assert.Contains("btnStart", screen);
	}

	[Fact]
	public void MapShowsLevelsUpToTheCurrentOneAndPlaysThePickedLevel()
	{
		if (Play.Elsewhere(this)) return;
		var game = Play.Start();
		game.ClearLevel1();
		var screen = game.Do("tap btnMap", "wait 0.1");
		Assert.Contains("== Map2 ==", screen);
		// After level 1 is cleared the map shows buttons only up to the current level, 2.
		Assert.Contains("buttons: Grid#1 Grid#2", screen);
		screen = game.Do("tap Grid#1");
		Assert.Contains("txtLevel: 1", screen);
		// Level 1's detail shows its one crystal kept. Level 2, not yet played, shows 0 of 1.
		Assert.Contains("txtCrystal: 1/1", screen);
		screen = game.Do("tap btnClose", "tap Grid#2");
		Assert.Contains("txtCrystal: 0/1", screen);
		screen = game.Do("tap btnPlay");
		Assert.Contains("== GameMain ==", screen);
		Assert.Contains("Level: 2", screen);
	}

	[Fact]
	public void AchievementsUnlockOnTheResultAndTheShopSelectsASkin()
	{
		if (Play.Elsewhere(this)) return;
		var game = Play.Start();
		// Two fails with retries and a third fail make three finished games. The unlock popup
		// shows on that third result and is gone 3 s later.
		for (int i = 0; i < 2; i++) game.FailAndRetry();
		Assert.Contains("unlock popup shown", game.Fail());
		Assert.DoesNotContain("unlock popup shown", game.Do("wait 3"));
		// The new unlock shows as a dot on the menu until the shop is opened.
		Assert.Contains("notification dot shown", game.Do("tap btnRetry", "wait 0.5"));
		var screen = game.Do("tap btnShop");
		// The shop counts 2 of 18 achievements cleared.
		Assert.Contains("txtShopProgress: 2/18", screen);
		Assert.DoesNotContain("notification dot shown", screen);
		screen = game.Do("tap AchievementCell#3");
		Assert.Contains("txtDescription: Pick up 5 gems", screen);
		Assert.Contains("txtDetailProgress: 0/5", screen);
		// Picking the second cell and leaving the shop saves player id 111 and puts material
		// Player111 on the ball.
		game.Do("tap btnOK", "tap AchievementCell#2", "tap btnBack");
		Assert.Equal(111, UserDataUtil.GetPlayerId());
		Assert.Equal("Player111", Play.Content.playerControl.GetComponent<MeshRenderer>().material.name);
	}

	[Fact]
	public void NoAdsIsRefusedByTheStoreAndOnlyACompletedPurchaseTurnsPremiumOn()
	{
		if (Play.Elsewhere(this)) return;
		var game = Play.Start();
		var screen = game.Do("tap btnNoAds");
		// The store declines every purchase, so premium stays off and the No Ads button stays.
		Assert.Contains("store: purchase of removeadsandinfiniteballs: payment declined", screen);
		Assert.Contains("premium off", screen);
		Assert.Contains("btnNoAds", screen);
		// The delegate is called directly, as the store would call it after a completed purchase.
		// That hides the banner and removes the button.
		GameMain.Instance.GetComponent<VoodooPurchaseDelegate>().OnPurchaseComplete(VoodooPurchaseDelegate.PRODUCT_ID_OF_NO_ADS);
		screen = game.Screen();
		Assert.Contains("premium on", screen);
		Assert.Contains("banner hidden", screen);
		Assert.DoesNotContain("btnNoAds", screen);
	}

	[Fact]
	public void SettingsSwapThePanelsAndPrivacyOpensTheGdprSettings()
	{
		if (Play.Elsewhere(this)) return;
		var game = Play.Start();
		var screen = game.Do("tap btnSettings");
		// Settings swaps the middle buttons for btnPrivacy, and a second tap on btnSettings brings
		// the menu back.
		Assert.Contains("buttons: btnStart btnPrivacy btnSettings", screen);
		Assert.Contains("gdpr settings open", game.Do("tap btnPrivacy"));
		Assert.Contains("buttons: btnStart btnNoAds btnShop btnMap btnSettings", game.Do("tap btnSettings"));
	}

	[Fact]
	public void ProgressCarriesOverToTheNextStart()
	{
		if (Play.Elsewhere(this)) return;
		// The same folder is used here and in StartAgain, so the save written now is what the next
		// start loads.
		var folder = Play.NewFolder();
		var game = Play.Start(folder);
		// Two fails and a clear make three finished games and three landings, which StartAgain
		// expects to find saved.
		for (int i = 0; i < 2; i++) game.FailAndRetry();
		game.ClearLevel1();
		Play.InNewProcess(GetType(), nameof(StartAgain), folder);
	}

	/// <summary>
	/// Runs in yet another new load context, so everything it sees is loaded from the save folder.
	/// </summary>
	internal static void StartAgain(string folder)
	{
		var screen = Play.Start(folder).Screen();
		Assert.Contains("Level: 2", screen);
		Assert.Contains("Score: 3", screen);
		Assert.Contains("Crystal/Text: 1", screen);
		Assert.Equal(new[] { 0 }, UserDataUtil.GetUserLevelData(1).gotCrystals);
		// Achievement 21 is the one reached after three played games, and it is kept across
		// starts.
		Assert.True(AchievementUtil.IsCleared(21));
	}
}
