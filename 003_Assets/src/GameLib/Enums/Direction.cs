namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// Direction, mostly used by methods to define an action
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Forward is value zero, the default of an unassigned Direction.
		/// </summary>
		Forward, Backward, Left, Right
	}
}
