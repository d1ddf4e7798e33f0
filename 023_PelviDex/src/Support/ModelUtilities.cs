using Autodesk.Revit.DB;
using DRADATOR.ModelRev;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    /// <summary>
    /// The point sets the renumbering works on, and the retagging of one point type.
    /// </summary>
    public static class ModelUtilities
    {
        /// <summary>The points placed in the model itself (not nested in another instance).</summary>
        public static List<Element> GetPumps(Document doc, bool curViewOnly, bool withControlPoints) =>
            ElementUtils.GetElements(doc, curViewOnly, withControlPoints).Where(e => (e as FamilyInstance)?.SuperComponent == null).ToList();

        /// <summary>The points nested in other family instances.</summary>
        public static List<Element> GetFamilyTypePoints(Document doc, bool curViewOnly) =>
            ElementUtils.GetElements(doc, curViewOnly, true).Where(e => (e as FamilyInstance)?.SuperComponent != null).ToList();

        /// <summary>Numbers the points of the system (sorted from the pattern's corner); how many were numbered.</summary>
        public static int DuctAutoRetag(SortPoints sorter, Document doc, List<Element> points, string system) =>
            sorter.SortPointsFromBlocks(doc, points, system);
    }

    /// <summary>
    /// Transaction, choice and numbering steps of the renumbering.
    /// </summary>
    public static class SharedUtilities
    {
        public static Transaction NewTransaction(Document doc) => new Transaction(doc);

        public static int CustomTaskDialog(string message, string title, List<string> buttons) => VALRELIO.Functions.MessageBox(message, title, buttons);

        public static void SetPointNumber(Element e, string pointString) => LocationPointRev.UpdatePointNumber(e, pointString);
    }
}
