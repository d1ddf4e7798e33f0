using Autodesk.Revit.DB;
using DRADATOR.ModelRev;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SharedUtils
{
    /// <summary>
    /// Checks before a family is exported.
    /// </summary>
    public static class ExportConvert
    {
        /// <summary>
        /// Numbers the family's nested points: a point without a number, or with a number an earlier point
        /// already has, takes the next number after the highest one. Runs in the caller's transaction;
        /// returns how many points were numbered.
        /// </summary>
        public static int CheckNumberNested(Document doc)
        {
            var points = new List<LocationPointRev>();
            var unnumbered = new List<LocationPointRev>();
            var used = new HashSet<string>();
            foreach (Element e in new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)))
            {
                if (Support.RevitConstants.GetParameter("PointNumber", e) == null)
                    continue;
                var lp = new LocationPointRev();
                lp.CreateLocationPointFromBlk(e, doc, false);
                string number = LocationPointRev.GetPointStringFromElement(e)[1];
                if (number.Length == 0 || !used.Add(lp.PointString))
                    unnumbered.Add(lp);
                points.Add(lp);
            }
            double next = points.Except(unnumbered).Select(p => p.PointNumber).DefaultIfEmpty(0).Max() + 1;
            foreach (var lp in unnumbered)
            {
                lp.PointNumber = next++;
                lp.UpdatePointNumber(doc);
            }
            return unnumbered.Count;
        }
    }
}
