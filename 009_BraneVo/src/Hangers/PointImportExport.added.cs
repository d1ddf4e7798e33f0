using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Hangers
{
	/// <summary>Places imported points as location points.</summary>
	public static class PointImportExport
	{
		/// <summary>Inserts block "blockName" at the point on the layer, turned by the angle (degrees), with POINTNUMBER,
		/// SYSTEM, DESCRIPTION, POINTROLE and NOTE filled and its attributes at the text height.</summary>
		public static ErrorStatus ImportAcadBlockViaPointRecord(string folder, string blockName, ref Point3d position, ref Scale3d scale, string layer,
			string pointNumber, string system, string description, double textHeight, string role, double angle, string note)
		{
			ErrorStatus status = BlockInserter.InsertWithAttributes(ActiveDocumentProvider.Get(), blockName, position, scale, angle * Math.PI / 180.0, layer,
				"POINTNUMBER", pointNumber, "SYSTEM", system, "DESCRIPTION", description, "POINTROLE", role, "NOTE", note);
			if (status == ErrorStatus.OK)
			{
				BlockInserter.StyleLastMarker(ActiveDocumentProvider.Get(), textHeight, "");
			}
			return status;
		}
	}
}
