using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Holoville.GameCore;
using Holoville.GameCore.External.SimpleJSON;
using Holoville.GameCore.Extensions;
using UnityEngine;

namespace Holoville.ConnectionLib.Scoreoid
{
	/// <summary>
	/// Every public call except PlayerExists and GetPlayerRank first stops the running requests,
	/// which also cancels their pending callbacks, since those run as coroutines here.
	/// </summary>
	public class ScoreoidWrapper : ABSConnectionWrapper
	{
		private readonly Texture2D[] _texs = new Texture2D[3];
		private const string _ApiBaseUrl = "https://www.scoreoid.com/api/";
		private const string _ResponseFormat = "json";
		
		/// <summary>
		/// Each key is rebuilt from its texture through ToKey whenever it is read.
		/// </summary>
		private string _gameId { get { return _texs[0].ToKey(); } }
		private string _apiKey { get { return _texs[1].ToKey(); } }
		private string _securKey { get { return _texs[2].ToKey(); } } // Only used in final version

		#region Public Methods
		
		public void Init( Texture2D gameId, Texture2D apiKey, Texture2D securKey = null )
		{
			_texs[0] = gameId;
			_texs[1] = apiKey;
			_texs[2] = securKey;
		}
		
		public void GetGameData( GameAction<ScoreoidResult> onComplete, string key )
		{
			if ( ConnectionManager.logMessages ) Debug.Log( "ScoreoidWrapper :: GetGameData > " + key );

			StopWWWOperations();
			
			// Document : 3.4
			ScoreoidResult scrResult = new ScoreoidResult();
			string method = "getGameData";
			int retries = ConnectionManager.RetriesOnConnectionError;
			Dictionary<string, object> wwwParms = new Dictionary<string, object>
			{
				{ "key", key }
			};
			// A null onComplete still sends the request; only the callback is skipped.
			StartCoroutine( WWWCoroutine( scrResult, method, retries, wwwParms, 
				scoreoidResult => { if ( onComplete == null ) return; StartCoroutine( OnCompleteCoroutine( onComplete, scoreoidResult ) ); } ) );
		}
		
		/// <summary>
		/// Checks if a certain player exists.
		/// </summary>
		/// <param name="onComplete">The function to call when the operation is complete.
		/// The function then receives a bool parameter containing a value indicating if the player exists or not.</param>
		/// <param name="player">Player name (username) to check</param>
		public void PlayerExists( GameAction<ScoreoidResult, bool> onComplete, string player )
		{
			if ( ConnectionManager.logMessages ) Debug.Log( "ScoreoidWrapper :: PlayerExists > " + player );

			// Document : 3.23
			ScoreoidResult scrResult = new ScoreoidResult( player );
			string method = "getPlayerRank";
			int retries = ConnectionManager.RetriesOnConnectionError;
			Dictionary<string, object> wwwParms = new Dictionary<string, object>
			{
				{ "username", player }
			};
			StartCoroutine( WWWCoroutine( scrResult, method, retries, wwwParms, 
				scoreoidResult => { if ( onComplete == null ) return; StartCoroutine( OnCompleteCoroutine( onComplete, scoreoidResult, scoreoidResult.responseType == ResponseType.Success ) ); } ) );
		}
		
		/// <summary>
		/// Retrieves a player details, <para/>
		/// (used for validating the player details and password when logging in)
		/// </summary>
		/// <param name="onComplete">The function to call when the operation is complete</param>
		/// <param name="player">Player name (username) to set</param>
		/// <param name="password">Password to use for securing the player account</param>
		public void GetPlayer( GameAction<ScoreoidResult> onComplete, string player, string password = "" )
		{
			if ( ConnectionManager.logMessages ) Debug.Log( "ScoreoidWrapper :: GetPlayer > " + player );

			StopWWWOperations();
			
			// Document : 3.15
			ScoreoidResult scrResult = new ScoreoidResult( player );
			string method = "getPlayer";
			int retries = ConnectionManager.RetriesOnConnectionError;
			Dictionary<string, object> wwwParms = new Dictionary<string, object>
			{
				{ "username", player },
				{ "password", password }
			};
			StartCoroutine( WWWCoroutine( scrResult, method, retries, wwwParms, 
				scoreoidResult => { if ( onComplete == null ) return; StartCoroutine( OnCompleteCoroutine( onComplete, scoreoidResult ) ); } ) );
		}

