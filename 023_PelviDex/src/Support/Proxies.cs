using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Support
{
    /// <summary>
    /// The connect-points helpers (CmdConnectPoints): which points and runs to join, the types to
    /// join them with, and the joining elements. A pipe or flex element shot on its top (or bottom)
    /// runs half its diameter below (or above) the shot points.
    /// </summary>
    internal sealed partial class RevitConstants
    {
        public static List<Element> PipesAndConduits(Document doc, bool curViewOnly) =>
            (curViewOnly && doc.ActiveView != null ? new FilteredElementCollector(doc, doc.ActiveView.Id) : new FilteredElementCollector(doc))
                .Where(e => e is Pipe || e is Conduit).ToList();

        private static ElementId FirstType<T>(Document doc) where T : ElementType =>
            new FilteredElementCollector(doc).OfClass(typeof(T)).FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
        public static ElementId FirstPipeType(Document doc) => FirstType<PipeType>(doc);
        public static ElementId FirstConduitType(Document doc) => FirstType<ConduitType>(doc);
        public static ElementId FirstWallType(Document doc) => FirstType<WallType>(doc);
        public static ElementId FirstFlexPipeType(Document doc) => FirstType<FlexPipeType>(doc);
        public static ElementId FirstFlexDuctType(Document doc) => FirstType<FlexDuctType>(doc);
        /// <summary>The diameter of the model's first pipe; -1 (the type's own size) when there is none.</summary>
        public static double FirstPipeDiameter(Document doc) =>
            new FilteredElementCollector(doc).OfClass(typeof(Pipe)).Select(p => p.LookupParameter("Diameter")?.AsDouble() ?? 0).FirstOrDefault(d => d > 0) is double d && d > 0 ? d : -1.0;
        /// <summary>The lowest level.</summary>
        public static Level LowestLevel(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).FirstOrDefault();

        /// <summary>The highest level at or below the height (else the lowest level).</summary>
        private static ElementId LevelAt(Document doc, double z)
        {
            var levels = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).ToList();
            return (levels.LastOrDefault(l => l.Elevation <= z) ?? levels.FirstOrDefault())?.Id ?? ElementId.InvalidElementId;
        }
        /// <summary>The centre line of a round element shot on its top (or bottom): half the size lower (or higher).</summary>
        private static XYZ Centre(XYZ shot, bool top, double size) => size > 0 ? shot + new XYZ(0, 0, top ? -size / 2 : size / 2) : shot;
        private static void SetSize(Element e, string name, double size)
        {
            if (size > 0) e.LookupParameter(name)?.Set(size);
        }

        public static ModelCurve CreateModelLine(XYZ p1, XYZ p2, Document doc)
        {
            XYZ dir = (p2 - p1).Normalize();
            XYZ normal = dir.CrossProduct(System.Math.Abs(dir.Z) > 0.99 ? XYZ.BasisX : XYZ.BasisZ).CrossProduct(dir).Normalize();
            return doc.Create.NewModelCurve(Autodesk.Revit.DB.Line.CreateBound(p1, p2), SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(normal, p1)));
        }
        public static Pipe CreatePipe(ElementId type, XYZ p1, XYZ p2, Document doc, bool top, double size)
        {
            Pipe p = Pipe.Create(doc, FirstType<PipingSystemType>(doc), type, LevelAt(doc, p1.Z), Centre(p1, top, size), Centre(p2, top, size));
            SetSize(p, "Diameter", size);
            return p;
        }
        public static Conduit CreateConduit(ElementId type, XYZ p1, XYZ p2, Document doc) => Conduit.Create(doc, type, p1, p2, LevelAt(doc, p1.Z));
        public static CableTray CreateCableTray(ElementId type, XYZ p1, XYZ p2, Document doc) => CableTray.Create(doc, type, p1, p2, LevelAt(doc, p1.Z));
        /// <summary>A wall on the level along the points' plan line, offset from the level and of the height given.</summary>
        public static Wall CreateWall(ElementId type, Level lvl, XYZ p1, XYZ p2, double height, double offset, Document doc) =>
            Wall.Create(doc, Autodesk.Revit.DB.Line.CreateBound(new XYZ(p1.X, p1.Y, lvl.Elevation), new XYZ(p2.X, p2.Y, lvl.Elevation)), type, lvl.Id, height, offset, false, false);
        public static FlexPipe CreateFlexPipe(ElementId type, List<XYZ> pts, Document doc, bool top, double size)
        {
            FlexPipe p = FlexPipe.Create(doc, FirstType<PipingSystemType>(doc), type, LevelAt(doc, pts[0].Z), pts.Select(q => Centre(q, top, size)).ToList());
            SetSize(p, "Diameter", size);
            return p;
        }
        /// <summary>A round flex duct (height -1) takes the size as its diameter, a rectangular one as its width.</summary>
        public static FlexDuct CreateFlexDuct(ElementId type, List<XYZ> pts, Document doc, bool top, double size, double height)
        {
            FlexDuct d = FlexDuct.Create(doc, FirstType<MechanicalSystemType>(doc), type, LevelAt(doc, pts[0].Z), pts.Select(q => Centre(q, top, height > 0 ? height : size)).ToList());
            SetSize(d, height > 0 ? "Width" : "Diameter", size);
            SetSize(d, "Height", height);
            return d;
        }
    }

    /// <summary>
    /// Lengths as the user types them: feet and inches ("10' 6\"", "4\"", "12.5'"; a bare number is
    /// feet); 0 when the text is no length.
    /// </summary>
    public static partial class UnitConversion
    {
        public static string FeetToString(Document doc, double feet) => feet.ToString("0.####", CultureInfo.CurrentCulture) + "'";

        public static double get_dimensionFootInches(Document doc, string text)
        {
            Match m = Regex.Match(text ?? "", @"^\s*(?:(-?[\d.,]+)\s*'(?!')\s*-?\s*)?(?:([\d.,]+)\s*(?:""|''))?\s*$");
            if (!m.Success || (!m.Groups[1].Success && !m.Groups[2].Success))
                return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double f) ? f : 0.0;
            double ft = m.Groups[1].Success && double.TryParse(m.Groups[1].Value, NumberStyles.Float, CultureInfo.CurrentCulture, out double a) ? a : 0.0;
            double inch = m.Groups[2].Success && double.TryParse(m.Groups[2].Value, NumberStyles.Float, CultureInfo.CurrentCulture, out double b) ? b : 0.0;
            return ft < 0 ? ft - inch / 12.0 : ft + inch / 12.0;
        }
    }
}

