using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	/// <summary>Helpers that make objects and wire fields the way a scene or prefab file would.</summary>
	static class Build
	{
		public static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = position;
			return go;
		}

		public static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

		public static Text Label(string name, Transform parent) => Add<Text>(name, parent);

		public static Button Btn(string name, Transform parent, Object target, string method)
		{
			var button = Add<Button>(name, parent);
			button.onClick.AddPersistentListener(target, method);
			return button;
		}

		/// <summary>Sets a serialized field, public or private, as the engine does when it loads a scene.</summary>
		public static void Set(object target, string field, object value)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new ArgumentException(target.GetType().Name + " has no field " + field);
		}

		public static void Hide(Component c) => c.gameObject.SetActive(false);
	}
}
