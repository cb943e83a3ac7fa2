/*
 * Keeps one player's save state in a static in-memory record and stores it as an encrypted JSON
 * file under the app's persistent data path. Load reads and decrypts the file once, overwrites the
 * record, then rebuilds two dictionaries, one keyed by achievement id and one by level. Save
 * copies those dictionaries back into the record's lists before it serializes, so dictionary
 * changes reach disk only through Save. The other members read or change the same record. A
 * temporary per-level crystal buffer is filled by PrepareTempUserLevelData, grown by
 * SetTempCrystal and committed by FixTempUserLevelData.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class UserDataUtil : MonoBehaviour
{
	/// <summary>
	/// Working crystal record for the level being played. It is null outside a Prepare/Fix pair,
	/// and then HasGotCrystal reads the saved level data instead.
	/// </summary>
	static private UserLevelDataV3 s_TempLevelData;
	/// <summary>
	/// Crystal total counted during play. It starts from the saved total and is written back only
	/// by FixTempUserLevelData.
	/// </summary>
	static private int s_TempCrystalNum;

	/// <summary>
	/// Assigned only inside Load, so it stays empty until Load has reached that line; Save writes
	/// to whatever path this holds.
	/// </summary>
	static private string SAVE_PATH = string.Empty;

	/// <summary>
	/// Each entry's index equals its position in the array.
	/// </summary>
	public static LanguageInfo[] LANGUAGES = {
		new LanguageInfo() { systemLanguage = SystemLanguage.English, index = 0, code = "en", name = "English"},
		new LanguageInfo() { systemLanguage = SystemLanguage.Japanese, index = 1, code = "ja", name = "日本語"},
		new LanguageInfo() { systemLanguage = SystemLanguage.ChineseSimplified, index = 2, code = "sc", name = "簡體中文 "},
		new LanguageInfo() { systemLanguage = SystemLanguage.ChineseTraditional, index = 3, code = "tc", name = "繁體中文"},
		new LanguageInfo() { systemLanguage = SystemLanguage.Korean, index = 4, code = "ko", name = "한국어 "},
	};

	/// <summary>
	/// In-memory source for achievements; the serialized list is rebuilt from it on every Save. If
	/// the file lists an id twice, the later entry wins on Load.
	/// </summary>
	private static Dictionary<int, UserAchievement> s_CachedAchievement = new Dictionary<int, UserAchievement>();
	private static Dictionary<int, UserLevelDataV3> s_CachedLevelData = new Dictionary<int, UserLevelDataV3>();

	[System.Serializable]
	class UserLevelData
	{
		public bool cleared;
		public bool trophy;
		public int best_time;
	}

	[System.Serializable]
	class UserLevelDataV2
	{
		public int level;
		public bool bNormal;
		public bool bHard;
		public bool bExpert;
		public bool bNormalTrophy;
		public bool bHardTrophy;
		public bool bExpertTrophy;
		public int normalBest;
		public int hardBest;
		public int expertBest;
		public int normalUnlockedTime;
		public int hardUnlockedTime;
		public int expertUnlockedTime;
	}

	[System.Serializable]
	public class UserLevelDataV3
	{
		public int level;
		public List<int> gotCrystals = new List<int>();
	}

	public class LanguageInfo
	{
		public SystemLanguage systemLanguage { get; set; }
		public int index { get; set; }
		public string name { get; set; }
		public string code { get; set; }
	}

	[System.Serializable]
	public class UserAchievement
	{
		public int achievementId;
		public bool bClear;
		public int clearedAt;
	}

	[System.Serializable]
	public class UserSummaryData
	{
		public int playNum;
		public int clearNum;
		public int failureNum;
		public int trophyNum;
	}

	/// <summary>
	/// JsonUtility serializes the whole record. Field initializers set the defaults for a new
	/// player, and FromJsonOverwrite leaves them in place for any key missing from the file.
	/// </summary>
	[System.Serializable]
	class UserData
	{
		public int recover_time;
		public int result_ads_num;
		public int review_status;
		public UserLevelData[] user_level_data = new UserLevelData[Constant.MAX_LEVEL];
		public bool isNoAdsAndInfiniteBalls;
		public bool replay_enabled = true;
		public bool bgm_enabled = true;
		public bool se_enabled = true;
		public int ball_num = Constant.INITIAL_BALL_NUM;
		public int[] unlocked_time_list = new int[Constant.MAX_LEVEL];
		public int lastSelectBallAt;
		public int lastPlayedAt;
		public int crystalNum;
		public int lossesNum;
		public int lastAdsCompletedAt;
		public int score;
		public UserLevelData first_user_level_data = new UserLevelData();
		public string language = string.Empty;
		public List<UserLevelDataV2> user_level_data_list_v2 = new List<UserLevelDataV2>();
		public List<int> unlocked_user_ball = new List<int>();
		public int ballId = 1;
		public int playCount;
		public int consecutiveBaseDay;
		public List<UserAchievement> user_achievement_list = new List<UserAchievement>();
		public UserSummaryData user_summary_data = new UserSummaryData();
		public int shopCheckedAt;
		public int lastAchievementAt;
		public float mouse_sensitivity = 0.5f;
		public int bestScore;
		public int lastPlayedLevel = 1;
		public int lastPlayedDifficulty = 1;

		public int currentLevel = 1;
		public List<int> currentGotCrystal = new List<int>();
		public List<UserAchievement> achievementList = new List<UserAchievement>();
		public int playerId = 1;
		public int consecutiveDays = 1;
		public List<UserLevelDataV3> userLevelDataListV3 = new List<UserLevelDataV3>();

		public int environmentId = Constant.DEFAULT_ENVIRONMENT_ID;

	}

	/// <summary>
	/// Load overwrites this object in place; ResetAll swaps in a new one.
	/// </summary>
	private static UserData userData = new UserData();
	static private bool isLoaded = false;
	/// <summary>
	/// With no save file it returns before setting isLoaded, so a later call looks for the file
	/// again.
	/// </summary>
	public static void Load()	{
		if (isLoaded) {
			return;
		}
		SAVE_PATH = Application.persistentDataPath + "/persistent_user_data";
		if (!File.Exists (SAVE_PATH)) {
			return;
		}
		string encryptedDataString = File.ReadAllText (SAVE_PATH);
		string loadStr = Enc.DecryptString(encryptedDataString);
		JsonUtility.FromJsonOverwrite (loadStr, userData);
		foreach (var userAchievement in userData.achievementList) {
			s_CachedAchievement [userAchievement.achievementId] = userAchievement;
		}
		foreach (var userLevelDataV3 in userData.userLevelDataListV3) {
			s_CachedLevelData [userLevelDataV3.level] = userLevelDataV3;
		}

		// This is set only after a full read and parse; if decryption or parsing throws, it stays
		// false.
		isLoaded = true;
	}

	/// <summary>
	/// Rebuilds both lists from the dictionaries in their enumeration order, then rewrites the
	/// whole file.
	/// </summary>
	public static void Save() {
		userData.achievementList.Clear ();
		foreach (var pair in s_CachedAchievement) {
			userData.achievementList.Add (pair.Value);
		}
		userData.userLevelDataListV3.Clear ();
		foreach (var pairV3 in s_CachedLevelData) {
			userData.userLevelDataListV3.Add (pairV3.Value);
		}
		var str = JsonUtility.ToJson (userData);
		var encryptedDataStr = Enc.EncryptString (str);
		File.WriteAllText (SAVE_PATH, encryptedDataStr);
	}

	/// <summary>
	/// Clears memory only. The file stays unchanged until the next Save, and isLoaded is left set,
	/// so Load will not re-read the file.
	/// </summary>
	public static void ResetAll() {
		s_CachedAchievement.Clear ();
		s_CachedLevelData.Clear ();
		userData = new UserData ();
	}

	/// <summary>
	/// Rijndael cipher whose key and IV are derived once, deterministically, from the constants
	/// below, so a file written in one run decrypts in the next.
	/// </summary>
	static private class Enc {
	
		const string PASS = "PASSWORD_PLACEHOLDER";
		const string SALT = "SALT_PLACEHOLDER_VALUE";

		static RijndaelManaged rijndael;

		static Enc() {
			rijndael = new RijndaelManaged ();

			byte[] key, iv;
			// Sizes are in bits. With the RijndaelManaged defaults of 256 and 128, this yields a
			// 32-byte key and a 16-byte IV.
			GenerateKeyFromPassword(rijndael.KeySize, out key, rijndael.BlockSize, out iv);
			rijndael.Key = key;
			rijndael.IV = iv;
		}

		/// <summary>
		/// UTF-8 bytes are encrypted and then Base64-encoded, so the file holds plain text.
		/// </summary>
		public static string EncryptString(string sourceString) {
			byte[] strBytes = Encoding.UTF8.GetBytes(sourceString); 

			ICryptoTransform encryptor = rijndael.CreateEncryptor(); 
			byte[] encryptedBytes = encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);  
			encryptor.Dispose(); 

			return Convert.ToBase64String(encryptedBytes); 
		} 

		/// <summary>
		/// Does the reverse of EncryptString; it throws if the input is not valid Base64 or does
		/// not decrypt with this key.
		/// </summary>
		public static string DecryptString(string sourceString) { 
			byte[] strBytes = Convert.FromBase64String (sourceString); 

			ICryptoTransform decryptor = rijndael.CreateDecryptor();  
			byte[] decryptedBytes = decryptor.TransformFinalBlock (strBytes, 0, strBytes.Length); 
			decryptor.Dispose(); 

			return Encoding.UTF8.GetString(decryptedBytes); 
		} 

		static private void GenerateKeyFromPassword(int keySize, out byte[] key, int blockSize, out byte[] iv)
		{ 
			byte[] saltBytes = Encoding.UTF8.GetBytes(SALT);

			// Swaps salt bytes 3 and 7, then 5 and 11, so the salt must be at least 12 bytes long.
			// Changing these pairs changes the key, and existing save files would no longer
			// decrypt.
			int[,] replaceList = new int[,] { { 3, 7 }, { 5, 11 } };
			for (int i = 0; i < replaceList.GetLength (0); i++) {
				byte tmp = saltBytes [replaceList [i, 0]];
				saltBytes [replaceList [i, 0]] = saltBytes [replaceList [i, 1]];
				saltBytes [replaceList [i, 1]] = tmp;
			}

			var deriveBytes = new Rfc2898DeriveBytes (PASS, saltBytes); 
			deriveBytes.IterationCount = 829; 

			// Key and IV come from one derived stream in that order, so the IV is the bytes after
			// the key; swapping these calls changes both.
			key = deriveBytes.GetBytes (keySize / 8); 
			iv = deriveBytes.GetBytes (blockSize / 8); 
		}
	}

	/// <summary>
	/// Whole seconds since 1970-01-01 UTC; the fraction is dropped by the int cast.
	/// </summary>
	public static int UnixTimestamp()
	{
		var epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		return (int)(System.DateTime.UtcNow - epoch).TotalSeconds;
	}

	/// <summary>
	/// The level only moves up unless bForce is set. For example, with current level 5,
	/// SetCurrentLevel(3) does nothing, while SetCurrentLevel(3, true) sets 3.
	/// </summary>
	public static void SetCurrentLevel(int level, bool bForce = false) {
		if (userData.currentLevel < level || bForce) {
			userData.currentLevel = level;
		}
	}
	public static int GetCurrentLevel() {
		return userData.currentLevel;
	}
	public static int GetCrystalNum() {
		return userData.crystalNum;
	}
	public static void SetCrystalNum(int crystalNum) {
		userData.crystalNum = crystalNum;
	}
	/// <summary>
	/// In map modes it checks the prepared buffer if there is one, else the saved level, and a
	/// level never saved gives false. Otherwise it checks the single current list and ignores
	/// level.
	/// </summary>
	public static bool HasGotCrystal(int level, int index) {
		if (ABTest.IsMapEnabled () || ABTest.IsMap2Enabled ()) {
			var levelData = s_TempLevelData == null ? GetUserLevelData(level) : s_TempLevelData;
			return levelData == null ? false : levelData.gotCrystals.Contains (index);
		} else {
			return userData.currentGotCrystal.Contains (index);
		}
	}
	/// <summary>
	/// Adding an index that is already present has no effect.
	/// </summary>
	public static void AddGotCrystal(int index) {
		if (!userData.currentGotCrystal.Contains (index)) {
			userData.currentGotCrystal.Add (index);
		}
	}
	public static void ClearCurrentGotCrystal() {
		userData.currentGotCrystal.Clear ();
	}

	public static void ResetLossesNum() {
		userData.lossesNum = 0;
	}
	public static void IncrementLossesNum() {
		userData.lossesNum++;
	}
	public static int GetLossesNum() {
		return userData.lossesNum;
	}

	public static int GetLastAdsCompletedAt() {
		return userData.lastAdsCompletedAt;
	}
	/// <summary>
	/// Stores the current timestamp and returns that same value.
	/// </summary>
	public static int RefreshLastAdsCompletedAt() {
		return userData.lastAdsCompletedAt = UnixTimestamp ();
	}

	public static int GetBestScore() {
		return userData.bestScore;
	}
	public static int GetScore() {
		return userData.score;
	}
	/// <summary>
	/// bestScore keeps the highest total reached: best 50 with score 40 plus 20 makes both 60.
	/// ResetScore and SetScore never lower bestScore.
	/// </summary>
	public static void AddScore(int score) {
		userData.score += score;
		if (userData.bestScore < userData.score) {
			userData.bestScore = userData.score;
		}
	}
	public static void ResetScore() {
		userData.score = 0;
	}
	public static void SetScore(int score) {
		userData.score = score;
	}

	/// <summary>
	/// A first lookup creates and caches a record, so it is saved on the next Save. The Welcome and
	/// AboveAll ids start out cleared.
	/// </summary>
	public static UserAchievement GetUserAchievement(int achievementId) {
		if (s_CachedAchievement.ContainsKey (achievementId)) {
			return s_CachedAchievement [achievementId];
		} else {
			s_CachedAchievement [achievementId] = new UserAchievement ();
			s_CachedAchievement [achievementId].achievementId = achievementId;
			if (achievementId == (int)AchievementDefine.Id.Achievement_Welcome) {
				s_CachedAchievement [achievementId].bClear = true;
			}
			if (achievementId == (int)AchievementDefine.Id.AchievementAboveAll) {
				s_CachedAchievement [achievementId].bClear = true;
			}
		}
		return s_CachedAchievement [achievementId];
	}

	/// <summary>
	/// Returns null for a level never stored; unlike GetUserAchievement, it creates nothing.
	/// </summary>
	public static UserLevelDataV3 GetUserLevelData(int level) {
		if (s_CachedLevelData.ContainsKey (level)) {
			return s_CachedLevelData [level];
		} else {
			return null;
		}
	}
		
	/// <summary>
	/// Rejects null data and level 0 with a logged error.
	/// </summary>
	private static void SetUserLevelData(UserLevelDataV3 data) {
		if (data == null || data.level == 0) {
			Debug.LogError ("UserLevelDataV3 is invalid");
			return;
		}
		s_CachedLevelData [data.level] = data;
	}
	/// <summary>
	/// Call PrepareTempUserLevelData first. Each new index raises the temporary count once; a
	/// repeated index changes nothing.
	/// </summary>
	public static void SetTempCrystal(int shapeIndex) {
		if (!s_TempLevelData.gotCrystals.Contains (shapeIndex)) {
			s_TempLevelData.gotCrystals.Add (shapeIndex);
			s_TempCrystalNum++;
		}
	}

	public static int GetTempCrystalNum() {
		return s_TempCrystalNum;
	}

	/// <summary>
	/// For a saved level the buffer is the cached object itself, so SetTempCrystal changes it at
	/// once. Only the crystal total waits for FixTempUserLevelData.
	/// </summary>
	public static void PrepareTempUserLevelData(int level) {
		s_TempCrystalNum = GetCrystalNum ();
		s_TempLevelData = GetUserLevelData(level);
		if (s_TempLevelData == null) {
			s_TempLevelData = new UserLevelDataV3 ();
			s_TempLevelData.level = level;
		}
	}

	/// <summary>
	/// Commits the buffer and total, then clears the buffer so HasGotCrystal reads saved data
	/// again. Save is still needed to persist the change.
	/// </summary>
	public static void FixTempUserLevelData() {
		Debug.Log("FIX1: " + userData.crystalNum);
		SetUserLevelData (s_TempLevelData);
		SetCrystalNum (s_TempCrystalNum);
		s_TempLevelData = null;
		Debug.Log("FIX2: " + userData.crystalNum);
	}

	/// <summary>
	/// A level counts as cleared when it is below currentLevel; with currentLevel 4, levels 1 to 3
	/// are cleared.
	/// </summary>
	public static bool IsCleared(int level) {
		return level < userData.currentLevel;
	}

	public static int GetPlayerId(){
		return userData.playerId;
	}
	public static void SetPlayerId(int id){
		userData.playerId = id;
	}

	public static int GetEnvironmentId(){

		return userData.environmentId;
	}
	public static void SetEnvironmentId(int id){
		userData.environmentId = id;
	}
		
	public static int GetPlayCount() {
		return userData.playCount;
	}
	public static void IncrementPlayCount() {
		userData.playCount++;
	}

	/// <summary>
	/// Counts whole days from a fixed base time, rising by at most one per call. With 2 days,
	/// reaching 172800 seconds from the base makes it 3, while going past 259200 resets it to 1 and
	/// moves the base to now. The first call, with base 0, always resets.
	/// </summary>
	public static void UpdateConsecutiveDays() {
		int diff = UnixTimestamp () - userData.consecutiveBaseDay;
		int max = (userData.consecutiveDays + 1) * 24 * 60 * 60;
		if (diff > max) {
			userData.consecutiveDays = 1;
			userData.consecutiveBaseDay = UnixTimestamp ();
		} else {
			int nextBorder = userData.consecutiveDays * 24 * 60 * 60; //秒
			if (diff >= nextBorder) {
				userData.consecutiveDays++;
			}
		}
	}

	public static int GetConsecutiveDays() {
		return userData.consecutiveDays;
	}

	public static int GetShopCheckedAt() {
		return userData.shopCheckedAt;
	}
	public static void UpdateShopCheckedAt() {
		userData.shopCheckedAt = UnixTimestamp ();
	}

	public static int GetLastAchievementAt() {
		return userData.lastAchievementAt;
	}
	public static void UpdateLastAchievementAt() {
		userData.lastAchievementAt = UnixTimestamp ();
	}
}
