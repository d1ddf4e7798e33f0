using System.Text;

namespace Hangers
{
	public static class UT
	{
		/// <summary>Escapes AutoCAD's wildcard characters with a back quote, so a name matches itself in a selection filter.</summary>
		public static string setStringForAutocad(string text)
		{
			var sb = new StringBuilder();
			foreach (char c in text ?? "")
			{
				if ("#@.*?~[]-,`".IndexOf(c) >= 0) sb.Append('`');
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
