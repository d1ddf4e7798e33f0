/*
 * AllowElement applies its narrowing in a fixed priority: a non-empty PointList_ decides alone by
 * block id, then allValrelio_ admits everything, and only otherwise does the name returned by
 * name_Family_VALRELIO select a system to look up in ts_, or the cp_ flag. The second constructor
 * sets both flags and leaves ts_ empty, so there only the point list matters. AllowReference works
 * apart from this and admits references whose geometry is an edge or a face.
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
    /// Selection filter that admits only generic-model point blocks whose family name contains
    /// "VALRELIO", narrowed further by system type, control-point flag or an explicit point list.
    /// </summary>
    sealed class VALRELIOFilter : ISelectionFilter
    {
        bool cp_;
        bool allValrelio_;
        List<MepSystem> ts_;
        List<LocationPointRev> PointList_ = new List<LocationPointRev>();
        Document Doc;

        public VALRELIOFilter(List<MepSystem> ts, bool cp, bool allValrelio, Document doc)
        {
            cp_ = cp;
            allValrelio_ = allValrelio;
            // Copies the list, so later changes to the caller's list do not alter the filter; a
            // null ts throws here.
            ts_ = new List<MepSystem>(ts);
            Doc = doc;
        }

        public VALRELIOFilter(List<LocationPointRev> pointList, Document doc)
        {
            cp_ = true;
            allValrelio_ = true;
            ts_ = new List<MepSystem>();
            // Keeps the caller's list itself, so points added to it later still count.
            PointList_ = pointList;
            Doc = doc;
        }
        public bool AllowElement(Element e)
        {
            var fs = RevitConstants.GetElement(e.GetTypeId(), e.Document) as FamilySymbol;

            if (fs == null)
                return false;

            if (e.Category == null)
                return false;

            var result = e.Category.Id.Value == (long)BuiltInCategory.OST_GenericModel && fs.Family.Name.Contains("VALRELIO");

            if (result)
            {
                if (PointList_.Count() > 0)
                    result = PointList_.Any(lp => lp.BlockId_ == e.Id);
                else if (allValrelio_)
                    result = true;
                else
                {
                    // Names are told apart by length and content; a recognised name whose system
                    // is not selected is the only way an element is rejected in this branch.
                    var n = e.Name.name_Family_VALRELIO();

                    if (n != null)
                    {
                        switch (n.Length)
                        {
                            // Seven-character names share this branch and split on their second
                            // letter, e.g. DUCT PT has U there; DOOR PT and WALL PT both answer to
                            // WALL, and any other seven-letter name passes.
                            case 7:
                                switch (n[1])
                                {
                                    case 'U' when n.Contains("DUCT PT"):
                                        result = ts_.Contains(MepSystem.DUCT);
                                        break;
                                    case 'I' when n.Contains("PIPE PT"):
                                        result = ts_.Contains(MepSystem.PIPE);
                                        break;
                                    case 'O' when n.Contains("DOOR PT"):
                                    case 'A' when n.Contains("WALL PT"):
                                        result = ts_.Contains(MepSystem.WALL);
                                        break;
                                    default:
                                        result = true;
                                        break;
                                }
                                break;
                            case 13 when n.Contains("ELECTRICAL PT"):
                                result = ts_.Contains(MepSystem.ELEC);
                                break;
                            case 9 when n.Contains("SLEEVE PT"):
                                result = ts_.Contains(MepSystem.SLEEVE);
                                break;
                            case 10 when n.Contains("CONTROL PT"):
                                result = cp_;
                                break;
                            // Unrecognised lengths pass, as does a null name.
                            default:
                                result = true;
                                break;
                        }
                    }
                    else
                        result = true;
                }
            }

            return result;
        }


        public bool AllowReference(Reference r, XYZ p)
        {
            // Each branch resolves the reference again; anything other than an edge or face,
            // including a reference that resolves to nothing, is refused.
            if (RevitConstants.GetGeomFromRef(r, Doc) == null)
                return false;
            else if (RevitConstants.GetGeomFromRef(r, Doc) is Edge)
                return true;
            else if (RevitConstants.GetGeomFromRef(r, Doc) is Face)
                return true;

            return false;
        }
    }
}
