/*
 * Drives the game for the text host. The constructor loads GameMain, each action becomes engine
 * frames of 0.02 s, and Screen describes what is active afterwards. Do parses a typed line into a
 * tap, swipe, key press or wait. Tap and Screen walk Engine.All in the same hierarchy order with
 * the same Clickable test, so the #N numbers Screen prints for repeated names are the ones Tap
 * accepts. Input is fed by filling Input.touches and Input.keysDown for single frames and clearing
 * them afterwards.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>Runs the game on typed player actions and tells what the screen shows.</summary>
	public class Session
	{
		static readonly Vector2 SwipeStart = new Vector2(320, 568);

		/// <summary>Registers the scenes, points the save folder at dataFolder and loads GameMain.</summary>
		public Session(string dataFolder)
		{
			// The save folder must exist before GameMain's scripts start, and the scenes must be
			// registered before LoadScene. LoadScene only records the name; the frame that follows
			// builds the scene and runs Start.
			Application.persistentDataPath = dataFolder;
			System.IO.Directory.CreateDirectory(dataFolder);
			Scenes.Register();
			SceneManager.LoadScene("GameMain");
			Frames(1);
		}

		public void Frames(int count)
		{
			for (int i = 0; i < count; i++) Engine.Step();
		}

		/// <summary>
		/// Seconds become whole frames: 1.5 s gives 1.5 / 0.02 = 75 frames, and a negative time
		/// runs none.
		/// </summary>
		public void Wait(float seconds) => Frames((int)Math.Round(seconds / Time.deltaTime));

		/// <summary>An enabled, interactable button with listeners, or a click handler.</summary>
		static bool Clickable(GameObject g) => g.GetComponent<Button>() is Button b && b.enabled && b.interactable && b.onClick.HasListeners || g.GetComponent<IPointerClickHandler>() != null;

		/// <summary>Clicks the Nth (from 1) clickable active object of that name: its button, else its click handler.</summary>
		public bool Tap(string name)
		{
			// If the text after # does not parse, n is left at 0 and the name stays whole, and
			// Skip of zero or less takes the first match. So btn#x looks for an object named
			// btn#x, while btnMap#2 picks the second clickable btnMap.
			int n = 1, hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
			var target = Engine.All().Where(g => g.activeInHierarchy && g.name == name && Clickable(g)).Skip(n - 1).FirstOrDefault();
			if (target == null) return false;
			var button = target.GetComponent<Button>();
			if (button != null) button.onClick.Invoke();
			else target.GetComponent<IPointerClickHandler>()?.OnPointerClick(new PointerEventData());
			Frames(1);
			return true;
		}

		/// <summary>One finger moves dx, dy pixels (dy up) across 0.2 s.</summary>
		public void Swipe(float dx, float dy)
		{
			const int moves = 8;
			Touch(TouchPhase.Began, SwipeStart);
			// With dx 0 and dy 100, the eight moves step 12.5 px each; adding Began and Ended
			// gives ten frames.
			for (int i = 1; i <= moves; i++) Touch(TouchPhase.Moved, SwipeStart + new Vector2(dx, dy) * ((float)i / moves));
			Touch(TouchPhase.Ended, SwipeStart + new Vector2(dx, dy));
			// Clearing here keeps the Ended touch from showing up on later frames.
			Input.touches.Clear();
		}

		void Touch(TouchPhase phase, Vector2 position)
		{
			Input.touches.Clear();
			Input.touches.Add(new Touch { phase = phase, position = position });
			Frames(1);
		}

		public void Key(KeyCode key)
		{
			Input.keysDown.Add(key);
			Frames(1);
			// The key counts as pressed for exactly one frame.
			Input.keysDown.Clear();
		}

		/// <summary>Runs one typed action and returns what to print.</summary>
		public string Do(string line)
		{
			var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return string.Empty;
			float a = 0, b = 0;
			// Invariant culture keeps 0.5 readable under any locale. A third word must also be a
			// number, so wait 1 x is refused.
			bool numbers = words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a)
				&& (words.Length < 3 || float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b));
			switch (words[0])
			{
				case "wait" when numbers: Wait(a); break;
				case "swipe" when numbers && words.Length == 3: Swipe(a, b); break;
				case "tap" when words.Length == 2:
					if (!Tap(words[1])) return "nothing clickable is named " + words[1];
					break;
				case "key" when words.Length == 2 && words[1] == "escape": Key(KeyCode.Escape); break;
				case "show": break;
				default: return "unknown action: " + line.Trim() + " (wait S, tap NAME[#N], swipe DX DY, key escape, show)";
			}
			return Screen();
		}

		static string Where(Component c) => c.transform.position.ToString();

		/// <summary>The scene, visible texts, clickable buttons, the ball, goals, crystals and the SDK's state.</summary>
		public string Screen()
		{
			var text = new StringBuilder();
			text.AppendLine("== " + SceneManager.ActiveScene + " ==");
			var shown = Engine.All().Where(g => g.activeInHierarchy).ToList();
			foreach (var label in shown.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.enabled && t.color.a > 0 && t.text.Length > 0))
				text.AppendLine((label.name == "Text" ? label.transform.parent.name + "/" : string.Empty) + label.name + ": " + label.text);
			var names = shown.Where(Clickable).Select(g => g.name).ToList();
			// Repeated names get a running number in hierarchy order: two btnMap show as btnMap#1
			// btnMap#2, and a name that appears once has no suffix.
			var buttons = names.Select((n, i) => names.Count(x => x == n) > 1 ? n + "#" + names.Take(i + 1).Count(x => x == n) : n);
			text.AppendLine("buttons: " + string.Join(" ", buttons));
			if (shown.Any(g => g.name == "Notification")) text.AppendLine("notification dot shown");
			var popup = shown.Select(g => g.GetComponent<UnlockPopup>()).FirstOrDefault(p => p != null);
			if (popup != null && ((RectTransform)popup.transform).anchoredPosition.y < 110) text.AppendLine("unlock popup shown");
			var ball = shown.FirstOrDefault(g => g.CompareTag("Player"));
			if (ball != null) text.AppendLine("ball: " + ball.transform.position);
			foreach (var goal in shown.Select(g => g.GetComponent<Goal>()).Where(g => g != null)) text.AppendLine("goal: " + Where(goal));
			foreach (var crystal in shown.Select(g => g.GetComponent<Crystal>()).Where(g => g != null)) text.AppendLine("crystal: " + Where(crystal));
			text.AppendLine(string.Format("sdk: banner {0}, premium {1}, last ad: {2}, store: {3}, gdpr banner {4}, gdpr settings {5}",
				VoodooSauce.BannerShown ? "shown" : "hidden", VoodooSauce.IsPremium() ? "on" : "off", VoodooSauce.LastAd, VoodooSauce.LastStoreAnswer,
				VoodooSauce.GdprBannerShown ? "shown" : "hidden", VoodooSauce.GdprSettingsShown ? "open" : "closed"));
			return text.ToString();
		}
	}
}
