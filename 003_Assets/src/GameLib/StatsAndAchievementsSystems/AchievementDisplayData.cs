/*
 * Supplies the title and description shown for one achievement. A step-based entry uses the
 * current difficulty setting and the step titles. A plain entry reads the title and description
 * arrays by id.
 */
using Holoville.GameCore.Utils;

namespace Holoville.GameLib.StatsAndAchievementsSystems
{
	public class AchievementDisplayData
	{
		public int id;
		public bool isStepBased;
		
		public string title
		{ get {
			return isStepBased
				? StringUtils.Concatenate(Vars.options.gameDifficulty.ToString().ToUpper(), " ", Achievements.DifficultyStepsTitles[id])
				: Achievements.Titles[id];
		} }
		
		public string description
		{ get {
	        if ( isStepBased ) return StringUtils.Concatenate("Reach a ", Vars.options.gameDifficulty.ToString().ToUpper(), " score of ", Achievements.CurrUnlockedStepValue(Vars.options.gameDifficulty).ToString("N0"));
			return Achievements.Descriptions[id];
		} }
		
		public bool stepBasedComplete
		{ get { return isStepBased && !(id < Achievements.DifficultyStepsTitles.Length - 1); } }

		public AchievementDisplayData(int id, bool isStepBased=false)
		{
			this.id = id;
			this.isStepBased = isStepBased;
		}
	}
}
