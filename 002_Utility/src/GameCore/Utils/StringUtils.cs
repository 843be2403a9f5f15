using System.Text;

namespace Holoville.GameCore.Utils
{
	/// <summary>
	/// String utils
	/// </summary>
	public static class StringUtils
	{
		// STATIC FOO
		static readonly StringBuilder _Str = new StringBuilder();

		/// <summary>
		/// Concatenates multiple strings
		/// </summary>
		public static string Concatenate(params string[] strs)
		{
			// Clears the shared builder first, so each call returns only its own arguments.
			_Str.Remove(0, _Str.Length);
			foreach (string str in strs) _Str.Append(str);
			return _Str.ToString();
		}
	}
}
