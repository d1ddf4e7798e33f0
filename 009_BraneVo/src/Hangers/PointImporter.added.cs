using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Hangers
{
	/// <summary>Places imported points as building control points.</summary>
	public static class PointImporter
	{
		/// <summary>Inserts block "blockName" at the point on the layer, turned by the angle (degrees), with POINTNUMBER,
		/// NORTHING, EASTING, ELEVATION and DESCRIPTION filled and its attributes at the text height.</summary>
		public static ErrorStatus ImportBuildingCPViaLDDecoratorAndOldStyleLocationPoints(string folder, string blockName, ref Point3d position, ref Scale3d scale,
			string layer, string pointNumber, string northing, string easting, string elevation, string description, double textHeight, double angle)
		{
			ErrorStatus status = BlockCreator.UpdateBldgBlockObject(folder, blockName, ref position, ref scale, layer, pointNumber, northing, easting, elevation,
				description, angle, "");
			if (status == ErrorStatus.OK)
			{
				BlockInserter.StyleLastMarker(ActiveDocumentProvider.Get(), textHeight, "");
			}
			return status;
		}
	}
}
