using Holoville.GameCore.EK;
using UnityEngine;

namespace Holoville.GameCore.Extensions
{
	/// <summary>
	/// Extensions for Texture2D
	/// </summary>
	public static class Texture2DExtensions
	{
		/// <summary>
		/// Returns the key hidden in the texture's pixels.<para/>
		/// Each pixel of the bottom row, from left to right, holds one character of the key:
		/// its red value is the character's index in <see cref="EKInfo.EncrChars"/>.
		/// A fully transparent pixel (or the end of the row) ends the key.
		/// </summary>
		public static string ToKey(this Texture2D texture)
		{
			// The key can be at most one character per pixel column. The buffer is trimmed to
			// length below.
			char[] key = new char[texture.width];
			int length = 0;
			for (int x = 0; x < texture.width; ++x) {
				// GetPixel needs the texture to be readable.
				Color pixel = texture.GetPixel(x, 0);
				// Red is stored as 0..1. Scaling by 255 and rounding recovers the integer index
				// despite float error.
				int index = Mathf.RoundToInt(pixel.r * 255);
				// A red index beyond the table ends the key the same way as a transparent pixel.
				if (pixel.a <= 0 || index >= EKInfo.EncrChars.Length) break;
				key[length++] = EKInfo.EncrChars[index];
			}
			return new string(key, 0, length);
		}
	}
}
