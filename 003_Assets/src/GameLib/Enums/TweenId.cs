/*
 * Defines distinct integer ids grouped in blocks that start at 0, 10 and 20, leaving unused
 * numbers between the blocks.
 */
namespace Holoville.GameLib.Enums
{
	public static class TweenId
	{
		public const int World = 0;
		public const int GameplayCamera = 1;
		public const int BackgroundCamera = 2;
		public const int PlayerShip = 3;
		public const int AtmosphereSystem = 4;
		public const int CitySystem = 5;
		/// <summary>
		/// A new constant needs an unused number, or two ids will compare equal.
		/// </summary>
		public const int GameplayInterfaceBonusEvent = 10;
		public const int GameplayInterfaceChangeColors = 11;
		public const int ScrollWindow = 12;
		public const int TutorialSystem = 13;
		public const int CityPopup = 14;
		public const int SongPopup = 15;
		public const int MusicPlayer = 20;
		public const int Beats = 21;
	}
}
