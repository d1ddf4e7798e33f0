using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    internal sealed partial class RevitConstants
    {
        /// <summary>The faces the user picks (throws OperationCanceledException on ESC).</summary>
        public static List<Reference> PickFaces(UIDocument uidoc) =>
            uidoc.Selection.PickObjects(ObjectType.Face, "Select faces to analyse. ESC for Cancel.").ToList();

        /// <summary>The point clouds shown in the active view.</summary>
        public static List<Element> GetVisiblePointClouds(Document doc) =>
            new FilteredElementCollector(doc, doc.ActiveView.Id).OfClass(typeof(PointCloudInstance)).Where(e => !e.IsHidden(doc.ActiveView)).ToList();

        /// <summary>The face of the picked element nearest to the picked point.</summary>
        public static GeometryObject GetGeometryObject(Reference r, Document doc)
        {
            GeometryElement geometry = doc.GetElement(r)?.get_Geometry(new Options { ComputeReferences = true });
            if (geometry == null || r.GlobalPoint == null)
                return null;
            return geometry.OfType<Solid>().SelectMany(s => s.Faces)
                .Select(f => (face: f, hit: f.Project(r.GlobalPoint))).Where(x => x.hit != null)
                .OrderBy(x => x.hit.Distance).Select(x => x.face).FirstOrDefault();
        }

        public static Plane CreatePlane(XYZ normal, XYZ origin, Document doc) => Plane.CreateByNormalAndOrigin(normal, origin);

        /// <summary>The six planes of the box widened by margin, normals inward.</summary>
        public static List<Plane> CreateBoundingPlanes(BoundingBoxXYZ box, double margin, Document doc)
        {
            if (box == null)
                return new List<Plane>();
            XYZ min = box.Min - new XYZ(margin, margin, margin), max = box.Max + new XYZ(margin, margin, margin);
            return new List<Plane>
            {
                Plane.CreateByNormalAndOrigin(XYZ.BasisX, min), Plane.CreateByNormalAndOrigin(XYZ.BasisY, min), Plane.CreateByNormalAndOrigin(XYZ.BasisZ, min),
                Plane.CreateByNormalAndOrigin(-XYZ.BasisX, max), Plane.CreateByNormalAndOrigin(-XYZ.BasisY, max), Plane.CreateByNormalAndOrigin(-XYZ.BasisZ, max),
            };
        }

        /// <summary>Whether the points agree to the given number of decimals in every coordinate.</summary>
        public static bool IsAlmostEqual(XYZ a, XYZ b, int digits)
        {
            double tolerance = Math.Pow(10, -digits);
            return Math.Abs(a.X - b.X) < tolerance && Math.Abs(a.Y - b.Y) < tolerance && Math.Abs(a.Z - b.Z) < tolerance;
        }
    }
}