		/// <summary>
		/// Creates a new player.
		/// </summary>
		/// <param name="onComplete">The function to call when the operation is complete</param>
		/// <param name="player">Player name (username) to set</param>
		/// <param name="password">Password to use for securing the player account</param>
		public void CreatePlayer( GameAction<ScoreoidResult> onComplete, string player, string password )
		{
			if ( ConnectionManager.logMessages ) Debug.Log( "ScoreoidWrapper :: CreatePlayer > " + player );

			StopWWWOperations();
			
			// Document : 3.16
			Dictionary<string, object> wwwParms = new Dictionary<string, object>
			{
				{ "username", player }
			};
			// A null or empty password is left out of the request.
			if ( !string.IsNullOrEmpty(password) ) wwwParms.Add( "password", password );
			StartCoroutine( WWWCoroutine( new ScoreoidResult(player), "createPlayer", ConnectionManager.RetriesOnConnectionError, wwwParms, 
				scoreoidResult => { if ( onComplete == null ) return; StartCoroutine( OnCompleteCoroutine( onComplete, scoreoidResult ) ); } ) );
		}
		
		/// <summary>
		/// Deletes an existing player.
		/// </summary>
		/// <param name="onComplete">The function to call when the operation is complete</param>
		/// <param name="player">Player name (username) to delete</param>
		public void DeletePlayer( GameAction<ScoreoidResult> onComplete, string player )
		{
			if ( ConnectionManager.logMessages ) Debug.Log( "ScoreoidWrapper :: DeletePlayer > " + player );
			
			StopWWWOperations();
			
			// Document : 3.18
			ScoreoidResult scrResult = new ScoreoidResult( player );
			string method = "deletePlayer";
			int retries = ConnectionManager.RetriesOnConnectionError;
			Dictionary<string, object> wwwParms = new Dictionary<string, object>
			{
				{ "username", player }
			};
			StartCoroutine( WWWCoroutine( scrResult, method, retries, wwwParms, 
				scoreoidResult => { if ( onComplete == null ) return; StartCoroutine( OnCompleteCoroutine( onComplete, scoreoidResult ) ); } ) );
		}

		/// <summary>
		/// Saves a player score.
		/// </summary>
		/// <param name="onComplete">Function to call when the operation is complete.
		/// Args passed to the function are a ScoreoidResult</param>
		/// <param name="player">Player name to save (could be either the logged player or a guest)</param>
		/// <param name="score">Score to save</param>
		/// <param name="difficulty">Difficulty for which to save the score</param>
		public void SubmitScore( GameAction<ScoreoidResult> onComplete, string player, int score, int difficulty )
		{
			if ( ConnectionManager.logMessages ) Debug.Log( "ScoreoidWrapper :: SubmitScore > " + player + ", " + score + ", " + difficulty );
			
			StopWWWOperations();
			
			// Document : 3.22
			ScoreoidResult scrResult = new ScoreoidResult( player, difficulty );
			string method = "createScore";
			int retries = ConnectionManager.RetriesOnConnectionError;
			Dictionary<string, object> wwwParms = new Dictionary<string, object>
			{
			    { "username", player },
			    { "score", score },
			    { "difficulty", difficulty }
			};
			StartCoroutine( WWWCoroutine( scrResult, method, retries, wwwParms, 
				scoreoidResult => { if ( onComplete == null ) return; StartCoroutine( OnCompleteCoroutine( onComplete, scoreoidResult ) ); } ) );
		}
		
