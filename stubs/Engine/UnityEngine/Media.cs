// Stand-in for Unity's audio, animation, particles, trail and line renderers, lights and render and quality settings:
// they keep their values and state (a clip plays for its length, an animation state has a name, length, time and speed,
// a clip's curves move local positions) and play or draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A silent clip: a missing track lasts two minutes.</summary>
	public class AudioClip : Object
	{
		public float length = 120;
	}

	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, time;
		float _volume = 1;
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume;
		float _playStart = -1;

		public bool isPlaying
		{
			get { return _playStart >= 0 && (loop || clip == null || Time.unscaledTime - _playStart < clip.length / Mathf.Max(pitch, 0.01f)); }
		}
		public void Play() { _playStart = Time.unscaledTime; }
		public void Stop() { _playStart = -1; }
		public void Pause() { _playStart = -1; }
		public void PlayOneShot(AudioClip c, float volumeScale = 1) { }
		/// <summary>Fills the array with the spectrum of what plays: silence here.</summary>
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
		public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class AudioLowPassFilter : Behaviour { public float cutoffFrequency = 5000, lowpassResonaceQ = 1; }
	public class AudioHighPassFilter : Behaviour { public float cutoffFrequency = 5000, highpassResonaceQ = 1; }
	public class AudioDistortionFilter : Behaviour { public float distortionLevel = 0.5f; }
	public class AudioChorusFilter : Behaviour { public float dryMix = 0.5f, wetMix1 = 0.5f, wetMix2 = 0.5f, wetMix3 = 0.5f, delay = 40, rate = 0.8f, depth = 0.03f; }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	/// <summary>A clip of a given length; its curves move the local position of the animated object's children.</summary>
	public class AnimationClip : Object
	{
		public float length = 1;
		public WrapMode wrapMode;
		internal readonly List<KeyValuePair<string, AnimationCurve>> curves = new List<KeyValuePair<string, AnimationCurve>>();

		/// <summary>Animates a "localPosition.x/y/z" of the object at the relative path (Transform only).</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			curves.Add(new KeyValuePair<string, AnimationCurve>(relativePath + ":" + propertyName, curve));
		}

		internal void Sample(Transform root, float time)
		{
			foreach (var c in curves) {
				string[] pathAndProperty = c.Key.Split(':');
				Transform t = pathAndProperty[0] == "" ? root : root.Find(pathAndProperty[0]);
				if (t == null) continue;
				Vector3 p = t.localPosition;
				p["xyz".IndexOf(pathAndProperty[1][pathAndProperty[1].Length - 1])] = c.Value.Evaluate(time);
				t.localPosition = p;
			}
		}
	}

	public class AnimationState
	{
		public string name;
		public float length = 1, time, speed = 1, weight = 1;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationClip clip;
	}

	/// <summary>Plays its states by name: the playing state's time advances each frame by its speed.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] List<AnimationState> _states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name] { get { return _states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return _states.GetEnumerator(); }
		public bool isPlaying { get { return _states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		/// <summary>Adds a state with the given name and length.</summary>
		public void AddClip(AnimationClip c, string name)
		{
			_states.RemoveAll(s => s.name == name);
			_states.Add(new AnimationState { name = name, clip = c, length = c == null ? 1 : c.length, wrapMode = c == null ? WrapMode.Default : c.wrapMode });
		}
		public bool Play() { return _states.Count > 0 && Play(_states[0].name); }
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null) return false;
			foreach (AnimationState s in _states) s.enabled = false;
			state.enabled = true;
			state.time = state.speed < 0 ? state.length : 0;
			return true;
		}
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(name); }
		public void Stop() { foreach (AnimationState s in _states) s.enabled = false; }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.enabled = false; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }
		public void Sample() { }

		void Update()
		{
			foreach (AnimationState s in _states) {
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong) s.time = Mathf.Repeat(s.time, s.length);
				else if (s.time > s.length || s.time < 0) {
					s.time = Mathf.Clamp(s.time, 0, s.length);
					if (mode != WrapMode.ClampForever) s.enabled = false;
				}
				if (s.clip != null) s.clip.Sample(transform, s.time);
			}
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>A curve through its keys, evaluated linearly between them.</summary>
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; ++i) {
				if (time <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			}
			return keys[keys.Length - 1].value;
		}
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
	}

	/// <summary>Colours through its keys, evaluated linearly between them.</summary>
	[Serializable]
	public class Gradient
	{
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		public Color Evaluate(float time)
		{
			if (time <= colorKeys[0].time) return colorKeys[0].color;
			for (int i = 1; i < colorKeys.Length; ++i) {
				if (time <= colorKeys[i].time) return Color.Lerp(colorKeys[i - 1].color, colorKeys[i].color, (time - colorKeys[i - 1].time) / (colorKeys[i].time - colorKeys[i - 1].time));
			}
			return colorKeys[colorKeys.Length - 1].color;
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 1, maxEnergy = 1, minEmission = 10, maxEmission = 10;
		public int particleCount { get; private set; }
		public void Emit() { particleCount++; }
		public void Emit(int count) { particleCount += count; }
		public void ClearParticles() { particleCount = 0; }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 1, startWidth = 1, endWidth;
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> _positions = new List<Vector3>();
		public bool useWorldSpace = true;
		public void SetVertexCount(int count)
		{
			while (_positions.Count < count) _positions.Add(Vector3.zero);
			if (_positions.Count > count) _positions.RemoveRange(count, _positions.Count - count);
		}
		public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
		public Vector3 GetPosition(int index) { return _positions[index]; }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public enum LightType { Spot, Directional, Point }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1, range = 10;
		public LightType type = LightType.Directional;
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray, ambientLight = Color.gray;
		public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Material skybox;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1, antiAliasing;
		static int _level = 3;
		public static int GetQualityLevel() { return _level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { _level = index; }
	}

	public enum TextAlignment { Left, Center, Right }

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh(), sharedMesh;
	}

	public static class PlayerPrefs
	{
		static string _loadedFile;
		static Dictionary<string, string> _Prefs;

		static string _File { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string> Prefs
		{
			get {
				if (_loadedFile != _File) {
					_loadedFile = _File;
					_Prefs = System.IO.File.Exists(_File) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(_File)) : new Dictionary<string, string>();
				}
				return _Prefs;
			}
		}
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { string v; return Prefs.TryGetValue(key, out v) ? v : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { int v; return int.TryParse(GetString(key), out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { float v; return float.TryParse(GetString(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		public static void Save()
		{
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllText(_File, System.Text.Json.JsonSerializer.Serialize(Prefs));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
}
