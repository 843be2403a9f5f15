/*
 * Event payload asking the GUI to open one of three player panels, optionally carrying the player
 * concerned.
 */
using System;
using Holoville.GameLib.PlayersSystems;
namespace Holoville.GameLib.Events
{
	public class PlayersGUICommandArgs : System.EventArgs
    {
		public enum EType {
			OpenCreatePlayerPanel,
			OpenEditPlayerPanel,
			OpenPlayersSummaryPanel
		}
		
		public EType type { get; private set; }

		public PlayerData player { get; private set; }

		/// <summary>
		/// target defaults to null, so a caller can leave player unset.
		/// </summary>
		public PlayersGUICommandArgs(EType type, PlayerData target=null)
		{
			this.type = type;
			this.player = target;
		}
	}
}