		/// <summary>
		/// Gets the best scores and returns a data object containing player names and scores.
		/// </summary>
		/// <param name="onComplete">Function to call when the operation is complete.
		/// Args passed to the function are a ScoreoidResult and a ScoresData containing:
		/// player names in the players list and the relative scores in the scores list</param>
		/// <param name="period">The time period for which to get the scores</param>
		/// <param name="limit">The number of scores to return</param>
		/// <param name="difficulty">Game difficulty for which we want to get the scores</param>
		/// <param name="usernames">If received add this filter to select only the usernames specified (separated by a comma)</param>
		public void GetBestScores( GameAction<ScoreoidResult, ScoresData> onComplete, TimePeriod period, int difficulty, int limit = 13, string usernames = null )
		{
			if ( ConnectionManager.logMessages ) Debug.Log( "ScoreoidWrapper :: GetBestScores > " + difficulty + ", " + limit );
			
			StopWWWOperations();
			
			// Document : 3.1
			Dictionary<string, object> wwwParms = new Dictionary<string,object>
			{
				{ "order_by", "score" },
				{ "order", "desc" },
				{ "limit", limit },
				{ "difficulty", difficulty }
			};
			if ( usernames != null ) wwwParms.Add( "usernames", usernames );
			AddPeriodTo( wwwParms, period );
			StartCoroutine( WWWCoroutine( new ScoreoidResult(period, difficulty), "getBestScores", ConnectionManager.RetriesOnConnectionError, wwwParms, 
				scoreoidResult => { if ( onComplete == null ) return; StartCoroutine( OnCompleteCoroutine( onComplete, scoreoidResult, scoreoidResult.responseType == ResponseType.Success ? ParseResult(scoreoidResult.json) : null ) ); } ) );
		}

		/// <summary>
		/// Gets the rank of a certain player for a certain period of time.
		/// </summary>
		/// <param name="onComplete">Function to call when the operation is complete.
		/// Args passed to the function are a ScoreoidResult and the player's rank (int), or -1 if the player has no score</param>
		/// <param name="player">Player name for which we want to get the rank</param>
		/// <param name="period">The period of time for which to get the rank</param>
		/// <param name="difficulty">The difficulty for which to get the rank</param>
		public void GetPlayerRank( GameAction<ScoreoidResult, int> onComplete, string player, TimePeriod period, int difficulty )
		{
			if ( ConnectionManager.logMessages ) Debug.Log( "ScoreoidWrapper :: GetPlayerRank > " + player + ", " + difficulty );

			// First check if the player has any existing score.
			Dictionary<string, object> wwwParms = new Dictionary<string, object>
			{
				{ "username", player },
				{ "difficulty", difficulty }
			};
			AddPeriodTo( wwwParms, period );
			StartCoroutine( WWWCoroutine( new ScoreoidResult(player, period, difficulty), "getPlayerScores", ConnectionManager.RetriesOnConnectionError, wwwParms, 
				scoreoidResult0 => {
					if ( scoreoidResult0.responseType != ResponseType.Success || scoreoidResult0.json.Count <= 0 ) { if ( onComplete == null ) return; StartCoroutine( OnCompleteCoroutine( onComplete, scoreoidResult0, -1 ) ); return; } 

				    // Player has score. Now get its rank.
				    wwwParms = new Dictionary<string, object>
						{
						    { "username", player },
						    { "difficulty", difficulty }
						};
						AddPeriodTo( wwwParms, period );
						StartCoroutine( WWWCoroutine( new ScoreoidResult(player, period, difficulty), "getPlayerRank", ConnectionManager.RetriesOnConnectionError, wwwParms,
							scoreoidResult1 => { 
								if ( onComplete == null ) return;
								// A failed rank request also reports -1.
								int rank = scoreoidResult1.responseType == ResponseType.Success ? scoreoidResult1.json["rank"].AsInt : -1;
								StartCoroutine( OnCompleteCoroutine( onComplete, scoreoidResult1, rank ) ); 
							} )
						);
				} ) );
		}
		
		#endregion

		#region Utilities
		
