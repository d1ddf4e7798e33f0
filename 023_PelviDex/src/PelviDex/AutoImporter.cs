using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using DRADATOR.ModelRev;
using Support;
using System.Collections.Generic;
using System.Linq;

namespace PelviDex
{
    /// <summary>
    /// Draws imported or monitored points into the model: each point not drawn yet becomes an instance of
    /// the layout-point family type named like its type, numbered and described from the point.
    /// </summary>
    public class AutoImporter
    {
        public List<LocationPointRev> TSPoints { get; set; } = new List<LocationPointRev>();

        /// <summary>Ready when the document has the layout-point family to draw with.</summary>
        public bool Initialize(Document doc)
        {
            return RevitConstants.GetRevitFamily(doc) != null;
        }

        /// <summary>Draws the points that have no element yet; runs in the caller's transaction.</summary>
        public void drawPoints(Document doc)
        {
            Family family = RevitConstants.GetRevitFamily(doc);
            if (family == null)
                return;
            var symbols = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .Where(s => s.Family.Id == family.Id).ToList();
            foreach (LocationPointRev lp in TSPoints.Where(p => p.BlockId_ == null))
            {
                string type = (lp.Type ?? "").ToUpperInvariant();
                FamilySymbol symbol = symbols.FirstOrDefault(s => s.Name.ToUpperInvariant().StartsWith(type)) ?? symbols.FirstOrDefault();
                if (symbol == null)
                    return;
                FamilyInstance fi = doc.Create.NewFamilyInstance(lp.Location, symbol, StructuralType.NonStructural);
                lp.BlockId_ = fi.Id;
                lp.UpdatePointNumber(doc);
                RevitConstants.SetParameter(RevitConstants.GetParameter("PointDescription", fi), lp.PointDesc);
            }
        }
    }
}