namespace Support
{
    using Autodesk.Revit;

    // Revit's web-service sign-in as DRADATOR.RevitSSOProvider uses it (as 009's AutoCADSSOProvider asks the sign-in SDK).

    public static class SingletonHolder163
    {
        public static bool IsValid(AdWebServicesBase service) => service.LoggedinOnServer && !string.IsNullOrEmpty(service.GetOAuth2AccessToken());
    }
}

namespace Support
{
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;

    // The face points (CmdAddFacePts): a mesh's edges as lines.

    internal sealed partial class RevitConstants
    {
        /// <summary>The edges of the mesh's triangles, each once.</summary>
        public static List<Line> MeshEdgeLines(Autodesk.Revit.ApplicationServices.Application app, Mesh mesh)
        {
            var lines = new List<Line>();
            for (int i = 0; i < mesh.NumTriangles; i++)
                for (int v = 0; v < 3; v++)
                {
                    XYZ a = mesh.get_Triangle(i).get_Vertex(v), b = mesh.get_Triangle(i).get_Vertex((v + 1) % 3);
                    if (!lines.Any(l => (l.GetEndPoint(0).IsAlmostEqualTo(a) && l.GetEndPoint(1).IsAlmostEqualTo(b)) || (l.GetEndPoint(0).IsAlmostEqualTo(b) && l.GetEndPoint(1).IsAlmostEqualTo(a))))
                        lines.Add(Autodesk.Revit.DB.Line.CreateBound(a, b));
                }
            return lines;
        }
    }
}
