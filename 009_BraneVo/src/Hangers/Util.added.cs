namespace Hangers
{
	public static class Util
	{
		/// <summary>The text without one pair of enclosing parentheses: "(Level 2)" gives "Level 2"; other text is kept.</summary>
		public static string RemoveParens(string text)
		{
			string t = (text ?? "").Trim();
			return t.Length >= 2 && t.StartsWith("(") && t.EndsWith(")") ? t.Substring(1, t.Length - 2).Trim() : t;
		}
	}
}
