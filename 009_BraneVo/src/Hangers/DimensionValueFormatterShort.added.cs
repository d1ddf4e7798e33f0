using Autodesk.AutoCAD.Runtime;

namespace Hangers
{
	public static class DimensionValueFormatterShort
	{
		/// <summary>An angle (radians) as degrees with two decimals.</summary>
		public static string Format(double radians) => Converter.AngleToString(radians, AngularUnitFormat.Degrees, 2);
	}
}
