using System;
using UnityEngine;

namespace Holoville.GameCore.Utils
{
	/// <summary>
	/// Utils for KeyCode
	/// </summary>
	public static class KeyCodeUtils
	{
		/// <summary>
		/// Converts the last character of the given string to a KeyCode (not UPPERCASE).
		/// Useful when specific key codes needs to be activated by external files,
		/// for example when Holoville.GameCore.EK's ekKeyCode action is called and
		/// converted to keycode
		/// </summary>
		/// <param name="str">String to convert</param>
		/// <returns>The new KeyCode</returns>
		public static KeyCode StringToKeyCode(string str)
		{
			// An empty or null string gives KeyCode.None instead of indexing past the end.
			if (string.IsNullOrEmpty(str)) return KeyCode.None;

			// Only the last character counts, so "ab" converts as 'b'. Its char code is matched
			// against KeyCode values, so lowercase 'a' (97) gives KeyCode.A.
			int lastCharInt = str[str.Length - 1];
			// Scans every KeyCode value on each call.
			Array possibleValues = Enum.GetValues(typeof(KeyCode));
			foreach (KeyCode val in possibleValues) {
				if (lastCharInt == (int)val) return val;
			}
			return KeyCode.None;
		}
		/// <summary>
		/// Converts the given character to a KeyCode (not UPPERCASE).
		/// Useful when specific key codes needs to be activated by external files,
		/// for example when Holoville.GameCore.EK's ekKeyCode action is called and
		/// converted to keycode
		/// </summary>
		/// <param name="c">char to convert</param>
		/// <returns>The new KeyCode</returns>
		public static KeyCode StringToKeyCode(char c)
		{
			// Same char-code match as the string overload; no matching value gives KeyCode.None.
			int cInt = c;
			Array possibleValues = Enum.GetValues(typeof(KeyCode));
			foreach (KeyCode val in possibleValues) {
				if (cInt == (int)val) return val;
			}
			return KeyCode.None;
		}
	}
}
