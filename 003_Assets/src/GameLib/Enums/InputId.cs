/*
 * Integer ids for every game input, numbered consecutively from 0 to 12, plus two nested classes
 * of default bindings. The keyboard class has a key for every id, and the gamepad class has keys
 * for only some of them. Both nested classes reuse the id names, so each default key lines up with
 * the id of the same name.
 */
using UnityEngine;

namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// Input ids (to be used with <see cref="Holoville.GameLib.InputManager"/>)
	/// </summary>
	public static class InputId
	{
		public const int TurnCCW = 0; // Turn left
		public const int TurnCW = 1; // Turn right
		public const int Jump = 2;
		public const int Evade = 3;
		public const int Boost = 4;
		public const int NextSong = 5;
		public const int PrevSong = 6;
		public const int Pause = 7;
		public const int Enter = 8;
		public const int MenuNavUp = 9;
		public const int MenuNavDown = 10;
		public const int MenuNavLeft = 11;
		public const int MenuNavRight = 12;
		
		public static class DefaultKeyboard
		{
			public const KeyCode TurnCCW = KeyCode.LeftArrow;
			public const KeyCode TurnCW = KeyCode.RightArrow;
			public const KeyCode Jump = KeyCode.UpArrow;
			public const KeyCode Evade = KeyCode.DownArrow;
			public const KeyCode Boost = KeyCode.Space;
			public const KeyCode NextSong = KeyCode.M;
			public const KeyCode PrevSong = KeyCode.N;
			public const KeyCode Pause = KeyCode.Escape;
			public const KeyCode Enter = KeyCode.Return;
			/// <summary>
			/// Menu navigation reuses the arrow keys already bound to turning, jumping and evading,
			/// so one press can carry both meanings.
			/// </summary>
			public const KeyCode MenuNavUp = KeyCode.UpArrow;
			public const KeyCode MenuNavDown = KeyCode.DownArrow;
			public const KeyCode MenuNavLeft = KeyCode.LeftArrow;
			public const KeyCode MenuNavRight = KeyCode.RightArrow;
		}

		public static class DefaultGamepad
		{
			/// <summary>
			/// The gamepad defaults bind no turn or menu-navigation ids, and Jump and Enter map to
			/// the same button.
			/// </summary>
			public const KeyCode Jump = KeyCode.JoystickButton16;
			public const KeyCode Evade = KeyCode.JoystickButton17;
			public const KeyCode Boost = KeyCode.JoystickButton14;
			public const KeyCode NextSong = KeyCode.JoystickButton19;
			public const KeyCode PrevSong = KeyCode.JoystickButton18;
			public const KeyCode Pause = KeyCode.JoystickButton9;
			public const KeyCode Enter = KeyCode.JoystickButton16;
		}
	}
}
