namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// Current game state
	/// </summary>
	public enum GameState
	{
		/// <summary>
		/// Intro is value zero, so an unset GameState reads as Intro.
		/// </summary>
		Intro,
		Home,
		GameplayLevel
	}
}
