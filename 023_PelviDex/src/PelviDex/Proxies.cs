using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PelviDex
{
    // Call helpers of the point report.

    public static class PointTagParser
    {
        /// <summary>A point's type label from its type name: "Duct Pt" gives "DUCT PT".</summary>
        public static string Parse(string name) => (name ?? "").Trim().ToUpperInvariant();
    }

    public static class MainModel
    {
        public static IWin32Window MainWindow() => DRADATOR.ModelRev.WinUtils.IWin32Window(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
    }

    public static class ProjectDataUtils
    {
        /// <summary>Writes the rows as a tab-separated sheet that Excel opens.</summary>
        public static void BiffCrossReferenceCodeStreamWriter(IWin32Window owner, string path, List<List<string>> rows) =>
            File.WriteAllLines(path, rows.Select(r => string.Join("\t", r)));
    }

    /// <summary>Built but holds nothing the report reads.</summary>
    public class GlueObjectsModifier
    {
    }
}

namespace PelviDex
{
    using Autodesk.Revit.DB;
    using DRADATOR.ModelRev;

    // One-line call helpers of the automated import.

    public static class Holder181
    {
        /// <summary>The dialog's unit options count from 1 in UnitsOfMeasurement order (1 feet, 2 inches, 3 metres, 4 US survey feet).</summary>
        public static XYZ ConvertUnits(XYZ p, int fromOption, int toOption) => LocationPointRev.ConvertPointUOM(p, fromOption - 1, toOption - 1);
    }
}

namespace PelviDex
{
    using System;
    using Autodesk.Revit.DB;
    using DRADATOR.ModelRev;
    using Support;

    // Call helpers of the point import.

    public static class MathXMethods
    {
        /// <summary>Turns the point about Z by a quarter turn for each step of option past none (1 → 0°, 2 → 90°, ...).</summary>
        public static XYZ RotatePoint(XYZ p, int option, int none)
        {
            double a = (option - none) * Math.PI / 2;
            double c = Math.Round(Math.Cos(a)), s = Math.Round(Math.Sin(a));
            return new XYZ(p.X * c - p.Y * s, p.X * s + p.Y * c, p.Z);
        }
    }

    public static class LocationPointMethods
    {
        /// <summary>The point unit of the add-in's settings (LengthUnit, a UnitsOfMeasurement name; feet when unset).</summary>
        public static int GetPointUnits() =>
            (int)(Enum.TryParse(Properties.Settings.Default.LengthUnit, out UnitsOfMeasurement u) ? u : UnitsOfMeasurement.Feet);

        /// <summary>A thousandth of the unit, in feet.</summary>
        public static double GetTolerance(int unit) => LocationPointRev.ConvertPointUOM(new XYZ(0.001, 0, 0), unit, (int)UnitsOfMeasurement.Feet).X;
    }
}

namespace PelviDex
{
    using System.Linq;
    using Autodesk.Revit.UI;
    using DRADATOR.ModelRev;

    // Call helpers of the point export.

    public static class Globals
    {
        /// <summary>Whether the last duplicate check left no point number used twice.</summary>
        public static bool DupPntIDsChecked;
    }

    public static class PointConversion
    {
        /// <summary>How many point numbers are used by more than one layout point (0 when none); records whether none are.</summary>
        public static int GetCountPointsFromListOfCentroids(UIDocument uidoc)
        {
            int duplicated = LocationPointRev.GetBlocks(uidoc.Document, true, false)
                .Select(e => Support.RevitConstants.GetParameterString(Support.RevitConstants.GetParameter("PointNumber", e)))
                .Where(n => n != "").GroupBy(n => n).Count(g => g.Count() > 1);
            Globals.DupPntIDsChecked = duplicated == 0;
            return duplicated;
        }
    }
}
