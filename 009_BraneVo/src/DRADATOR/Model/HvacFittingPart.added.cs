using Autodesk.AutoCAD.ApplicationServices;
using Hangers;

namespace GTP_Entity
{
	/// <summary>Reads a Practicad HVAC fitting (PRCD_FITTING) as a duct part.</summary>
	public sealed class HvacFittingPart : FitPartReader
	{
		public HvacFittingPart(Document doc) : base(doc) { }

		protected override string[] DxfNames => new[] { "PRCD_FITTING" };
	}
}
