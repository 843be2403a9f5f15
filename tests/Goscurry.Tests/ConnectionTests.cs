using System;
using System.Net;
using System.Threading;
using Holoville.ConnectionLib;
using Holoville.ConnectionLib.Scoreoid;
using Holoville.GameCore.Extensions;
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

		static ScoreoidResult Call(Action<Holoville.GameCore.GameAction<ScoreoidResult>> call)
		{
			ScoreoidResult result = null;
			call(r => result = r);
			RunUntil(() => result != null);
			return result;
		}

		[Fact]
		public void StartupReadsTheOnlineVersion()
		{
			Assert.True(ConnectionManager.isConnected);
			Assert.Equal("1.0.051", ConnectionManager.onlineGameData.version);
			Assert.True(ConnectionManager.onlineGameData.version.IsHigherVersionThan("1.0.050"));
		}

		[Fact]
		public void PlayerCallsMapTheServiceErrors()
		{
			ScoreoidWrapper scoreoid = ConnectionManager.scoreoid;
			Assert.Equal(ResponseType.Success, Call(cb => scoreoid.CreatePlayer(cb, "ann", "secret")).responseType);
			Assert.Equal(ScoreoidErrorType.PlayerExists, Call(cb => scoreoid.CreatePlayer(cb, "ann", "")).scoreoidErrorType);
			Assert.Equal(ResponseType.Success, Call(cb => scoreoid.GetPlayer(cb, "ann", "secret")).responseType);
			ScoreoidResult wrong = Call(cb => scoreoid.GetPlayer(cb, "ann", "guess"));
			Assert.Equal(ResponseType.ScoreoidError, wrong.responseType);
			Assert.Equal(ScoreoidErrorType.InvalidPlayerPassword, wrong.scoreoidErrorType);
			Assert.Equal(ScoreoidErrorType.PlayerNotFound, Call(cb => scoreoid.GetPlayer(cb, "nobody")).scoreoidErrorType);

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
		public void ScoresAreListedAndRankedByPeriod()
		{
			ScoreoidWrapper scoreoid = ConnectionManager.scoreoid;
			foreach (string name in new[] { "kim", "lee" }) Call(cb => scoreoid.CreatePlayer(cb, name, ""));
			Call(cb => scoreoid.SubmitScore(cb, "kim", 1200, 2));
			Call(cb => scoreoid.SubmitScore(cb, "lee", 3400, 2));
			Call(cb => scoreoid.SubmitScore(cb, "kim", 900, 3));
			_game.scoreoid.data.scores.Add(new ScoreoidServer.Score { username = "kim", score = 9000, difficulty = 2, created = DateTime.UtcNow.AddDays(-40).ToString("yyyy-MM-dd") });

			ScoresData today = null, overall = null, friends = null;
			scoreoid.GetBestScores((r, d) => today = d, TimePeriod.Today, 2);
			RunUntil(() => today != null);
			Assert.Equal(new[] { "lee", "kim" }, today.players);
			Assert.Equal(new[] { 3400, 1200 }, today.scores);
			scoreoid.GetBestScores((r, d) => overall = d, TimePeriod.Overall, 2);
			RunUntil(() => overall != null);
			Assert.Equal(new[] { 9000, 3400 }, overall.scores);
			scoreoid.GetBestScores((r, d) => friends = d, TimePeriod.ThisMonth, 2, 100, "kim,");
			RunUntil(() => friends != null);
			Assert.Equal(new[] { "kim" }, friends.players);

			int? rank = null;
			scoreoid.GetPlayerRank((r, n) => rank = n, "kim", TimePeriod.ThisWeek, 2);
			RunUntil(() => rank != null);
			Assert.Equal(2, rank);
			rank = null;
			scoreoid.GetPlayerRank((r, n) => rank = n, "lee", TimePeriod.Today, 3);
			RunUntil(() => rank != null);
			Assert.Equal(-1, rank); // No score at that difficulty
		}

		[Fact]
		public void ConnectionErrorsAreRetriedThenReported()
		{
			int requests = 0;
			var failing = new HttpListener();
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
			Assert.Equal(1 + ConnectionManager.RetriesOnConnectionError, requests);
		}

		[Fact]
		public void AServiceErrorOnScoresGivesNoScores()
		{
			using (var other = new ScoreoidServer(GameFixture.FreePort(), GameFixture.GameId, "another_key", GameFixture.SecureKey, GameFixture.NewDataFile())) {
				WWW.UrlMap[GameFixture.ApiUrl] = other.apiUrl;
				ScoreoidResult result = null;
				ScoresData data = new ScoresData(null, null);
				ConnectionManager.scoreoid.GetBestScores((r, d) => { result = r; data = d; }, TimePeriod.Overall, 0);
				RunUntil(() => result != null);
				Assert.Equal(ResponseType.ScoreoidError, result.responseType);
				Assert.Null(data);
			}
		}
	}
}
