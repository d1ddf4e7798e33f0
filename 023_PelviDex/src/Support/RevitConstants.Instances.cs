using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Support
{
    /// <summary>
    /// Look-ups and placement of the family-instance points (CmdAddInstancePts): instances of a family,
    /// families by category, the points already in the model, and a new numbered point.
    /// </summary>
    internal sealed partial class RevitConstants
    {
        /// <summary>The element the user picks; null when the pick is cancelled.</summary>
        public static Element PickElement(UIDocument uidoc, string prompt)
        {
            try
            {
                return uidoc.Document.GetElement(uidoc.Selection.PickObject(ObjectType.Element, prompt));
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return null;
            }
        }

        /// <summary>The family with its placed instances.</summary>
        public static KeyValuePair<ElementId, List<Element>> GetFamilyInstances(Document doc, ElementId familyId) =>
            new KeyValuePair<ElementId, List<Element>>(familyId, new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(fi => fi.Symbol.Family.Id == familyId).Cast<Element>().ToList());

        /// <summary>The locations and the point names (PointNumber) of the point elements.</summary>
        public static void CollectPointData(List<Element> points, ref List<XYZ> locations, ref HashSet<string> names)
        {
            foreach (Element e in points)
            {
                XYZ p = GetRevitElementLocation(e.Location);
                if (p != null)
                    locations.Add(p);
                string name = GetParameterString(GetParameter("PointNumber", e));
                if (name.Length > 0)
                    names.Add(name);
            }
        }

        /// <summary>Each "@Name" in the label becomes the value of the element's parameter Name (kept when it has none).</summary>
        public static void ResolveLabel(Element e, ref string label) =>
            label = Regex.Replace(label, @"@(\w+)", m => GetParameter(m.Groups[1].Value, e) is Parameter p ? GetParameterString(p) : m.Value);

        /// <summary>A label as a point description: without the characters Revit names may not hold, trimmed.</summary>
        public static string ToPointName(string label) => Regex.Replace(label ?? "", @"[\\:{}\[\]|;<>?`~]", "").Trim();

        public static List<Family> GetFamilies(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().ToList();

        /// <summary>The type of that name among the families' types, made active; null when none has it.</summary>
        public static FamilySymbol FindFamilySymbol(List<Family> families, string name)
        {
            FamilySymbol symbol = families.SelectMany(f => f.GetFamilySymbolIds().Select(id => f.Document.GetElement(id) as FamilySymbol))
                .FirstOrDefault(s => s != null && s.Name == name);
            if (symbol != null && !symbol.IsActive)
                symbol.Activate();
            return symbol;
        }

        public static List<string> GetFamilyCategoryNames(Document doc) =>
            GetFamilies(doc).Where(f => f.Category != null).Select(f => f.Category.Name).Distinct().OrderBy(n => n).ToList();

        public static List<Family> GetFamiliesInCategory(Document doc, string categoryName) =>
            GetFamilies(doc).Where(f => f.Category != null && f.Category.Name == categoryName).ToList();

        /// <summary>The types of the families whose instances hold a nested point.</summary>
        public static List<FamilySymbol> GetLoadedFamilySymbols(Document doc, List<Family> families)
        {
            List<ElementId> nested = FillNestedIds(doc, true);
            return families.SelectMany(f => f.GetFamilySymbolIds()).Where(nested.Contains).Select(id => (FamilySymbol)doc.GetElement(id)).ToList();
        }
    }
}
