using Autodesk.AutoCAD.ApplicationServices;
using Hangers;

namespace GTP_Entity
{
	/// <summary>Reads a QuickPen duct straight or fitting (QPENDDENTITYRECTDUCT, QPENDDENTITYRNDSTR) as a duct part.</summary>
	public sealed class QuickPenDuctPart : FitPartReader
	{
		public QuickPenDuctPart(Document doc) : base(doc) { }

		protected override string[] DxfNames => new[] { "QPENDDENTITYRECTDUCT", "QPENDDENTITYRNDSTR" };
	}
}
