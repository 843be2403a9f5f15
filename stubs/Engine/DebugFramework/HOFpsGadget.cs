// Stand-in for Holoville's DebugFramework HOFpsGadget: an FPS counter that keeps its settings and counts frames; it draws them as a label.
using UnityEngine;

namespace Holoville.DebugFramework.Components
{
	public class HOFpsGadget : MonoBehaviour
	{
		public int limitFrameRate = -1;
		public bool showMemory;
		public TextAlignment alignment;

		public float fps { get; private set; }

		void Update()
		{
			if (limitFrameRate > 0) Application.targetFrameRate = limitFrameRate;
			fps = Time.unscaledDeltaTime > 0 ? 1 / Time.unscaledDeltaTime : 0;
		}

		void OnGUI()
		{
			GUI.Label(new Rect(0, 0, 100, 20), "FPS " + Mathf.RoundToInt(fps) + (showMemory ? " MEM " + System.GC.GetTotalMemory(false) / 1048576 + "MB" : ""));
		}
	}
}
