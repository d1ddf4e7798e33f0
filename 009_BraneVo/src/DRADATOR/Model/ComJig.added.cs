using Autodesk.AutoCAD.Geometry;

namespace DRADATOR.Model
{
	/// <summary>The shared mark generator the hanger jig updates while it drags.</summary>
	public static class ComJig
	{
		public static MarkGeneratorJig ipMarkGeneratorJig = new MarkGeneratorJig();
	}

	/// <summary>Keeps the hanger marks of the duct run being dragged.</summary>
	public sealed class MarkGeneratorJig
	{
		public Point3dCollection Marks = new Point3dCollection();

		/// <summary>Takes the jig's current hanger points as the marks.</summary>
		public void UpdateDucts(HangerJig jig)
		{
			Marks = new Point3dCollection();
			foreach (Point3d p in jig.HangerPts) Marks.Add(p);
		}
	}
}
