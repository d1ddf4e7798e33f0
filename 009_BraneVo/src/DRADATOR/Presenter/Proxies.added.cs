using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using DRADATOR.Model;
using Hangers;

namespace DRADATOR.Presenter
{
	/// <summary>One-line proxies of the point comparer: list count and item, a point's position and
	/// its X and Y, max and min, and plan distance.</summary>
	internal static class Isle { public static Point2d pdt() => new Point2d(); }
	internal static class ListCounter2 { public static int lay<T>(List<T> list) => list.Count; }
	internal static class ListItemGetter { public static T lee<T>(List<T> list, int index) => list[index]; }
	internal static class LocationPointPositionReader { public static Point3d jwr(LocationPoint lp) => lp.Location; }
	internal static class SharedInstance211 { public static double irt(ref Point3d p) => p.X; }
	internal static class CoordinateExtractor { public static double jqz(ref Point3d p) => p.Y; }
	internal static class Maximizer { public static double kza(double a, double b) => Math.Max(a, b); }
	internal static class Drift { public static double pbt(double a, double b) => Math.Min(a, b); }
	internal static class Marker344 { public static double opi(ref Point2d a, Point2d b) => a.GetDistanceTo(b); }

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
