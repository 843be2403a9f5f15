namespace Holoville.GameCore.EK
{
	/// <summary>
	/// Gloval informations
	/// </summary>
	public static class EKInfo
	{
		/// <summary>
		/// Characters that can be used when changing strings to encrypted versions
		/// </summary>
		public static readonly char[] EncrChars = "abcdefghijklmnopqrstuvwxyz_0123456789 !£$%&?@#èéùòàì".ToCharArray();
	}
}
