namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// All the game difficulties
	/// </summary>
	public enum GameDifficulty
	{
		/// <summary>
		/// Training is zero and the enum default, though Hard is the start difficulty.
		/// </summary>
		Training,
		Hard, // Start difficulty
		Pro,
		Insane,
		Freak,
		Paranoid
	}
}
