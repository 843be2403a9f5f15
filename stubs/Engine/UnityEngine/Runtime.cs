// Stand-in for Unity's Time, Screen, Application, Random, Debug and the attributes the game uses.
// Time advances by a fixed step a frame, so runs repeat; Screen and Application hold values the host or a test may set.
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static int frameCount { get; private set; }
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get { return EngineHost.FrameTime; } }
		/// <summary>
		/// This counts fixed frame steps, unlike Unity, which reads the real clock and keeps
		/// counting while frames stall.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }

		internal static void Advance()
		{
			frameCount++;
			deltaTime = EngineHost.FrameTime * timeScale;
			time += deltaTime;
			unscaledTime += EngineHost.FrameTime;
		}
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height; }
	}

	public static class Screen
	{
		static Resolution? _pending;
		static bool _pendingFullScreen;

		public static int width { get; set; }
		public static int height { get; set; }
		public static bool fullScreen { get; set; }
		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; } = true;
		/// <summary>The available resolutions, ascending.</summary>
		public static Resolution[] resolutions { get; set; } = {
			new Resolution { width = 800, height = 600, refreshRate = 60 },
			new Resolution { width = 1024, height = 768, refreshRate = 60 },
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1280, height = 1024, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 }
		};

		/// <summary>Applied at the start of the next frame, as the player does.</summary>
		public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate = 0)
		{
			// preferredRefreshRate is ignored here, unlike Unity, which uses it to pick the
			// display mode.
			_pending = new Resolution { width = w, height = h };
			_pendingFullScreen = fullscreen;
		}
		internal static void ApplyPending()
		{
			if (_pending == null) return;
			width = _pending.Value.width;
			height = _pending.Value.height;
			fullScreen = _pendingFullScreen;
			_pending = null;
			PlayerPrefs.SetInt(_WidthKey, width);
			PlayerPrefs.SetInt(_HeightKey, height);
			PlayerPrefs.SetInt(_FullScreenKey, fullScreen ? 1 : 0);
		}

		const string _WidthKey = "Screenmanager Resolution Width", _HeightKey = "Screenmanager Resolution Height", _FullScreenKey = "Screenmanager Is Fullscreen mode";

		/// <summary>The resolution and full-screen mode of the last run, as the standalone player remembers them at startup.</summary>
		internal static void Restore()
		{
			width = PlayerPrefs.GetInt(_WidthKey, 1024);
			height = PlayerPrefs.GetInt(_HeightKey, 768);
			fullScreen = PlayerPrefs.GetInt(_FullScreenKey, 0) == 1;
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get; set; }
		public static bool isWebPlayer { get; set; }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static string srcValue { get; set; } = "";
		public static string absoluteURL { get; set; } = "";
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Goscurry");

		public static void LoadLevel(int index) { EngineHost.RequestLoadLevel(index); }
		/// <summary>
		/// This only writes the URL to the console, unlike Unity, which opens it in the system
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit()
		{
			EngineHost.Broadcast("OnApplicationQuit");
			EngineHost.quitRequested = true;
		}
	}

	public static class Random
	{
		static readonly System.Random _Rnd = new System.Random(); // Seeded differently at each launch
		public static float value { get { return (float)_Rnd.NextDouble(); } }
		/// <summary>Min inclusive, max exclusive.</summary>
		public static int Range(int min, int max) { return max <= min ? min : _Rnd.Next(min, max); }
		/// <summary>Min and max inclusive.</summary>
		public static float Range(float min, float max) { return min + (float)_Rnd.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Write("Exception: " + e); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0) { }
		static void Write(string line)
		{
			Console.WriteLine(line);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Awake and OnEnable are not called on the new instance, unlike Unity, which calls both.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}
}
