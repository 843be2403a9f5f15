/*
 * Checks the two ways Game.LoadLevel shows its load screen, using the event list the shared
 * fixture records. With hints, a line from the game's hints text is shown, and the level waits for
 * a key before LevelIsReady and the fade. Without hints, the level is ready after a few frames.
 */
using System.IO;
using System.Linq;
using Holoville.GameCore;
using Holoville.GameCore.Components;
using Holoville.GameCore.Enums;
using Holoville.GameCore.Events;
using Holoville.HO2DToolkit;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	[Collection("Game")]
	public class LevelLoadingTests
	{
		readonly GameFixture _game;

		public LevelLoadingTests(GameFixture game) { _game = game; }

		static LevelLoadScreen LoadScreen() { return Object.FindObjectOfType<LevelLoadScreen>(); }

		[Fact]
		public void LoadLevelWithHintsWaitsForAKeyThenFadesOut()
		{
			// The recorded events are cleared so the checked sequence starts at this load.
			_game.gameEvents.Clear();
			Game.LoadLevel(2, true);
			EngineHost.Frames(10);

			LevelLoadScreen screen = LoadScreen();
			string hint = screen.transform.Find("_txtHintTrans").GetComponent<IHOtk2dTextMesh>().text;
			// Hint lines store line breaks as a backslash followed by n. They are turned into real
			// breaks before being compared with the shown text.
			string[] hints = File.ReadAllText(Path.Combine(Resources.folder, "_Texts/Hints.txt")).Split('\n').Select(h => h.Replace("\\n", "\n")).ToArray();
			Assert.Contains(hint, hints);
			Assert.True(screen.transform.Find("_txtContinueTrans").gameObject.activeSelf);
			Assert.Equal(2, Game.currentLevel);
			Assert.Equal(ApplicationState.WaitingForLoadedLevelToBeReady, Game.applicationState);
			// Until a key is pressed the level stays waiting, and no LevelIsReady is raised.
			Assert.DoesNotContain(GameEventArgs.EType.LevelIsReady, _game.gameEvents);

			Input.PressKey(KeyCode.Space);
			EngineHost.Frames(5);
			Assert.Equal(ApplicationState.Ready, Game.applicationState);
			Assert.Equal(new[] { GameEventArgs.EType.ApplicationStateChange, GameEventArgs.EType.LoadLevel, GameEventArgs.EType.ApplicationStateChange,
				GameEventArgs.EType.LevelWasLoaded, GameEventArgs.EType.ApplicationStateChange, GameEventArgs.EType.LevelIsReady }, _game.gameEvents);
			EngineHost.Frames(30);
			Assert.Null(LoadScreen()); // Faded out and hidden
		}

		[Fact]
		public void LoadLevelWithoutHintsIsReadyAfterThreeFrames()
		{
			_game.gameEvents.Clear();
			Game.LoadLevel(1);
			EngineHost.Frame();
			// Without hints, the hint text is inactive already in the first frame.
			Assert.False(LoadScreen().transform.Find("_txtHintTrans").gameObject.activeSelf);
			EngineHost.Frames(3);
			Assert.Equal(GameEventArgs.EType.LevelIsReady, _game.gameEvents.Last());
			Assert.Equal(1, Application.loadedLevel);
		}
	}
}
