/*
 * Carries one global command (next or previous atmosphere, or toggling the gameplay UI) as
 * read-only data set at construction.
 */
using System;

namespace Holoville.GameLib.Events
{
	public class GlobalCommandArgs : EventArgs
	{
		public enum EType {
			NextAtmosphere,
			PrevAtmosphere,
			ToggleGameplayUI
		}
		
		public EType type { get; private set; }
	
		public GlobalCommandArgs( EType type )
		{
			this.type = type;
		}
	}
}
