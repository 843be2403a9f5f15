using UnityEngine;

namespace Holoville.GameCore.Extensions
{
	/// <summary>
	/// String extensions
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// Compares 2 strings as version numbers and returns TRUE if <paramref name="v0"/>
		/// is the same version as <paramref name="v1"/>.<para/>
		/// Auto-detects front zeroes (10 = 010 = 0010 etc) and missing parts (1.2 = 1.2.0)
		/// </summary>
		public static bool IsSameVersionAs(this string v0, string v1)
		{
			return CompareVersions(v0, v1) == 0;
		}

		/// <summary>
		/// Compares 2 strings as version numbers and returns TRUE if <paramref name="v0"/>
		/// is a higher version than <paramref name="v1"/>.<para/>
		/// Auto-detects front zeroes (10 = 010 = 0010 etc)
		/// </summary>
		public static bool IsHigherVersionThan(this string v0, string v1)
		{
			return CompareVersions(v0, v1) > 0;
		}

		/// <summary>
		/// Compares 2 strings as version numbers and returns TRUE if <paramref name="v0"/>
		/// is a lower version than <paramref name="v1"/>.<para/>
		/// Auto-detects front zeroes (10 = 010 = 0010 etc)
		/// </summary>
		public static bool IsLowerVersionThan(this string v0, string v1)
		{
			return CompareVersions(v0, v1) < 0;
		}

		// v0 can be:
		// - less than v1 = -1
		// - same as v1 = 0
		// - higher than v1 = 1
		static int CompareVersions(string v0, string v1)
		{
			// Splits on '.'.
			string[] v0splitted = v0.Split(".".ToCharArray()[0]);
			string[] v1splitted = v1.Split(".".ToCharArray()[0]);
			if (v0splitted.Length == 0) {
				Debug.LogWarning("Strings are not compatible with version format (" + v0 + " : " + v1 + ")");
				return 0;
			}
			// Missing parts count as 0, so "1.2" equals "1.2.0" and is lower than "1.2.1".
			for (int i = 0; i < Mathf.Max(v0splitted.Length, v1splitted.Length); i++) {
				// Parts are compared as numbers, so "010" equals "10". A non-numeric or empty part
				// makes Convert.ToInt32 throw FormatException.
				int v0i = i < v0splitted.Length ? System.Convert.ToInt32(v0splitted[i]) : 0;
				int v1i = i < v1splitted.Length ? System.Convert.ToInt32(v1splitted[i]) : 0;
				if (v0i != v1i) {
					// The first differing part decides, as numbers: "1.10" is higher than "1.9".
					return v0i <= v1i ? -1 : 1;
				}
			}
			return 0;
		}
	}
}
