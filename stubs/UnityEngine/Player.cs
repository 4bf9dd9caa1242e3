// Stand-in for the Unity engine's player services: Time, Input, Screen, Application, Debug, the
// camera's projections, and the unrendered graphics, sound and animation components that keep what
// the scripts set on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 and read-only here, while Unity lets scripts set fixedDeltaTime.
		/// </summary>
		public static float fixedDeltaTime => 0.02f;
		public static float timeScale = 1f;

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum KeyCode { None, Space, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly List<Touch> touchList = new List<Touch>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static int touchCount => touchList.Count;
		public static Touch[] touches => touchList.ToArray();

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);

		/// <summary>Host side: this frame's touch and key changes.</summary>
		public static void SetTouch(TouchPhase phase) => touchList.Add(new Touch { phase = phase });
		public static void PressKey(KeyCode key) => down.Add(key);
		public static void ReleaseKey(KeyCode key) => up.Add(key);

		internal static void NextFrame()
		{
			touchList.Clear();
			down.Clear();
			up.Clear();
		}

		internal static void Reset()
		{
			NextFrame();
			mousePosition = Vector3.zero;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 and assignable in this stub; Unity's Screen.width and height report
		/// the display and have no setter.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
		public static int sleepTimeout;
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android }

	public static class Application
	{
		public static string persistentDataPath = "save";
		public static string bundleIdentifier = "com.example.game";
		/// <summary>
		/// Always Android and mobile here, where Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isMobilePlatform => true;

		/// <summary>
		/// Only passes the address to Host.Print; Unity opens it in the browser or in an app that
		/// handles it.
		/// </summary>
		public static void OpenURL(string url) => Host.Print("[url] " + url);

		/// <summary>Ends the app at the end of the frame, after OnApplicationQuit.</summary>
		public static void Quit() => Host.Quit();
	}

	public static class Debug
	{
		public static bool isDebugBuild => true;

		public static void Log(object message) => Host.Print("[log] " + message);

		public static void LogError(object message) => Host.Print("[error] " + message);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction { }

	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor;

		public float aspect => (float)Screen.width / Screen.height;

		public static Camera main =>
			Host.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		float HalfHeight(float depth) => orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(local.x / (h * aspect) / 2f + 0.5f, local.y / h / 2f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint;
	}

	public class Texture : Object { }

	public enum TextureFormat { RGB24, ARGB32, RGBA32 }

	/// <summary>Not rendered: keeps the bytes it loads and gives them back.</summary>
	public sealed class Texture2D : Texture
	{
		byte[] data = new byte[0];

		public Texture2D(int width, int height) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }

		/// <summary>
		/// Keeps the bytes undecoded, succeeds on any non-empty array, and EncodeToPNG hands the
		/// same bytes back; Unity decodes PNG or JPG, fails on bad data and encodes the pixels.
		/// </summary>
		public bool LoadImage(byte[] bytes)
		{
			data = bytes ?? new byte[0];
			return data.Length > 0;
		}

		public byte[] EncodeToPNG() => (byte[])data.Clone();
	}

	/// <summary>Not rendered: takes its texture's name, so that a look can tell sprites apart.</summary>
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
			new Sprite { name = texture?.name ?? "", texture = texture };
	}

	public sealed class Material : Object
	{
		public Texture mainTexture;
	}

	public sealed class Mesh : Object
	{
		Vector2[] uvs = new Vector2[0];

		public Vector3[] vertices;
		public int[] triangles;

		public Vector2[] uv
		{
			get => (Vector2[])uvs.Clone();
			set => uvs = (Vector2[])value.Clone();
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public sealed class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class AudioSource : Behaviour
	{
		public float volume = 1f;

		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying stays true until Stop, while in Unity it turns false when the clip ends.
		/// </summary>
		public void Play() => isPlaying = true;

		public void Stop() => isPlaying = false;
	}

	public sealed class Animator : Behaviour
	{
		/// <summary>The last trigger set, so that a look can tell which way the UI moved.</summary>
		public string lastTrigger { get; private set; }

		public void SetTrigger(string name) => lastTrigger = name;
	}

	public sealed class ParticleSystem : Component
	{
		/// <summary>
		/// Empty here: nothing is emitted or stopped.
		/// </summary>
		public void Play() { }

		public void Stop() { }
	}

	public static class StaticBatchingUtility
	{
		/// <summary>
		/// Does nothing here, where Unity combines the meshes.
		/// </summary>
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	/// <summary>The alpha a UI element is drawn with, faded over time by CrossFadeAlpha.</summary>
	public sealed class CanvasRenderer
	{
		static readonly List<CanvasRenderer> fading = new List<CanvasRenderer>();
		float alpha = 1f, from, to, start, duration;
		bool unscaled;

		internal static void Reset() => fading.Clear();

		public float GetAlpha() => alpha;

		public void SetAlpha(float value)
		{
			fading.Remove(this);
			alpha = value;
		}

		internal void Fade(float target, float seconds, bool ignoreTimeScale)
		{
			fading.Remove(this);
			from = alpha;
			to = target;
			unscaled = ignoreTimeScale;
			start = unscaled ? Time.unscaledTime : Time.time;
			duration = seconds;
			fading.Add(this);
		}

		internal static void Advance()
		{
			foreach (CanvasRenderer c in fading.ToList())
			{
				float t = c.duration <= 0 ? 1 : ((c.unscaled ? Time.unscaledTime : Time.time) - c.start) / c.duration;
				c.alpha = c.from + (c.to - c.from) * Mathf.Clamp01(t);
				if (t >= 1)
				{
					fading.Remove(c);
				}
			}
		}
	}
}
