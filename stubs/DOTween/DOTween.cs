// Stand-in for the DOTween tween library (not the library itself): a small tween runner written
// from what the game's scripts call. Tweens advance by Time.deltaTime each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease { Linear, OutQuad, OutQuart }
	public enum LoopType { Restart, Yoyo }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Full3D }

	public abstract class Tween
	{
		internal float m_Duration, m_Elapsed;
		internal Ease m_Ease = Ease.OutQuad;
		internal int m_Loops = 1;
		internal LoopType m_LoopType;
		internal Action m_OnComplete;
		internal bool m_Done;

		internal Tween() { DOTween.Add(this); }

		internal float FullDuration => m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops;

		/// <summary>Moves to the given time from the start, applying the value and finishing at the end.</summary>
		internal void Goto(float time)
		{
			if (m_Done) return;
			m_Elapsed = Math.Min(time, FullDuration);
			float local = m_Elapsed, t = 1;
			if (m_Duration > 0)
			{
				int loop = (int)Math.Floor(local / m_Duration);
				if (m_Elapsed >= FullDuration) loop = m_Loops - 1;
				local -= loop * m_Duration;
				t = Mathf.Clamp01(local / m_Duration);
				if (m_LoopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
			}
			Apply(t);
			if (m_Elapsed >= FullDuration) { m_Done = true; m_OnComplete?.Invoke(); }
		}

		internal abstract void Apply(float t);

		/// <summary>
		/// Play has an empty body; each tween here runs from the frame it is made, as DOTween's
		/// default autoplay also does.
		/// </summary>
		public void Play() { }
		public void Complete() { if (m_Loops >= 0) Goto(FullDuration); }
		public void Kill() { m_Done = true; DOTween.Remove(this); }
	}

	public class Tweener : Tween
	{
		readonly Action<float> m_Apply;
		internal Tweener(float duration, Action<float> apply) { m_Duration = duration; m_Apply = apply; }
		internal override void Apply(float t) => m_Apply(DOVirtual.EasedValue(0, 1, t, m_Ease));
	}

	public class Sequence : Tween
	{
		readonly List<(float start, Tween tween)> m_Items = new List<(float, Tween)>();
		internal Sequence() { m_Ease = Ease.Linear; }

		public Sequence Append(Tween tween)
		{
			DOTween.Remove(tween);
			m_Items.Add((m_Duration, tween));
			m_Duration += tween.FullDuration;
			return this;
		}

		public Sequence AppendInterval(float interval) { m_Duration += interval; return this; }

		public Sequence PrependInterval(float interval)
		{
			for (int i = 0; i < m_Items.Count; i++) m_Items[i] = (m_Items[i].start + interval, m_Items[i].tween);
			m_Duration += interval;
			return this;
		}

		internal override void Apply(float t)
		{
			float time = t * m_Duration;
			foreach (var (start, tween) in m_Items)
				if (time >= start) tween.Goto(time - start);
		}
	}

	public static class DOTween
	{
		static List<Tween> s_Tweens = new List<Tween>();
		static Runner s_Runner;

		/// <summary>Runs the tweens once a frame; it survives scene loads.</summary>
		class Runner : MonoBehaviour
		{
			void Update()
			{
				foreach (var tween in s_Tweens.ToList()) tween.Goto(tween.m_Elapsed + Time.deltaTime);
				s_Tweens.RemoveAll(t => t.m_Done);
			}
		}

		internal static void Add(Tween tween)
		{
			if (!s_Runner)
			{
				var go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<Runner>();
			}
			s_Tweens.Add(tween);
		}

		internal static void Remove(Tween tween) => s_Tweens.Remove(tween);

		/// <summary>
		/// Init does no setup and returns null, whereas DOTween returns a settings object that
		/// further calls can chain on.
		/// </summary>
		public static object Init() { return null; }
		public static Sequence Sequence() => new Sequence();
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.m_Loops = loops;
			t.m_LoopType = loopType;
			return t;
		}
		public static T OnComplete<T>(this T t, Action action) where T : Tween { t.m_OnComplete = action; return t; }
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, Action callback) => new Tweener(delay, _ => { }).OnComplete(callback);

		public static Tweener Float(float from, float to, float duration, Action<float> onUpdate) =>
			new Tweener(duration, e => onUpdate(from + (to - from) * e));

		public static float EasedValue(float from, float to, float t, Ease ease)
		{
			switch (ease)
			{
				case Ease.Linear: break;
				case Ease.OutQuart: t = 1 - (float)Math.Pow(1 - t, 4); break;
				default: t = 1 - (1 - t) * (1 - t); break;
			}
			return from + (to - from) * t;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOFade(this Graphic target, float alpha, float duration) =>
			DOVirtual.Float(target.color.a, alpha, duration, a => { var c = target.color; c.a = a; target.color = c; });

		public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float value, float duration) =>
			DOVirtual.Float(target.verticalNormalizedPosition, value, duration, v => target.verticalNormalizedPosition = v);

		public static Tweener DOAnchorPosY(this RectTransform target, float y, float duration) =>
			DOVirtual.Float(target.anchoredPosition.y, y, duration, v => { var p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; });

		/// <summary>Moves through the points along a Catmull-Rom curve, one equal share of time a segment.</summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
		{
			// pathMode and resolution are ignored here, whereas DOTween uses resolution to
			// subdivide curved paths.
			var points = new[] { target.position }.Concat(path).ToArray();
			return new Tweener(duration, e =>
			{
				int segments = points.Length - 1;
				if (segments < 1) return;
				float f = e * segments;
				int i = Math.Min((int)f, segments - 1);
				float u = f - i;
				Vector3 p0 = points[Math.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(i + 2, segments)];
				target.position = pathType == PathType.Linear ? Vector3.Lerp(p1, p2, u) : 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u));
			});
		}
	}
}
