using System.Collections.Generic;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems.Components;

namespace Holoville.GameLib.StatsAndAchievementsSystems
{
	/// <summary>
	/// The achievements of the current player: the score steps of each difficulty (from its highscore),
	/// the mixed achievements (see <see cref="AchievementId"/>) and the ships they unlock.
	/// </summary>
	public static class Achievements
	{
		/// <summary>Score to reach for each step of a difficulty</summary>
		static readonly int[] _StepValues = { 20000, 50000, 100000, 200000 };
		/// <summary>Total time flown (in all modes) to get the FlyFor achievement, in seconds</summary>
		const int _FlyForSeconds = 3600;

		public static readonly string[] DifficultyStepsTitles = { "ROOKIE", "PILOT", "ACE", "MASTER" };
		public static readonly string[] Titles = { "Frequent Flyer", "Tourist", "Globetrotter", "Rule Breaker", "Spinner", "Tornado" };
		public static readonly string[] Descriptions = {
			"Fly for a total of one hour",
			"Find a new city",
			"Find all the cities",
			"Turn onto a wrong way and get away with it",
			"Make a 360 with consecutive turns",
			"Make a 1440 with consecutive turns"
		};
		/// <summary>Mixed achievements owned, by <see cref="AchievementId"/></summary>
		public static readonly bool[] Owned = new bool[Titles.Length];
		/// <summary>Achievements unlocked during the current run, still to be shown</summary>
		public static readonly Stack<AchievementDisplayData> CurrentRunStack = new Stack<AchievementDisplayData>();

		/// <summary>
		/// One slot per GameDifficulty value, indexed by (int)difficulty, holding the index of the
		/// last step reached (-1 for none). This assumes the enum values run from 0 without gaps.
		/// </summary>
		static readonly int[] _UnlockedSteps = new int[System.Enum.GetValues(typeof(GameDifficulty)).Length];

		/// <summary>Total steps unlocked in all difficulties</summary>
		public static int difficultyAchievementsRank
		{ get {
			int rank = 0;
			// Each difficulty adds its step index plus one, so -1 adds 0 and a full difficulty
			// adds 4. For example, steps {1, -1, 3, -1, -1, -1} give 2 + 0 + 4 = 6.
			foreach (int step in _UnlockedSteps) rank += step + 1;
			return rank;
		} }

		static Achievements()
		{
			// Steps must start at -1 before any query, otherwise an untouched difficulty would
			// read as ROOKIE reached.
			Reset();
			// The handler unlocks the turn and wrong-way achievements as they happen and always
			// treats them as during a run.
			PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
		}

		#region Public Methods

		/// <summary>
		/// Recalculates the achievements from the current stats.
		/// During a run, the new ones are added to <see cref="CurrentRunStack"/>.
		/// </summary>
		public static void Recalculate()
		{
			// Only in a gameplay level are new unlocks queued and announced. At any other time
			// (loading, player change) the state is just updated silently.
			bool duringRun = Vars.gameState == GameState.GameplayLevel;
			StatsManager stats = StatsAndAchievementsSystem.stats;
			for (int i = 0; i < _UnlockedSteps.Length; ++i) {
				GameDifficulty difficulty = (GameDifficulty)i;
				int step = StepReachedBy(stats.GetHighScore(difficulty));
				// Only the difficulty being played queues a step, and only when it rises. A jump
				// of two steps queues one entry with the higher step.
				if (duringRun && difficulty == Vars.options.gameDifficulty && step > _UnlockedSteps[i]) Unlocked(new AchievementDisplayData(step, true));
				// Assigned even when lower, so loading a player with a smaller highscore lowers
				// the step.
				_UnlockedSteps[i] = step;
			}
			int[] cities = stats.generalStats.unlockedCities;
			int totCitiesFound = 0;
			for (int i = (int)CityType.City1; i < cities.Length; ++i) { // City0 is open from the start
				// Any count above zero means the city was found once.
				if (cities[i] > 0) totCitiesFound++;
			}
			Unlock(AchievementId.FlyFor, stats.GetTotTimeFlownInAllModes() >= _FlyForSeconds, duringRun);
			Unlock(AchievementId.UnlockOneCity, totCitiesFound > 0, duringRun);
			// Requires every slot from City1 to the end of the array to be found.
			Unlock(AchievementId.UnlockAllCities, totCitiesFound == cities.Length - (int)CityType.City1, duringRun);
		}

