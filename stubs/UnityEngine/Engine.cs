// Stand-in for the game engine (not the engine itself): the frame loop, script messages, copies of
// objects, resources and scenes. The host drives it through Engine, Resources.Provider,
// SceneManager.Register and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> s_Roots = new List<GameObject>();
		internal static List<Object> s_ToDestroy = new List<Object>();
		internal static bool s_Loading, s_LoadingAsset;
		static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Every live object of the scene, in hierarchy order.</summary>
		public static IEnumerable<GameObject> All() => s_Roots.ToList().SelectMany(Tree);

		internal static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (var child in root.transform.m_Children.ToList())
				foreach (var g in Tree(child.gameObject)) yield return g;
		}

		static MethodInfo Message(Type type, string name)
		{
			if (!s_Messages.TryGetValue((type, name), out var m))
			{
				for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (name == "OnTriggerEnter" ? 1 : 0));
				s_Messages[(type, name)] = m;
			}
			return m;
		}

		internal static void Send(Component c, string name, params object[] args)
		{
			var m = c is MonoBehaviour ? Message(c.GetType(), name) : null;
			if (m != null) Invoke(m, c, args);
		}

		/// <summary>Calls a script's method; what it throws passes on as it is.</summary>
		internal static void Invoke(MethodInfo m, object target, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		internal static void Awake(Component c)
		{
			if (c.m_Awoken) return;
			c.m_Awoken = true;
			Send(c, "Awake");
		}

		internal static void AwakeTree(GameObject root)
		{
			if (s_Loading || root.m_Template) return;
			foreach (var g in Tree(root).Where(g => g.activeInHierarchy).ToList())
				foreach (var c in g.m_Components.ToList()) Awake(c);
		}

		/// <summary>The components of type T on every object active in the scene.</summary>
		internal static List<T> Components<T>() => All().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components).OfType<T>().ToList();

		static void Call(string message)
		{
			foreach (var b in Components<MonoBehaviour>().Where(b => b.enabled && !b.m_Destroyed))
			{
				if (!b.m_Started) { b.m_Started = true; Send(b, "Start"); }
				if (message != null && b.isActiveAndEnabled && !b.m_Destroyed) Send(b, message);
			}
		}

		/// <summary>One frame of 0.02 s: scene load, Start, FixedUpdate, physics, Update, LateUpdate, destroys.</summary>
		public static void Step()
		{
			SceneManager.LoadPending();
			Time.time += Time.deltaTime;
			Call(null);
			Call("FixedUpdate");
			Physics.Step();
			Call("Update");
			Call("LateUpdate");
			DestroyPending();
		}

		internal static void DestroyPending()
		{
			while (s_ToDestroy.Count > 0)
			{
				var list = s_ToDestroy.ToList();
				s_ToDestroy.Clear();
				foreach (var obj in list) DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var g in Tree(go).ToList())
				{
					foreach (var c in g.m_Components.ToList())
						if (c.m_Awoken && !c.m_Destroyed) Send(c, "OnDestroy");
					foreach (var c in g.m_Components) c.m_Destroyed = true;
					g.m_Destroyed = true;
				}
				if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
				s_Roots.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c.m_Awoken) Send(c, "OnDestroy");
				c.m_Destroyed = true;
				c.gameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		/// <summary>Builds a scene: fields are wired first, Awake runs once the build is done.</summary>
		public static void Build(Action build)
		{
			s_Loading = true;
			try { build(); }
			finally { s_Loading = false; }
			foreach (var root in s_Roots.ToList()) AwakeTree(root);
		}

		internal static GameObject Copy(GameObject source, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(source, map);
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			copy.transform.SetParent(parent, false);
			AwakeTree(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.tag = source.tag;
			go.SetActive(source.activeSelf);
			var t = go.transform; var st = source.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (t is RectTransform r && st is RectTransform sr) { r.sizeDelta = sr.sizeDelta; r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; }
			map[source] = go; map[st] = t;
			foreach (var c in source.m_Components.Where(c => !(c is Transform)))
			{
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(nc);
				map[c] = nc;
			}
			foreach (Transform child in st)
			{
				CopyTree(child.gameObject, map).transform.SetParent(t, false);
			}
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType(); type != null && type != typeof(Object); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case Object o: return map.TryGetValue(o, out var c) ? c : o;
				case UnityEventBase e: return e.Copy(x => (Object)Remap(x, map));
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
					return na;
				case IList l when value.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(value.GetType());
					foreach (var x in l) nl.Add(Remap(x, map));
					return nl;
				// Any other value, such as an instance of a plain serializable class, comes back
				// as the same instance, so the copy shares it with the source. Unity's Instantiate
				// gives the copy its own.
				default: return value;
			}
		}
	}

	public static class Time
	{
		public static float time;
		/// <summary>
		/// deltaTime is fixed at 0.02 s, unlike Unity, where it is the measured length of the last
		/// frame; Session turns waits into frames on this value.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float fixedDeltaTime => 0.02f;
		public static float smoothDeltaTime => 0.02f;
	}

	public static class Application
	{
		/// <summary>
		/// persistentDataPath is a settable field here so the host can choose the save folder; in
		/// Unity it is read-only.
		/// </summary>
		public static string persistentDataPath = ".";
		public static string dataPath => AppContext.BaseDirectory;
		public static int targetFrameRate;
	}

	public static class QualitySettings { public static int vSyncCount; }
	/// <summary>
	/// DeleteAll does nothing here, unlike Unity, where it removes every stored preference.
	/// </summary>
	public static class PlayerPrefs { public static void DeleteAll() { } }
	public static class SleepTimeout { public const int NeverSleep = -1; }
	public enum ScreenOrientation { Portrait, PortraitUpsideDown }
	public enum SystemLanguage { English, Japanese, ChineseSimplified, ChineseTraditional, Korean }

	public class Logger { public bool logEnabled = true; }

	public static class Debug
	{
		public static Logger unityLogger = new Logger();
		public static void Log(object message) { if (unityLogger.logEnabled) Console.Error.WriteLine(message); }
		public static void LogError(object message) { if (unityLogger.logEnabled) Console.Error.WriteLine("ERROR: " + message); }
	}

	/// <summary>Public fields to JSON and back, handed on to Newtonsoft.Json.</summary>
	public static class JsonUtility
	{
		/// <summary>
		/// Newtonsoft.Json writes and reads public properties and skips private fields marked
		/// SerializeField, whereas Unity's JsonUtility ignores properties and includes those
		/// fields.
		/// </summary>
		static readonly Newtonsoft.Json.JsonSerializerSettings s_Settings = new Newtonsoft.Json.JsonSerializerSettings { ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace };
		public static string ToJson(object obj) => Newtonsoft.Json.JsonConvert.SerializeObject(obj, s_Settings);
		public static void FromJsonOverwrite(string json, object obj) => Newtonsoft.Json.JsonConvert.PopulateObject(json, obj, s_Settings);
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		/// <summary>Serves whatever is not a text file under Resources/: the host's placeholder art.</summary>
		public static Func<string, Object> Provider;
		static Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (s_Cache.TryGetValue(path, out var cached)) return cached;
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			Object asset = null;
			if (File.Exists(file)) asset = new TextAsset(File.ReadAllText(file));
			else if (Provider != null)
			{
				Engine.s_LoadingAsset = true;
				try { asset = Provider(path); }
				finally { Engine.s_LoadingAsset = false; }
			}
			if (asset != null) { asset.name = path.Split('/').Last(); s_Cache[path] = asset; }
			return asset;
		}

		public static T Load<T>(string path) where T : Object => Load(path) as T;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static string s_Pending;
		public static string ActiveScene { get; private set; }

		public static void Register(string name, Action build) => s_Scenes[name] = build;

		public static void LoadScene(string name) => s_Pending = name;

		internal static void LoadPending()
		{
			if (s_Pending == null) return;
			var name = s_Pending;
			s_Pending = null;
			foreach (var root in Engine.s_Roots.Where(r => !r.m_KeepOnLoad).ToList()) Engine.DestroyNow(root);
			ActiveScene = name;
			Engine.Build(s_Scenes[name]);
		}
	}
}
