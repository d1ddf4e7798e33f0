using Autodesk.Revit.DB;
using DRADATOR.ModelRev;
using Support;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PelviDex
{
    /// <summary>
    /// Point look-ups, parameter access, plan geometry and file steps of the report and find/replace
    /// commands.
    /// </summary>
    public static class UtilityFunctions
    {
        /// <summary>The layout points (GTP instances), without control points when noControlPoints is set.</summary>
        public static List<Element> FindPoints(Document doc, bool noControlPoints, bool curViewOnly) =>
            LocationPointRev.GetBlocks(doc, noControlPoints, curViewOnly);

        /// <summary>The control points (VALRELIO "control pt" instances).</summary>
        public static List<Element> FindControlPoints(Document doc, bool curViewOnly) =>
            BuildingControlPoint.GetBlocks(doc, curViewOnly);

        public static string GetParameterValue(Parameter p) => RevitConstants.GetParameterString(p);

        public static bool SetAnyParameterValueByDefinitionName(Parameter p, string value) => RevitConstants.SetParameter(p, value);

        public static ParameterSet GetElementParameters(Element e) => e.Parameters;

        /// <summary>The replacement description as a literal Regex.Replace replacement ('$' escaped).</summary>
        public static string GetDescriptionWithDirectPropUnit(string description) => (description ?? "").Replace("$", "$$");

        public static List<Element> NewElementList() => new List<Element>();

        public static void ElementListAdd(List<Element> list, List<Element> more) => list.AddRange(more);

        public static List<string> ConvertToStringList(IEnumerable<string> items) => items.ToList();

        public static XYZ XYZ2D(double x, double y, double z) => new XYZ(x, y, z);

        /// <summary>The plan vector from a to b (Z dropped).</summary>
        public static XYZ XYZ2D(XYZ a, XYZ b) => new XYZ(b.X - a.X, b.Y - a.Y, 0);

        /// <summary>The normal of the plan the report's angles are measured in.</summary>
        public static XYZ gluePoint() => XYZ.BasisZ;

        /// <summary>The direction the report's angles are measured from (east).</summary>
        public static XYZ XYZ2DSecond() => XYZ.BasisX;

        /// <summary>The angle (radians, 0 to 2 pi, counter-clockwise about normal) from reference to v.</summary>
        public static double InternalAngle2ReportingSystem(XYZ normal, XYZ v, XYZ reference)
        {
            double a = Math.Atan2(normal.DotProduct(reference.CrossProduct(v)), reference.DotProduct(v));
            return a < 0 ? a + 2 * Math.PI : a;
        }

        public static double Round(double value, int digits) => Math.Round(value, digits);

        public static SaveFileDialog CreateSaveFileDialog() => new SaveFileDialog();

        public static DialogResult ShowSaveDialog(SaveFileDialog sfd) => sfd.ShowDialog();

        public static string FullName(FileDialog fd) => fd.FileName;

        public static ProcessStartInfo ExcelProcessStartInfo(string path) => new ProcessStartInfo(path);

        public static Process ProcessStart(ProcessStartInfo info) => Process.Start(info);
    }
}