		public static void Reset()
		{
			for (int i = 0; i < Owned.Length; ++i) Owned[i] = false;
			for (int i = 0; i < _UnlockedSteps.Length; ++i) _UnlockedSteps[i] = -1;
			CurrentRunStack.Clear();
		}

		public static bool IsUnlocked(int id)
		{
			// id indexes Owned, so it must be below Titles.Length.
			return Owned[id];
		}

		/// <summary>Index of the last step unlocked in the given difficulty (-1 if none)</summary>
		public static int GetUnlockedStep(GameDifficulty difficulty)
		{
			return _UnlockedSteps[(int)difficulty];
		}

		public static bool HasAllStepsUnlocked(GameDifficulty difficulty)
		{
			// True only once the last index (3, MASTER) is reached.
			return GetUnlockedStep(difficulty) == _StepValues.Length - 1;
		}

		/// <summary>Score of the next step to unlock in the given difficulty (of the last one if all are unlocked)</summary>
		public static int NextUnlockStepValue(GameDifficulty difficulty)
		{
			return _StepValues[System.Math.Min(GetUnlockedStep(difficulty) + 1, _StepValues.Length - 1)];
		}

		/// <summary>Score of the last step unlocked in the given difficulty (0 if none)</summary>
		public static int CurrUnlockedStepValue(GameDifficulty difficulty)
		{
			int step = GetUnlockedStep(difficulty);
			// -1 means no step, which reads as 0 instead of indexing out of range.
			return step < 0 ? 0 : _StepValues[step];
		}

		/// <summary>Ships unlock with the score achievements rank, the Dragon by finding all the cities</summary>
		public static bool IsShipUnlocked(PlayerShipType shipType)
		{
			switch (shipType) {
			case PlayerShipType.Rackety: return true;
			// Rank 2 is reached by ROOKIE in two difficulties or PILOT in one.
			case PlayerShipType.Rascal: return difficultyAchievementsRank >= 2;
			case PlayerShipType.Biker: return difficultyAchievementsRank >= 5;
			case PlayerShipType.Sailor: return difficultyAchievementsRank >= 10;
			case PlayerShipType.Psycho: return difficultyAchievementsRank >= 20;
			// The Dragon ignores the rank and depends only on the city achievement.
			case PlayerShipType.Dragon: return Owned[AchievementId.UnlockAllCities];
			default: return false;
			}
		}

		#endregion

		#region Methods

		static int StepReachedBy(int score)
		{
			// Steps advance while the score meets the next threshold; the bound stops at the last
			// one. For example, 120000 gives 2 (ACE) and 19999 gives -1.
			int step = -1;
			while (step < _StepValues.Length - 1 && score >= _StepValues[step + 1]) step++;
			return step;
		}

		static void Unlock(int id, bool condition, bool duringRun)
		{
			// An achievement already owned does nothing, so each is queued and dispatched at most
			// once until Reset.
			if (!condition || Owned[id]) return;
			Owned[id] = true;
			if (duringRun) Unlocked(new AchievementDisplayData(id));
		}

		static void Unlocked(AchievementDisplayData achievement)
		{
			// Pushed before dispatching so listeners find the entry on the stack; the newest is on
			// top.
			CurrentRunStack.Push(achievement);
			StatsAndAchievementsSystem.DispatchStatsEvent(new StatsEventArgs(StatsEventArgs.EType.GotNewAchievement));
		}

		static void PlayerShipEventHandler(PlayerShipEventArgs e)
		{
			switch (e.type) {
			case PlayerShipEventArgs.EType.RuleBreakingAvoidance:
				Unlock(AchievementId.RuleBreakingAvoidance, true, true);
				break;
			case PlayerShipEventArgs.EType.Made360:
				Unlock(AchievementId.DoA360, true, true);
				break;
			case PlayerShipEventArgs.EType.Made1440:
				Unlock(AchievementId.DoA1440, true, true);
				break;
			}
		}

		#endregion
	}
}
