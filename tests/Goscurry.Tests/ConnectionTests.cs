using System;
using System.Net;
using System.Threading;
using Holoville.ConnectionLib;
using Holoville.ConnectionLib.Scoreoid;
using Scoreoid.StandIn;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	[Collection("Game")]
	public class ConnectionTests : IDisposable
	{
		readonly GameFixture _game;

		public ConnectionTests(GameFixture game) { _game = game; }

		public void Dispose() { WWW.UrlMap[GameFixture.ApiUrl] = _game.scoreoid.apiUrl; }

		static void RunUntil(Func<bool> done) { GameFixture.RunUntil(done); }

		/// <summary>
		/// Waits for the callback's result. RunUntil fails the test if none comes within 10 s.
		/// </summary>
		static ScoreoidResult Call(Action<Holoville.GameCore.GameAction<ScoreoidResult>> call)
		{
			ScoreoidResult result = null;
			call(r => result = r);
			RunUntil(() => result != null);
			return result;
		}

		[Fact]
		public void PlayerCallsMapTheServiceErrors()
		{
			ScoreoidWrapper scoreoid = ConnectionManager.scoreoid;
			Assert.Equal(ResponseType.Success, Call(cb => scoreoid.CreatePlayer(cb, "ann", "secret")).responseType);
			// The name is already taken, so the password does not matter.
			Assert.Equal(ScoreoidErrorType.PlayerExists, Call(cb => scoreoid.CreatePlayer(cb, "ann", "")).scoreoidErrorType);
			Assert.Equal(ResponseType.Success, Call(cb => scoreoid.GetPlayer(cb, "ann", "secret")).responseType);
			ScoreoidResult wrong = Call(cb => scoreoid.GetPlayer(cb, "ann", "guess"));
			Assert.Equal(ResponseType.ScoreoidError, wrong.responseType);
			Assert.Equal(ScoreoidErrorType.InvalidPlayerPassword, wrong.scoreoidErrorType);
			Assert.Equal(ScoreoidErrorType.PlayerNotFound, Call(cb => scoreoid.GetPlayer(cb, "nobody")).scoreoidErrorType);

			// Null means the callback has not answered yet.
			bool? exists = null;
			scoreoid.PlayerExists((r, b) => exists = b, "ann");
			RunUntil(() => exists != null);
			Assert.True(exists);
			exists = null;
			scoreoid.PlayerExists((r, b) => exists = b, "nobody");
			RunUntil(() => exists != null);
			Assert.False(exists);
		}

		[Fact]
		public void ConnectionErrorsAreRetriedThenReported()
		{
			int requests = 0;
			var failing = new HttpListener();
			// A server that answers every request with 503 and counts the requests.
			string url = "http://127.0.0.1:" + GameFixture.FreePort() + "/api/";
			failing.Prefixes.Add(url);
			failing.Start();
			new Thread(() => {
				try {
					while (true) {
						HttpListenerContext ctx = failing.GetContext();
						Interlocked.Increment(ref requests);
						ctx.Response.StatusCode = 503;
						ctx.Response.Close();
					}
				} catch (Exception) { }
			}) { IsBackground = true }.Start();
			WWW.UrlMap[GameFixture.ApiUrl] = url;

			ScoreoidResult result = Call(cb => ConnectionManager.scoreoid.GetGameData(cb, "version"));
			failing.Close();
			Assert.Equal(ResponseType.ConnectionError, result.responseType);
			// One first request plus each retry.
			Assert.Equal(1 + ConnectionManager.RetriesOnConnectionError, requests);
		}

		[Fact]
		public void AServiceErrorOnScoresGivesNoScores()
		{
			// A server with another API key, so the game's calls get a service error rather than a
			// connection error.
			using (var other = new ScoreoidServer(GameFixture.FreePort(), GameFixture.GameId, "another_key", GameFixture.SecureKey, GameFixture.NewDataFile())) {
				WWW.UrlMap[GameFixture.ApiUrl] = other.apiUrl;
				ScoreoidResult result = null;
				// Not null at first, so Assert.Null proves the callback gave null.
				ScoresData data = new ScoresData(null, null);
				ConnectionManager.scoreoid.GetBestScores((r, d) => { result = r; data = d; }, TimePeriod.Overall, 0);
				RunUntil(() => result != null);
				Assert.Equal(ResponseType.ScoreoidError, result.responseType);
				Assert.Null(data);
			}
		}
	}
}
