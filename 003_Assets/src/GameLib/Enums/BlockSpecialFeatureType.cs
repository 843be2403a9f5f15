namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// List of special actions available to special blocks.
	/// Also different from <see cref="Holoville.GameLib.GameplaySystems.Components.RoadBlock"/>'s effects,
	/// which instead affect the road and the player.
	/// </summary>
	public enum BlockSpecialFeatureType
	{
		/// <summary>No Special action</summary>
		None,
		/// <summary>Freezes the ship at high speed for a few instants</summary>
		SpeedFreakMode,
		/// <summary>First blue tutorial block - it starts the boost tutorial</summary>
		TutorialBoostStart,
		/// <summary>Second blue tutorial block - it stops the boost tutorial</summary>
		TutorialBoostEnd,
		/// <summary>Last blue tutorial block - it ends the game tutorial and saves the player's preference, if checkbox was checked</summary>
		TutorialEnd
	}
}
