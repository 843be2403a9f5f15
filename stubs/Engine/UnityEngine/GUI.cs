// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, Event) used from OnGUI: it keeps the labels
// drawn in the current frame (GUI.drawnLabels) and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7 }

	public class Event
	{
		public EventType type = EventType.Repaint;
		public KeyCode keyCode;
		/// <summary>The event of the current OnGUI call (set by the engine).</summary>
		public static Event current { get; set; } = new Event();
	}

	public enum TextClipping { Overflow }

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIStyle
	{
		public RectOffset padding, margin;
		public TextClipping clipping;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { padding = other.padding; margin = other.margin; clipping = other.clipping; }
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle(), box = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		/// <summary>The labels drawn since the frame began.</summary>
		public static readonly List<string> drawnLabels = new List<string>();

		public static void Label(Rect position, string text) { drawnLabels.Add(text); }
	}

	public static class GUILayout
	{
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.drawnLabels.Add(text); }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void FlexibleSpace() { }
	}

	public class GUILayoutOption { }
}
