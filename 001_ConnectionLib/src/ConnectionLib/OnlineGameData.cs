/*
 * Holds the server-reported game version, or "0.0.000" when startup fails.
 */
namespace Holoville.ConnectionLib
{
	public class OnlineGameData
	{
		public string version { get; private set; }

		public OnlineGameData( string version )
		{
			this.version = version;
		}
	}
}
