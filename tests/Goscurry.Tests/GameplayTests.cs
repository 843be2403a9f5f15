/*
 * Plays full runs through the game's own menus and keys. The Run helper opens the play panel from
 * Home, sets the tutorial toggle, clicks a difficulty button and steps past the hint. It then runs
 * frames, optionally steered by Pilot, until a condition holds or a frame limit is reached. The
 * tests use it to check the Paranoid lock and the saved difficulty, the ship choice and its
 * saving, and flight over a road built ahead and removed behind. Each test restores the high
 * scores, ship or debug options it changed, because all tests share one game.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Holoville.GameCore;
using Holoville.GameLib;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.GameplaySystems.TutorialSystems;
using Holoville.GameLib.GameplaySystems.WorldSystems;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.GUISystems.InterfaceSystems;
using Holoville.GameLib.GUISystems.MenuSystems.Components;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.QuoteSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	/// <summary>Plays a run as a player does: from the play panel, then keys.</summary>
	static class Run
	{
		/// <summary>
		/// Maps each difficulty to the name of its play-panel button, which Start passes to
		/// GameFixture.Click. A difficulty missing here throws KeyNotFoundException.
		/// </summary>
		static readonly Dictionary<GameDifficulty, string> _Buttons = new Dictionary<GameDifficulty, string> {
			{ GameDifficulty.Training, "_btPlayTraining" }, { GameDifficulty.Hard, "_btPlayHard" }, { GameDifficulty.Pro, "_btPlayPro" },
			{ GameDifficulty.Insane, "_btPlayInsane" }, { GameDifficulty.Freak, "_btPlaySpeedfreakOnly" }, { GameDifficulty.Paranoid, "_btPlayParanoid" }
		};

		/// <summary>
		/// Both are read anew on each access, so they follow the ship and stats of the latest run.
		/// </summary>
		public static PlayerShip ship { get { return GameplaySystem.playerShip; } }
		public static StatsManager stats { get { return StatsAndAchievementsSystem.stats; } }

		public static void OpenPlayPanel()
		{
			GameFixture.AtHome();
			GameFixture.Click("playButton");
			EngineHost.Frames(60);
		}

		/// <summary>Starts a run and waits until the ship flies.</summary>
		public static void Start(GameDifficulty difficulty, bool tutorial = false)
		{
			OpenPlayPanel();
			// The toggle is clicked only when its selected state differs from the request, so
			// repeated starts leave it as asked.
			if (GameFixture.Find<PlayPanel>().transform.Find("_tutorialToggle").GetComponent<HOtk2dButton>().selected != tutorial) GameFixture.Click("_tutorialToggle");
			GameFixture.Click(_Buttons[difficulty]);
			Frames(20);
			Input.PressKey(KeyCode.Return); // Past the hint
			// Start accepts TutorialMessage as well as Running, because a tutorial run may open on
			// a message. It waits up to 300 frames.
			Until(() => GameplaySystem.gameplayState == GameplayState.Running || GameplaySystem.gameplayState == GameplayState.TutorialMessage, 300);
		}

		public static void Frames(int n) { EngineHost.Frames(n); }

		/// <summary>Runs frames until the condition holds, at most the given number.</summary>
		public static void Until(System.Func<bool> done, int maxFrames, bool pilot = false, bool jumpGaps = true)
		{
			// The loop stops at the frame limit without failing, and the assertion after it fails
			// if the condition still does not hold. With pilot set, Pilot runs before each frame,
			// so its key presses land in that frame.
			for (int i = 0; i < maxFrames && !done(); ++i) {
				if (pilot) Pilot(jumpGaps);
				EngineHost.Frame();
			}
			Assert.True(done());
		}

		/// <summary>
		/// Holds the last divider evaded across calls, so a divider still ahead after the down key
		/// is not evaded a second time.
		/// </summary>
		static BlockData _evaded;

		/// <summary>Jumps walls and gaps and evades dividers ahead (once each, even while still evading), as a player does.</summary>
		public static void Pilot(bool jumpGaps = true)
		{
			// Nothing is steered without a current block, or once the ship has left the Normal
			// state.
			if (ship.currentBlock == null || ship.state != PlayerShipState.Normal) return;
			BlockData curr = ship.currentBlock.data;
			// Only the current block and its first next block are checked. Pilot returns after the
			// first one at least 0.3 units ahead, so it reacts to one block per frame.
			foreach (BlockData b in new[] { curr, curr.nextBlockDatas.FirstOrDefault() }) {
				if (b == null) continue;
				// Distance to the block along the ship's forward axis. At 1.05 a wall or gap is
				// jumped, but a divider is not yet evaded, because dividers need less than 1.0.
				float ahead = Vector3.Dot(b.position - ship.trans.position, ship.trans.forward);
				if (ahead < 0.3f) continue;
				// With jumpGaps false the ship drops into gaps, but walls are still jumped. No new
				// jump starts while one is under way.
				if ((b.blockType == BlockType.Gap && jumpGaps || b.prop == PropType.Wall) && ahead < 1.1f && !ship.isJumping) Input.PressKey(KeyCode.UpArrow);
				else if (b.prop == PropType.Divider && ahead < 1.0f && b != _evaded) {
					_evaded = b;
					Input.PressKey(KeyCode.DownArrow);
				}
				return;
			}
		}

		/// <summary>Turns off the road and waits for the game over.</summary>
		public static void Crash()
		{
			Input.PressKey(KeyCode.LeftArrow);
			// The crash and the game-over state get up to 600 frames.
			Until(() => GameplaySystem.gameplayState == GameplayState.GameOver, 600);
		}
	}

	[Collection("Game")]
	public class GameplayTests
	{
		public GameplayTests(GameFixture game) { }

		[Fact]
		public void TheDifficultyIsChosenSavedAndPlayedWithParanoidLockedBelowAProHighscore()
		{
			// 199,999 is one point short of the Pro highscore the lock asks for. So the first
			// click opens a refusal popup, and Home (level 1) stays loaded.
			Run.stats.SetHighScore(199999, GameDifficulty.Pro);
			Run.OpenPlayPanel();
			GameFixture.Click("_btPlayParanoid");
			Assert.Contains("PRO highscore of ^2200,000", GameFixture.PopupMessage());
			GameFixture.Click("BT Ok");
			EngineHost.Frames(30);
			Assert.Equal(1, Application.loadedLevel);

			// At exactly 200,000 the same click loads the gameplay scene, level 2.
			Run.stats.SetHighScore(200000, GameDifficulty.Pro);
			GameFixture.Click("_btPlayParanoid");
			EngineHost.Frames(5);
			Assert.Equal(2, Application.loadedLevel);
			Assert.Equal(GameDifficulty.Paranoid, Vars.options.gameDifficulty);
			Assert.False(GameplaySystem.isTutorialMode);
			// The option is overwritten in memory and then reloaded, which shows that Paranoid was
			// saved and not only set.
			Vars.options.gameDifficulty = GameDifficulty.Training;
			SaveManager.LoadUserOptions();
			Assert.Equal(GameDifficulty.Paranoid, Vars.options.gameDifficulty);

			Run.Start(GameDifficulty.Pro, true);
			Assert.True(GameplaySystem.isTutorialMode);
			Run.Start(GameDifficulty.Training, true);
			Assert.False(GameplaySystem.isTutorialMode); // Only Hard and Pro have it
			// Puts the Pro highscore back to 0, so later tests of the shared game do not find
			// Paranoid unlocked.
			Run.stats.SetHighScore(0, GameDifficulty.Pro);
			Game.LoadLevel(1);
			EngineHost.Frames(30);
		}

		[Fact]
		public void LockedShipsAreRefusedAndTheChosenOneIsSavedAndFlown()
		{
			Run.stats.SetHighScore(50000, GameDifficulty.Hard); // Rank 2
			// The achievements are recalculated so the rank follows the new highscore before the
			// ship panel opens.
			Achievements.Recalculate();
			Game.LoadLevel(1);
			Run.OpenPlayPanel();
			GameFixture.Click("_btChangeShip");
			EngineHost.Frames(30);
			// Sailor is locked at this rank, so the click opens a popup instead of choosing it.
			GameFixture.Click("Ship Sailor");
			Assert.Contains("Rank^0 of ^210", GameFixture.PopupMessage());
			GameFixture.Click("BT Ok");
			EngineHost.Frames(30);
			GameFixture.Click("Ship Rascal");
			Assert.Equal(PlayerShipType.Rascal, PlayersSystem.currPlayer.shipType);
			string player = PlayersSystem.currPlayer.name;
			// Resetting the players and loading them again shows that both the ship and the
			// current player were saved.
			PlayersSystem.Reset();
			SaveManager.LoadPlayers();
			Assert.Equal(PlayerShipType.Rascal, PlayersSystem.currPlayer.shipType);
			Assert.Equal(player, PlayersSystem.currPlayer.name);

			Run.Start(GameDifficulty.Hard);
			Assert.Equal("Ship - Rascal", Run.ship.name);
			// Rackety is set back and saved, and the stats are reset, so later tests start from
			// the same player state.
			PlayersSystem.currPlayer.shipType = PlayerShipType.Rackety;
			SaveManager.SavePlayers();
			StatsAndAchievementsSystem.Reset();
			Game.LoadLevel(1);
			EngineHost.Frames(30);
		}

		/// <summary>
		/// True only when each of the next blocks, following the first next link, exists, is not a
		/// gap and holds no prop. With blocks at 0 it returns true at once.
		/// </summary>
		static bool ClearAhead(BlockData block, int blocks)
		{
			for (; blocks > 0; --blocks) {
				block = block.nextBlockDatas.FirstOrDefault();
				if (block == null || block.blockType == BlockType.Gap || block.prop != PropType.None) return false;
			}
			return true;
		}

		[Fact]
		public void TheShipFliesTheRoadBuiltAheadAndClearedBehindAndActsOnKeys()
		{
			Vars.options.isDebugMode = Vars.options.fooStraightRoad = true; // No corners, so that the keys can be tried anywhere
			try {
				Run.Start(GameDifficulty.Hard);
				// Flies with the pilot until block id 6 or more with six clear blocks ahead, so
				// the jump, evade and boost keys meet nothing to hit.
				Run.Until(() => Run.ship.currentBlock != null && Run.ship.currentBlock.data.id >= 6 && ClearAhead(Run.ship.currentBlock.data, 6), 3000, true); // Room for the keys
				// At least six blocks past the current one must exist, and none more than four
				// behind it.
				Assert.True(World.TransformToBlock.Values.Count(b => b.data.id > Run.ship.currentBlock.data.id) >= 6);
				Assert.DoesNotContain(World.TransformToBlock.Values, b => b.data.id < Run.ship.currentBlock.data.id - 4); // Animated out, then despawned

				Input.PressKey(KeyCode.UpArrow);
				Run.Frames(2);
				Assert.True(Run.ship.isJumping);
				// The pilot stays on while waiting, so a prop coming up does not end the run.
				Run.Until(() => !Run.ship.isJumping, 60, true);
				Input.PressKey(KeyCode.DownArrow);
				Run.Frames(2);
				Assert.True(Run.ship.isEvading);
				// The speed before boosting is kept. Boosting is then shown by a higher speed
				// within 60 frames while Space is held.
				float speed = Run.ship.speed;
				Input.HoldKey(KeyCode.Space);
				Run.Frames(2);
				Run.Until(() => Run.ship.speed > speed, 60, true);
				Assert.True(Run.ship.isBoosting);
				Input.ReleaseKey(KeyCode.Space);
				Run.Frames(2);
				Assert.False(Run.ship.isBoosting);

				// With jumpGaps false the pilot still handles walls and dividers but lets the ship
				// fall into the first gap, which must then be the cause of death.
				Run.Until(() => Run.ship.state != PlayerShipState.Normal, 6000, true, false);
				Assert.Equal(PlayerShipDeathReason.FellThroughGap, Run.ship.deathReason);
				Run.Until(() => GameplaySystem.gameplayState == GameplayState.GameOver, 300);
			} finally {
				// Runs even when an assertion fails, so the shared game never keeps the straight
				// road.
				Vars.options.isDebugMode = Vars.options.fooStraightRoad = false;
			}
		}
	}
}
