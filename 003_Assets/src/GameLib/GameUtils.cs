using System;
using Holoville.GameLib.Enums;

namespace Holoville.GameLib
{
	public static class GameUtils
	{
	    #region Fields
		
		/// <summary>
		/// One shared instance, so values drawn in quick succession do not repeat from identical
		/// time-based seeds.
		/// </summary>
		public static readonly Random RandomGenerator = new Random();

	    #endregion

		#region Random Methods
		
		/// <summary>
		/// Returns a float between 0 and 1 that can be used as a random value.
		/// </summary>
		/// <returns>The Random value.</returns>
		public static float NextRandom()
		{
            return (float)RandomGenerator.NextDouble();
        }
		
		/// <summary>
		/// Returns a bool randomly.
		/// </summary>
		/// <returns>The Bool.</returns>
		public static bool RandomBool()
		{
			// NextDouble covers [0, 1), so the 0.5 cut gives each result an even chance.
			return RandomGenerator.NextDouble() >= 0.5;
		}
		
		#endregion

		public static string GetDifficultyDescription(GameDifficulty gameDifficulty)
		{
			switch (gameDifficulty) 
            {
                case GameDifficulty.Training:
                    return "TRAINING";
				case GameDifficulty.Hard:
                    return "HARD";
				case GameDifficulty.Insane:
                    return "INSANE";
				case GameDifficulty.Paranoid:
                    return "PARANOID";
				case GameDifficulty.Freak:
                    return "FREAK";
				default:
                    // Pro and any value not listed above both fall through to "PRO".
                    return "PRO";
            }
        }
	}
}
