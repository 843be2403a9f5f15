/*
 * Keeps per-difficulty game statistics in memory and exposes them through paired get and set
 * methods, plus one shared GeneralStats object. Each accessor picks a Stats entry by casting a
 * GameDifficulty to int and indexing _stats. When the argument is omitted it falls back to the
 * difficulty in Vars.options, so the same call reads different data once that option changes.
 * Setters overwrite the stored value without comparing it, so callers decide when a run beats a
 * record. The average score and the time flown across all modes are computed from stored totals on
 * each call. One reset method clears everything, and the other calls ResetCurrentStats on each
 * entry while leaving generalStats alone.
 */
using Holoville.GameLib.Enums;
using UnityEngine;

namespace Holoville.GameLib.StatsAndAchievementsSystems
{
	public class StatsManager
	{
		/// <summary>
		/// One Stats object per difficulty, each constructed with its own GameDifficulty. Accessors
		/// index this array with (int)difficulty, so each entry's position must equal its enum's
		/// integer value. Reordering this list, or adding an enum member without an entry here,
		/// sends reads and writes to the wrong slot or throws IndexOutOfRangeException. The array
		/// reference is readonly, but every setter mutates the Stats objects inside it in place.
		/// </summary>
		readonly Stats[] _stats = new[] { 
			new Stats(GameDifficulty.Training), 
			new Stats(GameDifficulty.Hard), 
			new Stats(GameDifficulty.Pro), 
			new Stats(GameDifficulty.Insane),
			new Stats(GameDifficulty.Freak),
			new Stats(GameDifficulty.Paranoid),
		};
		/// <summary>
		/// Holds data that is not split by difficulty. The field is readonly, so callers can change
		/// its contents but never replace the object, and Reset clears it through its own Reset
		/// method.
		/// </summary>
		public readonly GeneralStats generalStats = new GeneralStats();

