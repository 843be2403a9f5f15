using Holoville.ConnectionLib.Events;
using Holoville.ConnectionLib.Scoreoid;
using Holoville.GameCore;
using Holoville.GameCore.Interfaces;
using UnityEngine;

namespace Holoville.ConnectionLib
{
	/// <summary>
	/// Init must run before Startup, because Startup adds the wrapper to _instance's GameObject.
	/// </summary>
	public class ConnectionManager : MonoBehaviour, ISystem
	{
		public const int RetriesOnConnectionError = 3;
		
		/// <summary>
		/// Static event: handlers stay subscribed across instances until removed.
		/// </summary>
		private static ConnectionEventDelegate _connectionEvent;
		public static event ConnectionEventDelegate ConnectionEvent {
			add { _connectionEvent += value; }
			remove { _connectionEvent -= value; }
		}
		private static void DispatchConnectionEvent( ConnectionEventArgs e ) { if ( _connectionEvent != null ) _connectionEvent( e ); }
		private static ConnectionManager _instance;
		
		public static bool isReady { get; private set; }            // When TRUE, the connection settings are ready.
		public static bool isConnected { get; private set; }        // When TRUE, the game is actually connected
		public static bool logMessages { get; set; }                // If TRUE, logs all the connection messages
		public static OnlineGameData onlineGameData { get; private set; } // Filled with all the online game data
		/// <summary>
		/// Reference to Scoreoid API.
		/// </summary>
		public static ScoreoidWrapper scoreoid { get; private set; }
		public static LeaderboardType leaderboardType { get; private set; }
		
		// If TRUE, the ConnectionManager was already initialized
		private static bool _initialized { get; set; }

		#region ISystem
		
		public void Init()
		{
			_instance = this;
		}

		#endregion

		#region Public Methods
		
		/// <summary>
		/// Only the first call has an effect; later calls return even if they pass another
		/// leaderboard type. Alpha passes no third texture, so the wrapper's securKey slot stays
		/// null.
		/// </summary>
		public static void Startup( LeaderboardType pLeaderboardType )
		{
			if ( _initialized ) return;

			_initialized = true;
			leaderboardType = pLeaderboardType;
			scoreoid = _instance.gameObject.AddComponent<ScoreoidWrapper>();
			if ( leaderboardType == LeaderboardType.Alpha ) scoreoid.Init( Resources.Load("KeyScrGameA") as Texture2D, Resources.Load("KeyScrApiA") as Texture2D );
			else scoreoid.Init( Resources.Load("KeyScrGame") as Texture2D, Resources.Load("KeyScrApi") as Texture2D, Resources.Load("KeyScrSec") as Texture2D );
			// Ask to Scoreoid if the online game data is retrievable and the game supported (to be ready to receive scores)
			scoreoid.GetGameData( Startup_Complete, "version" );
		}
		/// <summary>
		/// Both branches set isReady and dispatch Ready, so a failed connection still ends startup,
		/// with version "0.0.000" and isConnected false.
		/// </summary>
		private static void Startup_Complete( ScoreoidResult scrResult )
		{
			if ( scrResult.responseType == ResponseType.Success ) {
				isConnected = true;
				onlineGameData = new OnlineGameData( scrResult.json["version"] );
			} else {
				isConnected = false;
				onlineGameData = new OnlineGameData( "0.0.000" );
			}
			isReady = true;
			DispatchConnectionEvent( new ConnectionEventArgs(ConnectionEventArgs.EType.Ready) );
		}

		/// <summary>
		/// Stops all the current WWW operations.
		/// </summary>
		public static void StopAllWWWOperations()
		{
			// scoreoid is null until Startup has run.
			scoreoid.StopWWWOperations();
		}

		#endregion
	}
}
