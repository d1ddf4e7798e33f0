using Autodesk.AutoCAD.ApplicationServices;
using Hangers;

namespace GTP_Entity
{
	/// <summary>Reads a SDS duct fitting or solid (SDSFITTING, SDSSOLID) as a duct part.</summary>
	public sealed class FittingPart : FitPartReader
	{
		public FittingPart(Document doc) : base(doc) { }

		protected override string[] DxfNames => new[] { "SDSFITTING", "SDSSOLID" };
	}
}
