using System.Globalization;

namespace Hangers
{
	/// <summary>Reads a number typed in a form (current culture); on failure the value is left as it was.</summary>
	public static partial class DoubleParser
	{
		public static bool TryParse(string text, ref double value)
		{
			if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double parsed)) return false;
			value = parsed;
			return true;
		}
	}
}
