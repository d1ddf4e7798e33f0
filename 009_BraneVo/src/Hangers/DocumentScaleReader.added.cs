using Autodesk.AutoCAD.ApplicationServices;

namespace Hangers
{
	/// <summary>The drawing's scale (its DIMSCALE).</summary>
	public static partial class DocumentScaleReader
	{
		public static double GetScale(Document doc) => doc.Database.Dimscale;
	}
}
