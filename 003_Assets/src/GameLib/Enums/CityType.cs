namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// All the city types.<br/>
	/// <c>IMPORTANT:</c> <c>ALWAYS and ONLY</c> add new city types AFTER <see cref="City0"/>,
	/// because every city beyond that is locked and requires the player to unlock it by playing,
	/// and the player save files stores which cities were unlocked by position.
	/// </summary>
	public enum CityType
	{
		/// <summary>
		/// Undefined is zero and the default. Cities are saved by position, so only append.
		/// </summary>
		Undefined,
		City0, City1, City2, City3, City4, City5, City6, City7, City8, City9, City10, City11, City12, City13, City14, City15
	}
}