		/// <summary>
		/// Each ConnectionError restarts the request with retries-1, so with
		/// RetriesOnConnectionError at 3 a request goes out at most 4 times. Every attempt gets a
		/// fresh ScoreoidResult so no json or error from the last attempt carries over. onComplete
		/// runs once, at the end of the chain.
		/// </summary>
		private IEnumerator WWWCoroutine( ScoreoidResult scrResultToFill, string method, int retries, Dictionary<string,object> parms, GameAction<ScoreoidResult> onComplete )
		{
			bool getFinalScores = ConnectionManager.leaderboardType == LeaderboardType.Final;
			WWW w = getFinalScores ? CreateEncryptedWWW( method, parms ) : CreateWWW( method, parms );
			// Listed so StopWWWOperations can dispose it while pending.
			wwwOperations.Add( w );
			yield return w;
			wwwOperations.Remove( w );
		    // && binds tighter than ||, so the length check applies only in Final mode, and it
		    // keeps Substring below from throwing on replies shorter than 8 characters.
		    if ( w.error != null || getFinalScores && w.text.Length < 8 ) scrResultToFill.responseType = ResponseType.ConnectionError; // An encrypted reply is never that short
			else {
				// In Final mode a reply starting with the 8 characters {"error" is read as plain
				// JSON; anything else is decrypted.
				bool isEncrypted = getFinalScores && w.text.Substring( 0, 8 ) != "{\"error\"";
				string txt = isEncrypted ? Decrypt( w.text ) : w.text;
				scrResultToFill.json = JSON.Parse( txt );
			    // Matching ignores case; any other message leaves scoreoidErrorType at its
			    // default.
			    if ( scrResultToFill.json["error"] != null ) {
			        scrResultToFill.responseType = ResponseType.ScoreoidError;
			        string errorTxt = scrResultToFill.json["error"].Value;
			        switch ( errorTxt.ToLower() ) {
			            case "player not found":
			                scrResultToFill.scoreoidErrorType = ScoreoidErrorType.PlayerNotFound;
			                break;
			            case "a player with that username already exists":
			                scrResultToFill.scoreoidErrorType = ScoreoidErrorType.PlayerExists;
			                break;
			            case "invalid player password":
			                scrResultToFill.scoreoidErrorType = ScoreoidErrorType.InvalidPlayerPassword;
			                break;
			        }
			        Debug.LogWarning( "Scoreoid : " + errorTxt );
			    }
			}

			// Scoreoid errors are reported at once and not retried.
			if ( scrResultToFill.responseType == ResponseType.ScoreoidError ) StartCoroutine( OnCompleteCoroutine(onComplete, scrResultToFill) );
			else if ( scrResultToFill.responseType == ResponseType.ConnectionError )
			    if ( retries > 0 )
			        StartCoroutine( WWWCoroutine(new ScoreoidResult(scrResultToFill.player, scrResultToFill.period, scrResultToFill.difficulty), method, (retries-1), parms, onComplete) );
				else StartCoroutine( OnCompleteCoroutine(onComplete, scrResultToFill) );
			else StartCoroutine( OnCompleteCoroutine(onComplete, scrResultToFill) );
		}

		/// <summary>
		/// Callbacks run one frame later. They are coroutines on this component, so
		/// StopWWWOperations cancels any not yet run.
		/// </summary>
		private IEnumerator OnCompleteCoroutine( GameAction<ScoreoidResult> onComplete, ScoreoidResult result )
		{
			yield return 0; // Wait one frame before dispatching complete events
			onComplete( result );
		}
		private IEnumerator OnCompleteCoroutine( GameAction<ScoreoidResult, bool> onComplete, ScoreoidResult result, bool boolValue )
		{
			yield return 0; // Wait one frame before dispatching complete events
			onComplete( result, boolValue );
		}
		private IEnumerator OnCompleteCoroutine( GameAction<ScoreoidResult, int> onComplete, ScoreoidResult result, int intValue )
		{
			yield return 0; // Wait one frame before dispatching complete events
			onComplete( result, intValue );
		}
		private IEnumerator OnCompleteCoroutine( GameAction<ScoreoidResult, ScoresData> onComplete, ScoreoidResult result, ScoresData data )
		{
			yield return 0; // Wait one frame before dispatching complete events
			onComplete( result, data );
		}

		/// <summary>
		/// Dates are UTC, formatted with no zero padding on month or day. ThisWeek counts from
		/// Monday; every range ends today.
		/// </summary>
		private void AddPeriodTo( Dictionary<string,object> wwwParms, TimePeriod period )
		{
			switch ( period ) {
				case TimePeriod.Today:
					wwwParms.Add( "start_date", DateTime.UtcNow.ToString("yyyy-M-d") );
					wwwParms.Add( "end_date", DateTime.UtcNow.ToString("yyyy-M-d") );
					break;
				case TimePeriod.ThisWeek:
					wwwParms.Add( "start_date", DateTime.UtcNow.StartOfWeek(DayOfWeek.Monday).ToString("yyyy-M-d") );
					wwwParms.Add( "end_date", DateTime.UtcNow.ToString("yyyy-M-d") );
					break;
				case TimePeriod.ThisMonth:
					wwwParms.Add( "start_date", DateTime.UtcNow.StartOfMonth().ToString("yyyy-M-d") );
					wwwParms.Add( "end_date", DateTime.UtcNow.ToString("yyyy-M-d") );
					break;
			}
		}
		
