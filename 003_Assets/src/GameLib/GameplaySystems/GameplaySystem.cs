/*
 * Runs one gameplay session, keeping the static gameplay, running and pause state that other code
 * reads and broadcasting each change through the static GameplayEvent. Init loads settings, resets
 * states to Startup and None, activates the pause and game-over panels, spawns the current
 * player's ship and subscribes to menu, ship and tutorial events. Start then begins startup at
 * once, or waits until the game reports LevelIsReady. Startup waits two frames, dispatches
 * StartupInitiated, waits StartupDuration and then switches to Normal running and Running play.
 * Block changes toggle SpeedFreak mode, ship destruction triggers game over, and tutorial boxes
 * pause through the same Pause method as the menu.
 */
using System;
using System.Collections;
using Holoville.GameCore;
using Holoville.GameCore.Enums;
using Holoville.GameCore.Events;
using Holoville.GameCore.Extensions;
using Holoville.GameCore.Interfaces;
using Holoville.GameCore.Utils;
using Holoville.GameLib.Brains;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.GameLib.GameplaySystems.WorldSystems;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.GUISystems.MenuSystems.Components;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;
using GameState = Holoville.GameLib.Enums.GameState;
using Random = UnityEngine.Random;
using Time = UnityEngine.Time;

namespace Holoville.GameLib.GameplaySystems
{
	public class GameplaySystem:ABSDestroyableMonoBehaviour,ITemporalSystem
	{
		#region Constants and Static

		/// <summary>
		/// Seconds between StartupInitiated and StartupComplete; WaitForSeconds uses scaled time,
		/// so a timeScale of 0 would hold startup here.
		/// </summary>
		public const float StartupDuration = 0.8f; // Duration of Startup

		// EVENT DECLARATIONS --------------------------------------
		private static GameplayEventDelegate _gameplayEvent; // Event object

		// EVENT DECLARATIONS --------------------------------------
		// Event management
		public static event GameplayEventDelegate GameplayEvent
		{
			add { _gameplayEvent += value; }
			remove { _gameplayEvent -= value; }
		}

		// Event dispatching
		public static void DispatchGameplayEvent( GameplayEventArgs e )
		{
			// Dispatching with no subscribers does nothing.
			if( _gameplayEvent != null ) _gameplayEvent( e );
		}

		#endregion

		#region Static public properties and fields

		public static bool isPaused { get; private set; }
		public static GameplayState gameplayState { get; private set; }
		/// <summary>
		/// The previous states change only inside SetGameplayState and SetRunningState, so
		/// listeners can compare the old and new values when the change events arrive.
		/// </summary>
		public static GameplayState prevGameplayState { get; private set; }
		public static RunningState runningState { get; private set; }
		public static RunningState prevRunningState { get; private set; }
		public static SpeedFreakType speedFreakType { get; private set; }

		public static GameplayData settings;		// Gameplay data loaded from Resources
		public static bool isTutorialMode;

		public static PlayerShip playerShip;
		public static Material sharedBackgroundMaterial; // Shared background material

		#endregion

		#region Variables

		/// <summary>
		/// True while a tutorial box holds the pause; while it is set, the pause menu leaves
		/// timeScale alone and sends no Pause or Resume events.
		/// </summary>
		private bool _isPausedForTutorial;
		/// <summary>
		/// The state to return to when the pause menu closes; it is recorded only when pausing from
		/// a state other than PauseMenu, so a repeated pause keeps the first value.
		/// </summary>
		private GameplayState _gameplayStateBeforePause;
		private GameplayPausePanel _gameplayPausePanel; // Pause menu panel
		private GameoverPanel _gameoverPanel; // Game Over panel

	// EXECUTION --------------------------------

		#endregion
		#region ITemporalSystem Methods

		// Loads the gameplay settings, resets the gameplay states, sets up the GUI panels and the player ship, and adds the event listeners
		public void Init()
		{
			settings = Resources.Load( GameplayData.ResourceFilePath, typeof(GameplayData)) as GameplayData;
			// The flag latches: once a non-Training difficulty is played, it stays true and is
			// saved.
			if( Vars.options.playedHardOrProOnce == false ) {
				Vars.options.playedHardOrProOnce = Vars.options.gameDifficulty != GameDifficulty.Training;
			}
			SaveManager.SaveAdditionalOptions();

			// Current and previous states are reset together by direct assignment, so no change
			// events are dispatched.
			prevGameplayState = gameplayState = GameplayState.Startup;
			prevRunningState = runningState = RunningState.None;
			speedFreakType = SpeedFreakType.None;
			isPaused = false;

			// GUI
			_gameplayPausePanel = GameplayBrain.instance.gameplayPausePanel;
			_gameplayPausePanel.gameObject.SetActive( true );
			_gameoverPanel = GameplayBrain.instance.gameoverPanel;
			_gameoverPanel.gameObject.SetActive( true );

			// Ship
			GameObject shipGO = Instantiate( Resources.Load(ResourcePath.PlayerShips[(int)PlayersSystems.PlayersSystem.currPlayer.shipType]) ) as GameObject;
			shipGO.name = "Ship - "+PlayersSystems.PlayersSystem.currPlayer.shipType;
			playerShip = shipGO.GetComponent<PlayerShip>();

			// LISTENERS
			_gameplayPausePanel.MenuCommand += MenuCommandHandler;
			_gameoverPanel.MenuCommand += MenuCommandHandler;
			PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
			TutorialSystem.TutorialEvent += TutorialEventHandler;
		}

