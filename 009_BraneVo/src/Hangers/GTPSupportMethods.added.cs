using System.Globalization;
using System.Linq;
using System.Text;

namespace Hangers
{
	public static partial class GTPSupportMethods
	{
		/// <summary>The text with its accents dropped ("Café" gives "Cafe").</summary>
		public static string JMF_RemoveAccent(string text) =>
			new string((text ?? "").Normalize(NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray()).Normalize(NormalizationForm.FormC);
	}
}
