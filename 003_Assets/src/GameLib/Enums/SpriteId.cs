/*
 * Holds two string keys as constants, so callers share one spelling.
 */
namespace Holoville.GameLib.Enums
{
	public static class SpriteId
	{
		public const string FullPlayerIconId = "FullPlayerIcon";
		public const string LocalPlayerIcon = "LocalPlayerIcon";
	}
}
