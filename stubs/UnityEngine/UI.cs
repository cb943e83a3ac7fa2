// Stand-in for the game engine (not the engine itself): events and the UI components the game's
// scripts use. Nothing is drawn; the host prints what would show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	/// <summary>Listeners set in a scene (target and method name, copied with their object) and at run time.</summary>
	public abstract class UnityEventBase
	{
		internal List<(Object target, string method)> m_Persistent = new List<(Object, string)>();

		public void AddPersistentListener(Object target, string method) => m_Persistent.Add((target, method));

		internal UnityEventBase Copy(Func<Object, Object> remap)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			copy.m_Persistent = m_Persistent.Select(p => (remap(p.target), p.method)).ToList();
			return copy;
		}

		protected void InvokePersistent(object[] args)
		{
			foreach (var (target, method) in m_Persistent.ToList())
			{
				if (!target) continue;
				var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).First(x => x.Name == method);
				Engine.Invoke(m, target, m.GetParameters().Length == 0 ? null : args);
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		Action m_Calls;
		public void AddListener(Action call) => m_Calls += call;
		public void Invoke() { InvokePersistent(new object[0]); m_Calls?.Invoke(); }
		public bool HasListeners => m_Persistent.Count > 0 || m_Calls != null;
	}

	public class UnityEvent<T> : UnityEventBase
	{
		Action<T> m_Calls;
		public void AddListener(Action<T> call) => m_Calls += call;
		public void Invoke(T arg) { InvokePersistent(new object[] { arg }); m_Calls?.Invoke(arg); }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public Material material;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public bool interactable = true;
	}

	public class ScrollRect : Behaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		float m_Vertical = 1;
		public float verticalNormalizedPosition
		{
			get => m_Vertical;
			// This stub raises onValueChanged at once on every set, even to the same value, with x
			// always 0. Unity raises it in LateUpdate only when the content has moved, passing the
			// full normalized position.
			set { m_Vertical = value; onValueChanged.Invoke(new Vector2(0, value)); }
		}
	}

	public class InputField : Behaviour
	{
		public class SubmitEvent : UnityEvent<string> { }
		public SubmitEvent onEndEdit = new SubmitEvent();
		public string text = string.Empty;
	}

	public class Dropdown : Behaviour
	{
		public class OptionData
		{
			public string text;
			public OptionData(string text) { this.text = text; }
		}
		public class DropdownEvent : UnityEvent<int> { }
		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		public int value;
		/// <summary>
		/// The body is empty here. In Unity, Select makes this the EventSystem's selected object.
		/// </summary>
		public void Select() { }
	}
}
