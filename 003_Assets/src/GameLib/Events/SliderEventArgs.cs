/*
 * Event data for a slider: whether it is still being dragged or its value changed, which slider
 * sent it, and its current fill percentage.
 */
using System;
using Holoville.GameLib.GUISystems.Components;

namespace Holoville.GameLib.Events
{
	public class SliderEventArgs : EventArgs
	{
		public enum EType {
			Dragging, Change
		}
		
		public EType type { get; private set; }
		public Slider target { get; private set; }
		public float percentage { get; private set; } // Slider percentage [0,1]

		public SliderEventArgs( EType type, Slider target, float percentage )
		{
			this.type = type;
			this.target = target;
			this.percentage = percentage;
		}
	}
}
