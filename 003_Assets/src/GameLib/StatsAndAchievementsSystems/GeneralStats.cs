/*
 * Holds seventeen per-city unlock values that Reset sets back to zero.
 */
namespace Holoville.GameLib.StatsAndAchievementsSystems
{
	public class GeneralStats
	{
		public int[] unlockedCities = new int[17];

		public void Reset()
		{
			for (int i = 0; i < unlockedCities.Length; i++) {
				unlockedCities[i] = 0;
			}
		}
	}
}
