/*
 * Revit external command that gathers pipes from the current selection, from interactive picking,
 * by pipe type name, or from the whole model, then places adaptive family instances as numbered
 * markers on them. Execute runs AddPipePts inside one manual transaction, which is committed on
 * success and rolled back on a false result or any exception. AddPipePts shows an options dialog,
 * saves the choices to user settings, and builds the marker positions. Positions can be the pipe
 * ends, points spaced along the run, or the points where the run enters and leaves walls, floors,
 * parts and wall foundations. It then creates instances only at points not already holding a
 * marker and stores the next free mark number through ProjectParameterWriter.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Application = Autodesk.Revit.ApplicationServices.Application;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Support;

namespace PelviDex
{
    [Transaction(TransactionMode.Manual)] [Regeneration(RegenerationOption.Manual)]
    public class CmdPipeStubUps : IExternalCommand
    {
        // Instance variables
        private ExternalCommandData m_revit = null;
        /// <summary>
        /// Pipes to be marked. It is first filled from the current selection, and every selection
        /// mode except 4 clears it and refills it, so mode 4 works on the preselected pipes only.
        /// </summary>
        List<Element> SelElements = new List<Element>();
        /// <summary>
        /// Starts as a single space and has failure text appended, so a reported message reads like
        /// " Canceled"; some false returns append nothing and report just the space.
        /// </summary>
        string m_errorMessage = " ";

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // A failed license check returns before any transaction is opened, so the document is
            // never touched.
            if (!RevitMainApp.ModuleSecurity.CheckLicense()) { msg = "License could not be found."; return Result.Failed; }

            m_revit = cmdData;
            Result rc = Result.Succeeded;
            using Transaction oTx = new Transaction(m_revit.Application.ActiveUIDocument.Document);
            oTx.Start("Mark Pipe");
            try
            {
                m_revit = cmdData;
                // A false result is turned into a failed command with the accumulated message,
                // which makes the step below roll back every instance created so far.
                if (!AddPipePts()) { msg = m_errorMessage; rc = Result.Failed; }
            }
            catch (Exception ex) { msg = ex.Message; rc = Result.Failed; }
            // Rolling back on failure discards all markers placed in this run, including those
            // created before the failing step, so a run either completes fully or leaves the model
            // unchanged.
            if (rc == Result.Failed) { TransactionStatus cy = oTx.RollBack(); } else { TransactionStatus by = oTx.Commit(); }

            return rc;
        }

        internal bool AddPipePts()
        {
            UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = m_revit.Application.ActiveUIDocument.Document;
            // Only Pipe elements from the current selection are kept; any other selected
            // categories are ignored.
            foreach (Element oElem in RevitConstants.Get_Elements(uidoc.Selection.GetElementIds(), doc))
            {
                if (oElem is Pipe) { SelElements.Add(oElem); }
            }
            var ofrm = new ConduitPointOptions();
            // With pipes preselected, the dialog loads from the active view using the first pipe
            // as its reference element; otherwise it gets the first linked Revit model in the
            // active view, if there is one.
            if (SelElements.Count > 0) {
                ofrm.bLoadActiveViewElems = true;
                ofrm.ActiveViewElem = SelElements[0];
            }
            else { List<Element> oRefPts = RevitConstants.colActiveViewRVTLinks(doc); if (oRefPts.Count > 0) ofrm.ActiveViewElem = oRefPts[0]; }
            ofrm.ActiveDocument = doc;
            ofrm.Title = "Pipe Pt";
            ofrm.SchedFormat = false;
            ofrm.Prompt = "Add Pipe Run Points:";
            // The dialog is seeded with the previous run's choices read from user settings, which
            // are written back after it closes.
            ofrm.UserPrefsProject = Properties.Settings.Default.TSConduitRunPts_NamingOpt;
            ofrm.LevelPrefsUser = Properties.Settings.Default.TSConduitRunPts_TagLocation;
            ofrm.LevelPrefsRevit = Properties.Settings.Default.TSConduitRunPts_Direction;
            ofrm.ActiveDocPrefs = Properties.Settings.Default.TSConduitRunPts_SelectMode;
            ofrm.ActiveViewPrefs = Properties.Settings.Default.TSConduitRunPts_ByType;
            ofrm.TextFootagePrefs = Properties.Settings.Default.TSConduitRunPts_Footage;
            ofrm.ActionOptsTitle = "Marking Style:";
            ofrm.ActionOpts = new List<string>() { "Along Run", "Top/Start", "Bottom/End", "Both T/S B/E", "Clash/Intersections" };
            ofrm.DirectionTitle = "Filter by direction:";
            ofrm.DirectionOpts = new List<string>() { "All", "Horizontal", "Vertical" };
            ofrm.TextTitle = Properties.Settings.Default.MarkPropertiesPts_Append;
            ofrm.TextDescription = "Append Diameter to description?"; ofrm.TextFootageTitle = "Offset Top"; ofrm.TextFootageQty = "Offset Bottom";
            ofrm.ShowCheckBoxBegin = true;
            ofrm.ShowCheckBoxEnd = true;
            var gap = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            DialogResult result = ofrm.ShowDialog(new Utils.RevWindowHandle(gap));
            // Cancelling returns true rather than false, so Execute commits an unchanged
            // transaction and reports no error.
            if (result == DialogResult.Cancel || result == DialogResult.Abort) { return true; }
            // oMp is the candidate next mark number, and holdMp keeps its starting value so the
            // end of the method can tell whether any mark was used.
            int oMp = (int)ofrm.intPromptStart;
            int holdMp = oMp;
            int selType = ofrm.intOption1;
            int selShape = ofrm.intLocation;
            int selOrient = ofrm.intDirectionOpt1;
            int selDir = ofrm.intListSource;
            int ptOffset = ofrm.intTextFootage;
            double dClash = ofrm.dblOffsetTop;
            double dSlope = ofrm.dblOffsetBottom;
            string sDir = ofrm.sTextName;
            string sTargetArea = ofrm.sTextMult;
            string sFamType = ofrm.sTextSuffix;
            bool bAppendDia = ofrm.bAppendDia;
            bool bClash1 = ofrm.bcheckBoxTop;
            // bClashRm is true when either checkbox is set and enables the half-diameter vertical
            // shift applied to each pipe below.
            bool bClash2 = ofrm.bcheckBoxBot; bool bClashRm = bClash1 | bClash2;
            Properties.Settings.Default.TSConduitRunPts_NamingOpt = ofrm.intListSource;
            Properties.Settings.Default.TSConduitRunPts_TagLocation = ofrm.intLocation;
            Properties.Settings.Default.TSConduitRunPts_Direction = ofrm.intDirectionOpt1;
            // Option values are folded into two stored settings: for example, option 2 stores
            // SelectMode 2 and ByType true, while option 3 stores SelectMode 1 and ByType false.
            Properties.Settings.Default.TSConduitRunPts_SelectMode = ofrm.intOption1 == 0 || ofrm.intOption1 == 3 ? 1 : 2;
            Properties.Settings.Default.TSConduitRunPts_ByType = ofrm.intOption1 == 0 || ofrm.intOption1 == 2;
            Properties.Settings.Default.MarkPropertiesPts_Append = ofrm.bAppendDia;
            Properties.Settings.Default.TSConduitRunPts_Footage = ofrm.intTextFootage;
            Properties.Settings.Default.Save();
            bool bNoFloorST = ofrm.bCheckClash;
            bool bKeepDir = ofrm.bCheckHost;


            //All
            if (selType == 0)
            {
                // Mode 0 gathers the distinct type names of all pipes in the model, sorts them,
                // lets the user tick some, and then takes every pipe of the ticked types without
                // picking. If the model has no pipes the list stays empty and the empty-selection
                // check below ends the run.
                SelElements.Clear();
                List<string> oSeTs = new List<string>();
                foreach (Element oE in RevitConstants.GetElementsOfCategory(doc, BuiltInCategory.OST_PipeCurves))
                {
                    Pipe oP = oE as Pipe;
                    if (oP != null)
                    {
                        if (!oSeTs.Contains(oP.Name)) { oSeTs.Add(oP.Name); }
                    }
                }
                oSeTs.Sort();
                if (oSeTs.Count > 0)
                {
                    ListSelectionOptions sForm = new ListSelectionOptions();
                    sForm.Text = "Select Types:"; sForm.iSizeOpt = 2;
                    sForm.ItemList.AddRange(oSeTs);
                    // Choosing nothing in the list returns false with no added text, so the
                    // command fails and rolls back.
                    DialogResult sresult = sForm.ShowDialog(new Utils.RevWindowHandle(gap)); if (sForm.SelectedItems.Count == 0) { return false; }
                    List<string> lSeTsIn = new List<string>(sForm.SelectedItems);
                    foreach (Element oE in RevitConstants.GetElementsOfCategory(doc, BuiltInCategory.OST_PipeCurves))
                    {
                        Pipe oP = oE as Pipe;
                        if (oP != null)
                        {
                            if (lSeTsIn.Contains(oP.Name)) { SelElements.Add(oP); }
                        }
                    }
                }
            }
            //Selection
            else if (selType == 1)
            {
                SelElements.Clear();
                ISelectionFilter oSelFltr;
                // The filter's numeric arguments carry the same 15 and 85 limits used by mode 3,
                // with -1 for the side that is not used; orientation 0 uses the default filter.
                if (selOrient == 2) { oSelFltr = new Utils.PipeFilter(-1, 85); }
                else if (selOrient == 1) { oSelFltr = new Utils.PipeFilter(15, -1); }
                else { oSelFltr = new Utils.PipeFilter(); }
                // In the Revit API, pressing ESC during PickObjects throws a cancellation
                // exception, which Execute catches and reports as a failure with rollback.
                foreach (Reference oPik in uidoc.Selection.PickObjects(ObjectType.Element, oSelFltr, "Please select Pipe Runs. ESC for Cancel."))
                {
                    SelElements.Add(RevitConstants.GetElement(oPik, doc));
                }
            }
            //types
            else if (selType == 2)
            {
                // Mode 2 combines the two modes before it: the user first picks type names from a
                // list, then picks pipes interactively with a filter limited to those types and
                // the chosen orientation.
                SelElements.Clear();
                List<string> oSeTs = new List<string>();
                foreach (Element oE in RevitConstants.GetElementsOfCategory(doc, BuiltInCategory.OST_PipeCurves))
                {
                    Pipe oP = oE as Pipe;
                    if (oP != null) { if (!oSeTs.Contains(oP.Name)) { oSeTs.Add(oP.Name); } }
                }
                oSeTs.Sort();
                if (oSeTs.Count > 0)
                {
                    ListSelectionOptions sForm = new ListSelectionOptions();
                    sForm.Text = "Select Pipe Types:"; sForm.iSizeOpt = 2;
                    sForm.ItemList.AddRange(oSeTs);
                    DialogResult sresult = sForm.ShowDialog(new Utils.RevWindowHandle(gap)); if (sForm.SelectedItems.Count == 0) { return false; }
                    List<string> lSeTsIn = new List<string>(sForm.SelectedItems);
                    ISelectionFilter ospfltrt;
                    if (selOrient == 2) { ospfltrt = new Utils.PipeFilter(lSeTsIn, -1, 85); }
                    else if (selOrient == 1) { ospfltrt = new Utils.PipeFilter(lSeTsIn, 15, -1); }
                    else { ospfltrt = new Utils.PipeFilter(lSeTsIn, -1, -1); }
                    foreach (Reference oPik in uidoc.Selection.PickObjects(ObjectType.Element, ospfltrt, "Please select Pipe Runs. ESC for Cancel."))
                    {
                        SelElements.Add(RevitConstants.GetElement(oPik, doc));
                    }
                }
            }
            else if (selType == 3)
            {
                SelElements.Clear();
                foreach (Element oE in RevitConstants.GetElementsOfCategory(doc, BuiltInCategory.OST_PipeCurves))
                {
                    Pipe oP = oE as Pipe;
                    if (oP != null)
                    {
                        // Orientation 1 keeps pipes whose end-to-end angle is below 15, and
                        // orientation 2 keeps those above 85. A pipe at an angle of 45 is
                        // therefore kept by neither and is marked only when orientation 0 is
                        // chosen.
                        if (selOrient == 1)
                        {
                            LocationCurve locCrv = oP.Location as LocationCurve;
                            if (RevitConstants.AngleBetween2Line(locCrv.Curve.GetEndPoint(0), locCrv.Curve.GetEndPoint(1)) < 15) { SelElements.Add(oP); }
                        }
                        else if (selOrient == 2)
                        {
                            LocationCurve locCrv = oP.Location as LocationCurve;
                            if (RevitConstants.AngleBetween2Line(locCrv.Curve.GetEndPoint(0), locCrv.Curve.GetEndPoint(1)) > 85) { SelElements.Add(oP); }
                        }
                        else
                        {
                            SelElements.Add(oP);
                        }
                    }
                }
            }
            else if (selType == 4)
            {

            }
            else { m_errorMessage = m_errorMessage + "Canceled"; return false; }
            //RUN
            if (SelElements.Count == 0) { m_errorMessage = m_errorMessage + "Please select Pipe Runs"; return false; }
            // Existing marker instances supply their point coordinates (oPSet) and mark strings
            // (sMs), so new markers skip occupied points and reuse no mark already in use.
            List<Element> moPs = DRADATOR.ModelRev.LocationPointRev.GetBlocks(doc, false, false);
            List<XYZ> oPSet = new List<XYZ>();
            HashSet<string> sMs = new HashSet<string>();
            RevitConstants.CollectPointData(moPs, ref oPSet, ref sMs);
            Options oOptns = new Options(); oOptns.ComputeReferences = true;
            // The writer is opened before the loop so that the end of the method can record the
            // next starting mark number under the family's key.
            var ostr = new ProjectParameterWriter(doc);

            // oTPs, sAuts and sDias are parallel lists: every addition appends to all three, so
            // index i gives a point, its description text and its formatted diameter.
            List<XYZ> oTPs = new List<XYZ>();
            List<string> sAuts = new List<string>();
            List<string> sDias = new List<string>();
            List<Element> oFloros = new List<Element>();
            // Only the intersection style needs host geometry, so the wall foundations, floors,
            // parts and walls are collected once here rather than for each pipe.
            if (selShape == 4) {
                //add floors, walls clash walls
                foreach (Element oFldrs in RevitConstants.WallFoundations_Values(doc))
                {
                    WallFoundation oFF = oFldrs as WallFoundation;
                    if (oFF != null) { oFloros.Add(oFF); }
                }
                List<Element> oFlors = RevitConstants.Floors_Values(doc);
                foreach (Element oFldrs in oFlors)
                {
                    Floor oF = oFldrs as Floor;
                    if (oF != null) { oFloros.Add(oF); }
                }
                foreach (Element oFldrs in RevitConstants.Parts_Values(doc))
                {
                    Part oF = oFldrs as Part;
                    if (oF != null) { oFloros.Add(oF); }
                }
                RevitConstants.UpdateParts(doc);
                foreach (Element oFldrs in oFlors)
                {
                    Part oF = oFldrs as Part;
                    if (oF != null) { oFloros.Add(oF); }
                }
                foreach (Element oFldrs in RevitConstants.GetElementsOfCategory(doc, BuiltInCategory.OST_Walls))
                {
                    Wall oF = oFldrs as Wall;
                    if (oF != null) { oFloros.Add(oF); }
                }
            }
            foreach (Pipe oPipe in SelElements)
            {
                string sAut = "";
                if (selDir == 1)
                {
                    // A label text containing "@" is passed to ResolveLabel with the pipe, which
                    // may rewrite it per pipe; naming option 0 uses the pipe type name, and any
                    // other option leaves the text empty.
                    sAut = sDir; if (sAut.IndexOf("@") > -1) { RevitConstants.ResolveLabel(oPipe, ref sAut); }
                }
                else if (selDir == 0) { sAut = oPipe.Name; }
                LocationCurve oLnCrv = oPipe.Location as LocationCurve;
                XYZ oNXYZ = oLnCrv.Curve.GetEndPoint(0);
                XYZ oEXYZ = oLnCrv.Curve.GetEndPoint(1);
                // The endpoints are ordered so that oNXYZ is always the lower one and oEXYZ the
                // higher, which fixes what the two end styles below select.
                if (oNXYZ.Z > oEXYZ.Z) { XYZ hold = oNXYZ; oNXYZ = oEXYZ; oEXYZ = hold; }
                double pipeDia = 0;
                if (bClashRm)
                { Parameter oP = oPipe.get_Parameter(BuiltInParameter.RBS_PIPE_OUTER_DIAMETER); pipeDia = (oP != null && oP.HasValue ? oP.AsDouble() : 0); }
                if (pipeDia != 0)
                {
                    // The shift is half the outer diameter, raised when the top box is checked and
                    // lowered when only the bottom box is. For example, an outer diameter of 0.5
                    // becomes -0.25 with only bottom checked, and +0.25 when top is checked,
                    // whether or not bottom is too.
                    if (bClash2 && !bClash1) { pipeDia = -(pipeDia / 2); }
                    if (bClash1) { pipeDia = pipeDia / 2; }
                    if (pipeDia != 0)
                    {
                        oNXYZ = oNXYZ + new XYZ(0, 0, pipeDia); oEXYZ = oEXYZ + new XYZ(0, 0, pipeDia);
                    }
                }

                // Styles 2 and 3 add the lower end and styles 1 and 3 add the upper end. Find is
                // checked first, so an end shared by two connected pipes gets one marker.
                if (selShape == 2 || selShape == 3)
                {
                    if (RevitConstants.Find(oNXYZ, oTPs) == -1) { oTPs.Add(oNXYZ); sDias.Add(RevitConstants.FormatDiameter(oPipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).AsDouble())); sAuts.Add(sAut); }
                }
                if (selShape == 1 || selShape == 3)
                {
                    if (RevitConstants.Find(oEXYZ, oTPs) == -1) { oTPs.Add(oEXYZ); sDias.Add(RevitConstants.FormatDiameter(oPipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).AsDouble())); sAuts.Add(sAut); }
                }
                if (selShape == 0)
                {
                    List<XYZ> oRTPs = new List<XYZ>();
                    // Points are generated along the unshifted location curve using the dialog's
                    // spacing and its two offset values. Unlike the end styles, these points are
                    // added without a Find check, and repeats are caught later against oPSet.
                    RevitConstants.PointsAlongLine(oLnCrv, ptOffset, ref oRTPs, dClash, dSlope);
                    if (oRTPs.Count > 0)
                    {
                        foreach (XYZ oXYZ in oRTPs)
                        {
                            XYZ newXYZ = oXYZ;
                            if (pipeDia != 0)
                            {
                                newXYZ = oXYZ + new XYZ(0, 0, pipeDia);
                            }
                            oTPs.Add(newXYZ); sDias.Add(RevitConstants.FormatDiameter(oPipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).AsDouble())); sAuts.Add(sAut);
                        }
                    }
                }
                // For the intersection style, the pipe curve is intersected with every solid of
                // every collected host. Each segment that lies inside a solid yields an entry
                // point and an exit point.
                if (selShape == 4)
                {
                    foreach (Element oEffct in oFloros)
                    {
                        // References and fine detail level are requested so that the geometry
                        // returned includes the full solids of each host element.
                        Options oOptionsF = new Options(); oOptionsF.ComputeReferences = true; oOptionsF.DetailLevel = ViewDetailLevel.Fine;
                        foreach (GeometryObject oGeometryObject in oEffct.get_Geometry(oOptionsF))
                        {
                            Solid oSld = oGeometryObject as Solid;
                            if (oSld is not null)
                            {
                                SolidCurveIntersectionOptions oXO = new SolidCurveIntersectionOptions();
                                //returns a set of intersections with regions or curve segments of the original lines.
                                SolidCurveIntersection oSCI = oSld.IntersectWithCurve(oLnCrv.Curve, oXO);
                                for (int iSCI = 0; iSCI <= oSCI.SegmentCount - 1; iSCI++)
                                {
                                    Curve setset = oSCI.GetCurveSegment(iSCI);
                                    CurveExtents ieieo = oSCI.GetCurveSegmentExtents(iSCI);
                                    // The segment's start and end parameters are evaluated on the
                                    // pipe's own curve (not normalized), giving points on the
                                    // unshifted centerline, so the diameter shift does not apply
                                    // to this style.
                                    XYZ oNX = oLnCrv.Curve.Evaluate(ieieo.StartParameter, false);
                                    XYZ oCX = oLnCrv.Curve.Evaluate(ieieo.EndParameter, false);
                                    if (RevitConstants.Find(oNX, oTPs) == -1) { oTPs.Add(oNX); sDias.Add(RevitConstants.FormatDiameter(oPipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).AsDouble())); sAuts.Add(sAut); }
                                    if (RevitConstants.Find(oCX, oTPs) == -1) { oTPs.Add(oCX); sDias.Add(RevitConstants.FormatDiameter(oPipe.get_Parameter(BuiltInParameter.RBS_PIPE_DIAMETER_PARAM).AsDouble())); sAuts.Add(sAut); }
                                }
                            }
                        }
                    }
                }

            }
            // The marker family type is looked up by the name in sTargetArea; if none matches, the
            // method returns false and the whole command rolls back.
            FamilySymbol oFS = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilySymbols(doc), sTargetArea);
            if (oFS != null)
            {
                for (int i = 0; i < oTPs.Count; i++)
                {
                    // Points already holding a marker are skipped. Each point placed is added to
                    // oPSet right after creation, which also stops repeated points within this run
                    // from getting a second marker.
                    if (RevitConstants.Find(oTPs[i], oPSet) == -1)
                    {
                        string sAut = sAuts[i];
                        // The mark number advances until its string is not yet in sMs; adding it
                        // also reserves it. For example, starting at 100 with "100" and "101" in
                        // use gives mark 102, and the next candidate is 103.
                        while (!sMs.Add(oMp.ToString())) { oMp++; }
                        int iMark = oMp++;
                        // When appending the diameter is chosen, the description is the formatted
                        // diameter, a space, and then the label.
                        RevitConstants.CreateAdaptiveInstance(oTPs[i], oFS, doc, iMark.ToString(), (bAppendDia ? sDias[i] + " " + sAut : sAut), Properties.Settings.Default.PointLevelParam, "", sTargetArea);
                        oPSet.Add(oTPs[i]);
                    }
                }
                RevitConstants.FinishUpdate(doc);
                // The stored start number is updated only when at least one mark was used, and it
                // saves oMp, the next unused candidate, for the next run with this family.
                if (holdMp < oMp)
                {
                    bool bOk1 = ostr.TagStartNumbers.ContainsKey(ProjectParameterWriter.GetName(sTargetArea)); ostr.TagStartNumbers[ProjectParameterWriter.GetName(sTargetArea)] = oMp; ostr.SaveFile();
                }
                return true;
            }
            return false;
        }
    }
}
