using Autodesk.AutoCAD.Geometry;

namespace DRADATOR.Model
{
	public partial class DuctRun
	{
		/// <summary>The point that sets the run's end (the picked or dragged end point).</summary>
		public Point3d CtrlPoint
		{
			get { return EndPt; }
			set { EndPt = value; }
		}

		/// <summary>Whether a lined section belongs to the run.</summary>
		public bool LinerPresent { get; set; }
	}
}
