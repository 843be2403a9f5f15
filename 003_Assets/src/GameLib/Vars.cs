/*
 * Holds global state: the options asset loaded by LoadOptions, and the game state with its
 * previous value, which raises VarsEvent on a real change. A static constructor hooks screen
 * events so that a fullscreen switch is written back to the options and saved. LoadOptions must
 * run before anything reads options, which stays null until then.
 */
using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameLib.Core;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using UnityEngine;

namespace Holoville.GameLib
{
	#region VarsClass ////////////////////////////////////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Static class for global vars
	/// </summary>
	public static class Vars
	{
		/// <summary>Dispatched when one of the listened vars is changed</summary>
		public static event VarsEventDelegate VarsEvent;
		/// <summary>
		/// VarsEvent is null when it has no handlers, so it is checked before the call.
		/// </summary>
		private static void DispatchVarsEvent(VarsEventArgs e)
		{
			if (VarsEvent != null) VarsEvent(e);
		}

		public static readonly string Version = "1.0.050";
		public static GameOptions options; // Loaded from Resources on startup

		#region Game vars //////////////////////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>Returns the previous game state</summary>
		public static GameState prevGameState { get; private set; }

		private static GameState _fooGameState = GameState.Intro;

		/// <summary>Gets/Sets the game state</summary>
		public static GameState gameState
		{
			get { return _fooGameState; }
			set {
				// prevGameState is updated even when the same state is set again, which makes it
				// equal to the current one. The event fires only when the value differs.
				prevGameState = gameState;
				_fooGameState = value;
				if (prevGameState != _fooGameState) DispatchVarsEvent(new VarsEventArgs(VarsEventArgs.EType.GameStateChanged));
			}
		}

		#endregion

		#region Constructor ////////////////////////////////////////////////////////////////////////////////////////////////////////

		static Vars()
		{
			// Runs once, on first use of Vars, so screen changes are tracked only after something
			// touches this class.
			ScreenManager.ScreenEvent += ScreenEventHandler;
		}

		#endregion

		#region Methods ////////////////////////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>Loads options and the saved user data</summary>
		public static void LoadOptions()
		{
			// The as cast leaves options null when the asset is missing or of another type.
			options = Resources.Load(GameOptions.ResourceFilePath, typeof(GameOptions)) as GameOptions;

			SaveManager.LoadUserOptions();
			SaveManager.LoadAdditionalOptions();
			SaveManager.LoadFriends();
			SaveManager.LoadControlSchemes();
		}

		#endregion

		#region Callbacks //////////////////////////////////////////////////////////////////////////////////////////////////////////

		private static void ScreenEventHandler(ScreenEventArgs e)
		{
			switch (e.type) {
			case ScreenEventArgs.EType.Changed:
				// Saves only when the screen's fullscreen state differs from the stored option.
				if (options.isFullscreen == ScreenManager.isFullscreen) break;
				options.isFullscreen = ScreenManager.isFullscreen;
				SaveManager.SaveUserOptions();
				break;
			}
		}

		#endregion
	}

	#endregion
}
