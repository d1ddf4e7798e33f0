using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Hangers
{
	/// <summary>Places a location-point marker on a drawing point.</summary>
	public static class Constants
	{
		/// <summary>Inserts block "blockName" at the point on the layer (made ready with the linetype when one is given), with
		/// POINTNUMBER, DESCRIPTION, POINTROLE and NOTE (the source point's handle) filled; its attributes get the text
		/// height and, when one is given, their own layer.</summary>
		public static ErrorStatus PlaceBlock(string folder, string blockName, ref Point3d position, ref Scale3d scale, string layer, string label,
			double textHeight, string description, string attributeLayer, string role, string linetype, string note)
		{
			Document doc = ActiveDocumentProvider.Get();
			BlockInserter.InsertColumnBlk(doc, layer, linetype);
			ErrorStatus status = BlockInserter.InsertWithAttributes(doc, blockName, position, scale, 0, layer,
				"POINTNUMBER", label, "DESCRIPTION", description, "POINTROLE", role, "NOTE", note);
			if (status == ErrorStatus.OK)
			{
				BlockInserter.StyleLastMarker(doc, textHeight, attributeLayer);
			}
			return status;
		}
	}
}
