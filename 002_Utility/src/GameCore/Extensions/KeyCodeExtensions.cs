using System.Text;
using UnityEngine;

namespace Holoville.GameCore.Extensions
{
	/// <summary>
	/// Extensions to KeyCode
	/// </summary>
	public static class KeyCodeExtensions
	{
		/// <summary>
		/// Returns the formatted version of the given <see cref="KeyCode"/>, used to
		/// correctly display some values.
		/// Thanks to: http://stackoverflow.com/questions/1342513/how-to-insert-spaces-in-precamelcase words
		/// </summary>
		/// <param name="keyCode"><see cref="KeyCode"/></param>
		public static string ToFormattedString(this KeyCode keyCode)
		{
			string str = keyCode.ToString();
			if (str == KeyCode.None.ToString()) return "---";

			// Splits before capitals and before the first digit of a run, e.g. LeftShift becomes
			// "Left Shift" and F12 becomes "F 12".
			StringBuilder sb = new StringBuilder(str.Length * 2);
			// The first character is copied as is, so no leading space is added.
			sb.Append(str[0]);
			for (int i = 1; i < str.Length; i++) {
				char c = str[i];
				if (char.IsUpper(c) && str[i - 1] != ' ' || char.IsDigit(c) && !char.IsDigit(str[i - 1])) sb.Append(' ');
				sb.Append(str[i]);
			}
			return sb.ToString();
		}
	}
}
