/*
 * Builds the game's persistent core once: a static Init creates a CoreBrain object kept across
 * scene loads, which subscribes to game events, creates each core system under a shared persistent
 * parent, applies web-player screen options, adds debug tools as options say and finally starts
 * the ConnectionManager. After that, its Update toggles an FPS overlay and its event handler
 * resets game state and time scale whenever a level loads.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.ConnectionLib;
using Holoville.DebugFramework.Components;
using Holoville.GameCore;
using Holoville.GameCore.Enums;
using Holoville.GameCore.Events;
using Holoville.GameCore.Extensions;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.DebugSystems;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.GUISystems.MenuSystems;
using Holoville.GameLib.PlayersSystems;
using Holoville.GameLib.SoundSystems;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HOTween;
using UnityEngine;

namespace Holoville.GameLib.Brains
{
	public class CoreBrain : MonoBehaviour, IBrain
	{

		#region Static Methods

		public static void Init()
		{
			// Every temporal brain calls Init from its Awake, so this static flag turns every call
			// after the first into a no-op and keeps a single CoreBrain alive.
			if (_initialized) return;
			_initialized = true;
			// Set crypto key
			ObscuredInt.SetNewCryptoKey(Convert.ToInt32((Resources.Load("KeyX") as Texture2D).ToKey()));
			// Load Vars options
			Vars.LoadOptions();
			// Setup console
			GameConsole.isEnabled = Vars.options.showGameConsole;
			// Setup HOTween
			HOTween.HOTween.Init(true, true, true);
			HOTween.HOTween.EnableOverwriteManager(Vars.options.logTweenOverwriteWarnings);
			// Create actual CoreBrain
			GameObject brainGO = new GameObject("- - CoreBrain");
			// Kept across scene loads, so the brain's Update and its GameEvent subscription
			// outlive the scene that created it.
			GameObject.DontDestroyOnLoad(brainGO);
			CoreBrain coreBrain = brainGO.AddComponent<CoreBrain>();
			coreBrain.InitInstance();
		}
		void InitInstance()
		{
			Game.GameEvent += this.GameEventHandler;
			// Start Core Systems
			GameObject go = new GameObject("- - Core Systems");
			GameObject.DontDestroyOnLoad(go);
			// Create Core Systems
			Transform t = go.transform;
			this.InstantiateSystem<CursorSystem>();
			this.InstantiateSystem<GraphicsManager>();
			// ConnectionManager is created before its static logMessages flag is set from options,
			// and its Startup call waits until the end of this method, after the other systems
			// exist.
			this.InstantiateSystemComponent<ConnectionManager>(true, t);
			ConnectionManager.logMessages = Vars.options.logDebugMessages;
			this.InstantiateSystemComponent<PlayersSystem>(true, t);
			this.InstantiateSystemComponent<GUISystem>(true, t, ResourcePath.GUISystem);
			this.InstantiateSystemComponent<DepthManager>(true, t);
			this.InstantiateSystemComponent<MenuControlSystem>(true, t, ResourcePath.MenuControlSystem);
			this.InstantiateSystemComponent<StatsAndAchievementsSystem>(true, t);
			this.InstantiateSystemComponent<SoundSystem>(true, t, ResourcePath.SoundSystem);
			this.InstantiateSystemComponent<CheatsSystem>(true, t);
			this.InstantiateSystemComponent<InputManager>(true, t);
			this.InstantiateSystemComponent<UpdateSystem>(false, t);
			// Fullscreen mode if browser
			if (GameInfo.genericPlatformType == GenericPlatformType.Webplayer) {
				// On the web player, the saved resolution is used only if ScreenManager accepts
				// it; otherwise the minimum resolution is used, in fullscreen or windowed mode as
				// the option says.
				if (Vars.options.isFullscreen) {
					if (ScreenManager.IsValidResolution(Vars.options.resolution[0], Vars.options.resolution[1])) ScreenManager.GoFullscreen(Vars.options.resolution[0], Vars.options.resolution[1]);
					else ScreenManager.GoFullscreen(ScreenManager.MinResolutionW, ScreenManager.MinResolutionH);
				} else {
					if (ScreenManager.IsValidResolution(Vars.options.resolution[0], Vars.options.resolution[1])) ScreenManager.GoWindowed(Vars.options.resolution[0], Vars.options.resolution[1]);
					else ScreenManager.GoWindowed(ScreenManager.MinResolutionW, ScreenManager.MinResolutionH);
				}
			}
			// Add DebugConsole if needed
			if (Vars.options.showDebugConsole) gameObject.AddComponent<DebugConsole>();
			if (Vars.options.isDebugMode) this.InstantiateSystemComponent<SpectrumAnalyzer>(true, t);
			// Setup ConnectionManager
			ConnectionManager.Startup(Vars.options.leaderboardType);
		}
		#endregion

		#region Fields

		private static bool _initialized;

		private GameObject _fpsGraphGO; // FPS Graph

		#endregion

		#region Unity and GUI Methods

		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Backslash) || ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && Input.GetKeyDown(KeyCode.F))) {
				// The same keys toggle the overlay: the first press builds it, the next destroys
				// it and clears the field so that a later press rebuilds it.
				if (_fpsGraphGO == null) {
					_fpsGraphGO = new GameObject("- FPS");
					HOFpsGadget fpsGraph = _fpsGraphGO.AddComponent<HOFpsGadget>();
					fpsGraph.limitFrameRate = 0;
					fpsGraph.showMemory = true;
					fpsGraph.alignment = TextAlignment.Center;
					GameObject.DontDestroyOnLoad(_fpsGraphGO);
				} else {
					GameObject.Destroy(_fpsGraphGO);
					_fpsGraphGO = null;
				}
			}
		}

		#endregion

		void GameEventHandler(GameEventArgs e)
		{
			switch (e.type) {
				case GameEventArgs.EType.LevelWasLoaded:
					// The state is recomputed through LevelIdToGameState(-1); gameplay levels get
					// the configured time scale and every other state runs at normal speed 1.
					Vars.gameState = LevelId.LevelIdToGameState(-1);
					Time.timeScale = Vars.gameState == GameState.GameplayLevel ? Vars.options.defaultTimeScale : 1;
					break;
			}
		}
	}
}