	// UNITY METHODS -------------------------------------

		private void Start()
		{
			// If the application is not Ready yet, GameEventHandler starts the session when
			// LevelIsReady arrives.
			if (Game.applicationState == ApplicationState.Ready) Startup();
			else Game.GameEvent += GameEventHandler;
		}

		private void Update()
		{
			if( !InteractivityManager.interactivityEnabled ) return;
			// Pause input is handled only in Startup, Running, PauseMenu or TutorialMessage, so
			// GameOver ignores it.
			if( gameplayState != GameplayState.Startup && gameplayState != GameplayState.Running && gameplayState != GameplayState.PauseMenu && gameplayState != GameplayState.TutorialMessage ) return;

			if( InputManager.IsPause() && GUISystem.isPopupOpen == false ) {
				// A second pause press while the panel is shown hides the panel directly rather
				// than calling Pause(false).
				if( !_gameplayPausePanel.shown ) Pause( true );
				else _gameplayPausePanel.Show( false );
			}
		}

		// Removes the event listeners and stops all coroutines
		public override void Destroy()
		{
			if( destroyed == true ) return;

			Game.GameEvent -= GameEventHandler;
			_gameplayPausePanel.MenuCommand -= MenuCommandHandler;
			_gameoverPanel.MenuCommand -= MenuCommandHandler;
			PlayerShip.PlayerShipEvent -= PlayerShipEventHandler;
			TutorialSystem.TutorialEvent -= TutorialEventHandler;
			StopAllCoroutines();

			base.Destroy();
		}

		#endregion

		#region Private Methods

		// Startup coroutine
		private IEnumerator StartupCoroutine()
		{
			// Wait till all awakes and start have been called
			yield return 0;
			yield return 0;

			DispatchGameplayEvent( new GameplayEventArgs( GameplayEventArgs.EType.StartupInitiated ) );
			yield return new WaitForSeconds( StartupDuration );
			DispatchGameplayEvent( new GameplayEventArgs( GameplayEventArgs.EType.StartupComplete ) );
			// Running state is set first, so RunningStateChange fires before GameplayStateChange.
			SetRunningState( RunningState.Normal );
			SetGameplayState( GameplayState.Running );
		}

		// Called on Startup
		private void Startup()
		{
			// If Init already set Startup, the equality guard in SetGameplayState means no event
			// is sent here.
			SetGameplayState( GameplayState.Startup );
			StartCoroutine( StartupCoroutine() );
		}

		// Called at the end of the gameplay
		private void Gameover()
		{
			// timeScale 0 freezes scaled time; the Restart and BackHome commands restore the
			// default.
			Time.timeScale = 0;
			SetGameplayState( GameplayState.GameOver );

			// Call the various gameover gui panels
			_gameoverPanel.Show();
			// Achievements from this run are shown one popup at a time; when none exist, the
			// restart button activation in ShowGameoverAchievements is not reached.
			if( Achievements.CurrentRunStack.Count > 0 ) ShowGameoverAchievements();
		}

		private void ShowGameoverAchievements()
		{
			// The chain ends here once the stack is empty, handing menu control to the restart
			// button.
			if( Achievements.CurrentRunStack.Count == 0 ) {
				// Show retry button
				if( _gameoverPanel.enabled ) HOMenuControlSystem.Activate( _gameoverPanel.transform, "BT Restart" );
				return;
			}
			// Example with two entries: the first popup shows the top entry, its OK callback
			// re-enters and shows the second, and the third call finds the stack empty.
			AchievementDisplayData achInfo = Achievements.CurrentRunStack.Pop();
			string[] txt_ = new[]{ "^3NEW ACHIEVEMENT!\n\n^2", achInfo.title, "\n", achInfo.description };
			GUISystem.ShowPopupDialog( StringUtils.Concatenate( txt_ ), "OK", null, ShowGameoverAchievements );
		}

