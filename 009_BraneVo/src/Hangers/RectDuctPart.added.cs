using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using MepObjects;

namespace Hangers
{
	/// <summary>
	/// A CADmep item (MAPS_SOLID) read as a duct part; for pipe items the Solid* members build its body
	/// from a given round section and the item's ends: the body's outside diameter is the diameter set,
	/// its centre line runs between the item's ends.
	/// </summary>
	public sealed class RectDuctPart : FitPartReader
	{
		private double diameter, radius, side, corner;
		private ObjectId solidId;
		private Point3d cenStart, cenStop;

		public RectDuctPart(Document doc) : base(doc) { }

		protected override string[] DxfNames => new[] { "MAPS_SOLID" };

		public void SolidSetGeom_diameters(double value) => diameter = value;
		public void SolidSetGeom_radii(double value) => radius = value;
		public void SolidSetGeom_sides(double value) => side = value;
		public void SolidSetGeom_corners(double value) => corner = value;

		/// <summary>The item the body is built from (with the tolerance and segment count of the build).</summary>
		public void SolidSetData_Ent_data(ObjectId id, double tolerance, int segments) => solidId = id;

		/// <summary>False when the item is not an MEP object, its ends coincide or no diameter was set.</summary>
		public bool SolidCreateBody()
		{
			if (solidId.IsNull || diameter <= 0) return false;
			using (Transaction tr = solidId.Database.TransactionManager.StartOpenCloseTransaction())
			{
				MepPart part = tr.GetObject(solidId, OpenMode.ForRead) as MepPart;
				if (part == null || part.StartPoint.IsEqualTo(part.EndPoint)) return false;
				cenStart = part.StartPoint;
				cenStop = part.EndPoint;
				return true;
			}
		}

		public double SolidGetGeom_outside_diameter() => diameter;
		public Point3d SolidGetCen_start() => cenStart;
		public Point3d SolidGetCen_stop() => cenStop;
	}
}
