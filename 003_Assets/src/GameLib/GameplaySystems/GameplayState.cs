namespace Holoville.GameLib.GameplaySystems
{
	/// <summary>
	/// The different gameplay states available
	/// </summary>
	public enum GameplayState
	{
		/// <summary>
		/// Necessary preliminary operations (create materials, lines, initialize systems...)
		/// </summary>
		Initialization= 0,
		/// <summary>
		/// The game is starting and not yet ready for controls.
		/// </summary>
		Startup= 1,
		/// <summary>
		/// The game is running.
		/// </summary>
		Running= 2,
		/// <summary>
		/// A tutorial message is being displayed.
		/// </summary>
		TutorialMessage= 3,
		/// <summary>
		/// Pause menu.
		/// </summary>
		PauseMenu= 4,
		/// <summary>
		/// The game is over.
		/// </summary>
		GameOver= 5
	}

	/// <summary>
	/// Indicates the current running state of the game.
	/// </summary>
	public enum RunningState
	{
		/// <summary>
		/// Zero, so a RunningState field that is never assigned reads as None rather than Normal.
		/// </summary>
		None= 0,
		Normal= 1,
		/// <summary>
		/// Values are explicit, so reordering members does not change stored numbers.
		/// </summary>
		SpeedFreak= 2
	}
}
