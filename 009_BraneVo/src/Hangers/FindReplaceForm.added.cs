using System.Text.RegularExpressions;

namespace Hangers
{
	public sealed partial class FindReplaceForm
	{
		/// <summary>The regular expression matching the find text literally.</summary>
		public static string ToPattern(string findText) => Regex.Escape(findText ?? "");
	}
}
