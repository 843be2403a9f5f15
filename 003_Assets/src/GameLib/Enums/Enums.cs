namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// Speed freak types.
	/// </summary>
	public enum SpeedFreakType
	{
		/// <summary>
		/// Zero, so a SpeedFreakType field that is never assigned reads as None.
		/// </summary>
		None= 0,
		/// <summary>
		/// A straight with props.
		/// </summary>
		StraightWithProps= 1,
		/// <summary>
		/// Corners without props.
		/// </summary>
		CornersWithoutProps= 2
	}

	public enum PropType
	{
		None= 0,
		Wall= 1,
		Divider= 2,
		/// <summary>Altern wall</summary>
		AltWall= 3,
		/// <summary>Altern divider</summary>
		AltDivider= 4
	}

	public delegate void TextInputEventDelegate( TextInputEventArgs e );
}