		/// <summary>
		/// Plain POST form: the fixed fields go first, then each parameter's ToString; a null value
		/// throws.
		/// </summary>
		private WWW CreateWWW( string method, Dictionary<string,object> parms )
		{
			WWWForm f = new WWWForm();
			f.AddField( "game_id", _gameId );
			f.AddField( "api_key", _apiKey );
			f.AddField( "response", _ResponseFormat );
			foreach ( KeyValuePair<string,object> kvp in parms ) f.AddField( kvp.Key, kvp.Value.ToString() );

			return new WWW( _ApiBaseUrl + method, f );
		}
		
		/// <summary>
		/// Only game_id is sent in clear; every other field, api_key included, goes base64-encoded
		/// and DES-encrypted in the "s" field.
		/// </summary>
		private WWW CreateEncryptedWWW( string method, Dictionary<string,object> parms )
		{
			var request = new StringBuilder();
			request.Append( "game_id=" ).Append( _gameId ).Append( "&s=" );

			// Values must be sorted alphabetically for encryption
			var values = new StringBuilder();
			values.Append( "api_key=" ).Append( _apiKey );
			values.Append( "&response=" ).Append( _ResponseFormat );
			// Values are URL-escaped before encryption, so the server sees escaped text after
			// decrypting.
			foreach ( KeyValuePair<string,object> kvp in parms ) values.Append( "&" ).Append( kvp.Key ).Append( "=" ).Append( Uri.EscapeDataString( kvp.Value.ToString() ) );
			string encryptedValue = Encrypt( values.ToString() );
			
			request.Append( encryptedValue );

			// The body is posted as raw bytes, not through WWWForm.
			byte[] postBytes = Encoding.ASCII.GetBytes( request.ToString() );
			return new WWW( _ApiBaseUrl + method, postBytes );
		}
		
		/// <summary>
		/// DES, ECB mode, PKCS7 padding, keyed with the ASCII bytes of the third texture. Only
		/// reached in Final mode; DES needs an 8-byte key, so a key of another length throws.
		/// </summary>
		private string Encrypt( string str )
		{
		    DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		    des.Mode = CipherMode.ECB;
		    des.Padding = PaddingMode.PKCS7;
		    des.Key = Encoding.ASCII.GetBytes( _securKey );
 
		    using ( MemoryStream ms = new MemoryStream() ) // write to the memory stream to prepare the request to be read
		        using ( CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write) ) {
		            byte[] bytearraytosend  = Encoding.Default.GetBytes( str );
		            cs.Write( bytearraytosend, 0, bytearraytosend.Length );
		            // Writes the final padded block; without it ms would lack the last block. The
		            // output is a multiple of 8 bytes: a 20-byte input gives 24 bytes, 32 base64
		            // characters.
		            cs.FlushFinalBlock();
		            return Convert.ToBase64String( ms.ToArray() ); // return base64 encoded data
		        }
		}

		// To decrypt a string that was sent encrypted from the scoreoid "get method"
		private string Decrypt( string str )
		{
		    DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		    des.Mode = CipherMode.ECB;
		    des.Padding = PaddingMode.PKCS7;
		    des.Key = Encoding.ASCII.GetBytes( _securKey );
 
		    using ( MemoryStream ms = new MemoryStream(Convert.FromBase64String(str)) )
		        using ( CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Read) )
		            using ( StreamReader reader = new StreamReader( cs, Encoding.ASCII ) )
		                return reader.ReadToEnd();
		}

		// Returns a "scores data" containing a list of player names and a list of the relative scores
		private ScoresData ParseResult( JSONNode json )
		{
			if ( json == null ) return null;
			
			List<string> players = new List<string>();
			List<int> scores = new List<int>();
			List<string> formattedScores = new List<string>();
			int totals = json.Count;
			for ( int i = 0; i < totals; ++i ) {
				players.Add( json[i]["Player"]["username"].Value );
				int score = json[i]["Score"]["score"].AsInt;
				scores.Add( score );
				// "N0" adds group separators that depend on the current culture, e.g. 12345
				// becomes "12,345" where the separator is a comma.
				formattedScores.Add( score.ToString("N0") );
			}
			return new ScoresData( players, scores, formattedScores );
		}

		#endregion
	}
}
