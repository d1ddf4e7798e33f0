using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using MepObjects;

namespace Hangers
{
	/// <summary>
	/// Reads one duct straight or fitting object of an MEP add-on into its ends, section and sizes, as the
	/// part readers (QuickPenDuctPart, RectDuctPart, FittingPart, ...) share it. A shape or size already set
	/// on the reader stays; a size neither set nor reported by the object is the default size.
	/// </summary>
	public abstract class FitPartReader
	{
		protected readonly Document Document;

		protected FitPartReader(Document doc)
		{
			Document = doc;
		}

		public Point3d StartPoint { get; set; }
		public Point3d EndPoint { get; set; }
		public double StartWidth { get; set; }
		public double EndWidth { get; set; }
		public double StartHeight { get; set; }
		public double EndHeight { get; set; }
		public DuctShape Shape { get; set; }
		public bool RoundDuct => Shape == DuctShape.shRound;
		public bool IsValid { get; private set; }
		public double Length_ { get; private set; }
		public bool IsStraight { get; private set; }

		/// <summary>The DXF class names of the objects this reader reads.</summary>
		protected abstract string[] DxfNames { get; }

		public void GetFitPartFromEnt(ObjectId idObj, double defaultSize, double minLength)
		{
			IsValid = false;
			using (Transaction tr = idObj.Database.TransactionManager.StartOpenCloseTransaction())
			{
				MepPart part = tr.GetObject(idObj, OpenMode.ForRead) as MepPart;
				if (part == null || Array.IndexOf(DxfNames, part.GetRXClass().DxfName) < 0) return;
				StartPoint = part.StartPoint;
				EndPoint = part.EndPoint;
				if (Shape == DuctShape.shUnknown) Shape = PipeSizeInfo.ToDuctShape(part.Shape);
				double w = RoundDuct ? part.Diameter : part.Width;
				double h = RoundDuct ? part.Diameter : part.Height;
				StartWidth = Size(StartWidth, w, defaultSize);
				EndWidth = Size(EndWidth, w, defaultSize);
				StartHeight = Size(StartHeight, h, defaultSize);
				EndHeight = Size(EndHeight, h, defaultSize);
				Length_ = StartPoint.DistanceTo(EndPoint);
				IsStraight = part.Straight && Length_ > 0;
				IsValid = true;
				tr.Commit();
			}
		}

		private static double Size(double set, double reported, double defaultSize) => set > 0 ? set : reported > 0 ? reported : defaultSize;
	}
}