		/// <summary>
		/// Every accessor below follows this shape. A null argument resolves to
		/// Vars.options.gameDifficulty at call time, the enum is cast to int and used as the array
		/// index, and the field is then read or written directly. For example, with the option set
		/// to Pro, GetHighScore() and GetHighScore(GameDifficulty.Pro) return the same value. A
		/// value outside the array's range throws rather than returning a default.
		/// </summary>
		public int GetHighScore(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].highScore; }
		/// <summary>
		/// Stores the value as given, even if it is lower than the current record; comparing it
		/// with the finished run's score is left to the caller.
		/// </summary>
		public void SetHighScore(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].highScore = value; }
		/// <summary>
		/// The max fields hold best-ever values for one difficulty; like the high score, they
		/// change only when a caller sets them.
		/// </summary>
		public int GetMaxDistanceFlown(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxDistanceFlown; }
		public void SetMaxDistanceFlown(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxDistanceFlown = value; }
		public int GetMaxJumpGapBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxJumpGapBonuses; }
		public void SetMaxJumpGapBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxJumpGapBonuses = value; }
		public int GetMaxJumpWallBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxJumpWallBonuses; }
		public void SetMaxJumpWallBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxJumpWallBonuses = value; }
		public int GetMaxEvadeDividerBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxEvadeDividerBonuses; }
		public void SetMaxEvadeDividerBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxEvadeDividerBonuses = value; }
		public int GetMaxSmashWallBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxSmashWallBonuses; }
		public void SetMaxSmashWallBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxSmashWallBonuses = value; }
		public int GetMaxSmashDividerBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxSmashDividerBonuses; }
		public void SetMaxSmashDividerBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxSmashDividerBonuses = value; }
		public int GetMaxSpeedfreaks(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxSpeedfreaks; }
		public void SetMaxSpeedfreaks(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxSpeedfreaks = value; }
		public int GetMaxMultiplier(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxMultiplier; }
		public void SetMaxMultiplier(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxMultiplier = value; }
		public int GetMaxTimeFlown(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxTimeFlown; }
		public void SetMaxTimeFlown(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxTimeFlown = value; }
		/// <summary>
		/// The speed multiplier record is a float, unlike the integer records above, so its getter
		/// and setter take and return float.
		/// </summary>
		public float GetMaxSpeedMultiplier(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxSpeedMultiplier; }
		public void SetMaxSpeedMultiplier(float value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].maxSpeedMultiplier = value; }

		/// <summary>
		/// The tot fields are running totals for one difficulty. Each setter replaces the total, so
		/// adding a run means reading the total, adding to it and writing it back.
		/// </summary>
		public int GetTotRuns(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totRuns; }
		public void SetTotRuns(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totRuns = value; }
		/// <summary>
		/// The score total is a ulong, wider than the int per-run score, which gives sums across
		/// many runs more room before wrapping.
		/// </summary>
		public ulong GetTotScore(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totScore; }
		public void SetTotScore(ulong value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totScore = value; }
		public int GetTotDistanceFlown(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totDistanceFlown; }
		public void SetTotDistanceFlown(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totDistanceFlown = value; }
		public int GetTotJumpGapBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totJumpGapBonuses; }
		public void SetTotJumpGapBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totJumpGapBonuses = value; }
		public int GetTotJumpWallBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totJumpWallBonuses; }
		public void SetTotJumpWallBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totJumpWallBonuses = value; }
		public int GetTotEvadeDividerBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totEvadeDividerBonuses; }
		public void SetTotEvadeDividerBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totEvadeDividerBonuses = value; }
		public int GetTotSmashWallBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totSmashWallBonuses; }
		public void SetTotSmashWallBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totSmashWallBonuses = value; }
		public int GetTotSmashDividerBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totSmashDividerBonuses; }
		public void SetTotSmashDividerBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totSmashDividerBonuses = value; }
		public int GetTotSpeedfreaks(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totSpeedfreaks; }
		public void SetTotSpeedfreaks(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totSpeedfreaks = value; }
		public int GetTotTimeFlown(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totTimeFlown; }
		public void SetTotTimeFlown(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].totTimeFlown = value; }

		/// <summary>
		/// The curr fields carry the run in progress and are held per difficulty like the rest.
		/// </summary>
		public int GetCurrScore(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currScore; }
		public void SetCurrScore(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currScore = value; }
		public int GetCurrDistanceFlown(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currDistanceFlown; }
		public void SetCurrDistanceFlown(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currDistanceFlown = value; }
		public int GetCurrJumpGapBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currJumpGapBonuses; }
		public void SetCurrJumpGapBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currJumpGapBonuses = value; }
		public int GetCurrJumpWallBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currJumpWallBonuses; }
		public void SetCurrJumpWallBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currJumpWallBonuses = value; }
		public int GetCurrEvadeDividerBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currEvadeDividerBonuses; }
		public void SetCurrEvadeDividerBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currEvadeDividerBonuses = value; }
		public int GetCurrSmashWallBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currSmashWallBonuses; }
		public void SetCurrSmashWallBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currSmashWallBonuses = value; }
		public int GetCurrSmashDividerBonuses(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currSmashDividerBonuses; }
		public void SetCurrSmashDividerBonuses(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currSmashDividerBonuses = value; }
		public int GetCurrSpeedfreaks(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currSpeedfreaks; }
		public void SetCurrSpeedfreaks(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currSpeedfreaks = value; }
		public int GetCurrMaxMultiplier(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currMaxMultiplier; }
		public void SetCurrMaxMultiplier(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currMaxMultiplier = value; }
		public int GetCurrTimeFlown(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currTimeFlown; }
		public void SetCurrTimeFlown(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currTimeFlown = value; }
		/// <summary>
		/// Float counterpart for the current run's speed multiplier, matching the float record
		/// above.
		/// </summary>
		public float GetCurrMaxSpeedMultiplier(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currMaxSpeedMultiplier; }
		public void SetCurrMaxSpeedMultiplier(float value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].currMaxSpeedMultiplier = value; }

		/// <summary>
		/// The prev fields keep earlier high and average scores. They are stored only when a caller
		/// sets them; nothing in this class fills them automatically.
		/// </summary>
		public int GetPrevHighscore(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].prevHighScore; }
		public void SetPrevHighscore(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].prevHighScore = value; }
		public int GetPrevAverageScore(GameDifficulty? gameDifficulty = null) { return _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].prevAvrgScore; }
		public void SetPrevAverageScore(int value, GameDifficulty? gameDifficulty = null) { _stats[(int)(gameDifficulty ?? Vars.options.gameDifficulty)].prevAvrgScore = value; }

		/// <summary>
		/// Returns the mean score per run for the given or current difficulty, rounded up. Both
		/// lookups receive the same nullable argument, so they resolve to the same entry.
		/// </summary>
		public int GetAverageScore(GameDifficulty? gameDifficulty = null) {
			int tot = GetTotRuns(gameDifficulty);
			// With no runs recorded, the method returns 0 instead of dividing by zero.
			if (tot == 0) return 0;
			ulong totScores = GetTotScore(gameDifficulty);
			// The ulong total is converted to float before dividing, so the mean is fractional and
			// CeilToInt rounds it up. For example, a total of 1000 over 3 runs gives 333.33 and
			// returns 334. Float keeps about seven significant digits, so very large totals are
			// rounded before the division.
			return Mathf.CeilToInt((float)totScores/tot);
		}

		/// <summary>
		/// Adds the totTimeFlown of the six entries reached by the six named difficulties and
		/// ignores the options setting. The listing order differs from the array's but does not
		/// change the sum, and the result is an int like each addend.
		/// </summary>
		public int GetTotTimeFlownInAllModes() {
			return _stats[(int)GameDifficulty.Training].totTimeFlown +
				_stats[(int)GameDifficulty.Hard].totTimeFlown +
				_stats[(int)GameDifficulty.Pro].totTimeFlown +
				_stats[(int)GameDifficulty.Freak].totTimeFlown +
				_stats[(int)GameDifficulty.Paranoid].totTimeFlown +
				_stats[(int)GameDifficulty.Insane].totTimeFlown;
		}

		/// <summary>
		/// Clears all stored data: first the shared general stats, then every per-difficulty entry
		/// through its own Reset.
		/// </summary>
		public void Reset() {
			generalStats.Reset();
			foreach (Stats stats in _stats) stats.Reset();
		}
		/// <summary>
		/// Calls ResetCurrentStats on every per-difficulty entry, not only the current
		/// difficulty's, and leaves generalStats untouched.
		/// </summary>
		public void ResetCurrentStats() {
			foreach (Stats stats in _stats) stats.ResetCurrentStats();
		}
	}
}
