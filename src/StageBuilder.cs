/*
 * Loads level layouts from text resources, caches the parsed shape lists per level, and turns one
 * into a Stage object with a shape instance per line. Build parses or reuses the level and
 * instantiates each shape under a new stage object. It then marks the last shape as the goal,
 * zeroes crystals already collected, and hands the list to Stage.Setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageBuilder : MonoBehaviour {
	/// <summary>
	/// This map is static, so parsed levels outlive any one builder until ClearCache replaces it.
	/// </summary>
	private static Dictionary<int, StageInfo> stageCachedMap = new Dictionary<int, StageInfo>();

	public struct ShapeIndex {
		public int level;
		public int index;
	}

	public struct ShapeInfo {
		public string name;
		public int rotation;
		public int crystal;
	}

	public struct StageInfo {
		public List<ShapeInfo> shapeList;
	}

	/// <summary>
	/// The first line is skipped; each later line holds a shape name, rotation and crystal count
	/// separated by single spaces. Parsing stops at the first empty line, so a trailing newline
	/// ends the list.
	/// </summary>
	static StageInfo ParseLevelText(string text) {
		string[] lines = text.Split('\n');

		StageInfo stageInfo = new StageInfo();
		stageInfo.shapeList = new List<ShapeInfo>();

		int i = 0;
		foreach (string str in lines) {
			// 空行で終わり
			if (str == string.Empty) {
				break;
			}

			// 1行目は飛ばす
			if (i++ == 0) {
				continue;
			}

			string[] strs = str.Split(' ');

			ShapeInfo shapeInfo = new ShapeInfo();
			shapeInfo.name = strs[0];
			shapeInfo.rotation = int.Parse(strs[1]);
			shapeInfo.crystal = int.Parse(strs[2]);

			stageInfo.shapeList.Add(shapeInfo);
		}

		return stageInfo;
	}

	/// <summary>
	/// The resource folder follows the flag checks in order; a missing asset is logged and returns
	/// null.
	/// </summary>
	static string GetLevelText(int level) {
		string name = String.Empty;
		if (ABTest.IsDebugOldLevel()) {
			name = "Level/" + level;
		}
		else if (ABTest.IsMapEnabled() || ABTest.IsMap2Enabled()) {
			name = "Level3/" + level;
		}
		else {
			name = "Level2/" + level;
		}

		var asset = (TextAsset)Resources.Load(name);
		if (asset == null) {
			Debug.LogError("Level not found. level=" + level);
			return null;
		}
		return asset.text;
	}

	public static StageInfo CachedStageInfo(int level) {
		if (!stageCachedMap.ContainsKey(level)) {
			string text = GetLevelText(level);
			StageInfo info = ParseLevelText(text);
			stageCachedMap[level] = info;
		}

		return stageCachedMap[level];
	}

	public static void ClearCache() {
		stageCachedMap = new Dictionary<int, StageInfo>();
	}

	public static string GetMaterialType(int level) {
		if (ABTest.IsDebugOldLevel()) {
			// Integer division groups five levels per pattern: level 12 gives 11 / 5 = 2, which
			// the modulus keeps within the pattern count.
			return "Pattern" + Mathf.Floor((level - 1) / 5) % 11;
		}
		if (ABTest.IsMoreBgPatterns()) {
			return "Pattern" + Mathf.Floor((level - 1) / 5) % 31;
		}
		else if (ABTest.IsChangeEveryLevel()) {
			// Here each level gets its own pattern, for example level 33 gives 32 % 31 = 1, which
			// is Pattern1.
			return "Pattern" + (level - 1) % 31;
		}
		else {
			return "Pattern" + Mathf.Floor((level - 1) / 5) % 21;
		}
	}

	public GameObject Build(int level, int beginningShapeIndex, bool bVisibleAll, string materialType, System.Action<StageShape> onShapeChanged, System.Action<int,int> onLand) {
		StageInfo stageInfo = CachedStageInfo(level);

		GameObject stageObject = new GameObject("stage");
		Stage stage = stageObject.AddComponent<Stage>();

		List<StageShape> shapes = new List<StageShape>();

		int stageIndex = 0;
		foreach (ShapeInfo shapeInfo in stageInfo.shapeList) {
			GameObject shapeObject = GenerateShape(shapeInfo.name, stageObject);

			StageShape shape = shapeObject.GetComponent<StageShape>();
			// Only the last shape in the list is the goal.
			bool bGoal = (stageIndex + 1 == stageInfo.shapeList.Count);
			// Crystals the player already collected at this shape index are set to zero so they
			// are not placed again.
			int crystal = UserDataUtil.HasGotCrystal(level, stageIndex) ? 0 : shapeInfo.crystal;

			shape.Setup(stageIndex, bGoal, materialType, shapeInfo.rotation, crystal);
			shapes.Add(shape);

			++stageIndex;
		}

		stage.Setup(shapes, materialType, beginningShapeIndex, bVisibleAll, onShapeChanged, onLand);
		return stageObject;
	}

	public static GameObject GenerateShape(string name, GameObject parent) {
		var asset = (GameObject)Resources.Load("Shape/" + name);
		if (asset == null) {
			Debug.LogError("Shape not found." + "name=" + name);
		}
		GameObject shapeObject = GameObject.Instantiate(asset, parent.transform);

		foreach (MeshRenderer meshRenderer in shapeObject.GetComponentsInChildren<MeshRenderer>()) {
			// Shadows on every renderer of the shape are turned off on iPhone X-sized screens and
			// on elsewhere.
			meshRenderer.receiveShadows = !ViewHelper.IsMatchedIPhoneXScreenSize();
		}

		return shapeObject;
	}

	public void DestroyStage(GameObject stage) {
		GameObject.Destroy(stage);
	}
}
