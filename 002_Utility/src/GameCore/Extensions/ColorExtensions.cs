using UnityEngine;

namespace Holoville.GameCore.Extensions
{
	/// <summary>
	/// Extensions for Color
	/// </summary>
	public static class ColorExtensions
	{
		/// <summary>
		/// Returns a clone of the color with the alpha changed to the new value
		/// </summary>
		/// <param name="color"><see cref="Color"/> to clone</param>
		/// <param name="newAlpha">Alpha to assign to the clone</param>
		public static Color CloneAndChangeAlpha(this Color color, float newAlpha)
		{
			// Color is a struct, so this is a copy and the caller's color stays unchanged.
			Color c = color;
			c.a = newAlpha;
			return c;
		}
	}
}
