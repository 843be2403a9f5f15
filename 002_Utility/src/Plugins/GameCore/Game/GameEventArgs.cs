namespace Holoville.GameCore.Events
{
	/// <summary>
	/// Arguments of the events dispatched by <see cref="Game"/>
	/// </summary>
	public class GameEventArgs
	{
		public enum EType
		{
			ApplicationStateChange,
			LoadLevel,
			LevelWasLoaded,
			LevelIsReady,
			Focus,
			Blur,
			Quitting,
			MouseUnlockedByExternalEvent
		}

		public readonly EType type;

		public GameEventArgs(EType type)
		{
			this.type = type;
		}
	}
}
