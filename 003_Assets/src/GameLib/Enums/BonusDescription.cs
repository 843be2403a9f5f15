/*
 * String constants holding the label text for each bonus, one per event such as a jumped gap, a
 * smashed wall or a distance mark.
 */
namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// Names of the bonuses
	/// </summary>
	public static class BonusDescription
	{
		public const string GapJumped = "FLIER";
		public const string WallJumped = "GOAT";
		public const string DividerEvaded = "SNAKE";
		public const string WallSmashed = "RAM";
		public const string DividerSmashed = "BULL";
		public const string Distance100 = "TOURIST";
		public const string Distance500 = "SERIOUS TRAVELLER";
		public const string Distance1000 = "TRAVEL HERO";
	}
}
