using Autodesk.AutoCAD.DatabaseServices;
using MepObjects;

namespace Hangers
{
	/// <summary>The section an MEP object reports (shape, width, height, diameters); zero and shUnknown
	/// for an object that reports none.</summary>
	public sealed class PipeSizeInfo
	{
		public double Width { get; }
		public double Height { get; }
		public DuctShape Shape { get; }
		public double Diameter { get; }
		public double OutsideDiameter { get; }

		public PipeSizeInfo(ObjectId id)
		{
			using (Transaction tr = id.Database.TransactionManager.StartOpenCloseTransaction())
			{
				if (tr.GetObject(id, OpenMode.ForRead) is IMepSection s)
				{
					Width = s.Width;
					Height = s.Height;
					Shape = ToDuctShape(s.Shape);
					Diameter = s.Diameter;
					OutsideDiameter = s.OutsideDiameter;
				}
			}
		}

		internal static DuctShape ToDuctShape(SectionShape shape)
		{
			switch (shape)
			{
				case SectionShape.Rectangular: return DuctShape.shRectangular;
				case SectionShape.Round: return DuctShape.shRound;
				case SectionShape.Oval: return DuctShape.shOval;
				default: return DuctShape.shUnknown;
			}
		}
	}
}
