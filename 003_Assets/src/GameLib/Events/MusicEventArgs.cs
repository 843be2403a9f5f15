/*
 * Event payload telling handlers whether a music track started, completed or hit a beat.
 */
using System;

namespace Holoville.GameLib.Events
{
	public class MusicEventArgs : EventArgs
	{
		public enum EType
		{
			TrackStart,
			TrackComplete,
			Beat
		}

		public EType type { get; private set; }

		public MusicEventArgs(EType type)
		{
			this.type = type;
		}
	}
}
