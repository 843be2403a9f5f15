/*
 * Event payload naming what changed in the input manager; its only kind is a control-scheme
 * change.
 */
using System;

namespace Holoville.GameLib.Events
{
	public class InputManagerEventArgs : EventArgs
	{
		public enum EType { ControlSchemeChanged }

		public EType type { get; private set; }

		public InputManagerEventArgs(EType type)
		{
			this.type = type;
		}
	}
}
