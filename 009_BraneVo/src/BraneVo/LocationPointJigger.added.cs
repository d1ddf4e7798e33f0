using System;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Hangers;

namespace BraneVo
{
	/// <summary>Inserts location-point and building-control-point marker blocks at the marker scale, turned
	/// by the angle (degrees); the block comes from the drawing or "&lt;add-in folder&gt;\&lt;name&gt;.dwg".
	/// The scale used is handed back.</summary>
	public static class LocationPointJigger
	{
		/// <summary>POINTNUMBER, DESCRIPTION, SYSTEM and NOTE filled; NOTE holds the source object's id when no note is given.</summary>
		public static ErrorStatus CreateLoacationPoit(string folder, string blockName, ref Point3d position, ref Scale3d scale, string description,
			string layer, string system, double scaleFactor, double angle, string note, double number, string sourceId)
		{
			scale = new Scale3d(scaleFactor);
			return BlockInserter.InsertWithAttributes(ActiveDocumentProvider.Get(), blockName, position, scale, angle * Math.PI / 180.0, layer,
				"POINTNUMBER", number.ToString(CultureInfo.InvariantCulture), "DESCRIPTION", description, "SYSTEM", system,
				"NOTE", string.IsNullOrEmpty(note) ? sourceId : note);
		}

		/// <summary>POINTNUMBER, EASTING (x), NORTHING (y), ELEVATION (z) and DESCRIPTION filled.</summary>
		public static ErrorStatus CreateBuildingControlPoint(string folder, string blockName, ref Point3d position, ref Scale3d scale, string description,
			string layer, string x, string y, string z, string scaleFactor, double angle, double number)
		{
			scale = new Scale3d(double.Parse(scaleFactor, CultureInfo.InvariantCulture));
			return BlockInserter.InsertWithAttributes(ActiveDocumentProvider.Get(), blockName, position, scale, angle * Math.PI / 180.0, layer,
				"POINTNUMBER", number.ToString(CultureInfo.InvariantCulture), "EASTING", x, "NORTHING", y, "ELEVATION", z, "DESCRIPTION", description);
		}
	}
}