		private void SetGameplayState( GameplayState newState )
		{
			// Setting the same state again does nothing and sends no event.
			if( gameplayState == newState ) return;
			prevGameplayState = gameplayState;
			gameplayState = newState;
			
			DispatchGameplayEvent(new GameplayEventArgs(GameplayEventArgs.EType.GameplayStateChange));
		}
		private void SetRunningState( RunningState newState, SpeedFreakType sFreakType = SpeedFreakType.None )
		{
			if( runningState == newState ) return;
			prevRunningState = runningState;
			runningState = newState;
			// Written only when the running state actually changes; switching to Normal resets it
			// to None through the default argument.
			speedFreakType = sFreakType;
			
			DispatchGameplayEvent(new GameplayEventArgs(GameplayEventArgs.EType.RunningStateChange));
		}

		#endregion

		#region Public Methods

		// Pauses or unpauses the game.
		// NB: use only Time.timeScale to pause the game: don't try it with other things, for now.
		public void Pause( bool doPause, bool pauseForTutorial=false )
		{
			isPaused = doPause;
			// A tutorial pause goes to TutorialMessage and returns to Running, not to whatever
			// state came before.
			if( pauseForTutorial ) {
				_isPausedForTutorial = doPause;
				SetGameplayState( doPause ? GameplayState.TutorialMessage : GameplayState.Running );
				Time.timeScale = doPause ? 0 : Vars.options.defaultTimeScale;
				DispatchGameplayEvent( new GameplayEventArgs( doPause ? GameplayEventArgs.EType.Pause : GameplayEventArgs.EType.Resume ) );
			} else {
				// Example: pausing from Running stores Running, a second pause from PauseMenu
				// keeps it, and unpausing restores Running.
				if( doPause && gameplayState != GameplayState.PauseMenu ) _gameplayStateBeforePause = gameplayState;
				SetGameplayState( doPause ? GameplayState.PauseMenu : _gameplayStateBeforePause );
				_gameplayPausePanel.Show( doPause );
				// While a tutorial box holds the pause, the menu only toggles its panel and state,
				// and timeScale stays 0.
				if( !_isPausedForTutorial ) {
					Time.timeScale = doPause ? 0 : Vars.options.defaultTimeScale;
					DispatchGameplayEvent( new GameplayEventArgs( doPause ? GameplayEventArgs.EType.Pause : GameplayEventArgs.EType.Resume ) );
				}
			}
		}

		#endregion

		#region Event Handlers

		private void GameEventHandler( GameEventArgs e )
		{
			switch( e.type ) {
			case GameEventArgs.EType.LevelIsReady:
				Startup();
				break;
			}
		}

		public void MenuCommandHandler( MenuCommandArgs e )
		{
			// Handle main commands
			switch( e.command ) {
			case MenuCommandArgs.EType.Resume:
				Pause( false );
				break;
			case MenuCommandArgs.EType.Restart:
				Time.timeScale = Vars.options.defaultTimeScale; // Reset timeScale to original value
				Game.LoadLevel( LevelId.Gameplay, false );
				break;
			case MenuCommandArgs.EType.BackHome:
				Time.timeScale = Vars.options.defaultTimeScale; // Reset timeScale to original value
				Game.LoadLevel( LevelId.Home, false );
				break;
			}
		}

		private void PlayerShipEventHandler( PlayerShipEventArgs e )
		{
			switch( e.type )
			{
			case PlayerShipEventArgs.EType.BlockChange:
				Block block_ = playerShip.currentBlock;
				// A null block leaves the running state unchanged.
				if( block_ != null ) {
					// SpeedFreak is entered only from Normal and left only on a block without the
					// feature, so consecutive SpeedFreak blocks keep the first block's type.
					if( runningState == RunningState.Normal && block_.data.specialFeature == BlockSpecialFeatureType.SpeedFreakMode ) {
						SetRunningState( RunningState.SpeedFreak, block_.data.speedFreakType );
						return;
					}
					if( runningState == RunningState.SpeedFreak && block_.data.specialFeature != BlockSpecialFeatureType.SpeedFreakMode ) {
						SetRunningState( RunningState.Normal );
						return;
					}
				}
				break;
			case PlayerShipEventArgs.EType.StateChange:
				switch( playerShip.state )
				{
				// Only Destroyed is acted on here, and it ends the run.
				case PlayerShipState.Destroyed:
					Gameover();
					break;
				}
				break;
			}
		}

		private void TutorialEventHandler( TutorialEventArgs e )
		{
			switch( e.type )
			{
			case TutorialEventArgs.EType.OpeningTutorialBox:
				// The second argument marks the pause as held by the tutorial.
				Pause( true, true );
				break;
			case TutorialEventArgs.EType.TutorialBoxClosed:
				Pause( false, true );
				break;
			}
		}

		#endregion
	}
}
