using Autodesk.AutoCAD.ApplicationServices;
using Hangers;

namespace GTP_Entity
{
	/// <summary>Reads a Benchmark part (ENGCENTITY) as a duct part.</summary>
	public sealed class BenchmarkHangerPart : FitPartReader
	{
		public BenchmarkHangerPart(Document doc) : base(doc) { }

		protected override string[] DxfNames => new[] { "ENGCENTITY" };
	}
}
