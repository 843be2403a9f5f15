// Stand-in for UnityEngine.Input. The host or a test sets keys, mouse and typed text; each change shows from the next frame on.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> _Held = new HashSet<KeyCode>(), _Down = new HashSet<KeyCode>(), _Up = new HashSet<KeyCode>();
		static readonly List<KeyValuePair<KeyCode, bool>> _Queued = new List<KeyValuePair<KeyCode, bool>>();
		static readonly HashSet<KeyCode> _ReleaseNext = new HashSet<KeyCode>();
		static string _queuedString = "";

		public static Vector3 mousePosition { get; set; }
		public static string inputString { get; private set; } = "";
		public static bool anyKeyDown { get { return _Down.Count > 0; } }

		internal static IEnumerable<KeyCode> downThisFrame { get { return _Down; } }
		internal static IEnumerable<KeyCode> upThisFrame { get { return _Up; } }
		public static bool GetKey(KeyCode key) { return _Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _Up.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		/// <summary>No gamepad moves its sticks here.</summary>
		public static float GetAxis(string axisName) { return 0; }
		/// <summary>The names of the connected gamepads (set by the host or a test).</summary>
		public static string[] joystickNames = new string[0];
		public static string[] GetJoystickNames() { return joystickNames; }

		/// <summary>Presses the key for one frame (down on the next frame, up on the one after).</summary>
		public static void PressKey(KeyCode key)
		{
			_Queued.Add(new KeyValuePair<KeyCode, bool>(key, true));
			_ReleaseNext.Add(key);
		}
		/// <summary>Holds the key down from the next frame until released.</summary>
		public static void HoldKey(KeyCode key) { _Queued.Add(new KeyValuePair<KeyCode, bool>(key, true)); }
		public static void ReleaseKey(KeyCode key) { _Queued.Add(new KeyValuePair<KeyCode, bool>(key, false)); }
		/// <summary>Text typed during the next frame.</summary>
		public static void Type(string text) { _queuedString += text; }

		internal static void BeginFrame()
		{
			_Down.Clear();
			_Up.Clear();
			foreach (KeyCode k in _Held.Where(k => _ReleaseNext.Contains(k) && !_Queued.Any(q => q.Key == k)).ToArray()) {
				_Held.Remove(k);
				_Up.Add(k);
				_ReleaseNext.Remove(k);
			}
			foreach (var q in _Queued) {
				if (q.Value && _Held.Add(q.Key)) _Down.Add(q.Key);
				else if (!q.Value && _Held.Remove(q.Key)) _Up.Add(q.Key);
			}
			_Queued.Clear();
			inputString = _queuedString;
			_queuedString = "";
		}
	}
}
