namespace Holoville.GameLib.GUISystems.MenuSystems.Enums
{
	/// <summary>
	/// The different main menu states available.
	/// </summary>
	public enum MainMenuState
	{
		/// <summary>
		/// The main menu is in its home state.
		/// </summary>
		Home= 0,
		/// <summary>
		/// The play panel.
		/// </summary>
		Play= 1,
		/// <summary>
		/// The options panel.
		/// </summary>
		Options= 2,
		/// <summary>
		/// The highscores panel.
		/// </summary>
		Highscores= 3,
		/// <summary>
		/// The achievements panel.
		/// </summary>
		Achievements= 4,
		/// <summary>
		/// The statistics panel.
		/// </summary>
		Statistics= 5,
		/// <summary>
		/// The players panel.
		/// </summary>
		Players= 6,
		/// <summary>
		/// The friends panel.
		/// </summary>
		Friends= 7,
		/// <summary>
		/// The credits panel.
		/// </summary>
		Credits= 8,
		/// <summary>
		/// The coming soon panel.
		/// </summary>
		ComingSoon= 9
	}
}
