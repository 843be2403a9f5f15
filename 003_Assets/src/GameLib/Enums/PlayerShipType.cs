namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// List of player ships
	/// </summary>
	public enum PlayerShipType
	{
		/// <summary>
		/// Rackety is zero, the default for an unassigned PlayerShipType value.
		/// </summary>
		Rackety, Rascal, Sailor, Dragon, Psycho, Biker
	}
}
