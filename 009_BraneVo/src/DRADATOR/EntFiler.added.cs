using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace GTP_Entity
{
	/// <summary>Gathers the values an entity files out (DwgOut) into lists by type, in filing order.</summary>
	public class EntFiler : DwgFiler
	{
		public List<double> entDoubles = new List<double>();
		public List<int> entIntegers = new List<int>();
		public List<Point3d> entPoints = new List<Point3d>();
		public List<string> entStrings = new List<string>();

		public override void WriteDouble(double value) => entDoubles.Add(value);
		public override void WriteInt32(int value) => entIntegers.Add(value);
		public override void WritePoint3d(Point3d value) => entPoints.Add(value);
		public override void WriteString(string value) => entStrings.Add(value);
	}
}
