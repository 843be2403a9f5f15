using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using UnityEngine;

namespace Holoville.GameLib.GUISystems
{
	/// <summary>
	/// Shows the mouse cursor in menus (pause and game over included) and hides it while a run is going.
	/// </summary>
	public class CursorSystem : ISystem
	{
		public void Init()
		{
			Game.GameEvent += GameEventHandler;
			GameplaySystem.GameplayEvent += GameplayEventHandler;
			// Syncs with whatever state exists at Init, before any event arrives.
			Refresh();
		}

		static void Refresh()
		{
			// The cursor is hidden only while a gameplay level is loaded and gameplay is Running;
			// every other state shows it.
			Screen.showCursor = Vars.gameState != GameState.GameplayLevel || GameplaySystem.gameplayState != GameplayState.Running;
		}

		void GameEventHandler(GameEventArgs e)
		{
			if (e.type == GameEventArgs.EType.LevelWasLoaded) Refresh();
		}

		void GameplayEventHandler(GameplayEventArgs e)
		{
			if (e.type == GameplayEventArgs.EType.GameplayStateChange) Refresh();
		}
	}
}
