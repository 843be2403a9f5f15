/*
 * Holds one player's profile: name, online access, avatar id, highscore and ship. New players
 * default to no online access, an empty avatar id, the Rackety ship and a highscore of 0.
 */
using Holoville.GameLib.Enums;

namespace Holoville.GameLib.PlayersSystems
{
	public class PlayerData
	{
		public string name;
		public bool hasOnlineAccess;
		public string avatarId;
		public int highscore;
		public PlayerShipType shipType;

		public PlayerData( string name, bool hasOnlineAccess=false, string avatarId="", PlayerShipType shipType=PlayerShipType.Rackety )
		{
			this.name = name;
			this.hasOnlineAccess = hasOnlineAccess;
			this.avatarId = avatarId;
			this.shipType = shipType;
		}
	}
}
