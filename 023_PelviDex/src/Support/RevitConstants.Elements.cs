using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Support
{
    /// <summary>
    /// Element, parameter and family look-ups of the point classes.
    /// </summary>
    internal sealed partial class RevitConstants
    {
        /// <summary>How StringTrimmerExt treats the text from the separator on.</summary>
        public enum SuffixOption
        {
            truncate
        }

        public static Element GetElement(ElementId id, Document doc) => id == null ? null : doc.GetElement(id);

        public static List<ElementId> ids(List<Element> elements) => elements.Select(e => e.Id).ToList();

        /// <summary>The element's parameter of that name, ignoring case; null for a null element.</summary>
        public static Parameter GetParameter(string name, Element e)
        {
            if (e == null)
                return null;
            foreach (Parameter p in e.Parameters)
                if (string.Equals(p.Definition.Name, name, StringComparison.OrdinalIgnoreCase))
                    return p;
            return null;
        }

        /// <summary>The parameter's value as text ("" for no parameter or no value).</summary>
        public static string GetParameterString(Parameter p)
        {
            if (p == null || !p.HasValue)
                return "";
            switch (p.StorageType)
            {
                case StorageType.String:
                    return p.AsString() ?? "";
                case StorageType.Double:
                    return p.AsDouble().ToString("G15", CultureInfo.CurrentCulture);
                default:
                    return p.AsValueString() ?? "";
            }
        }

        /// <summary>Writes text into the parameter as its storage type takes it; false when it cannot.</summary>
        public static bool SetParameter(Parameter p, string value)
        {
            if (p == null || p.IsReadOnly)
                return false;
            switch (p.StorageType)
            {
                case StorageType.String:
                    return p.Set(value);
                case StorageType.Double:
                    return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out double d) && p.Set(d);
                case StorageType.Integer:
                    return int.TryParse(value, out int i) && p.Set(i);
                default:
                    return false;
            }
        }

        /// <summary>An element without a description of its own takes its type's PointDescription.</summary>
        public static void GetPointDescription(Element e, ref string description)
        {
            if (!string.IsNullOrEmpty(description))
                return;
            string typeDesc = GetParameterString(GetParameter("PointDescription", e.Document.GetElement(e.GetTypeId())));
            if (typeDesc.Length > 0)
                description = typeDesc;
        }

        public static string GetCategoryName(Category c) => c == null ? "" : c.Name;

        /// <summary>The number in the text (0 when there is none), e.g. 2.5 for "2.5".</summary>
        public static double ConvertToDouble(string text) =>
            double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double d) ? d : 0.0;

        public static string ConvertToString(MepSystem system) => system.ToString();

        public static string GetDescriptionMEPSystemType(MepSystem system) => system.ToString();

        /// <summary>The system named at the start of a point type name ("Duct Pt" gives DUCT); GENERIC otherwise.</summary>
        public static MepSystem MepSystemFromString(string name)
        {
            string upper = (name ?? "").ToUpperInvariant();
            foreach (MepSystem s in Enum.GetValues(typeof(MepSystem)))
                if (upper.StartsWith(s.ToString()))
                    return s;
            return MepSystem.GENERIC;
        }

        public static XYZ GetRevitElementLocation(Location location)
        {
            if (location is LocationPoint lp)
                return lp.Point;
            if (location is LocationCurve lc)
                return (lc.Curve.GetEndPoint(0) + lc.Curve.GetEndPoint(1)) / 2.0;
            return null;
        }

        /// <summary>The placed links of the document, with the transform into host coordinates.</summary>
        public static List<PlacedTransform> GetLinkedTransforms(Document doc) =>
            new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_RvtLinks).OfClass(typeof(Instance)).Cast<Instance>()
                .Select(i => new PlacedTransform { Name = i.Name, Transform = i.GetTransform() }).ToList();

        private static Family FamilyNamed(Document doc, string name) =>
            new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == name);

        /// <summary>The point family (its types are the layout and control points).</summary>
        public static Family GetRevitFamily(Document doc) => FamilyNamed(doc, "VALRELIO");

        /// <summary>The instances of the family in that category, in the active view or the whole document.</summary>
        public static List<Element> GetElementsByFamily(Document doc, BuiltInCategory category, ElementId familyId, bool curViewOnly)
        {
            var collector = curViewOnly && doc.ActiveView != null
                ? new FilteredElementCollector(doc, doc.ActiveView.Id)
                : new FilteredElementCollector(doc);
            return collector.OfCategory(category).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(fi => fi.Symbol.Family.Id == familyId).Cast<Element>().ToList();
        }

        /// <summary>The types of point families that are nested in other instances (allowNested lets their hosts be picked).</summary>
        public static List<ElementId> FillNestedIds(Document doc, bool pointsOnly)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(fi => fi.GetSubComponentIds().Any(id => !pointsOnly
                    || (doc.GetElement(doc.GetElement(id).GetTypeId()) as FamilySymbol)?.Family.Name.Contains("VALRELIO") == true))
                .Select(fi => fi.Symbol.Id).Distinct().ToList();
        }

        /// <summary>The geometry a reference points at (the element itself stands for it here).</summary>
        public static object GetGeomFromRef(Reference r, Document doc) => r == null ? null : doc.GetElement(r);

        /// <summary>The points of the types the user picks from the document's point types (null when none).</summary>
        public static List<object> GetPointsFromFilter(Document doc) => DRADATOR.ModelServices.PointManager.SelectPoints(doc, null);

        /// <summary>Adds the referenced elements to the list.</summary>
        public static void AddElementsFromReferences(IList<Reference> refs, Document doc, ref List<Element> elements)
        {
            foreach (Reference r in refs)
                if (doc.GetElement(r) is Element e)
                    elements.Add(e);
        }

        public static FilteredElementCollector dsa(Document doc, Type type, BuiltInCategory category) =>
            new FilteredElementCollector(doc).OfClass(type).OfCategory(category);

        /// <summary>The elements (not types) of the category.</summary>
        public static IList<Element> Collect_Elements(Document doc, BuiltInCategory category) =>
            new FilteredElementCollector(doc).OfCategory(category).WhereElementIsNotElementType().ToElements();

        public static List<Element> Get_Elements(ICollection<ElementId> ids, Document doc) =>
            ids.Select(doc.GetElement).Where(e => e != null).ToList();

        public static Element LoadElementFromRef(Reference r, Document doc) => doc.GetElement(r);

        /// <summary>The points among the elements selected in the document (those the filter allows).</summary>
        public static List<object> GetSelectedItems(Document doc, Autodesk.Revit.UI.Selection.ISelectionFilter filter)
        {
            var points = new List<object>();
            foreach (ElementId id in new UIDocument(doc).Selection.GetElementIds())
            {
                Element e = doc.GetElement(id);
                var lp = new DRADATOR.ModelRev.LocationPointRev();
                if (e != null && (filter == null || filter.AllowElement(e)) && GetParameter("PointNumber", e) != null
                    && lp.CreateLocationPointFromBlk(e, doc, false))
                    points.Add(lp);
            }
            return points;
        }

        public static Document Doc(Document doc) => doc;

        public static Element GetElement(Reference r, Document doc) => doc.GetElement(r);

        /// <summary>The elements of the ids (those still in the document) as an element set.</summary>
        public static ElementSet GetExistingElementSet(ICollection<ElementId> ids, Document doc)
        {
            var set = new ElementSet();
            foreach (Element e in Get_Elements(ids, doc))
                set.Insert(e);
            return set;
        }

        /// <summary>The point family's type of that name (layout or control point); null when not loaded.</summary>
        public static FamilySymbol FamilySymbol(Document doc, string name) =>
            new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(s => s.Name == name && s.Family.Name == "VALRELIO");

        /// <summary>Places an instance of the type at the point (inside the caller's transaction).</summary>
        public static FamilyInstance FamilyInstance(XYZ point, FamilySymbol symbol, Autodesk.Revit.DB.Structure.StructuralType structuralType) =>
            symbol.Document.Create.NewFamilyInstance(point, symbol, structuralType);

        /// <summary>Writes the point's description, and its number when one is given.</summary>
        public static bool Set_Parameter(Document doc, Element e, string description, string number)
        {
            bool set = SetParameter(GetParameter("PointDescription", e), description);
            if (!string.IsNullOrEmpty(number))
                set &= SetParameter(GetParameter("PointNumber", e), number);
            return set;
        }

        /// <summary>The index of the first point within misalignment tolerance of p; -1 when none is.</summary>
        public static int Find(XYZ p, List<XYZ> points) => points.FindIndex(q => q.DistanceTo(p) < EPS_Misalignment);

        /// <summary>Whether the direction leans up or down more than the tolerance (|Z| above it).</summary>
        public static bool Z_Determine(XYZ direction, double tolerance) => Math.Abs(direction.Z) > tolerance;

        /// <summary>The locations and ids of the point elements.</summary>
        public static void Get_Location_Point_Information(List<Element> points, ref List<XYZ> locations, ref HashSet<string> ids)
        {
            foreach (Element e in points)
            {
                XYZ p = GetRevitElementLocation(e.Location);
                if (p != null)
                    locations.Add(p);
                ids.Add(e.Id.ToString());
            }
        }

        public static bool isFamily(Document doc) => doc != null && doc.IsFamilyDocument;
    }
}
