/*
 * Checks the game's rules directly, without the host's screen, on data that each test sets up
 * itself. Every test except the snap-unit one first reruns in a fresh load context through
 * Play.Elsewhere, so the static save data starts empty. SetUserData writes fields of
 * UserDataUtil's private save object by reflection, so stored timestamps can be moved into the
 * past instead of waiting. The save test and the map test go through the host (Play.InNewProcess,
 * Play.Start); the rest call the game's static helpers and components directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: the save file, days in a row, achievements, level data, colours, the map and the result.</summary>
public class RuleTests
{
	/// <summary>
	/// Looks up UserDataUtil's private static userData and sets one of its public int fields by
	/// name.
	/// </summary>
	static void SetUserData(string field, int value)
	{
		var userData = typeof(UserDataUtil).GetField("userData", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		userData.GetType().GetField(field).SetValue(userData, value);
	}

	[Fact]
	public void SaveFileIsEncryptedLoadsBackInANewProcessAndACorruptOneThrows()
	{
		if (Play.Elsewhere(this)) return;
		var folder = Play.NewFolder();
		Application.persistentDataPath = folder;
		// Load on an empty folder gives fresh data to change and save.
		UserDataUtil.Load();
		UserDataUtil.SetCurrentLevel(7);
		UserDataUtil.AddScore(12);
		UserDataUtil.SetCrystalNum(4);
		UserDataUtil.SetPlayerId(212);
		UserDataUtil.SetEnvironmentId(3);
		UserDataUtil.GetUserAchievement(21).bClear = true;
		UserDataUtil.PrepareTempUserLevelData(7);
		UserDataUtil.SetTempCrystal(2);
		// Fixing the temporary level data adds the picked-up crystal to the total, so the 4 set
		// above loads back as 5.
		UserDataUtil.FixTempUserLevelData();
		UserDataUtil.Save();
		var file = Path.Combine(folder, "persistent_user_data");
		// The file must not hold field names in plain text.
		Assert.DoesNotContain("currentLevel", File.ReadAllText(file));
		// Loads in a new load context, so the values can only come from the file.
		Play.InNewProcess(GetType(), nameof(LoadSaved), folder);
		// Overwriting the save with text that cannot be decrypted must make Load throw.
		File.WriteAllText(file, "not a save file");
		Play.InNewProcess(GetType(), nameof(LoadCorrupt), folder);
	}

	internal static void LoadSaved(string folder)
	{
		Application.persistentDataPath = folder;
		UserDataUtil.Load();
		Assert.Equal(7, UserDataUtil.GetCurrentLevel());
		Assert.Equal(12, UserDataUtil.GetScore());
		Assert.Equal(12, UserDataUtil.GetBestScore());
		Assert.Equal(5, UserDataUtil.GetCrystalNum());
		Assert.Equal(212, UserDataUtil.GetPlayerId());
		Assert.Equal(3, UserDataUtil.GetEnvironmentId());
		Assert.True(AchievementUtil.IsCleared(21));
		Assert.Equal(new[] { 2 }, UserDataUtil.GetUserLevelData(7).gotCrystals);
	}

	internal static void LoadCorrupt(string folder)
	{
		Application.persistentDataPath = folder;
		Assert.Throws<System.Security.Cryptography.CryptographicException>(UserDataUtil.Load);
	}

	[Fact]
	public void DaysInARowStepUpOnceADayAndStartOverAfterAGap()
	{
		if (Play.Elsewhere(this)) return;
		// One day in seconds, matching the scale of the Unix timestamps.
		const int day = 24 * 60 * 60;
		int now = UserDataUtil.UnixTimestamp();
		UserDataUtil.UpdateConsecutiveDays();
		Assert.Equal(1, UserDataUtil.GetConsecutiveDays());

		// Half a day after the base day is still the same day, so the count stays at 1.
		SetUserData("consecutiveBaseDay", now - day / 2);
		UserDataUtil.UpdateConsecutiveDays();
		Assert.Equal(1, UserDataUtil.GetConsecutiveDays());

		// A day and a half later is the next day, so the count steps up to 2.
		SetUserData("consecutiveBaseDay", now - day * 3 / 2);
		UserDataUtil.UpdateConsecutiveDays();
		Assert.Equal(2, UserDataUtil.GetConsecutiveDays());

		// Four days later the streak is broken and starts over at 1.
		SetUserData("consecutiveBaseDay", now - day * 4);
		UserDataUtil.UpdateConsecutiveDays();
		Assert.Equal(1, UserDataUtil.GetConsecutiveDays());
	}

	[Fact]
	public void AchievementsClearWhenTheirConditionHoldsInListOrderAndOnlyOnce()
	{
		if (Play.Elsewhere(this)) return;
		// Achievement 1 counts as cleared from the start but is never reported as new.
		Assert.Empty(AchievementUtil.UpdateAchievement());
		Assert.True(AchievementUtil.IsCleared(1));
		Assert.False(AchievementUtil.HasNew());
		UserDataUtil.SetCrystalNum(15);
		for (int i = 0; i < 3; i++) UserDataUtil.IncrementPlayCount();
		// With 15 crystals and 3 plays, three achievements clear together. They come back in list
		// order (21 before 11), not in id order.
		Assert.Equal(new[] { 21, 11, 12 }, AchievementUtil.UpdateAchievement().Select(a => a.id));
		Assert.True(AchievementUtil.HasNew());
		// A second call returns nothing, because each achievement is reported only once.
		Assert.Empty(AchievementUtil.UpdateAchievement());
		// Visiting the shop marks the new unlocks as seen.
		UserDataUtil.UpdateShopCheckedAt();
		Assert.False(AchievementUtil.HasNew());
	}

	[Fact]
	public void AchievementTextsAndRatesFollowTheirCondition()
	{
		if (Play.Elsewhere(this)) return;
		UserDataUtil.SetCrystalNum(45);
		Assert.Equal("Pick up 30 gems", AchievementUtil.GetDescription(13));
		// The progress text shows the raw count, 45 of 30, while the rate is capped at 1.
		Assert.Equal("45/30", AchievementUtil.GetProgress(13));
		Assert.Equal(1f, AchievementUtil.GetProgressRate(13));
		// 45 crystals give 0.9 toward achievement 14, as 45 / 50.
		Assert.Equal(0.9f, AchievementUtil.GetProgressRate(14), 4);
		Assert.Equal("Play 2 days in a row", AchievementUtil.GetDescription(31));
		Assert.Equal("1/2", AchievementUtil.GetProgress(31));
		Assert.Equal("Play 3 games", AchievementUtil.GetDescription(21));
		// Achievement 1, and an id such as 42, get an empty description. Achievement 1 also has a
		// rate of 0.
		Assert.Equal(string.Empty, AchievementUtil.GetDescription(1));
		Assert.Equal(0f, AchievementUtil.GetProgressRate(1));
		Assert.Equal(string.Empty, AchievementUtil.GetDescription(42));
	}

	[Fact]
	public void LevelsParseARowAShapeAndCycleThirtyOnePatterns()
	{
		if (Play.Elsewhere(this)) return;
		var shapes = StageBuilder.CachedStageInfo(2).shapeList;
		Assert.Equal(4, shapes.Count);
		// The second shape of level 2 is read as Shape4, rotated 90, with crystal 2.
		Assert.Equal(("Shape4", 90, 2), (shapes[1].name, shapes[1].rotation, shapes[1].crystal));
		// Level 999 still parses into a stage of five shapes.
		Assert.Equal(5, StageBuilder.CachedStageInfo(999).shapeList.Count);
		Assert.Equal("Pattern0", StageBuilder.GetMaterialType(1));
		Assert.Equal("Pattern30", StageBuilder.GetMaterialType(31));
		// Levels cycle through 31 patterns: level 1 is Pattern0, level 31 is Pattern30, and level
		// 32 wraps back to Pattern0.
		Assert.Equal("Pattern0", StageBuilder.GetMaterialType(32));
	}

	[Fact]
	public void ColoursComeFromTheirPatternAndUnknownNamesShareTheDefault()
	{
		if (Play.Elsewhere(this)) return;
		Assert.Equal(new Color(0xE7 / 255f, 0xC5 / 255f, 0x62 / 255f), Constant.GetColor("Pattern1"));
		Assert.Equal(new Color(0x00 / 255f, 0x09 / 255f, 0x2B / 255f), Constant.GetColor("Environment2"));
		Assert.Equal(new Color(0x3F / 255f, 0x64 / 255f, 0x6F / 255f), Constant.GetColor("Environment1"));
		// A name with no colour of its own gets Environment1's colour.
		Assert.Equal(Constant.GetColor("Environment1"), Constant.GetColor("NoSuchPattern"));
	}

	[Fact]
	public void MapMakesPagesPastTheSavedLevelWithAButtonALevelUpToIt()
	{
		if (Play.Elsewhere(this)) return;
		// Set before the start, and the start shows it, so the map opens on level 35.
		UserDataUtil.SetCurrentLevel(35);
		var game = Play.Start();
		Assert.Contains("Level: 35", game.Screen());
		game.Do("tap btnMap", "wait 0.1");
		var map = Engine.All().Select(g => g.GetComponent<Map2>()).First(m => m != null);
		Assert.Equal(35, map.GetComponentsInChildren<Map2Grid>().Length);
		var content = Play.Field<RectTransform>(map, "scrollContent");
		// The map's scroll content is expected to be 5 × 511 + 1022 = 3577 high for 35 levels.
		Assert.Equal(5 * 511 + 1022, content.sizeDelta.y);
		// The fifth button is a boss button.
		Assert.Equal("GridBoss", map.GetComponentsInChildren<Map2Grid>()[4].name);
	}

	[Fact]
	public void ANewTrackIsNotFadedOutByTheFadeBeforeIt()
	{
		if (Play.Elsewhere(this)) return;
		var sound = new GameObject("Sound").AddComponent<SoundManager>();
		Engine.Step();
		sound.PlayBgm(new AudioClip(), true);
		// Starts a fade-out of the first track, then plays a new clip 25 frames into that fade.
		sound.StopBgmWithFadeout();
		for (int i = 0; i < 25; i++) Engine.Step();
		var clip = new AudioClip();
		sound.PlayBgm(clip, true);
		for (int i = 0; i < 150; i++) Engine.Step();
		// 150 frames later the new clip must still be playing: the earlier fade has not stopped
		// it.
		Assert.True(sound.IsPlayingSameAudioClip(clip));
	}

	[Fact]
	public void SnapUnitsAreSizedInMeters()
	{
		// Needs no fresh load context, since it reads no saved state. A yard is 0.9144 m.
		Assert.Equal(.9144f, ProGrids.pg_Enum.SnapUnitValue(ProGrids.SnapUnit.Yard));
	}

	[Fact]
	public void AnInterstitialAlsoComesThirtySecondsAfterTheLastAd()
	{
		if (Play.Elsewhere(this)) return;
		var game = Play.Start();
		game.Fail();
		// The last ad ended 10 s ago, under the 30 s limit, so retrying after this first game
		// shows no ad.
		SetUserData("lastAdsCompletedAt", UserDataUtil.UnixTimestamp() - 10);
		game.Do("wait 3.1", "tap btnRetry");
		Assert.Equal("none", VoodooSauce.LastAd);
		game.Fail();
		// 31 s since the last ad is enough by itself to show an interstitial on the second game's
		// retry.
		SetUserData("lastAdsCompletedAt", UserDataUtil.UnixTimestamp() - 31);
		game.Do("wait 3.1", "tap btnRetry");
		Assert.Equal("interstitial", VoodooSauce.LastAd);
	}
}
