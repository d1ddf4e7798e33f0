using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace DRADATOR.Model
{
	/// <summary>Drawing helpers of the jigs: colours, millimetre sizes, preview text style and circles.</summary>
	public static class DRADATOR_InteropUtility
	{
		/// <summary>The true colour r,g,b.</summary>
		public static Color gcol(byte r, byte g, byte b) => Color.FromRgb(r, g, b);

		/// <summary>The colour as an index for the draw traits: its own index, or for a true colour the
		/// nearest of the seven standard colours (red, yellow, green, cyan, blue, magenta, white).</summary>
		public static short gisocol(Color color)
		{
			if (color.ColorMethod != ColorMethod.ByColor) return color.ColorIndex;
			int[][] aci = { new[] { 255, 0, 0 }, new[] { 255, 255, 0 }, new[] { 0, 255, 0 }, new[] { 0, 255, 255 }, new[] { 0, 0, 255 }, new[] { 255, 0, 255 }, new[] { 255, 255, 255 } };
			short best = 7;
			int bestD = int.MaxValue;
			for (short i = 0; i < aci.Length; i++)
			{
				int dr = color.Red - aci[i][0], dg = color.Green - aci[i][1], db = color.Blue - aci[i][2];
				int d = dr * dr + dg * dg + db * db;
				if (d < bestD) { bestD = d; best = (short)(i + 1); }
			}
			return best;
		}

		/// <summary>Millimetres in drawing units (inches).</summary>
		public static double mmToR(double mm) => mm / 25.4;

		/// <summary>A gap given in millimetres (at plot scale 1).</summary>
		public static double MetricGap(double mm) => mm;

		/// <summary>The preview text style: Calibri at 4 mm.</summary>
		public static TextStyle GetTextStyle() =>
			new TextStyle { Font = new FontDescriptor("Calibri", false, false, 0, 0), TextSize = mmToR(MetricGap(4)) };

		public static Circle CreateCircle(Point3d center, Vector3d normal, double radius) => new Circle(center, normal, radius);
	}

	/// <summary>The label a copied point shows: its description.</summary>
	public static class HeightWidthElevation
	{
		public static string GetDescription(LocationPoint lp) => lp.PointDesc ?? "";
	}
}
