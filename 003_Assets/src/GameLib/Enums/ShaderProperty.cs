/*
 * Keeps one shader property key as a constant, shared by every caller.
 */
namespace Holoville.GameLib.Enums
{
	public static class ShaderProperty
	{
		public const string IlluminationMultiplier = "_IlluminMult";
	}
}
