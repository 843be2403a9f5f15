namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// All the layer ids
	/// </summary>
	public static class LayerId
	{
		/// <summary>
		/// Unity layer indices run 0 to 31; these must stay within that range.
		/// </summary>
		public const int GUI = 10;
		public const int Background = 11;
		public const int ClippedGUI = 12;
		public const int PlayerShip = 15;
		public const int Road = 16;
		public const int Prop = 17;
	}
}
