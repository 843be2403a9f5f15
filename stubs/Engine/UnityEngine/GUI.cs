// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, Event) used from OnGUI: it keeps the labels
// drawn in the current frame (GUI.drawnLabels) and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

	public class Event
	{
		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		public bool shift, control, alt;
		/// <summary>The event of the current OnGUI call (set by the engine).</summary>
		public static Event current { get; set; } = new Event();
	}

	public enum TextClipping { Overflow, Clip }

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyle
	{
		public RectOffset padding = new RectOffset(), margin = new RectOffset();
		public TextClipping clipping;
		public int fontSize;
		public Color textColor = Color.white;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; textColor = other.textColor; }
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle(), box = new GUIStyle(), button = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white, backgroundColor = Color.white;
		public static int depth;
		/// <summary>The labels drawn since the frame began.</summary>
		public static readonly List<string> drawnLabels = new List<string>();

		public static void Label(Rect position, string text) { drawnLabels.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { drawnLabels.Add(text); }
		public static void Box(Rect position, string text) { drawnLabels.Add(text); }
		public static bool Button(Rect position, string text) { drawnLabels.Add(text); return false; }
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.drawnLabels.Add(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.drawnLabels.Add(text); }
		public static bool Button(string text, params GUILayoutOption[] options) { GUI.drawnLabels.Add(text); return false; }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
	}

	public class GUILayoutOption { }
}
