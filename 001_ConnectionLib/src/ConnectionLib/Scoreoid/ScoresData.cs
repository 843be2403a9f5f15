using System.Collections.Generic;

namespace Holoville.ConnectionLib.Scoreoid
{
	/// <summary>
	/// Parallel lists from getBestScores: index i in each list describes the same entry, best score
	/// first.
	/// </summary>
	public class ScoresData
	{
		public List<string> players;
		public List<int> scores;
		public List<string> formattedScores;

		public ScoresData( List<string> players, List<int> scores, List<string> formattedScores=null ) {
			this.players = players;
			this.scores = scores;
			// Stays null when no formatted list is passed.
			if ( formattedScores != null ) this.formattedScores = formattedScores;
		}
	}
}
