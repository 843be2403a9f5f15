namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// All the possible causes that may make the player destroyed (and so End the level).<br/>
	/// <c>Pay attention:</c> do not confuse FellThroughGap reason with jumping a gap inside the road.
	/// Though both use the same kind of jumps while inside the road, jumps on gaps still end immediately
	/// </summary>
	public enum PlayerShipDeathReason
	{
		/// <summary>
		/// None is zero and the default. FellThroughGap is falling through, not jumping, a gap.
		/// </summary>
		None, FellOutsideRoad, FellThroughGap, HitWall, HitDivider, MissedSmasheable
	}
}
