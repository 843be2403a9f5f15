/*
 * Checks the highscore, achievement and statistics panels against scores placed in the fixture's
 * scoreoid data and stats set directly. The first test creates an online player, SCORER, submits a
 * run's score from the game over screen and reads the panel's lists for today, overall, another
 * difficulty and friends only. It then cuts the connection to see the rank fall back to XXX. Its
 * finally block restores the API address, the friends toggle, the current player and the server
 * scores. The other tests reset the stats when done, and the statistics test saves the reset stats
 * over the player's save.
 */
using System;
using System.Linq;
using Holoville.ConnectionLib.Scoreoid;
using Holoville.GameCore;
using Holoville.GameLib;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GUISystems.MenuSystems.Components;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using Scoreoid.StandIn;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	[Collection("Game")]
	public class ScoresPanelsTests
	{
		readonly GameFixture _game;

		public ScoresPanelsTests(GameFixture game) { _game = game; }

		/// <summary>
		/// Reads the text of the text mesh found at a path under the panel.
		/// </summary>
		static string Text(Component panel, string path) { return panel.transform.Find(path).GetComponent<HOtk2dTextMesh>().text; }

		/// <summary>
		/// Adds a score dated daysAgo days before today, in UTC, as yyyy-MM-dd; the difficulty is
		/// stored one above the enum value, so Hard is stored as 2, as the check on the submitted
		/// score shows.
		/// </summary>
		void AddScore(string player, int score, GameDifficulty difficulty, int daysAgo = 0)
		{
			_game.scoreoid.data.scores.Add(new ScoreoidServer.Score { username = player, score = score, difficulty = (int)difficulty + 1, created = DateTime.UtcNow.AddDays(-daysAgo).ToString("yyyy-MM-dd") });
		}

		[Fact]
		public void ScoresAreSubmittedFromGameOverAndListedByPeriodDifficultyAndFriends()
		{
			PlayerData prev = PlayersSystem.currPlayer;
			bool created = false;
			// Creates the online player through PlayersSystem directly and waits for its callback
			// to report success.
			PlayersSystem.CreateOrClaimPlayer("SCORER", "secret", true, "", ok => created = ok);
			GameFixture.RunUntil(() => created);
			PlayersSystem.currPlayer = PlayersSystem.Players.Single(p => p.name == "SCORER");
			// RIVAL's 999,999 is 40 days old, so only the overall list puts it above SCORER;
			// RIVAL's 10 from today ranks below SCORER's 5,000 in today's list.
			AddScore("RIVAL", 999999, GameDifficulty.Hard, 40);
			AddScore("RIVAL", 10, GameDifficulty.Hard);
			AddScore("MADMAN", 5000, GameDifficulty.Insane, 40);
			try {
				Run.Start(GameDifficulty.Hard);
				Run.stats.SetCurrScore(5000);
				Run.Crash();
				Run.Frames(60);
				GameFixture.Click("_submitScoreButton");
				Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<HOtk2dButton>(), b => b.name == "_submitScoreButton"); // Submitted once
				HighscoresPanel panel = GameFixture.Find<HighscoresPanel>();
				// Waits until the panel is idle and the rank box holds a position instead of XXX.
				GameFixture.RunUntil(() => panel.state == HighscoresPanel.State.Idle && Text(panel, "_playerRankBox/_txtPositionGO") != "XXX");
				int score = Run.stats.GetCurrScore();
				Assert.Contains(_game.scoreoid.data.scores, s => s.username == "SCORER" && s.score == score && s.difficulty == 2);
				Assert.Equal("^2SCORER^0\nRIVAL", Text(panel, "_txtPlayersGO")); // Today's
				Assert.Equal("1", Text(panel, "_playerRankBox/_txtPositionGO"));

				GameFixture.Click("_overallButton");
				GameFixture.RunUntil(() => panel.state == HighscoresPanel.State.Idle);
				Assert.Equal("RIVAL\n^2SCORER^0", Text(panel, "_txtPlayersGO"));
				// Difficulty button 3 lists Insane, where only MADMAN's old score exists; button 1
				// goes back to the difficulty of SCORER's score.
				GameFixture.Click("_difficultyButton3");
				GameFixture.RunUntil(() => panel.state == HighscoresPanel.State.Idle);
				Assert.Equal("MADMAN", Text(panel, "_txtPlayersGO")); // Insane
				GameFixture.Click("_difficultyButton1");
				// With friends only on, RIVAL drops out and only the player's own score is left.
				GameFixture.Click("_friendsOnlyToggle");
				GameFixture.RunUntil(() => panel.state == HighscoresPanel.State.Idle);
				Assert.True(StatsAndAchievementsSystem.showFriendsOnlyScores);
				Assert.Equal("^2SCORER^0", Text(panel, "_txtPlayersGO"));
				GameFixture.Click("_friendsOnlyToggle");

				// A free port makes the weekly request fail; the panel still returns to idle,
				// shows XXX as its rank and hides its loading screen.
				WWW.UrlMap[GameFixture.ApiUrl] = "http://127.0.0.1:" + GameFixture.FreePort() + "/api/";
				GameFixture.Click("_weeklyButton");
				GameFixture.RunUntil(() => panel.state == HighscoresPanel.State.Idle);
				Assert.Equal("XXX", Text(panel, "_playerRankBox/_txtPositionGO"));
				Assert.False(panel.transform.Find("_loadingScreen").gameObject.activeSelf);
			} finally {
				WWW.UrlMap[GameFixture.ApiUrl] = _game.scoreoid.apiUrl;
				StatsAndAchievementsSystem.showFriendsOnlyScores = false;
				PlayersSystem.currPlayer = prev;
				PlayersSystem.DeletePlayer(PlayersSystem.Players.Single(p => p.name == "SCORER"));
				_game.scoreoid.data.scores.RemoveAll(s => s.username == "RIVAL" || s.username == "MADMAN" || s.username == "SCORER");
			}
			GameFixture.Click("_backHomeButton");
			Run.Frames(40);
		}

		[Fact]
		public void AchievementsShowTheScoreStepsReachedInARunAndTheMixedOnes()
		{
			// Starts from reset stats so that 60,000 is the first Hard score and unlocks HARD
			// PILOT.
			StatsAndAchievementsSystem.Reset();
			Run.Start(GameDifficulty.Hard);
			Run.stats.SetCurrScore(60000);
			Run.Crash();
			Run.Frames(30);
			Assert.True(GameFixture.PopupMessage() != null && GameFixture.PopupMessage().Contains("HARD PILOT"), GameFixture.PopupMessage());
			GameFixture.Click("BT Ok");
			Run.Frames(30);

			GameFixture.AtHome();
			GameFixture.Click("achievementsButton");
			Run.Frames(60);
			var panel = GameFixture.Find<AchievementsPanel>();
			Assert.Equal("RANK ^22^3 OF ^224", Text(panel, "_scoreStats/_txtScoreGO"));
			// With Hard at 60,000, past its 50,000 step, the next Hard step is 100,000, while Pro,
			// with no score, still shows its first step of 20,000.
			Assert.Equal("^3NEXT >^0 reach a score of ^2100,000", Text(panel, "_scoreStats/HardBox/_txtDescrGO"));
			Assert.Equal("^3NEXT >^0 reach a score of ^220,000", Text(panel, "_scoreStats/ProBox/_txtDescrGO"));
			GameFixture.Click("_achievementsPanel/_btNext");
			Run.Frames(1);
			Assert.Equal("MIXED ACHIEVEMENTS", Text(panel, "_txtTitleGO"));
			// The titles on the mixed page, leaving out the panel's own title mesh, must match
			// Achievements.Titles upper-cased and in the same order.
			Assert.Equal(Achievements.Titles.Select(t => t.ToUpper()), panel.GetComponentsInChildren<HOtk2dTextMesh>().Where(t => t.name == "_txtTitleGO" && t.transform.parent != panel.transform).Select(t => t.text));
			GameFixture.Click("backButton");
			Run.Frames(60);
			StatsAndAchievementsSystem.Reset();
		}

		[Fact]
		public void StatisticsShowEachDifficultyAndTheCitiesFoundForTheCurrentPlayer()
		{
			GameFixture.AtHome();
			// No total score is set for Insane, so the expected average on its page is 0.
			Run.stats.SetHighScore(12345, GameDifficulty.Insane);
			Run.stats.SetTotRuns(3, GameDifficulty.Insane);
			// City1 found twice shows its trophy with a count of 2, while City2 stays hidden.
			Run.stats.generalStats.unlockedCities[(int)CityType.City1] = 2;
			SaveManager.SaveStats(PlayersSystem.currPlayer);
			SaveManager.SaveUnlockedCities(PlayersSystem.currPlayer);
			PlayersSystem.DispatchPlayersEvent(new PlayersEventArgs(PlayersEventArgs.EType.CurrPlayerChanged, PlayersSystem.currPlayer)); // As selecting a player does: reloaded
			GameFixture.Click("statisticsButton");
			Run.Frames(60);
			var panel = GameFixture.Find<StatsPanel>();
			Vars.options.gameDifficulty = GameDifficulty.Pro;
			// Clicks Next at most six times while looking for the Insane page, so the loop ends
			// even if that title never shows and the next assertion then fails.
			for (int i = 0; i < 6 && Text(panel, "_txtTitleGO") != "INSANE STATS"; ++i) GameFixture.Click("_statsPanel/_btNext");
			Assert.StartsWith("Highscore: 12,345\nAverage score: 0\nRuns: 3\n", Text(panel, "_txtStatsGO"));
			GameFixture.Click("_statsPanel/_btPrev");
			Assert.Equal("PRO STATS", Text(panel, "_txtTitleGO"));
			var trophy = panel.transform.Find("CityTrophies/City1Trophy");
			Assert.True(trophy.gameObject.activeSelf);
			Assert.Equal("X\n2", trophy.Find("Count").GetComponent<HOtk2dTextMesh>().text);
			Assert.False(panel.transform.Find("CityTrophies/City2Trophy").gameObject.activeSelf);
			GameFixture.Click("backButton");
			Run.Frames(60);
			// Resets and saves again so the values set above do not remain in the player's save
			// for later tests.
			StatsAndAchievementsSystem.Reset();
			SaveManager.SaveStats(PlayersSystem.currPlayer);
			SaveManager.SaveUnlockedCities(PlayersSystem.currPlayer);
		}
	}
}
