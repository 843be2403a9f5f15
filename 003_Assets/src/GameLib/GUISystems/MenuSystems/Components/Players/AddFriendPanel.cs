/*
 * Unity component with a single public TextInput field, nameInput, and no behavior of its own.
 */
using UnityEngine;
using Holoville.GameLib.GUISystems.Components;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components.Players {
	public class AddFriendPanel : MonoBehaviour {
		public TextInput nameInput;
		
	}
}
