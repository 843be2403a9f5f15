/*
 * Context plus outcome of one Scoreoid call: each wrapper method pre-fills player, period and
 * difficulty, then WWWCoroutine sets responseType and json; a retry copies only the context.
 */
using Holoville.GameCore.External.SimpleJSON;

namespace Holoville.ConnectionLib.Scoreoid
{
	public class ScoreoidResult
	{
		public ResponseType responseType;
		/// <summary>
		/// Set only for ScoreoidError replies whose text matches a known message.
		/// </summary>
		public ScoreoidErrorType scoreoidErrorType;
		public JSONNode json;
		public string player;
		public int difficulty;
		public TimePeriod period;
		
		public ScoreoidResult() {}
		
		public ScoreoidResult( string player )
		{
			this.player = player;
		}
		public ScoreoidResult( string player, int difficulty )
		{
			this.player = player;
			this.difficulty = difficulty;
		}
		public ScoreoidResult( TimePeriod period, int difficulty )
		{
			this.period = period;
			this.difficulty = difficulty;
		}
		public ScoreoidResult( string player, TimePeriod period, int difficulty )
		{
			this.player = player;
			this.period = period;
			this.difficulty = difficulty;
		}
	}
}
