namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// Type of combo made by the player.<br/>
	/// <c>IMPORTANT:</c> <c>ALWAYS and ONLY</c> add new combos AFTER <see cref="None"/>,
	/// because the player save files stores known combos by position.
	/// </summary>
	public enum ComboType
	{
		/// <summary>
		/// None is zero and the default. Later entries follow sprite sheet order and saved
		/// positions, so only append.
		/// </summary>
		None,
		// ID references the description and the order in which the animations appear in sprite sheet
		EvadeAndTurn, JumpAndTurn, TurnAndEvade, TurnAndJump, MultiEvade, MultiJump, MultiEvadeAndJump, MultiJumpAndEvade, SpeedfreakTurn, AvoidAndSmash, SmashAndAvoid, MultiSmash
	}
}
