using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.IO;
using System.Linq;

namespace Support
{
    /// <summary>
    /// View helpers: the active UI view, the ray test of the hit test, and the DXF export of the view.
    /// </summary>
    internal sealed partial class RevitConstants
    {
        /// <summary>Whether the active view has elements hidden for now (a temporary hide/isolate).</summary>
        public static bool IsTemporaryVisible(Document doc) => doc.ActiveView != null && doc.ActiveView.IsInTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);

        /// <summary>
        /// Asks the user for a point: on the work plane (snap 0) or on an element (snap 1); cancel is set
        /// when the user escapes.
        /// </summary>
        public static void PickPoint(UIApplication uiapp, int snap, string prompt, out XYZ point, out bool cancel)
        {
            point = null;
            cancel = false;
            try
            {
                var sel = uiapp.ActiveUIDocument.Selection;
                point = snap == 0 ? sel.PickPoint(prompt) : sel.PickObject(Autodesk.Revit.UI.Selection.ObjectType.PointOnElement, prompt).GlobalPoint;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                cancel = true;
            }
        }

        /// <summary>
        /// A length in the unit chosen from the list (decimal feet, inches, yards, metres, millimetres,
        /// centimetres, US survey feet) in feet.
        /// </summary>
        public static double ToInternalUnits(int unit, double value)
        {
            switch (unit)
            {
                case 1: return value / 12.0;
                case 2: return value * 3.0;
                case 3: return UnitMath.ConvertMetersToFeet(value);
                case 4: return UnitMath.ConvertMetersToFeet(value / 1000.0);
                case 5: return UnitMath.ConvertMetersToFeet(value / 100.0);
                case 6: return UnitMath.ConvertSurveyFeetToFeet(value);
                default: return value;
            }
        }

        public static UIView GetActiveUIView(UIDocument uidoc) =>
            uidoc.GetOpenUIViews().FirstOrDefault(v => v.ViewId == uidoc.ActiveView.Id);

        /// <summary>
        /// Whether the segment from start to end crosses the box min..max (slab test); hit is the entry point.
        /// </summary>
        public static bool RayBoxIntersection(XYZ min, XYZ max, XYZ start, XYZ end, ref XYZ hit)
        {
            double[] lo = { min.X, min.Y, min.Z }, hi = { max.X, max.Y, max.Z };
            double[] s = { start.X, start.Y, start.Z }, d = { end.X - start.X, end.Y - start.Y, end.Z - start.Z };
            double t0 = 0.0, t1 = 1.0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < CompareEpsilon)
                {
                    if (s[i] < lo[i] || s[i] > hi[i])
                        return false;
                    continue;
                }
                double a = (lo[i] - s[i]) / d[i], b = (hi[i] - s[i]) / d[i];
                if (a > b) { double t = a; a = b; b = t; }
                t0 = Math.Max(t0, a);
                t1 = Math.Min(t1, b);
                if (t0 > t1)
                    return false;
            }
            hit = start + (end - start) * t0;
            return true;
        }

        /// <summary>
        /// Exports the active view as DXF into folder (the document's folder when null) under name (the
        /// document's title when empty).
        /// </summary>
        public static bool ExportViewDxf(Document doc, string folder, string name)
        {
            if (string.IsNullOrEmpty(folder))
                folder = string.IsNullOrEmpty(doc.PathName) ? Path.GetTempPath() : Path.GetDirectoryName(doc.PathName);
            if (string.IsNullOrEmpty(name))
                name = Path.GetFileNameWithoutExtension(doc.Title);
            return doc.Export(folder, name, new[] { doc.ActiveView.Id }, new DXFExportOptions());
        }
    }
}
