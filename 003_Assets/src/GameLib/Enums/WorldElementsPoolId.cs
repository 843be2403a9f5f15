/*
 * Gathers the string ids of the world-element pools as constants: road pieces, wall and divider
 * props with their alternate forms, the particle effects for smashing them, bonus texts and a
 * special bonus.
 */
namespace Holoville.GameLib.Enums
{
	public class WorldElementsPoolId
	{
		/// <summary>
		/// Every value shares the same prefix and is distinct, so each key names exactly one pool.
		/// </summary>
		public const string Road = "WorldElementsPOP.Road";
		public const string RoadCorner = "WorldElementsPOP.RoadCorner";
		public const string RoadDualBranch = "WorldElementsPOP.RoadDualBranch";
		public const string RoadGap = "WorldElementsPOP.RoadGap";
		public const string RoadSpeedFreak = "WorldElementsPOP.RoadSpeedFreak";

		public const string Wall = "WorldElementsPOP.Wall";
		public const string AltWall = "WorldElementsPOP.AltWall";
		public const string Divider = "WorldElementsPOP.Divider";
		public const string AltDivider = "WorldElementsPOP.AltDivider";

		public const string SmashWallParticles = "WorldElementsPOP.SmashWallParticles";
		public const string SmashDividerParticles = "WorldElementsPOP.SmashDividerParticles";

		public const string BonusText = "WorldElementsPOP.BonusText";
		public const string BonusTextMessage = "WorldElementsPOP.BonusTextMessage";

		public const string BonusSpecial = "WorldElementsPOP.BonusSpecial";
	}
}
