using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Hangers
{
	public static partial class BlockCreator
	{
		/// <summary>Inserts block "blockName" at the point on the layer (made ready with the linetype when one is given),
		/// with POINTNUMBER, NORTHING, EASTING, ELEVATION, DESCRIPTION and LEVEL filled.</summary>
		public static ErrorStatus InsertControlPoint(string folder, string blockName, ref Point3d position, ref Scale3d scale, string layer,
			string pointName, string northing, string easting, string elevation, string description, string level, string linetype)
		{
			BlockInserter.InsertColumnBlk(ActiveDocumentProvider.Get(), layer, linetype);
			return BlockInserter.InsertWithAttributes(ActiveDocumentProvider.Get(), blockName, position, scale, 0, layer,
				"POINTNUMBER", pointName, "NORTHING", northing, "EASTING", easting, "ELEVATION", elevation, "DESCRIPTION", description, "LEVEL", level);
		}
	}
}
