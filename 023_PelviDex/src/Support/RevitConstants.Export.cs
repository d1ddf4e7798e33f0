using Autodesk.Revit.DB;
using DRADATOR.ModelRev;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Support
{
    internal sealed partial class RevitConstants
    {
        public static bool IsModelInCloud(Document doc) => doc.IsModelInCloud;

        /// <summary>The project location of that name as a SiteTransform; null when there is none.</summary>
        public static object GetLocationOfName(Document doc, string name)
        {
            ProjectLocation loc = doc.ProjectLocations.FirstOrDefault(l => l.Name == name);
            return loc == null ? null : new SiteTransform(loc);
        }

        /// <summary>The point moved by the transform (by its inverse when inverse is set).</summary>
        public static Point3D TransformPoint(Transform t, Point3D p, bool inverse)
        {
            XYZ q = (inverse ? t.Inverse : t).OfPoint(new XYZ(p.X, p.Y, p.Z));
            return new Point3D(q.X, q.Y, q.Z);
        }

        public static Point3D TransformPoint(SiteTransform t, Point3D p, bool inverse)
        {
            Matrix3D m = t.Matrix;
            if (inverse)
                m.Invert();
            return m.Transform(p);
        }

        /// <summary>
        /// Writes beside the export a log of the points in project-internal coordinates (feet) and returns
        /// its path.
        /// </summary>
        public static string CallRelativeToProjectInternal(Document doc, PelviDex.PointExporter export, string locationName)
        {
            string path = Path.Combine(export.fileLocation, export.fileName + "_internal.log");
            var lines = new[] { "Coordinates: " + locationName + " (" + doc.Title + "), feet" }
                .Concat(export.bldControlPts.Select(p => Line(p.PointString, p.PointDesc, p.Location)))
                .Concat(export.CPList.Select(p => Line(p.PointString, p.PointDesc, p.Location)));
            File.WriteAllLines(path, lines);
            return path;
        }

        private static string Line(string number, string description, XYZ p) =>
            string.Format(CultureInfo.InvariantCulture, "{0} {1:0.####} {2:0.####} {3:0.####} {4}", number, p.X, p.Y, p.Z, description);
    }
}
