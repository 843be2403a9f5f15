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

	public enum FFTWindow { BlackmanHarris }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, time;
		float _volume = 1;
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public bool loop;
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
	}

	public class AudioLowPassFilter : Behaviour { public float cutoffFrequency = 5000; }
	public class AudioHighPassFilter : Behaviour { public float cutoffFrequency = 5000; }
	public class AudioDistortionFilter : Behaviour { public float distortionLevel = 0.5f; }
	public class AudioChorusFilter : Behaviour { }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// <summary>A clip of a given length; its curves move the local position of the animated object's children.</summary>
	public class AnimationClip : Object
	{
		public float length = 1;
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
		public float length = 1, time, speed = 1;
		public bool enabled;
		public AnimationClip clip;
	}

	/// <summary>Plays its states by name: the playing state's time advances each frame by its speed.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		[SerializeField] List<AnimationState> _states = new List<AnimationState>();

		public AnimationState this[string name] { get { return _states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return _states.GetEnumerator(); }

		/// <summary>Adds a state with the given name and length.</summary>
		public void AddClip(AnimationClip c, string name)
		{
			_states.RemoveAll(s => s.name == name);
			_states.Add(new AnimationState { name = name, clip = c, length = c == null ? 1 : c.length });
		}
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null) return false;
			foreach (AnimationState s in _states) s.enabled = false;
			state.enabled = true;
			state.time = state.speed < 0 ? state.length : 0;
			return true;
		}
		/// <summary>
		/// Switches at once through Play and ignores fadeLength and mode; Unity blends from the
		/// playing state to the new one over fadeLength seconds.
		/// </summary>
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(name); }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0; }

		void Update()
		{
			foreach (AnimationState s in _states) {
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				if (s.time > s.length || s.time < 0) {
					s.time = Mathf.Clamp(s.time, 0, s.length);
					s.enabled = false;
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
		/// <summary>
		/// Interpolates in straight lines between keys, whereas Unity's curves use each key's
		/// tangents, so values between keys differ from Unity unless the curve is linear.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; ++i) {
				if (time <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			}
			return keys[keys.Length - 1].value;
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
		public bool emit = true;
		public float maxEnergy = 1;
		public void Emit() { }
	}

	public class TrailRenderer : Renderer
	{
		public float time = 1, startWidth = 1, endWidth;
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> _positions = new List<Vector3>();
		public void SetVertexCount(int count)
		{
			while (_positions.Count < count) _positions.Add(Vector3.zero);
			if (_positions.Count > count) _positions.RemoveRange(count, _positions.Count - count);
		}
		public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1;
	}

	public static class RenderSettings
	{
		public static Color fogColor = Color.gray, ambientLight = Color.gray;
		public static float fogDensity = 0.01f;
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
		static int _level = 3;
		public static int GetQualityLevel() { return _level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { _level = index; }
	}

	public enum TextAlignment { Left, Center, Right }

	public enum PrimitiveType { }

	public class Mesh : Object { }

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
		public static int GetInt(string key, int defaultValue = 0) { string v; return Prefs.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
		/// <summary>
		/// Writes the whole file on every SetInt and DeleteAll; Unity keeps changes in memory until
		/// the application quits or PlayerPrefs.Save is called.
		/// </summary>
		public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }
		static void Save()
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
