using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace DRADATOR.Model
{
	/// <summary>View helpers of the point manager.</summary>
	internal static class UtilityServices
	{
		/// <summary>Sets the document's view to the window min-max, grown by the given factor, centred on
		/// the window's middle (or on center when the window is empty).</summary>
		public static void ZoomView(Document doc, Point3d min, Point3d max, Point3d center, double factor)
		{
			ViewTableRecord view = doc.Editor.GetCurrentView();
			double width = Math.Abs(max.X - min.X), height = Math.Abs(max.Y - min.Y);
			if (width > 0 || height > 0)
				center = new Point3d((min.X + max.X) / 2, (min.Y + max.Y) / 2, 0);
			else
			{
				width = view.Width;
				height = view.Height;
			}
			view.CenterPoint = new Point2d(center.X, center.Y);
			view.Width = width * factor;
			view.Height = height * factor;
			doc.Editor.SetCurrentView(view);
		}
	}
}
