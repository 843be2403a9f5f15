/*
 * Flies one long Hard run on a straight road a single time, as a class fixture, and lets several
 * tests read what it recorded. The LongFlight constructor starts the run and subscribes to
 * gameplay, city, stats and ship events. It pilots until 1210 distance units or until the ship
 * leaves the Normal state, then drops the stats and ship handlers. After that it copies speeds,
 * bonus counts, HUD and city texts and camera positions, and crashes. OnStats logs each score
 * change with the multiplier at that moment, and OnBlock turns the first of these into one sample
 * per block. The last test then starts its own run with the city and camera changed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Holoville.GameCore.Extensions;
using Holoville.GameLib;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.GUISystems.InterfaceSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	/// <summary>One long Hard run on a straight road (the game's debug option), flown by a pilot, with what happened on the way.</summary>
	public class LongFlight
	{
		public const int Distance = 1210; // Past the fourth city
		public readonly List<RunningState> runningStates = new List<RunningState>();
		public readonly List<CityType> cities = new List<CityType>();
		public readonly HashSet<string> atmospheres = new HashSet<string>();
		public readonly List<int> plainBlockPoints = new List<int>(), plainBlockExpected = new List<int>();
		public readonly float startSpeed, endSpeed, speedMultiplier;
		public readonly Dictionary<string, string> hud = new Dictionary<string, string>();
		public readonly string[] cityTexts;
		public readonly Vector3 shipPos, backgroundCamPos, gameplayCamPos;
		public readonly int gaps, walls, dividers, score;
		/// <summary>
		/// The score at the previous stats change, so each logged entry holds only the points added
		/// since then.
		/// </summary>
		int _lastScore;
		readonly List<KeyValuePair<int, float>> _scoreChanges = new List<KeyValuePair<int, float>>(); // Since the last block: points and the multiplier then

		public LongFlight(GameFixture game)
		{
			// The straight road lets the pilot fly without turning. The finally turns both options
			// off even if the run fails.
			Vars.options.isDebugMode = Vars.options.fooStraightRoad = true;
			try {
				Run.Start(GameDifficulty.Hard);
				startSpeed = Run.ship.speed;
				// Running-state and city changes are kept in order, for checks on their sequence.
				GameplaySystem.GameplayEvent += e => { if (e.type == GameplayEventArgs.EType.RunningStateChange) runningStates.Add(GameplaySystem.runningState); };
				CitySystem.CityEvent += e => { if (e.type == CityEventArgs.EType.CityChangeStart) cities.Add(CitySystem.currCity.type); };
				StatsAndAchievementsSystem.StatsEvent += OnStats;
				PlayerShip.PlayerShipEvent += OnBlock;
				// The condition also samples the atmosphere on each frame. The loop ends at the
				// distance, on death, or after 20000 frames.
				Run.Until(() => {
					if (AtmosphereSystem.currAtmosphere != null) atmospheres.Add(AtmosphereSystem.currAtmosphere.id);
					return Run.stats.GetCurrDistanceFlown() >= Distance || Run.ship.state != PlayerShipState.Normal;
				}, 20000, true);
				PlayerShip.PlayerShipEvent -= OnBlock;
				StatsAndAchievementsSystem.StatsEvent -= OnStats;
				endSpeed = Run.ship.speed;
				speedMultiplier = BonusSystem.speedMultiplier;
				score = Run.stats.GetCurrScore();
				gaps = Run.stats.GetCurrJumpGapBonuses();
				walls = Run.stats.GetCurrJumpWallBonuses();
				dividers = Run.stats.GetCurrEvadeDividerBonuses();
				// HUD texts are stored by GameObject name and read before the crash.
				foreach (HOtk2dTextMesh t in GameFixture.Find<GameplayInterface>().GetComponentsInChildren<HOtk2dTextMesh>()) hud[t.name] = t.text;
				cityTexts = Object.FindObjectsOfType<CityBlock>().Select(b => b.txt.text).Distinct().ToArray();
				shipPos = Run.ship.trans.position;
				backgroundCamPos = CamerasSystem.backgroundCam.trans.position;
				gameplayCamPos = CamerasSystem.gameplayCam.trans.position;
			} finally {
				Vars.options.isDebugMode = Vars.options.fooStraightRoad = false;
			}
			// The crash comes after the finally, with the debug options already off, so the flight
			// ends in a game over.
			Run.Crash();
		}

		void OnStats(StatsEventArgs e)
		{
			if (e.type != StatsEventArgs.EType.CurrentStatsChange) return;
			// Each entry is the points since the previous change, paired with the total multiplier
			// right after it.
			_scoreChanges.Add(new KeyValuePair<int, float>(Run.stats.GetCurrScore() - _lastScore, BonusSystem.totalMultiplier));
			_lastScore = Run.stats.GetCurrScore();
		}

		// The points of each block whose previous one held nothing to jump, evade or smash, and no distance bonus:
		// the first points given after the block change
		void OnBlock(PlayerShipEventArgs e)
		{
			// Block changes with no previous block are ignored, and _scoreChanges is not cleared
			// for them.
			if (e.type != PlayerShipEventArgs.EType.BlockChange || Run.ship.prevBlockData == null) return;
			// A block counts as plain only if the previous block is not a gap, holds no prop, and
			// the distance is not a multiple of 100. For example, at distance 300 no sample is
			// taken.
			bool plain = Run.ship.prevBlockData.blockType != BlockType.Gap && Run.ship.prevBlockData.prop == PropType.None && Run.stats.GetCurrDistanceFlown() % 100 != 0;
			if (plain && _scoreChanges.Count > 0) {
				plainBlockPoints.Add(_scoreChanges[0].Key);
				// The expected value is PointsXDistanceUnit times the multiplier, truncated to an
				// int and rounded to tens. For example, a base of 50 and a multiplier of 1.37 give
				// 68.5, then 68, then 70.
				plainBlockExpected.Add(((int)(StatsAndAchievementsSystem.PointsXDistanceUnit * _scoreChanges[0].Value)).RoundToNearestTenth()); // The score stays a multiple of 10
			}
			// Cleared on every block change, so the next block's first score change becomes entry
			// 0.
			_scoreChanges.Clear();
		}
	}

	[Collection("Game")]
	public class LongFlightTests : IClassFixture<LongFlight>
	{
		readonly LongFlight _flight;

		public LongFlightTests(GameFixture game, LongFlight flight) { _flight = flight; }

		[Fact]
		public void SpeedRisesAndSpeedFreakSectionsSwitchOnAndOff()
		{
			// Speed must rise. The state recorded right after the first SpeedFreak must be Normal,
			// and the index lookup throws if SpeedFreak was the last state recorded.
			Assert.True(_flight.endSpeed > _flight.startSpeed);
			int freak = _flight.runningStates.IndexOf(RunningState.SpeedFreak);
			Assert.True(freak != -1);
			Assert.Equal(RunningState.Normal, _flight.runningStates[freak + 1]);
		}

		[Fact]
		public void EachBlockScoresItsPointsTimesTheMultiplierAndTheHudShowsTheBonuses()
		{
			// More than 500 plain blocks must be sampled, and each must match its expected points
			// exactly.
			Assert.True(_flight.plainBlockPoints.Count > 500);
			Assert.Equal(_flight.plainBlockExpected, _flight.plainBlockPoints);
			Assert.Contains(_flight.plainBlockExpected, p => p > 100); // Combos and speed raise the multiplier
			Assert.True(_flight.gaps > 0 && _flight.walls > 0 && _flight.dividers > 0);
			// N0 formats the score with group separators of the current culture.
			Assert.Equal(_flight.score.ToString("N0"), _flight.hud["_txtCurrScoreGO"]);
			Assert.Equal("FLIER X " + _flight.gaps, _flight.hud["_txtGapsJumpedGO"]);
			Assert.Equal("GOAT X " + _flight.walls, _flight.hud["_txtWallsJumpedGO"]);
			Assert.Equal("SNAKE X " + _flight.dividers, _flight.hud["_txtDividersEvadedGO"]);
			Assert.Equal("TRAVEL HERO X 1", _flight.hud["_txt1000DistanceGO"]);
			// #.# drops a zero fraction, so 1.5 shows as X1.5 and 2.0 as X2.
			Assert.Equal("X" + _flight.speedMultiplier.ToString("#.#"), _flight.hud["_txtSpeedMultiplierGO"]);
		}

		[Fact]
		public void CitiesChangeEvery400BlocksWithTheirQuoteAndAtmospheresAndCamerasFollow()
		{
			// Exactly three CityChangeStart events must occur within the flight.
			Assert.Equal(new[] { CityType.City1, CityType.City2, CityType.City3 }, _flight.cities);
			// City3 must be marked unlocked in the general stats, with 1 at its index.
			Assert.Equal(1, StatsAndAchievementsSystem.stats.generalStats.unlockedCities[(int)CityType.City3]);
			string[] quotes = File.ReadAllText(Path.Combine(Resources.folder, "_Texts/CityMessages.txt")).Split('\n').Select(q => q.Replace("\\n", "\n")).ToArray();
			string[] texts = _flight.cityTexts.Where(t => t != "").ToArray(); // A city just built has no text yet
			Assert.NotEmpty(texts);
			Assert.All(texts, t => Assert.Contains(t, quotes));
			Assert.Contains(_flight.atmospheres, a => a.StartsWith("Dust")); // City3's own
			// The background camera must match the ship's x and z to three decimal places. The
			// gameplay camera must stay within 20 units of the ship.
			Assert.Equal(_flight.shipPos.x, _flight.backgroundCamPos.x, 3);
			Assert.Equal(_flight.shipPos.z, _flight.backgroundCamPos.z, 3);
			Assert.True(Vector3.Distance(_flight.shipPos, _flight.gameplayCamPos) < 20);

			// A city whose blocks move instead of their container, and a camera with bloom but no vignetting
			System.Action gameplay = EngineHost.Scenes[2];
			// The gameplay scene's builder is wrapped so it removes the vignetting filter after
			// building. The finally puts the original builder back.
			EngineHost.Scenes[2] = () => { gameplay(); Object.DestroyImmediate(Object.FindObjectOfType<VignettingFilter>()); };
			// Both options are set back in the finally, so the shared game keeps its static
			// batched city and its cheat lock.
			Vars.options.staticBatchedCity = false;
			Vars.options.allowCheats = true;
			try {
				Run.Start(GameDifficulty.Hard);
				// Flies with the pilot until six distance units are flown.
				Run.Until(() => Run.stats.GetCurrDistanceFlown() >= 6, 300, true);
				Assert.True(Object.FindObjectsOfType<CityBlock>().Max(b => b.trans.position.z) > CamerasSystem.backgroundCam.trans.position.z + 192); // Shifted ahead, as a static batched city
				Assert.False(CamerasSystem.gameplayCam.GetComponent<FisheyeFilter>().enabled); // Only for speed-freak sections
				AtmosphereSetting atmosphere = AtmosphereSystem.currAtmosphere;
				// With cheats allowed, PageUp must switch to a different atmosphere setting
				// instance.
				Input.PressKey(KeyCode.PageUp);
				Run.Frames(2);
				Assert.NotSame(atmosphere, AtmosphereSystem.currAtmosphere);
				Run.Crash();
			} finally {
				EngineHost.Scenes[2] = gameplay;
				Vars.options.staticBatchedCity = true;
				Vars.options.allowCheats = false;
			}
		}
	}
}
