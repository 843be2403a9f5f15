/*
 * Carries ConnectionManager event kinds; Ready is sent once startup's game-data request ends, even
 * when it fails.
 */
using System;

namespace Holoville.ConnectionLib.Events
{
	public class ConnectionEventArgs : EventArgs
	{
		public enum EType
		{
			Ready
		}
		
		public ConnectionEventArgs.EType type { get; private set; }
		
		public ConnectionEventArgs( ConnectionEventArgs.EType type )
		{
			this.type = type;
		}
	}
}
