using System;

namespace Holoville.GameCore.Extensions
{
	/// <summary>
	/// Extensions for DateTime
	/// </summary>
	public static class DateTimeExtensions
	{
		/// <summary>
		/// Returns the date of the latest given day of the week on or before this date
		/// </summary>
		public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
		{
			// Adding 7 keeps the remainder non-negative. Example: Sunday with a Monday start gives
			// (7 - 1) % 7 = 6 days back; Tuesday gives 1.
			int diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;
			return dt.AddDays(-diff).Date;
		}

		/// <summary>
		/// Returns the first day of this date's month
		/// </summary>
		public static DateTime StartOfMonth(this DateTime dt)
		{
			// Keeps dt.Kind, so a local or UTC date stays that kind.
			return new DateTime(dt.Year, dt.Month, 1, 0, 0, 0, dt.Kind);
		}
	}
}
