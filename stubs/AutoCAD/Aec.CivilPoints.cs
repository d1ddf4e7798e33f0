// Stand-in for Autodesk.Aec.DatabaseServices.Geo (AEC objects placed in the drawing) and for the civil
// point objects a drawing may hold: AECC_POINT (an AEC point whose values are read from its filed data)
// and AECC_COGO_POINT (its Northing, Easting, Elevation, PointNumber and RawDescription properties).
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Aec.DatabaseServices
{
    public partial class Geo : Entity
    {
        /// <summary>The text, integer and point values the object writes when filed out, in filing order.</summary>
        public List<string> FiledStrings { get; } = new List<string>();
        public List<int> FiledIntegers { get; } = new List<int>();
        public List<Point3d> FiledPoints { get; } = new List<Point3d>();

        public override void DwgOutFields(DwgFiler filer)
        {
            foreach (string s in FiledStrings) filer.WriteString(s);
            foreach (int i in FiledIntegers) filer.WriteInt32(i);
            foreach (Point3d p in FiledPoints) filer.WritePoint3d(p);
        }
    }

    /// <summary>An AEC civil point (DXF AECC_POINT).</summary>
    public partial class Aecc_Point : Geo { }
}

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>A civil COGO point (DXF AECC_COGO_POINT).</summary>
    public partial class Aecc_Cogo_Point : Entity
    {
        public double Northing { get; set; }
        public double Easting { get; set; }
        public double Elevation { get; set; }
        public uint PointNumber { get; set; }
        public string RawDescription { get; set; }
    }
}
