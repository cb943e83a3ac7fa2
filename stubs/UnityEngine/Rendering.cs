// Stand-in for the game engine (not the engine itself): cameras, materials, renderers, particles,
// sound, animation, screen and input. Nothing is drawn or played; the state is kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main => Engine.All().FirstOrDefault(g => g.activeInHierarchy && g.CompareTag("MainCamera"))?.GetComponent<Camera>();

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float f = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
			return new Vector3((local.x * f / (z * aspect) + 1) / 2, (local.y * f / z + 1) / 2, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class Skybox : Behaviour { public Material material; }
	public static class RenderSettings { public static Material skybox; }

	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; m_Colors = new Dictionary<string, Color>(source.m_Colors); }
		public Color GetColor(string property) => m_Colors.TryGetValue(property, out var c) ? c : Color.white;
		public void SetColor(string property, Color c) => m_Colors[property] = c;
	}

	public class Sprite : Object { }

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
		public void ReadPixels(Rect source, int x, int y) { }
		public void Apply() { }
		/// <summary>
		/// Nothing is encoded in this stub, unlike Unity, which returns the image's PNG bytes.
		/// </summary>
		public byte[] EncodeToPNG() => new byte[0];
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool receiveShadows = true;
		public Material[] materials = new Material[0];
		public Material material
		{
			get => materials.Length > 0 ? materials[0] : null;
			set { if (materials.Length == 0) materials = new Material[1]; materials[0] = value; }
		}
		/// <summary>No per-renderer copy is made here, so this is the same material.</summary>
		public Material sharedMaterial => material;
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5;
		public void Clear() { }
	}

	/// <summary>Nothing is drawn, so colour keys and gradients keep nothing.</summary>
	public struct GradientColorKey
	{
		public GradientColorKey(Color color, float time) { }
	}

	public struct GradientAlphaKey
	{
		public GradientAlphaKey(float alpha, float time) { }
	}

	public class Gradient
	{
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>Seconds that one play lasts; alive from Play until then, or until Stop.</summary>
		public float duration;
		float m_End;
		public void Play() { isPlaying = true; m_End = Time.time + duration; }
		public void Stop() => isPlaying = false;
		public bool IsAlive() => isPlaying && Time.time < m_End;
		/// <summary>
		/// Each read gives a fresh detached struct, so setting color on it changes nothing here,
		/// unlike Unity, whose module writes through to the particle system.
		/// </summary>
		public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule();

		public struct ColorOverLifetimeModule
		{
			public Gradient color;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public float volume = 1, panStereo;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play never ends on its own in this stub, unlike Unity, where isPlaying turns false when
		/// a clip that does not loop finishes.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime;
		public bool IsName(string name) => state == name;
	}

	/// <summary>No clips run: the state of the last trigger is reported as already finished.</summary>
	public class Animator : Behaviour
	{
		string m_State = "Idle";
		public void SetTrigger(string name) => m_State = name;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = m_State, normalizedTime = m_State == "Idle" ? 0 : 1 };
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 640 by 1136 in this stub, unlike Unity, which reports the
		/// real display.
		/// </summary>
		public static int width => 640;
		public static int height => 1136;
		public static Rect safeArea => new Rect(0, 0, width, height);
		public static int sleepTimeout;
	}

	public enum TouchPhase { Began, Moved, Ended }
	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public class Gyroscope
	{
		public bool enabled;
		public Quaternion attitude = Quaternion.identity;
	}

	/// <summary>The host sets the touches and keys of each frame.</summary>
	public static class Input
	{
		public static List<Touch> touches = new List<Touch>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static Gyroscope gyro { get; } = new Gyroscope();
		/// <summary>
		/// Acceleration is always zero in this stub, unlike Unity, which reads the device's
		/// accelerometer.
		/// </summary>
		public static Vector3 acceleration => Vector3.zero;
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera camera, Vector3 point) => camera == null ? (Vector2)point : (Vector2)camera.WorldToScreenPoint(point);
	}
}
