/*
 * Maps cheat keys to global commands. Each frame, while the options allow cheats, a press of Page
 * Up, Page Down or U sends one atmosphere or gameplay-UI command through Commander. The checks are
 * chained with else, so at most one command fires per frame.
 */
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Events;
using UnityEngine;

namespace Holoville.GameLib
{
	public class CheatsSystem : MonoBehaviour, ISystem
	{
		public static bool cheatsAllowed{ get { return Vars.options.allowCheats; } }

		public void Init()
		{
		}

		void Update()
		{
			if (!cheatsAllowed) return;
			// Global commands: next/previous atmosphere, show/hide the gameplay UI
			if (Input.GetKeyDown(KeyCode.PageUp)) Commander.DispatchGlobalCommand(new GlobalCommandArgs(GlobalCommandArgs.EType.NextAtmosphere));
			else if (Input.GetKeyDown(KeyCode.PageDown)) Commander.DispatchGlobalCommand(new GlobalCommandArgs(GlobalCommandArgs.EType.PrevAtmosphere));
			else if (Input.GetKeyDown(KeyCode.U)) Commander.DispatchGlobalCommand(new GlobalCommandArgs(GlobalCommandArgs.EType.ToggleGameplayUI));
		}
	}
}
