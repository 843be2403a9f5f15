namespace Holoville.GameLib.Enums
{
	/// <summary>
	/// All the atmosphere ids
	/// </summary>
	public static class AtmosphereId
	{
		/// <summary>
		/// Const strings are inlined into callers, so edits need those rebuilt.
		/// </summary>
		public const string Default = "default";
	}
}
