/*
 * Covers the game from the intro scene to the home menu. It checks creating the first player, the
 * home buttons and the panels they bring in, the credits and coming-soon panels, the update popup
 * and keyboard focus in dialogs, and migration of saved options from older versions. It also
 * checks the intro shown to a web player on another site. Tests reach home through
 * GameFixture.AtHome or by loading scene 0, the intro, which leads on to scene 1, home.
 */
using System.Linq;
using Holoville.ConnectionLib;
using Holoville.GameCore;
using Holoville.GameLib;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.GUISystems.Components;
using Holoville.GameLib.GUISystems.MenuSystems.Components;
using Holoville.GameLib.GUISystems.MenuSystems.Components.Players;
using Holoville.GameLib.GUISystems.MenuSystems.Enums;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	[Collection("Game")]
	public class StartAndHomeTests
	{
		public StartAndHomeTests(GameFixture game) { }

		static MainMenu Menu() { return GameFixture.Find<MainMenu>(); }

		/// <summary>
		/// A panel counts as in view when its x position is left of the screen's right edge; at or
		/// past that edge it is out of view.
		/// </summary>
		static bool IsIn(Component panel) { return panel.transform.position.x < Screen.width; }

		[Fact]
		public void WithNoPlayerTheIntroOpensCreatePlayerThenContinuesHome()
		{
			PlayersSystem.Reset(); // No player
			Game.LoadLevel(0);
			EngineHost.Frames(30);
			Assert.Equal(GameState.Intro, Vars.gameState);
			Assert.True(GameFixture.Find<IntroGUI>().gameObject.activeSelf);
			Assert.Null(GameFixture.Find<IntroPirateGUI>());
			Assert.Null(GameFixture.Find<CreatePlayerPanel>());

			// Continuing with no player opens the create-player panel instead of loading home, and
			// scene 0 stays loaded until a player is made.
			GameFixture.Click("_btContinueMain");
			EngineHost.Frames(40);
			Assert.NotNull(GameFixture.Find<CreatePlayerPanel>());
			Assert.Equal(0, Application.loadedLevel);

			GameFixture.CreatePlayerFromIntro("ZED");
			Assert.Equal(1, Application.loadedLevel);
			Assert.Equal(GameState.Home, Vars.gameState);
			Assert.Equal("ZED", PlayersSystem.currPlayer.name);
			// A player made from the intro gets Alien01 as its avatar.
			Assert.Equal("Alien01", PlayersSystem.currPlayer.avatarId);
		}

		[Fact]
		public void HomeButtonsSlideTheirPanelsInAndBackOrEscReturnHome()
		{
			GameFixture.AtHome();
			// Each entry pairs a home button with the menu state it sets and the panel that must
			// come into view.
			var buttons = new[] {
				new { button = "playButton", state = MainMenuState.Play, panel = (Component)GameFixture.Find<PlayPanel>() },
				new { button = "optionsButton", state = MainMenuState.Options, panel = (Component)GameFixture.Find<OptionsPanel>() },
				new { button = "statisticsButton", state = MainMenuState.Statistics, panel = (Component)GameFixture.Find<StatsPanel>() },
				new { button = "playersButton", state = MainMenuState.Players, panel = (Component)GameFixture.Find<PlayersPanel>() },
				new { button = "achievementsButton", state = MainMenuState.Achievements, panel = (Component)GameFixture.Find<AchievementsPanel>() }
			};
			foreach (var b in buttons) {
				Assert.False(IsIn(b.panel));
				GameFixture.Click(b.button);
				EngineHost.Frames(60);
				Assert.Equal(b.state, Menu().state);
				Assert.True(IsIn(b.panel));
				// Options is left with Escape and the other panels with their back button; either
				// way the menu must return to Home and the panel move out.
				if (b.state == MainMenuState.Options) {
					Input.PressKey(KeyCode.Escape);
					EngineHost.Frames(60);
				} else {
					GameFixture.Click("backButton");
					EngineHost.Frames(60);
				}
				Assert.Equal(MainMenuState.Home, Menu().state);
				Assert.False(IsIn(b.panel));
			}
			GameFixture.Click("_quitButton");
			// The quit request is seen through the engine host's flag.
			Assert.True(EngineHost.quitRequested);
		}

		[Fact]
		public void CreditsAndComingSoonPanelsAreShownFromHome()
		{
			GameFixture.AtHome();
			GameFixture.Click("creditsButton");
			EngineHost.Frames(60);
			Assert.Equal(MainMenuState.Credits, Menu().state);
			Assert.True(IsIn(GameFixture.Find<CreditsPanel>()));
			GameFixture.Click("backButton");
			EngineHost.Frames(60);
			GameFixture.Click("comingSoonButton");
			EngineHost.Frames(60);
			Assert.Equal(MainMenuState.ComingSoon, Menu().state);
			Assert.True(IsIn(Object.FindObjectsOfType<ComingSoonPanel>().Single()));
			GameFixture.Click("backButton");
			EngineHost.Frames(60);
		}

		[Fact]
		public void ANewerOnlineVersionIsOfferedAndKeyboardClosesThePopup()
		{
			GameFixture.AtHome();
			Assert.Equal("v " + Vars.Version, GameFixture.Find<VersionText>().GetComponent<HOtk2dTextMesh>().text);
			// The update popup is opened while the connection manager reports a connection.
			Assert.True(ConnectionManager.isConnected);
			GameFixture.Click("UpdateButton");
			EngineHost.Frames(30);
			Assert.True(GUISystem.isPopupOpen);
			Input.PressKey(KeyCode.Return); // The dialog's OK button has the keyboard focus
			EngineHost.Frames(30);
			Assert.False(GUISystem.isPopupOpen);

			// Two buttons: the focus starts on the right one and moves with the arrows
			string answer = null;
			// Column 0 holds YES, so one Left press and then Return run the yes callback.
			GUISystem.ShowPopupDialog("Sure?", "YES", "NO", () => answer = "yes", () => answer = "no");
			EngineHost.Frames(30);
			Assert.Equal(1, HOMenuControlSystem.columnFocusId);
			Input.PressKey(KeyCode.LeftArrow);
			EngineHost.Frames(2);
			Assert.Equal(0, HOMenuControlSystem.columnFocusId);
			Input.PressKey(KeyCode.Return);
			EngineHost.Frames(30);
			Assert.Equal("yes", answer);
		}

		[Fact]
		public void OldSavedDataIsMigrated()
		{
			GameFixture.AtHome();
			// Low quality and an older last played version make the new UpdateSystem migrate the
			// options: quality goes to High, the version becomes the current one, and a popup
			// opens.
			Vars.options.graphicsQuality = GraphicsQuality.Low;
			Vars.options.lastPlayedVersion = "0.8.100";
			new GameObject("Update").AddComponent<UpdateSystem>();
			EngineHost.Frames(30);
			Assert.Equal(GraphicsQuality.High, Vars.options.graphicsQuality);
			Assert.Equal(Vars.Version, Vars.options.lastPlayedVersion);
			Assert.True(GUISystem.isPopupOpen);
			GUISystem.ClosePopup();
			Vars.options.graphicsQuality = GraphicsQuality.Low;
			Vars.options.lastPlayedVersion = "0.8"; // Fewer parts than the versions it is compared with
			new GameObject("Update").AddComponent<UpdateSystem>();
			EngineHost.Frames(30);
			Assert.Equal(GraphicsQuality.High, Vars.options.graphicsQuality);
			GUISystem.ClosePopup();

			// Coming from 0.7.100 also turns sound on, moves Hard to Pro and clears the players,
			// both in memory and in the save.
			Vars.options.soundOn = false;
			Vars.options.gameDifficulty = GameDifficulty.Hard;
			Vars.options.lastPlayedVersion = "0.7.100";
			new GameObject("Update").AddComponent<UpdateSystem>();
			EngineHost.Frames(30);
			Assert.True(Vars.options.soundOn);
			Assert.Equal(GameDifficulty.Pro, Vars.options.gameDifficulty);
			Assert.Empty(PlayersSystem.Players);
			SaveManager.LoadPlayers();
			Assert.Empty(PlayersSystem.Players); // Nor saved
			GUISystem.ClosePopup();
		}

		[Fact]
		public void AWebPlayerOutsideTheAllowedSitesShowsThePirateIntro()
		{
			// isWebPlayer is restored in finally so later tests do not run as a web player.
			Application.isWebPlayer = true;
			try {
				// The file name stays the same and only the page address changes, which decides
				// between the pirate intro and the normal one.
				Application.srcValue = "goscurry.unity3d";
				Application.absoluteURL = "http://pirates.example/goscurry.unity3d";
				Game.LoadLevel(0);
				EngineHost.Frames(30);
				Assert.NotNull(GameFixture.Find<IntroPirateGUI>());
				Assert.Null(GameFixture.Find<IntroGUI>());

				Application.absoluteURL = "http://www.goscurry.com/play/goscurry.unity3d";
				Game.LoadLevel(0);
				EngineHost.Frames(30);
				Assert.Null(GameFixture.Find<IntroPirateGUI>());
				Assert.NotNull(GameFixture.Find<IntroGUI>());
			} finally {
				Application.isWebPlayer = false;
			}
		}
	}
}
