namespace Holoville.GameCore.Extensions
{
	/// <summary>
	/// Extensions for numbers
	/// </summary>
	public static class NumberExtensions
	{
		/// <summary>
		/// Returns the value rounded to the nearest multiple of 10
		/// </summary>
		public static int RoundToNearestTenth(this int value)
		{
			// Midpoints round away from zero: 15 becomes 20, -15 becomes -20, 14 becomes 10.
			return (int)System.Math.Round(value / 10.0, System.MidpointRounding.AwayFromZero) * 10;
		}

		/// <summary>
		/// Returns the given seconds as a "m:ss" time string, or "h:mm:ss" if <paramref name="showHours"/> is <c>TRUE</c>
		/// </summary>
		public static string SecondsToTime(this int seconds, bool showHours)
		{
			int h = seconds / 3600;
			// Without hours, minutes keep counting past 59. Example: 3725 gives "62:05", or
			// "1:02:05" with hours.
			int m = showHours ? seconds % 3600 / 60 : seconds / 60;
			int s = seconds % 60;
			return showHours ? string.Format("{0}:{1:00}:{2:00}", h, m, s) : string.Format("{0}:{1:00}", m, s);
		}
	}
}
