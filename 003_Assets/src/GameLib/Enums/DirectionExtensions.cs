namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// Extensions for <see cref="Direction"/> (clockwise: Forward, Right, Backward, Left)
	/// </summary>
	public static class DirectionExtensions
	{
		/// <summary>
		/// Must stay in clockwise order, because RotateBy90 steps through it by index.
		/// </summary>
		static readonly Direction[] _ClockwiseOrder = { Direction.Forward, Direction.Right, Direction.Backward, Direction.Left };

		/// <summary>
		/// Returns the direction rotated by 90 degrees, clockwise or counterclockwise
		/// </summary>
		public static Direction RotateBy90(this Direction direction, bool clockwise)
		{
			int index = System.Array.IndexOf(_ClockwiseOrder, direction);
			// Adding 3 modulo 4 is one step back. Forward (0) counterclockwise gives (0 + 3) % 4 =
			// 3, which is Left.
			return _ClockwiseOrder[(index + (clockwise ? 1 : 3)) % 4];
		}

		/// <summary>
		/// Returns TRUE if the given direction is the opposite one
		/// </summary>
		public static bool IsOppositeTo(this Direction direction, Direction other)
		{
			// Two clockwise steps make 180 degrees, so Right gives Backward and then Left.
			return direction.RotateBy90(true).RotateBy90(true) == other;
		}
	}
}
