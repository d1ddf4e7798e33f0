// Stand-in for the custom drawing objects third-party MEP add-ons put into a drawing (QuickPen duct and
// pipe entities, CADmep MAPS_SOLID items, AutoCAD MEP pipes, SDS, Practicad and Benchmark parts). Each is
// an entity whose DXF class name is its class name in capitals; the values their object models give
// (ends, section, sizes, description, the values the object files out) are plain properties.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MepObjects
{
    public enum SectionShape { None, Rectangular, Round, Oval }

    /// <summary>The section and sizes an MEP object reports.</summary>
    public interface IMepSection
    {
        SectionShape Shape { get; }
        double Width { get; }
        double Height { get; }
        double Diameter { get; }
        double OutsideDiameter { get; }
    }

    public abstract class MepPart : Entity, IMepSection
    {
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public SectionShape Shape { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Diameter { get; set; }
        public double OutsideDiameter { get; set; }
        /// <summary>A straight length (not a fitting).</summary>
        public bool Straight { get; set; } = true;
        public string SizeText { get; set; } = "";
        public string SystemCode { get; set; } = "";
        /// <summary>The number the add-on gives the item.</summary>
        public int ItemNumber { get; set; }
        /// <summary>The text and real values the object writes when it is filed out, in filing order.</summary>
        public List<string> FiledStrings { get; } = new List<string>();
        public List<double> FiledDoubles { get; } = new List<double>();

        public override void DwgOutFields(DwgFiler filer)
        {
            foreach (string s in FiledStrings) filer.WriteString(s);
            foreach (double d in FiledDoubles) filer.WriteDouble(d);
        }
    }

    public class QPenDDEntityRectDuct : MepPart { }
    public class QPenDDEntityRndStr : MepPart { }
    public class QPen_PD_Entity : MepPart { }
    public class QPenPDCDEntity : MepPart { }
    public class Maps_Solid : MepPart { }
    public class SdsFitting : MepPart { }
    public class SdsSolid : MepPart { }
    public class Prcd_Fitting : MepPart { }
    public class Prcd_Hanger : MepPart { }
    public class EngcEntity : MepPart { }

    /// <summary>An AutoCAD MEP pipe: a curve between its ends with its section.</summary>
    public class Aecb_Pipe : Line, IMepSection
    {
        public SectionShape Shape { get; set; } = SectionShape.Round;
        public double Width { get; set; }
        public double Height { get; set; }
        public double Diameter { get; set; }
        public double OutsideDiameter { get; set; }
    }
}
