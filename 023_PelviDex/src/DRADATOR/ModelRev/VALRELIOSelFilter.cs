/*
 * AllowElement tries two routes. A VALRELIO generic-model block passes when PointList_ is null or
 * lists its id. When that fails and allowNested_ is set, an element whose type id is among the ids
 * from FillNestedIds passes outright when there is no list, or, with a list, only through a listed
 * nested block. AllowReference admits every reference, so only the element test limits the pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Support;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace DRADATOR.ModelRev
{
    /// <summary>
    /// Selection filter for VALRELIO point blocks that can also admit parent families which nest
    /// such blocks.
    /// </summary>
    sealed class VALRELIOSelFilter : ISelectionFilter
    {
        bool allowNested_;
        List<ElementId> nestedFamIds;
        List<LocationPointRev> PointList_;
        Document Doc;

        public VALRELIOSelFilter(Document doc, bool allowNested = false, List<LocationPointRev> pLst = null)
        {
            this.Doc = doc;
            this.allowNested_ = allowNested;
            // nestedFamIds is built only when nesting is allowed and stays null otherwise;
            // AllowElement reads it only behind the same flag.
            if (allowNested)
                nestedFamIds = RevitConstants.FillNestedIds(doc, true);

            // Null and empty lists differ: null admits every VALRELIO block, while an empty list
            // admits none.
            PointList_ = pLst;
        }

        public bool AllowElement(Element e)
        {
            var fs = RevitConstants.GetElement(e.GetTypeId(), Doc) as FamilySymbol;

            if (fs == null)
                return false;


            if (fs.Family.Name.Contains("VALRELIO"))
            {
                if (e.Category.Id.Value == (long)BuiltInCategory.OST_GenericModel)
                {
                    // A null point list admits every VALRELIO generic-model block; a list restricts
                    // the pick to the block ids it holds.
                    if (PointList_ == null || PointList_.Any(lp => lp.BlockId_ == e.Id))
                        return true;

                }

            }


            // VALRELIO blocks rejected above also reach this point, so such a block whose type is
            // in nestedFamIds can still pass here.
            if(allowNested_)
            {
                if (nestedFamIds.Contains(fs.Id))
                {
                    // paren VALRELIO Block
                    if (PointList_ == null)
                        return true;
                    else
                    {
                        if (e is FamilyInstance fi)
                        {
                            // With a point list, a parent passes only if at least one of its
                            // sub-components is a listed VALRELIO generic-model block.
                            var nestedids = fi.GetSubComponentIds();

                            // Each sub-component's type is looked up in Doc; sub-components
                            // without a family symbol are skipped, and the first listed VALRELIO
                            // generic-model match ends the search.
                            if (nestedids.Count() > 0)
                            {
                                foreach (var eid in nestedids)
                                {
                                    var ee = RevitConstants.GetElement(eid, Doc);
                                    var nfs = RevitConstants.GetElement(ee.GetTypeId(), Doc) as FamilySymbol;
                                    if (nfs != null)
                                    {
                                        if (nfs.Family.Name.Contains("VALRELIO"))
                                        {
                                            if (ee.Category.Id.Value == (long)BuiltInCategory.OST_GenericModel)
                                            {
                                                if (PointList_ == null || PointList_.Any(lp => lp.BlockId_ == eid))
                                                    return true;

                                            }

                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        public bool AllowReference(Reference r, XYZ p)
        {           
            return true;
        }
    }
}
