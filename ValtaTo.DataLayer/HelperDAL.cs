using System;
using ValtaTo.Utilities;

namespace ValtaTo.DataLayer
{
	/// <summary>
	/// SQL and string pieces shared by the DAL classes.
	/// </summary>
	public static class HelperDAL
	{
		/// <summary>
		/// A whole statement that returns the identity of the row the previous INSERT of the same
		/// batch added. It is appended after "; ", so ExecuteScalar reads its value.
		/// </summary>
		public static string ScopeIdentitySql()
		{
			return "SELECT LAST_INSERT_ID();";
		}

		/// <summary>
		/// Returns "," when the input is not "", else ""; only the separator, as Helper.SuffixComma.
		/// </summary>
		public static string SuffixComma(string input)
		{
			return Helper.SuffixComma(input);
		}

		/// <summary>
		/// Returns the text after the first marker, or the input unchanged when the marker is not in
		/// it. For example, RightOf("cte1.Col", ".") gives "Col".
		/// </summary>
		public static string RightOf(string input, string marker)
		{
			int index = input.IndexOf(marker, StringComparison.Ordinal);
			return index < 0 ? input : input.Substring(index + marker.Length);
		}
	}
}
