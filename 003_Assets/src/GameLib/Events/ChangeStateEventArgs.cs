/*
 * Event payload carrying a change type and the affected object, both fixed at construction.
 */
using System;

namespace Holoville.GameLib.Events
{
	public class ChangeStateEventArgs : EventArgs
	{
		public enum EType
		{
			Change
		}

		public EType type { get; private set; }
		public object target { get; private set; }

		public ChangeStateEventArgs(EType type, object target)
		{
			this.type = type;
			this.target = target;
		}
	}
}
