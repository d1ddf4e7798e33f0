using System;
using System.Globalization;
using System.Linq;
using DRADATOR.Model;
using Hangers;

namespace DRADATOR.Presenter
{
	public static class SortPatternExtensions
	{
		/// <summary>The comparer that orders points from the pattern's corner.</summary>
		public static PointComparer X_Y_Z(this PipeStatusKind pattern) => new PointComparer(pattern);
	}

	public static class PointNumberText
	{
		/// <summary>The letters a point prefix starts with ("AB12" gives "AB").</summary>
		public static string GetAlphaPrefix(this string text) => new string((text ?? "").TakeWhile(char.IsLetter).ToArray());

		/// <summary>The number after the letters ("AB12.5" gives 12.5; none gives 0).</summary>
		public static double GetNumericalSuffix(this string text) =>
			double.TryParse((text ?? "").Substring(text.GetAlphaPrefix().Length), NumberStyles.Float, CultureInfo.InvariantCulture, out double n) ? n : 0;

		/// <summary>How many decimals the number shows (12.25 gives 2).</summary>
		public static int GetUnitsAfterDecimal(this double value)
		{
			string s = value.ToString("G15", CultureInfo.InvariantCulture);
			int dot = s.IndexOf('.');
			return dot < 0 ? 0 : s.Length - dot - 1;
		}
	}
}
