using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace GTP_Entity
{
	/// <summary>Collects the values an object files out, by kind, in filing order.</summary>
	public sealed class EntFiler : DwgFiler
	{
		public List<string> entStrings = new List<string>();
		public FiledDoubles entDoubles = new FiledDoubles();
		public List<int> entIntegers = new List<int>();
		public List<Point3d> entPoints = new List<Point3d>();

		public static EntFiler Create => new EntFiler();

		public void CollectFilePlanData(Entity ent)
		{
			entStrings.Clear();
			entDoubles.Clear();
			entIntegers.Clear();
			entPoints.Clear();
			ent.DwgOut(this);
		}

		public override void WriteString(string value) => entStrings.Add(value);
		public override void WriteDouble(double value) => entDoubles.Add(value);
		public override void WriteInt32(int value) => entIntegers.Add(value);
		public override void WritePoint3d(Point3d value) => entPoints.Add(value);

		/// <summary>The filed real values.</summary>
		public sealed class FiledDoubles : List<double>
		{
			public double GetVal(int index) => this[index];
		}
	}
}
