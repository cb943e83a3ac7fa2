/*
 * Builds placeholder objects for the game's art and prefabs on request, keyed by resource path:
 * materials, sprites, map position markers, stage shapes, the ball, crystals, effects and UI
 * cells. Scenes.Register installs Load as Resources.Provider. Resources.Load calls it only for
 * paths with no text file and caches each non-null result, so every path that yields an object is
 * built once and later loads return that same object. Children and components come from the Build
 * helpers, and Set fills the fields the game's scripts read.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using VLB;
using static Host.Build;

namespace Host
{
	/// <summary>Blank placeholder art: only the structure of each asset that the game's code reads.</summary>
	static class Art
	{
		/// <summary>
		/// The order of the tests matters. A Player/Player path becomes a material unless it starts
		/// with Player/PlayerPrefs, which falls through to Ball at the end. Shape/Shape_Flag is
		/// caught by the switch before the Shape/ prefix is tested. Any other path gives null.
		/// </summary>
		public static Object Load(string path)
		{
			if (path.StartsWith("Material/") || path.StartsWith("Map2/Material/") || (path.StartsWith("Player/Player") && !path.StartsWith("Player/PlayerPrefs")))
				return new Material(path);
			if (path.StartsWith("UI/Ball/") || path.StartsWith("UI/Environment/") || path.StartsWith("Map2/Texture/"))
				return new Sprite();
			if (path.StartsWith("Map2/Prefab/Position/Map"))
			{
				var positions = Obj(path);
				// The ten markers, Position1 to Position10, alternate between x 100 and 400 and
				// climb 45 per step: Position1 is at (100, 40), Position2 at (400, 85) and
				// Position10 at (400, 445).
				for (int i = 0; i < 10; i++) Obj("Position" + (i + 1), positions.transform, new Vector3(100 + (i % 2) * 300, 40 + i * 45, 0));
				return positions;
			}
			switch (path)
			{
				case "Shape/Shape_Flag": return Mesh(Obj("Shape_Flag"), "BaseFlag").gameObject;
				case "Crystal/Crystal_diamond": return Crystal();
				case "FX/GoalParticle": return Add<ParticleSystem>(path).gameObject;
				case "FX/CrystalParticle":
					var particle = Add<ParticleSystem>(path);
					particle.duration = 1;
					particle.gameObject.AddComponent<ParticleDestroy>();
					return particle.gameObject;
				case "FX/GoalLight":
					var light = Add<GoalLight>("GoalLight");
					Add<VolumetricLightBeam>("Beam Geometry", light.transform);
					return light.gameObject;
				case "UI/AchievementCell": return Cell();
				case "Map2/Prefab/Bg":
				case "Map2/Prefab/Map":
				case "Map/UI/Border": return Add<Image>(path).gameObject;
				case "Map2/Prefab/Grid":
				case "Map2/Prefab/GridBoss":
					// Substring(12) strips Map2/Prefab/, leaving Grid or GridBoss as the name. The
					// click is added as a persistent listener targeting the grid component, and
					// Engine.Copy passes persistent events through its remap when this object is
					// copied.
					var grid2 = Add<Map2Grid>(path.Substring(12));
					grid2.gameObject.AddComponent<Button>().onClick.AddPersistentListener(grid2, "OnGridClick");
					return grid2.gameObject;
				case "Map/UI/Grid":
				case "Map/UI/GridBoss": return MapGrid(path.Substring(7));
			}
			if (path.StartsWith("Player/PlayerPrefs")) return Ball(path);
			if (path.StartsWith("Shape/")) return Shape(path.Substring(6));
			return null;
		}

		static MeshRenderer Mesh(GameObject go, string material)
		{
			var renderer = go.AddComponent<MeshRenderer>();
			renderer.material = new Material(material);
			return renderer;
		}

		static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
		{
			var box = go.AddComponent<BoxCollider>();
			box.center = center; box.size = size; box.isTrigger = trigger;
			return box;
		}

		/// <summary>A 6x6 floor whose top is at y 0; the goal lies past its +x edge, over a walled floor that only the last shape shows.</summary>
		static GameObject Shape(string name)
		{
			var root = Obj(name);
			root.AddComponent<StageShape>();
			var container = Obj("container", root.transform).transform;
			var floor = Obj("Floor", container);
			Box(floor, new Vector3(0, -0.5f, 0), new Vector3(6, 1, 6));
			Mesh(floor, "BaseGradientLow");
			var goal = Obj("Goal", container, new Vector3(5, -1, 0));
			goal.AddComponent<Goal>();
			// The floor box is centred half a unit down with height 1, so its top is at y 0. The
			// goal trigger, centred at x 5 and y -1, covers x 3 to 7 and y -3 to 1, reaching from
			// the floor's +x edge down to the top of GoalBottom.
			Box(goal, Vector3.zero, new Vector3(4, 4, 4), true);
			var bottom = Obj("GoalBottom", container, new Vector3(5, -3.5f, 0));
			Box(bottom, Vector3.zero, new Vector3(4, 1, 4));
			foreach (var (center, size) in new[] { (new Vector3(2.25f, 1, 0), new Vector3(0.5f, 3, 5)), (new Vector3(0, 1, 2.25f), new Vector3(4, 3, 0.5f)), (new Vector3(0, 1, -2.25f), new Vector3(4, 3, 0.5f)) })
				Box(bottom, center, size);
			Mesh(bottom, "BaseFlat");
			Obj("FlagPosition", container, new Vector3(5, 0, 0)).AddComponent<FlagPosition>();
			Obj("CrystalPosition1", container, new Vector3(1.5f, 0.5f, 0)).AddComponent<CrystalPosition>();
			Obj("CrystalPosition2", container, new Vector3(2.5f, 0.5f, 0)).AddComponent<CrystalPosition>();
			return root;
		}

		static GameObject Crystal()
		{
			var crystal = Add<Crystal>("Crystal_diamond");
			Box(crystal.gameObject, Vector3.zero, Vector3.one, true);
			Mesh(Obj("Body", crystal.transform), "Crystal");
			return crystal.gameObject;
		}

		static GameObject Ball(string path)
		{
			var ball = Obj(path.Substring(7), null, Constant.INIT_PLAYER_POS);
			// Session.Screen finds the ball by this tag.
			ball.tag = "Player";
			ball.AddComponent<Rigidbody>();
			ball.AddComponent<SphereCollider>().radius = 0.4f;
			Mesh(ball, "Player");
			ball.AddComponent<PlayerControl>();
			return ball;
		}

		static GameObject Cell()
		{
			var cell = Add<AchievementCell>("AchievementCell");
			foreach (var part in new[] { "Bg", "Skin", "Cover", "Check" }) Set(cell, "m_" + part, Add<Image>(part, cell.transform));
			return cell.gameObject;
		}

		static GameObject MapGrid(string name)
		{
			var grid = Add<MapGrid>(name);
			grid.gameObject.AddComponent<Animator>();
			grid.gameObject.AddComponent<Button>().onClick.AddPersistentListener(grid, "OnGridClick");
			Set(grid, "levelText", Label("Level", grid.transform));
			Set(grid, "crystalText", Label("Crystals", grid.transform));
			foreach (var image in new[] { "bgOpen", "bgClose", "bgLeast", "crystal", "crystalFull", "crystalClose", "now" })
				Set(grid, image, Add<Image>(image, grid.transform));
			return grid.gameObject;
		}
	}
}
