using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Hangers;

namespace acADAuto_
{
	/// <summary>Places imported control points.</summary>
	public static class GTAutoCAD
	{
		/// <summary>Inserts block "blockName" at the point on the level's layer, with POINTNUMBER, NORTHING, EASTING, ELEVATION,
		/// DESCRIPTION and LEVEL filled (the block has no fields for the locate method and the legend).</summary>
		public static ErrorStatus WriteControlPointBlkArrayFromLayoutLayer(string folder, string blockName, ref Point3d position, ref Scale3d scale, string level,
			string pointNumber, string northing, string easting, string elevation, string description, string locateMethod, string legend) =>
			BlockCreator.UpdateBldgBlockObject(folder, blockName, ref position, ref scale, string.IsNullOrEmpty(level) ? "0" : level,
				pointNumber, northing, easting, elevation, description, 0, level);
	}
}
