using Holoville.GameCore.External.SimpleJSON;

namespace Holoville.GameCore.Extensions
{
	/// <summary>
	/// Extensions for Simple JSON
	/// </summary>
	public static class JSONExtensions
	{
		/// <summary>
		/// Converts a <see cref="JSONNode"/>, expecting it to be a <see cref="JSONArray"/>, to a standard string array.<br/>
		/// Use this instead of <see cref="JSONArray.Values"/> when extensive string manipulation is required.
		/// </summary>
		/// <param name="j">A <see cref="JSONArray"/>, aught to be either created manually or loaded from a JSON file via <see cref="JSONNode.LoadFromResource"/></param>
		/// <returns>The converted string array</returns>
		public static string[] ToStringArray(this JSONNode j)
		{
			int jCount = j.Count;
			// Turns the two-character text "\n" into a real line break, e.g. "a\nb" of four
			// characters becomes "a", a newline, then "b".
			string[] arr = new string[j.Count];
			for (int i = 0; i < jCount; ++i) {
				string s = j[i];
				s = s.Replace("\\n", "\n");
				arr[i] = s;
			}
			return arr;
		}
	}
}
