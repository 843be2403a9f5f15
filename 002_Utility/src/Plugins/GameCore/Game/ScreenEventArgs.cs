namespace Holoville.GameCore.Events
{
	/// <summary>
	/// Arguments of the events dispatched by <see cref="ScreenManager"/>
	/// </summary>
	public class ScreenEventArgs
	{
		public enum EType
		{
			Changed
		}

		public readonly EType type;

		public ScreenEventArgs(EType type)
		{
			this.type = type;
		}
	}
}
