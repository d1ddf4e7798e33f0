// Stand-in for Autodesk.AutoCAD.DatabaseServices: the drawing's table of named user coordinate
// systems (UcsTable, UcsTableRecord with origin and axes).
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class UcsTable : SymbolTable { }

    public partial class UcsTableRecord : SymbolTableRecord
    {
        public Point3d Origin { get; set; } = Point3d.Origin;
        public Vector3d XAxis { get; set; } = Vector3d.XAxis;
        public Vector3d YAxis { get; set; } = Vector3d.YAxis;
    }

    public partial class Database
    {
        private ObjectId ucsTableId;

        /// <summary>The named UCS table (made on first use).</summary>
        public ObjectId UcsTableId
        {
            get
            {
                if (ucsTableId.IsNull)
                {
                    var t = new UcsTable();
                    AddObject(t);
                    ucsTableId = t.ObjectId;
                }
                return ucsTableId;
            }
        }
    }
}
