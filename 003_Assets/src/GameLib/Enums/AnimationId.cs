/*
 * Integer ids for the ship's turn, evade, jump and fall animations, numbered consecutively from 0
 * to 5.
 */
namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// All the animation ids.
	/// </summary>
	public static class AnimationId
	{
		public const int ShipTurnLeft = 0;
		public const int ShipTurnRight = 1;
		public const int ShipEvadeLeft = 2;
		public const int ShipEvadeRight = 3;
		public const int ShipJump = 4;
		public const int ShipFall = 5;
	}
}
