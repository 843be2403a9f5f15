/*
 * Works the options menu and in-game sound through clicks and key presses, then checks the live
 * engine settings and what SaveManager reloads. Most tests change a setting, overwrite it in
 * memory and reload it to show it was saved. They end by setting it back, since every test in the
 * collection shares one game. Others check the two-step delete of saved data, the screen-settings
 * timeout, beats and track keys during a run, and debug tools that the options gate.
 */
using System.Linq;
using Holoville.GameCore;
using Holoville.GameLib;
using Holoville.GameLib.DebugSystems;
using Holoville.GameCore.Events;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.GUISystems.InterfaceSystems;
using Holoville.GameLib.GUISystems.MenuSystems.Components;
using Holoville.GameLib.SoundSystems;
using Holoville.GameLib.SoundSystems.Components;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	[Collection("Game")]
	public class OptionsAndSoundTests
	{
		public OptionsAndSoundTests(GameFixture game) { }

		/// <summary>
		/// Goes Home with a player, clicks the options button and gives the panel 60 frames.
		/// </summary>
		static void OpenOptions()
		{
			GameFixture.AtHome();
			GameFixture.Click("optionsButton");
			EngineHost.Frames(60);
		}

		static AudioSource Music() { return GameFixture.Find<MusicPlayer>().src; }

		[Fact]
		public void OptionsApplyAndSaveSoundVolumeQualityVsyncAndFpsLimiterAndTheQualityComesBackAtStart()
		{
			OpenOptions();
			GameFixture.Click("_soundOffButton");
			Assert.False(Music().isPlaying);
			GameFixture.Click("_soundOnButton");
			Assert.Equal("Goscurry Home", Music().clip.name);
			GameFixture.Click("_qualityLowButton");
			Assert.Equal(7, QualitySettings.GetQualityLevel());
			GameFixture.Click("_vsyncButton"); // Off: the fps limiter shows and caps at 60
			Assert.Equal(0, QualitySettings.vSyncCount);
			Assert.Equal(60, Application.targetFrameRate);
			Input.mousePosition = new Vector3(GameFixture.Find<Holoville.GameLib.GUISystems.Components.Slider>().transform.position.x + 50, 0, 0); // A quarter of the bar
			GameFixture.Click("_volumeSlider");
			// One more frame runs after the click before the volume is read.
			EngineHost.Frame();
			Assert.Equal(0.25f, Music().volume);

			// Quality and vsync are overwritten in memory and then reloaded, which shows that low
			// quality, vsync off and the 0.25 volume were saved.
			Vars.options.graphicsQuality = GraphicsQuality.High;
			Vars.options.vsync = true;
			SaveManager.LoadUserOptions();
			Assert.Equal(GraphicsQuality.Low, Vars.options.graphicsQuality);
			Assert.False(Vars.options.vsync);
			Assert.Equal(0.25f, Vars.options.generalVolume);
			// The quality level is reset to 0 and a new GraphicsManager is initialised, which must
			// restore the saved level.
			QualitySettings.SetQualityLevel(0);
			new GraphicsManager().Init(); // As at the next start
			Assert.Equal(7, QualitySettings.GetQualityLevel());
			// Vsync back on and High quality restore the settings for later tests.
			GameFixture.Click("_vsyncButton");
			GameFixture.Click("_qualityHighButton");
		}

		[Fact]
		public void DeletingThePlayersDataAsksTwiceThenResetsTheStatsAndReloadsHome()
		{
			OpenOptions();
			// A Hard highscore is saved first, so that the reset can be seen.
			StatsAndAchievementsSystem.stats.SetHighScore(1234, GameDifficulty.Hard);
			SaveManager.SaveStats(Holoville.GameLib.PlayersSystems.PlayersSystem.currPlayer);
			bool reloaded = false;
			// Once any LevelWasLoaded arrives while subscribed, reloaded turns true and stays
			// true.
			GameEventDelegate onLoaded = e => reloaded |= e.type == GameEventArgs.EType.LevelWasLoaded;
			Game.GameEvent += onLoaded;
			GameFixture.Click("_btDeleteSavedData");
			Assert.Contains("delete all your local saved data", GameFixture.PopupMessage());
			// The parent name picks the popup's own OK button.
			GameFixture.Click("PopupDialog/BT Ok");
			EngineHost.Frames(30);
			Assert.Contains("absolutely sure", GameFixture.PopupMessage());
			GameFixture.Click("PopupDialog/BT Ok");
			EngineHost.Frames(30);
			// After the second confirmation the Hard highscore must read 0.
			Assert.Equal(0, StatsAndAchievementsSystem.stats.GetHighScore(GameDifficulty.Hard));
			Game.GameEvent -= onLoaded;
			Assert.True(reloaded);
		}

		[Fact]
		public void ANewScreenSettingIsKeptWhenConfirmedAndRevertedWhenThePopupTimesOut()
		{
			OpenOptions();
			GameFixture.Click("_screenSettingsPanel/_btNext"); // 1280x720
			GameFixture.Click("_btFullscreen");
			GameFixture.Click("_screenSettingsPanel/_btApply");
			// Three frames pass before the screen and the popup are checked.
			EngineHost.Frames(3);
			Assert.True(Screen.fullScreen);
			Assert.Equal(1280, Screen.width);
			Assert.StartsWith("Keep current screen settings?", GameFixture.PopupMessage());
			// Confirming must store fullscreen and the resolution in the options.
			GameFixture.Click("PopupDialog/BT Ok");
			Assert.True(Vars.options.isFullscreen);
			Assert.Equal(new[] { 1280, 720 }, Vars.options.resolution);

			GameFixture.Click("_btFullscreen"); // Windowed, left to time out
			GameFixture.Click("_screenSettingsPanel/_btApply");
			EngineHost.Frames(3);
			Assert.False(Screen.fullScreen);
			// These 660 frames let the popup time out. The earlier fullscreen setting must come
			// back, and no popup may remain.
			EngineHost.Frames(11 * 60);
			Assert.True(Screen.fullScreen);
			Assert.Null(GameFixture.PopupMessage());
			// Sets the window back to 1024x768 for later tests.
			ScreenManager.GoWindowed(1024, 768);
			EngineHost.Frames(3);
		}

		[Fact]
		public void ControlsAreReboundByAKeyPressAndSavedToggleBoostAndResetToDefaults()
		{
			OpenOptions();
			GameFixture.Click("_btCustomizeControls");
			EngineHost.Frames(30);
			GameFixture.Click("_btJump");
			Assert.Equal("Press key", GameFixture.PopupMessage());
			Input.PressKey(KeyCode.Mouse0); // The click's button goes up
			EngineHost.Frames(2);
			// W becomes the new jump key and must show on the button three frames later.
			Input.PressKey(KeyCode.W);
			EngineHost.Frames(3);
			Assert.Equal("W", GameFixture.Find<CustomizeControlsPanel>().transform.Find("_btJump").GetComponent<HOtk2dButton>().text);
			GameFixture.Click("_btToggleBoost");
			GameFixture.Click("_customizeControlsPanel/_btApply");
			// Input 2 is the jump input: after Apply it must read W, with boost toggling on.
			Assert.Equal(KeyCode.W, InputManager.GetInputKeyCode(2));
			Assert.True(InputManager.toggleBoost);

			// Inputs are reset in memory and then loaded, which shows that the binding and the
			// toggle were saved.
			InputManager.ResetInputs();
			InputManager.toggleBoost = false;
			SaveManager.LoadControlSchemes();
			Assert.Equal(KeyCode.W, InputManager.GetInputKeyCode(2));
			Assert.True(InputManager.toggleBoost);

			GameFixture.Click("_btCustomizeControls");
			EngineHost.Frames(30);
			// Reset and Apply must bring back UpArrow for jump and turn toggle boost off.
			GameFixture.Click("_btReset");
			GameFixture.Click("_customizeControlsPanel/_btApply");
			Assert.Equal(KeyCode.UpArrow, InputManager.GetInputKeyCode(2));
			Assert.False(InputManager.toggleBoost);
		}

		[Fact]
		public void SavingAndLoadingWithTheGamepadSchemeKeepsTheKeyboardTable()
		{
			// One joystick name is set so that a gamepad is present during this test.
			Input.joystickNames = new[] { "Pad" };
			try {
				// The last argument picks the table: 0 for keyboard, 1 for gamepad. Saving under
				// the gamepad scheme and loading must keep the keyboard W, the keyboard LeftArrow
				// at input 0, and the gamepad's own jump button.
				InputManager.SetInput(2, KeyCode.W, 0);
				InputManager.currControlScheme = ControlScheme.Gamepad;
				SaveManager.SaveControlSchemes();
				InputManager.ResetInputs();
				SaveManager.LoadControlSchemes();
				Assert.Equal(ControlScheme.Gamepad, InputManager.currControlScheme);
				Assert.Equal(KeyCode.W, InputManager.GetInputKeyCode(2, 0));
				Assert.Equal(KeyCode.LeftArrow, InputManager.GetInputKeyCode(0, 0));
				Assert.Equal(KeyCode.JoystickButton16, InputManager.GetInputKeyCode(2, 1));
			} finally {
				// Restores the keyboard scheme, no joysticks and default inputs, and saves them
				// for later tests.
				InputManager.currControlScheme = ControlScheme.Keyboard;
				Input.joystickNames = new string[0];
				InputManager.ResetInputs();
				SaveManager.SaveControlSchemes();
			}
		}

		[Fact]
		public void InGameTracksBeatAtTheirTempoChangeWithTheSongKeysShowTheirNameAndFilterThePause()
		{
			Run.Start(GameDifficulty.Training);
			int beats = 0;
			// Counts Beat events while subscribed. The finally unsubscribes even if an assertion
			// fails.
			MusicEventDelegate onBeat = e => { if (e.type == MusicEventArgs.EType.Beat) beats++; };
			MusicPlayer.MusicEvent += onBeat;
			try {
				string first = Music().clip.name;
				Assert.NotEqual("Goscurry Home", first);
				float pulse = 0;
				for (int i = 0; i < 120; ++i) { // 2 s
					EngineHost.Frame();
					// Keeps the largest x scale the beat reactor reaches.
					pulse = Mathf.Max(pulse, GameFixture.Find<DebugBeatReactor>().transform.localScale.x);
				}
				// The peak scale must be 2, to one decimal place.
				Assert.Equal(2, pulse, 1); // The reactor pulses on the beat
				// In 2 s a track of bpm beats gives bpm/30 beats, so 120 bpm gives 4. One beat
				// either way is allowed.
				Assert.InRange(beats, MusicPlayer.currMusicData.bpm / 30f - 1, MusicPlayer.currMusicData.bpm / 30f + 1);
				// M must switch to another track and show its name in the music popup. N must go
				// back to the first track.
				Input.PressKey(KeyCode.M);
				Run.Frames(3);
				string second = Music().clip.name;
				Assert.NotEqual(first, second);
				Assert.Equal(second, GameFixture.Find<Holoville.GameLib.GUISystems.Components.MusicPopup>().GetComponentInChildren<HOtk2dTextMesh>().text);
				Input.PressKey(KeyCode.N);
				Run.Frames(3);
				Assert.Equal(first, Music().clip.name);
				// Escape pauses the run, and the pause must turn on the music's high-pass filter.
				Input.PressKey(KeyCode.Escape);
				Run.Frames(3);
				Assert.True(Music().GetComponent<AudioHighPassFilter>().enabled);
			} finally {
				MusicPlayer.MusicEvent -= onBeat;
			}
		}

		[Fact]
		public void DebugToolsShowOnlyAsTheOptionsEnableThem()
		{
			// After Backslash an FPS label is drawn. After F is pressed with Shift held, the label
			// is gone.
			Input.PressKey(KeyCode.Backslash);
			EngineHost.Frames(2);
			Assert.Contains(GUI.drawnLabels, l => l.StartsWith("FPS"));
			Input.HoldKey(KeyCode.LeftShift);
			Input.PressKey(KeyCode.F);
			EngineHost.Frames(2);
			Input.ReleaseKey(KeyCode.LeftShift);
			EngineHost.Frame();
			Assert.DoesNotContain(GUI.drawnLabels, l => l.StartsWith("FPS"));

			Run.Start(GameDifficulty.Training);
			AtmosphereSetting atmosphere = AtmosphereSystem.currAtmosphere;
			Input.PressKey(KeyCode.PageUp);
			EngineHost.Frames(2);
			Assert.Same(atmosphere, AtmosphereSystem.currAtmosphere); // Cheats not allowed
			Vars.options.allowCheats = true;
			try {
				Input.PressKey(KeyCode.PageUp);
				EngineHost.Frames(2);
				Assert.NotSame(atmosphere, AtmosphereSystem.currAtmosphere);
				// With cheats allowed, U must remove the gameplay interface.
				Input.PressKey(KeyCode.U);
				EngineHost.Frames(2);
				Assert.Null(GameFixture.Find<GameplayInterface>()); // Hidden
			} finally {
				Vars.options.allowCheats = false;
			}
		}
	}
}
