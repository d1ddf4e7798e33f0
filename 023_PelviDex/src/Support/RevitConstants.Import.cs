using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    internal sealed partial class RevitConstants
    {
        /// <summary>The family of that name (as an object: the import dialog's preselected system); null when none.</summary>
        public static object GetFamilyInstanceByName(Document doc, string name) => FamilyNamed(doc, name);

        public static List<Element> GetAllGridsFromModel(Document doc) => FindElementsOfCategory(doc, BuiltInCategory.OST_Grids);

        /// <summary>Whether two points coincide in plan within the tolerance (Z is not compared).</summary>
        public static bool IsEqualXY(XYZ a, XYZ b, double tolerance) => Math.Abs(a.X - b.X) <= tolerance && Math.Abs(a.Y - b.Y) <= tolerance;

        /// <summary>The categories of the loaded families, by name.</summary>
        public static List<string> GetNestableFamilyCategoryNames(Document doc) =>
            GetFamilySymbols(doc).Where(s => s.Category != null).Select(s => s.Category.Name).Distinct().OrderBy(n => n).ToList();

        public static List<Family> GetFamiliesOfCategory(Document doc, string categoryName) =>
            GetFamilySymbols(doc).Where(s => s.Category?.Name == categoryName).Select(s => s.Family).Distinct().ToList();

        /// <summary>The types of these families whose placed instances carry nested VALRELIO points.</summary>
        public static List<FamilySymbol> GetFamilyTypesWithNestedPoints(Document doc, List<Family> families) =>
            new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(fi => families.Contains(fi.Symbol.Family)
                    && fi.GetSubComponentIds().Any(id => (doc.GetElement(id) as FamilyInstance)?.Symbol.Family.Name == "VALRELIO"))
                .Select(fi => fi.Symbol).Distinct().ToList();

        /// <summary>The layout-point type of a point kind: DUCT gives "Duct Pt", NONE the control point type.</summary>
        public static string GetPointFamilyName(string kind) =>
            kind == "NONE" ? "Control Pt" : kind.Substring(0, 1) + kind.Substring(1).ToLowerInvariant() + " Pt";

        /// <summary>A placed point gets the import's description, and its route as the instance comment.</summary>
        public static bool SetClicNamedPointInfo(Document doc, FamilyInstance fi, string description, string route) =>
            SetParameter(GetParameter("PointDescription", fi), description) | SetComment(fi, route);

        /// <summary>Places the point type at the point with its number, description, role, type and route.</summary>
        public static FamilyInstance CreateAdaptiveInstance(XYZ point, FamilySymbol symbol, Document doc, string number, string description, string role, string type, string route = "")
        {
            FamilyInstance fi = doc.Create.NewFamilyInstance(point, symbol, StructuralType.NonStructural);
            SetParameter(GetParameter("PointNumber", fi), number);
            SetParameter(GetParameter("PointDescription", fi), description);
            SetParameter(GetParameter("PointRole", fi), role);
            if (!string.IsNullOrEmpty(type))
                SetParameter(GetParameter("PointType", fi), type);
            SetComment(fi, route);
            return fi;
        }

        private static bool SetComment(Element e, string text) =>
            !string.IsNullOrEmpty(text) && SetParameter(e.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS), text);

        public static void FinishUpdate(Document doc) => doc.Regenerate();
    }
}
