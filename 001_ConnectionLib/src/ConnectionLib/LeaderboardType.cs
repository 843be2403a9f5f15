/*
 * Alpha uses two key textures and plain requests; Final adds encryption.
 */
namespace Holoville.ConnectionLib
{
	public enum LeaderboardType
	{
		Alpha, Final
	}
}
