namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// The current player ship's state
	/// </summary>
	public enum PlayerShipState
	{
		/// <summary>
		/// Normal is value zero, so an unset PlayerShipState reads as Normal.
		/// </summary>
		Normal, Falling, Exploding, Destroyed, Ensnaring
	}
}
