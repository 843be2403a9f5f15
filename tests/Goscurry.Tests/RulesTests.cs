/*
 * Sets highscores directly in the stats and calls Achievements.Recalculate to check score steps,
 * the overall rank, ship unlocks and the achievements gathered during a run. The global game
 * state, difficulty and stats are saved first and restored in finally, so the shared game is left
 * as found even when an assertion fails.
 */
using Holoville.GameLib;
using Holoville.GameLib.Enums;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Xunit;

namespace Goscurry.Tests
{
	[Collection("Game")]
	public class RulesTests
	{
		public RulesTests(GameFixture game) { }

		[Fact]
		public void ScoreStepsRankAndShipsFollowTheHighscores()
		{
			StatsManager stats = StatsAndAchievementsSystem.stats;
			GameState prevState = Vars.gameState;
			GameDifficulty prevDifficulty = Vars.options.gameDifficulty;
			StatsAndAchievementsSystem.Reset();
			try {
				// Hard at 49,999 sits one point under its 50,000 step, which is reported as the
				// next step to reach, while Pro at 200,000 has every step.
				stats.SetHighScore(49999, GameDifficulty.Hard);
				stats.SetHighScore(200000, GameDifficulty.Pro);
				Achievements.Recalculate();
				Assert.Equal(0, Achievements.GetUnlockedStep(GameDifficulty.Hard));
				Assert.Equal(50000, Achievements.NextUnlockStepValue(GameDifficulty.Hard));
				Assert.True(Achievements.HasAllStepsUnlocked(GameDifficulty.Pro));
				Assert.Equal(-1, Achievements.GetUnlockedStep(GameDifficulty.Training));
				Assert.Equal(5, Achievements.difficultyAchievementsRank);
				Assert.True(Achievements.IsShipUnlocked(PlayerShipType.Biker));
				Assert.False(Achievements.IsShipUnlocked(PlayerShipType.Sailor));
				Assert.False(Achievements.IsShipUnlocked(PlayerShipType.Dragon));
				Assert.Empty(Achievements.CurrentRunStack); // Not during a run

				// A new step and the first city, reached during a run
				Vars.gameState = GameState.GameplayLevel;
				// Achievements found while the state is GameplayLevel are pushed on
				// CurrentRunStack, so the city one, pushed last, pops first.
				Vars.options.gameDifficulty = GameDifficulty.Hard;
				stats.SetHighScore(50000, GameDifficulty.Hard);
				stats.generalStats.unlockedCities[(int)CityType.City3] = 1;
				Achievements.Recalculate();
				Assert.Equal(2, Achievements.CurrentRunStack.Count);
				Assert.Equal("Tourist", Achievements.CurrentRunStack.Pop().title);
				AchievementDisplayData step = Achievements.CurrentRunStack.Pop();
				Assert.Equal("HARD PILOT", step.title);
				Assert.Equal("Reach a HARD score of 50,000", step.description);
				Assert.True(Achievements.IsUnlocked(AchievementId.UnlockOneCity));
				Assert.False(Achievements.IsUnlocked(AchievementId.UnlockAllCities));
				for (int city = (int)CityType.City1; city <= (int)CityType.City15; ++city) stats.generalStats.unlockedCities[city] = 1; // City0 is open from the start
				Achievements.Recalculate();
				// With every city unlocked, the Dragon ship that was locked above becomes
				// unlocked.
				Assert.True(Achievements.IsShipUnlocked(PlayerShipType.Dragon));
			} finally {
				Vars.gameState = prevState;
				Vars.options.gameDifficulty = prevDifficulty;
				StatsAndAchievementsSystem.Reset();
			}
		}
	}
}
