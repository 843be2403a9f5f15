/*
 * Plays short runs through the Run helper and checks what follows a crash. It covers the game over
 * panel's quote, score and averages, the saved run count, the achievement popup, the route map,
 * and the buttons that restart or return home. Other tests check the pause menu on Escape and that
 * the tutorial boxes appear in a fixed order, each freezing time until its own key is pressed.
 * Tests that leave the gameplay scene, level 2, go back to the home scene, level 1, so the next
 * test starts from the menus.
 */
using System.IO;
using System.Linq;
using Holoville.GameCore;
using Holoville.GameCore.External.SimpleJSON;
using Holoville.GameCore.Extensions;
using Holoville.GameLib;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GameplaySystems.TutorialSystems;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.GUISystems.MenuSystems.Components;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	[Collection("Game")]
	public class RunEndTests
	{
		public RunEndTests(GameFixture game) { }

		/// <summary>
		/// Reads a text mesh by child name under the game over panel; a missing panel or child
		/// throws and fails the test.
		/// </summary>
		static string GameoverText(string name) { return GameFixture.Find<GameoverPanel>().transform.Find(name).GetComponent<HOtk2dTextMesh>().text; }

		[Fact]
		public void GameOverStoresTheStatsPopsTheNewAchievementsAndRestartsOrGoesHome()
		{
			// Marks the 360 achievement as not owned so the four turns below unlock it again and
			// its popup appears.
			Achievements.Owned[AchievementId.DoA360] = false;
			GameFixture.AtHome();
			Run.stats.SetTotRuns(9, GameDifficulty.Hard); // Totals that the runs do not divide evenly
			Run.stats.SetTotScore(15, GameDifficulty.Hard);
			Run.stats.SetCurrSpeedfreaks(2, GameDifficulty.Hard); // From an earlier run
			int runs = Run.stats.GetTotRuns(GameDifficulty.Hard);
			Run.Start(GameDifficulty.Hard);
			// Run.Start clears the per-run count left over from the earlier run.
			Assert.Equal(0, Run.stats.GetCurrSpeedfreaks(GameDifficulty.Hard));
			Run.Frames(20);
			for (int i = 0; i < 4; ++i) { // A 360: four turns in a row
				Input.PressKey(KeyCode.LeftArrow);
				Run.Frames(2);
			}
			Run.Crash();
			string reason = Run.ship.deathReason.ToString(); // The quote is one of its reason's
			// The death reason's enum name with its first letter lowered is the key of a JSON
			// array of quotes, so a reason named XyzAbc would read the array under xyzAbc.
			string[] quotes = JSON.Parse(File.ReadAllText(Path.Combine(Resources.folder, "_Texts/DeathMessages.txt")))[char.ToLower(reason[0]) + reason.Substring(1)].ToStringArray();
			Assert.Contains(GameoverText("_txtQuoteGO"), quotes);
			Assert.Equal(Run.stats.GetCurrScore().ToString("N0"), GameoverText("_txtTotalGO"));
			// The previous average is 15 over 9 runs, 1.67, rounded up to 2. The new one is worked
			// as the truncated quotient plus one: for a score of 123, (15 + 123) / 10 = 13, then
			// 14. That equals rounding up only while the new total is not a multiple of 10.
			Assert.Equal("2", GameoverText("_txtPreviousAvrgGO")); // Averages are rounded up
			Assert.Equal(((15 + Run.stats.GetCurrScore()) / 10 + 1).ToString("N0"), GameoverText("_txtAvrgGO"));
			Assert.Equal(runs + 1, Run.stats.GetTotRuns(GameDifficulty.Hard));
			// Reloading the stats from the save shows that the extra run was written.
			SaveManager.LoadStats(PlayersSystem.currPlayer);
			Assert.Equal(runs + 1, Run.stats.GetTotRuns(GameDifficulty.Hard));

			// Waits for the popup that announces the 360 achievement unlocked above.
			Run.Frames(30);
			Assert.Contains("NEW ACHIEVEMENT!\n\n^2Spinner", GameFixture.PopupMessage());
			GameFixture.Click("BT Ok");
			Run.Frames(60);
			Assert.False(GUISystem.isPopupOpen);

			GameFixture.Click("_restartButton");
			// Restart reloads the gameplay scene and waits up to 300 frames for the run to be
			// going again.
			Run.Until(() => GameplaySystem.gameplayState == GameplayState.Running, 300);
			Assert.Equal(2, Application.loadedLevel);
			Run.Crash();
			Run.Frames(60);
			GameFixture.Click("_backHomeButton");
			Run.Frames(40);
			Assert.Equal(1, Application.loadedLevel);
		}

		[Fact]
		public void TheRouteFlownIsDrawnZoomedAndSavedAsPng()
		{
			Run.Start(GameDifficulty.Hard);
			Run.Until(() => Run.stats.GetCurrDistanceFlown() >= 6, 300, true); // The road starts straight
			Assert.Null(GameFixture.Find<MapPanel>()); // Part of the game over screen
			Run.Crash();
			Run.Frames(60);
			Transform map = GameFixture.Find<MapPanel>().transform.Find("_map");
			var tex = (Texture2D)map.GetComponent<Renderer>().material.mainTexture;
			// After the crash the route is drawn on a texture 200 pixels wide.
			Assert.Equal(200, tex.width);
			Color[] pixels = tex.GetPixels();
			Assert.Contains(Color.white, pixels); // The route
			Assert.Contains(Color.red, pixels); // Where it ended

			GameFixture.Click("_btZoom");
			// Zoom scales the map to the screen height less 35, and a second click brings it back
			// to 200.
			Assert.Equal(Screen.height - 35, map.localScale.y);
			GameFixture.Click("_btZoom");
			Assert.Equal(200, map.localScale.y);

			GameFixture.Click("_btSave");
			// Single fails when no file or more than one file matches, so the saved map is deleted
			// right after the check.
			string saved = Directory.GetFiles(Application.persistentDataPath, "goscurry_*.png").Single();
			Assert.Contains(saved, GameFixture.PopupMessage());
			File.Delete(saved);
			GameFixture.Click("BT Ok");
			Game.LoadLevel(1);
			Run.Frames(30);
		}

		[Fact]
		public void EscPausesTheRunAndThePauseMenuResumesRestartsOrGoesHome()
		{
			Run.Start(GameDifficulty.Hard);
			// Escape pauses the run with the time scale at 0, and Resume sets it back to 1.
			Input.PressKey(KeyCode.Escape);
			Run.Frames(30);
			Assert.Equal(GameplayState.PauseMenu, GameplaySystem.gameplayState);
			Assert.Equal(0, Time.timeScale);
			GameFixture.Click("_resumeButton");
			Run.Until(() => GameplaySystem.gameplayState == GameplayState.Running, 60);
			Assert.Equal(1, Time.timeScale);

			Input.PressKey(KeyCode.Escape);
			Run.Frames(30);
			GameFixture.Click("_restartButton");
			Run.Until(() => GameplaySystem.gameplayState == GameplayState.Running, 300);
			Input.PressKey(KeyCode.Escape);
			Run.Frames(30);
			GameFixture.Click("_backHomeButton");
			Run.Frames(40);
			Assert.Equal(1, Application.loadedLevel);
		}

		[Fact]
		public void TheTutorialBoxesComeInOrderEachPausingTheRunUntilItsMoveIsMade()
		{
			// Maps each box's close command to the key that performs it.
			var keys = new System.Collections.Generic.Dictionary<TutorialBox.CloseCommandType, KeyCode> {
				{ TutorialBox.CloseCommandType.Enter, KeyCode.Return }, { TutorialBox.CloseCommandType.Jump, KeyCode.UpArrow },
				{ TutorialBox.CloseCommandType.Evade, KeyCode.DownArrow }, { TutorialBox.CloseCommandType.TurnRight, KeyCode.RightArrow },
				{ TutorialBox.CloseCommandType.Boost, KeyCode.Space }
			};
			var shown = new System.Collections.Generic.List<string>();
			// Starts the run with the tutorial, whose boxes the loop below collects.
			Run.Start(GameDifficulty.Hard, true);
			Run.Until(() => {
				// A box is looked at only while TutorialContent exists; otherwise box stays null.
				TutorialBox box = GameFixture.Find<TutorialContent>() == null ? null : GameFixture.Find<TutorialBox>();
				// A name is recorded only when it differs from the last one recorded, so a box
				// that stays open over several frames counts once; each box is held for 40 frames,
				// then its key closes it.
				if (box != null && GameplaySystem.gameplayState == GameplayState.TutorialMessage && (shown.Count == 0 || shown[shown.Count - 1] != box.name)) {
					shown.Add(box.name);
					Assert.Equal(0, Time.timeScale);
					Run.Frames(40);
					Input.PressKey(keys[box.closeCommandType]);
				}
				// Stops when the tutorial system is gone or the ship leaves the Normal state,
				// giving up after 6000 frames.
				return GameFixture.Find<TutorialSystem>() == null || Run.ship.state != PlayerShipState.Normal;
			}, 6000);
			Assert.Equal(new[] { "startupBox", "wallBox", "gapBox", "dividerBox", "cornerBox", "boostStartBox", "boostEndBox", "endTutorialBox" }, shown);
			Assert.False(GameplaySystem.isTutorialMode);
			Run.Crash();
			Game.LoadLevel(1);
			Run.Frames(30);
		}
	}
}
