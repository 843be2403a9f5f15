namespace Holoville.GameCore.Events
{
	/// <summary>
	/// Arguments of the events dispatched by <see cref="InteractivityManager"/>
	/// </summary>
	public class InteractivityEventArgs
	{
		public enum EType
		{
			GlobalEnabled
		}

		public readonly EType type;

		public InteractivityEventArgs(EType type)
		{
			this.type = type;
		}
	}
}
