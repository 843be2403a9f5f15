namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// Cheats codes ids.
	/// These codes are sentences to be typed to activate special functions.
	/// </summary>
	public static class CheatsIds
	{
		/// <summary>
		/// Const values are inlined at compile time; callers must be rebuilt after edits.
		/// </summary>
		public const string UnlockAllPlayerName = "BEYONDER";
	}
}
