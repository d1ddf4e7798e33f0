using System;
using Autodesk.AutoCAD.Geometry;
using DRADATOR.Model;

namespace DRADATOR.Controller
{
	public static class ModRun
	{
		/// <summary>The midpoint between the run's start and end.</summary>
		public static Point3d GetCenterOfRun(DuctRun run) =>
			new Point3d((run.StartPt.X + run.EndPt.X) / 2, (run.StartPt.Y + run.EndPt.Y) / 2, (run.StartPt.Z + run.EndPt.Z) / 2);

		/// <summary>The widest section width of the run; the run's own Width when it has no sections.</summary>
		public static double GetWidth(DuctRun run)
		{
			if (run.DuctSections_.Count == 0) return run.Width;
			double width = 0;
			foreach (DuctPart part in run.DuctSections_) width = Math.Max(width, Math.Max(part.StartWidth, part.EndWidth));
			return width;
		}
	}
}
