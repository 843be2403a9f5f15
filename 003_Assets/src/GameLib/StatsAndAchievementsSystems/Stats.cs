/*
 * Holds one difficulty's player statistics. Some are all-time bests and totals, and some belong
 * only to the current run, with several kept in anti-cheat obscured types. Reset clears
 * everything, while ResetCurrentStats clears only the current run. ResetCurrentStats also
 * snapshots the previous high score and the average score for later comparison.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.GameLib.Enums;

namespace Holoville.GameLib.StatsAndAchievementsSystems
{
	public class Stats
	{
		#region Runtime vars - Not to save

		GameDifficulty _gameDifficulty;

		#endregion

		#region Vars to save

		public ObscuredInt highScore = 0;
		public int
			maxDistanceFlown, maxJumpGapBonuses, maxJumpWallBonuses, maxEvadeDividerBonuses, maxSmashWallBonuses, maxSmashDividerBonuses, maxSpeedfreaks, maxMultiplier,
			maxTimeFlown;
		public float maxSpeedMultiplier = 1;
		public int totRuns;
		public ulong totScore;
		public int
			totDistanceFlown, totJumpGapBonuses, totJumpWallBonuses, totEvadeDividerBonuses, totSmashWallBonuses, totSmashDividerBonuses, totSpeedfreaks,
			totTimeFlown;

		#endregion

		#region Volatile vars - To save, but reset on respawn

		public ObscuredInt
			currScore = 0, currDistanceFlown = 0, currJumpGapBonuses = 0, currJumpWallBonuses = 0, currEvadeDividerBonuses = 0,
			currSmashWallBonuses = 0, currSmashDividerBonuses = 0, currSpeedfreaks = 0, currMaxMultiplier = 0,
			currTimeFlown = 0;
		public ObscuredFloat currMaxSpeedMultiplier = 1;
		
		public int prevHighScore, prevAvrgScore;

		#endregion

		#region Constructor

		public Stats(GameDifficulty gameDifficulty)
		{
			_gameDifficulty = gameDifficulty;
			// The multiplier starts at 1, not 0, matching ResetCurrentStats.
			currMaxMultiplier = 1;
		}

		#endregion

		#region Methods

		public void Reset()
		{
			// The chained assignment also resets the obscured high score from the plain int zero.
			highScore = 
			maxDistanceFlown = maxJumpGapBonuses = maxJumpWallBonuses = maxEvadeDividerBonuses = maxSmashWallBonuses = maxSmashDividerBonuses = maxSpeedfreaks = maxMultiplier =
			maxTimeFlown =
			totRuns =
			totDistanceFlown = totJumpGapBonuses = totJumpWallBonuses = totEvadeDividerBonuses = totSmashWallBonuses = totSmashDividerBonuses = totSpeedfreaks = totTimeFlown =
				0;
			totScore = 0;
			maxSpeedMultiplier = 1;

			// Called last, so the previous-score snapshot is taken from the already cleared totals
			// and becomes 0.
			ResetCurrentStats();
		}

		public void ResetCurrentStats()
		{
			currScore = currDistanceFlown = currJumpGapBonuses = currJumpWallBonuses = currEvadeDividerBonuses = currSmashWallBonuses = currSmashDividerBonuses = currSpeedfreaks = 0;
			currTimeFlown = 0;
			currMaxMultiplier = 1;
			currMaxSpeedMultiplier = 1;

			// Taken at the start of a run, so the high score from before the run can be compared
			// with the new one.
			prevHighScore = (int)highScore;
			// Rounds up: a total of 1001 over 2 runs gives 500.5, which becomes 501. With zero
			// runs it yields 0 and skips the division.
			prevAvrgScore = totRuns > 0
				? UnityEngine.Mathf.CeilToInt((float)totScore / totRuns)
				: 0;
		}

		#endregion
	}
}
