/*
 * Places numbered adaptive marker instances at points on conduit runs inside one Revit
 * transaction. Execute runs a module check, opens the transaction and calls AddConduitPts,
 * committing only when that returns true and rolling back on false or on a thrown exception.
 * AddConduitPts takes conduits from the current selection and shows an options dialog, then writes
 * the chosen options back to module settings. It builds the conduit set by type list, picking,
 * orientation or the preselection, and computes candidate points: ends, spaced points or clashes
 * with walls, floors and parts. Points that already carry a marker are skipped, used mark numbers
 * are stepped over, and the next free number is stored per marker family type.
 */
#region Namespaces
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using System.Windows.Forms;

using System;
using System.Collections.Generic;
using System.Linq;
using Support;

using View = Autodesk.Revit.DB.View;
#endregion

namespace PelviDex
{
    #region Command: CmdConduitStubUps
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command; Execute creates
    /// and ends its own, so every model change made by AddConduitPts must happen while that
    /// transaction is open.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdConduitStubUps : IExternalCommand
    {
        /// <summary>
        /// Set at the start of Execute and read by AddConduitPts to reach the active document, so
        /// AddConduitPts must not run before Execute has assigned it.
        /// </summary>
        private ExternalCommandData m_revit;
        /// <summary>
        /// Starts as a single space and failure texts are appended to it, so messages read "
        /// Canceled" or " Please select Conduit Runs". A bare space is returned when the type list
        /// closes with nothing chosen or no marker family type matches.
        /// </summary>
        private string m_errorMessage = " ";
        /// <summary>
        /// Conduits to mark. It is first filled from the preselection; selection modes 0 to 3 clear
        /// and refill it, while mode 4 keeps the preselection as is.
        /// </summary>
        List<Element> SelElements = new List<Element>();

        /// <summary>
        /// Returns Succeeded whenever AddConduitPts returns true, including when the user cancels
        /// its dialog, in which case the committed transaction holds no changes; otherwise msg
        /// carries the reason and the transaction is rolled back.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData,
                              ref string msg, ElementSet elems)
        {
            // A false result stops the command before any transaction is opened, so nothing in the
            // model changes.
            if (!RevitMainApp.ModuleSecurity.egh())
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            m_revit = cmdData;
            Result res = Result.Succeeded;

            Document Doc = m_revit.Application.ActiveUIDocument.Document;

            // The using block disposes the transaction on every path, and exactly one of Commit or
            // RollBack is called before that happens.
            using (Transaction transaction = new Transaction(Doc))
            {
                try
                {
                    // Start must come before AddConduitPts because the marker instances it creates
                    // need an open transaction.
                    transaction.Start("Mark Conduit");

                    #region Code Block 1
                    if (!AddConduitPts())
                    {
                        msg = m_errorMessage;
                        res = Result.Failed;
                    }
                    #endregion // Code Block 1
                }
                catch (Exception ex)
                {
                    // Exceptions from inside AddConduitPts land here; for example PickObjects
                    // throws when the user presses ESC during picking, so ESC ends as a failure
                    // carrying the exception text, followed by a rollback.
                    msg = ex.Message;
                    res = Result.Failed;
                }
                if (res == Result.Succeeded)
                {
                    transaction.Commit();
                }
                else
                {
                    transaction.RollBack();
                }
            }

            return res;
        }

        /// <summary>
        /// Returns false with a reason in m_errorMessage, or with only the initial space when the
        /// type list or marker family lookup yields nothing; returns true after placing markers or
        /// when the options dialog is cancelled.
        /// </summary>
        private bool AddConduitPts()
        {
            UIDocument UIdoc = m_revit.Application.ActiveUIDocument;
            Document Doc = m_revit.Application.ActiveUIDocument.Document;

            // Only elements of type Conduit are kept from the current selection; everything else
            // that is selected is ignored.
            foreach (Object Obj in RevitConstants.Get_Elements(UIdoc.Selection.GetElementIds(), Doc))
            {
                if (Obj is Conduit)
                {
                    SelElements.Add((Element)Obj);
                }
            }

            ConduitPointOptions userInput = new ConduitPointOptions();
            // With a preselection the dialog is told to load from the first selected conduit;
            // otherwise it gets the first element of the active-view link list, and gets none when
            // that list is empty.
            if (SelElements.Count > 0)
            {
                userInput.bLoadActiveViewElems = true;
                userInput.ActiveViewElem = SelElements[0];
            }
            else
            {
                List<Element> activeView = RevitConstants.colActiveViewRVTLinks(Doc);
                if (activeView.Count > 0)
                {
                    userInput.ActiveViewElem = activeView[0];
                }
            }

            userInput.ActiveDocument = Doc;
            userInput.Title = "Electrical Pt";
            userInput.SchedFormat = false;
            userInput.Prompt = "Add Conduit Run Points:";
            // Each saved setting seeds the matching dialog control, and the values chosen are
            // written back to the same settings after the dialog closes, so the next run opens
            // with them.
            userInput.UserPrefsProject = RevitMainApp.ModuleSettings.TSConduitRunPts_NamingOpt;
            userInput.LevelPrefsUser = RevitMainApp.ModuleSettings.TSConduitRunPts_TagLocation;
            userInput.LevelPrefsRevit = RevitMainApp.ModuleSettings.TSConduitRunPts_Direction;
            userInput.ActiveDocPrefs = RevitMainApp.ModuleSettings.TSConduitRunPts_SelectMode;
            userInput.ActiveViewPrefs = RevitMainApp.ModuleSettings.TSConduitRunPts_ByType;
            userInput.TextFootagePrefs = RevitMainApp.ModuleSettings.TSConduitRunPts_Footage;
            userInput.ActionOptsTitle = "Marking Style:";
            // The code below reads intLocation in this list order: 0 along run, 1 top/start, 2
            // bottom/end, 3 both ends, 4 clash points.
            userInput.ActionOpts = new List<string>();
            userInput.ActionOpts.Add("Along Run");
            userInput.ActionOpts.Add("Top/Start");
            userInput.ActionOpts.Add("Bottom/End");
            userInput.ActionOpts.Add("Both T/S B/E");
            userInput.ActionOpts.Add("Clash/Intersections");
            userInput.DirectionTitle = "Filter by direction:";
            // Order matters: a directionFilter of 1 is treated as horizontal and 2 as vertical
            // below, and any other value as all.
            userInput.DirectionOpts = new List<string>();
            userInput.DirectionOpts.Add("All");
            userInput.DirectionOpts.Add("Horizontal");
            userInput.DirectionOpts.Add("Vertical");
            userInput.TextTitle = RevitMainApp.ModuleSettings.MarkPropertiesPts_Append;
            userInput.TextDescription = "Append Diameter to description?";
            userInput.TextFootageTitle = "Offset Top";
            userInput.TextFootageQty = "Offset Bottom";
            userInput.ShowCheckBoxBegin = true;
            userInput.ShowCheckBoxEnd = true;

            // The dialog is parented to a window wrapping the current process's main window
            // handle, so it opens modal over Revit.
            IWin32Window revit_window = new Utils.RevWindowHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            DialogResult dialogResult = userInput.ShowDialog(revit_window);

            // Cancel or Abort ends with true, so Execute commits an empty transaction and reports
            // success rather than an error.
            if (dialogResult == System.Windows.Forms.DialogResult.Cancel || dialogResult == System.Windows.Forms.DialogResult.Abort)
            {
                return true;
            }

            // promptIncStart keeps the first proposed mark number so the end of the method can
            // tell whether any number was used.
            int promptInc = userInput.intPromptStart;
            int promptIncStart = promptInc;

            int runSelection = userInput.intOption1;
            int tagLocation = userInput.intLocation;
            int directionFilter = userInput.intDirectionOpt1;
            int namingOpt = userInput.intListSource;
            int footage = userInput.intTextFootage;
            double offsetTop = userInput.dblOffsetTop;
            double offsetBottom = userInput.dblOffsetBottom;
            string textName = userInput.sTextName;
            string textMult = userInput.sTextMult;
            string sufflePrefix = userInput.sTextSuffix;
            bool bAppendDia = userInput.bAppendDia;
            bool bOffsetTopClearHalf = userInput.bcheckBoxTop;
            bool bOffsetBottomClearHalf = userInput.bcheckBoxBot;
            // One flag covering both check boxes decides whether the conduit diameter is read at
            // all.
            bool bOffsetClearHalf = (bOffsetTopClearHalf || bOffsetBottomClearHalf);

            RevitMainApp.ModuleSettings.TSConduitRunPts_NamingOpt = userInput.intListSource;
            RevitMainApp.ModuleSettings.TSConduitRunPts_TagLocation = userInput.intLocation;
            RevitMainApp.ModuleSettings.TSConduitRunPts_Direction = userInput.intDirectionOpt1;
            // Two settings are derived from the selection mode: modes 0 or 3 store 1 and the rest
            // store 2, while modes 0 or 2 store true for by-type. For example mode 2 gives 2 and
            // true, and mode 3 gives 1 and false.
            RevitMainApp.ModuleSettings.TSConduitRunPts_SelectMode = (userInput.intOption1 == 0 || userInput.intOption1 == 3) ? 1 : 2;
            RevitMainApp.ModuleSettings.TSConduitRunPts_ByType = (userInput.intOption1 == 0 || userInput.intOption1 == 2);
            RevitMainApp.ModuleSettings.MarkPropertiesPts_Append = userInput.bAppendDia;
            RevitMainApp.ModuleSettings.TSConduitRunPts_Footage = userInput.intTextFootage;
            // Settings are saved before the conduit set is built, so they persist even if the run
            // later fails or is cancelled during picking.
            RevitMainApp.ModuleSettings.Save();
            bool bClash = userInput.bCheckClash;
            bool bClashHost = userInput.bCheckHost;

            #region get list of elements to Mark
            // Mode 0 marks every conduit in the document whose type name the user ticks; no
            // picking takes place and the direction filter is not applied.
            if (runSelection == 0)
            {
                SelElements.Clear();
                #region Filter
                List<string> lElecTypes = new List<string>();
                // Names are gathered without duplicates and sorted to fill the pick list. When the
                // document has no conduits the list dialog is skipped and SelElements stays empty,
                // which fails below with the select message.
                List<Element> lLst = new List<Element>(new FilteredElementCollector(Doc).OfCategory(BuiltInCategory.OST_Conduit));
                foreach (Conduit con in lLst.OfType<Conduit>())
                {
                    if (!lElecTypes.Contains(con.Name))
                    {
                        lElecTypes.Add(con.Name);
                    }
                }
                lElecTypes.Sort();

                if (lElecTypes.Count() > 0)
                {
                    ListSelectionOptions PipeType = new ListSelectionOptions();
                    PipeType.lstPickListVals.DataSource = lElecTypes;
                    PipeType.Text = "Select Types:";
                    PipeType.iSizeOpt = 2;
                    DialogResult dlgResult = PipeType.ShowDialog(revit_window);
                    // The dialog result itself is not checked; only the selected values decide,
                    // and none selected ends the run with false.
                    if (PipeType.lSelectVals.Count() == 0)
                    {
                        return false;
                    }
                    List<string> sRunFilter = PipeType.lSelectVals.ToList();
                    foreach (Conduit con in lLst.OfType<Conduit>())
                    {
                        if (sRunFilter.Contains(con.Name))
                        {
                            SelElements.Add(con);
                        }
                    }
                }
                #endregion

            }
            #endregion // get list of elements to Mark
            #region search for Vertical, Horizontal, or All Pipe
            else if (runSelection == 1)
            {
                // Mode 1 lets the user pick conduits interactively; the 15 and 85 values also used
                // by mode 3's angle tests go to the filter, horizontal passing 15 in the first
                // slot and vertical 85 in the second.
                SelElements.Clear();
                ISelectionFilter RunFilter;
                if (directionFilter == 2)
                {
                    RunFilter = new Utils.ConduitFilter(-1, 85);
                }
                else if (directionFilter == 1)
                {
                    RunFilter = new Utils.ConduitFilter(15, -1);
                }
                else
                {
                    RunFilter = new Utils.ConduitFilter();
                }
                IList<Reference> RefList = new List<Reference>();
                RefList = UIdoc.Selection.PickObjects(ObjectType.Element, RunFilter, "Please select Conduit Runs. ESC for Cancel.");
                foreach (Reference Selection in RefList)
                {
                    SelElements.Add(Doc.GetElement(Selection));
                }
            }
            #endregion // search for Vertical, Horizontal, or All Pipe
            #region choose pipe run type
            else if (runSelection == 2)
            {
                // Mode 2 combines both: types are chosen first, then the pick filter is built from
                // the chosen names together with the same direction values as mode 1.
                SelElements.Clear();

                #region Filter
                List<string> lElecTypes = new List<string>();
                List<Element> lLst = new List<Element>(new FilteredElementCollector(Doc).OfCategory(BuiltInCategory.OST_Conduit));
                foreach (Conduit con in lLst.OfType<Conduit>())
                {
                    if (!lElecTypes.Contains(con.Name))
                    {
                        lElecTypes.Add(con.Name);
                    }
                }
                lElecTypes.Sort();

                if (lElecTypes.Count() > 0)
                {
                    ListSelectionOptions PipeType = new ListSelectionOptions();
                    PipeType.lstPickListVals.DataSource = lElecTypes;
                    PipeType.Text = "Select Conduit Types:";
                    PipeType.iSizeOpt = 2;
                    DialogResult dlgResult = PipeType.ShowDialog(revit_window);
                    if (PipeType.lSelectVals.Count() == 0)
                    {
                        return false;
                    }
                    List<string> sRunFilter = PipeType.lSelectVals.ToList();
                    #endregion

                    ISelectionFilter RunFilter;
                    if (directionFilter == 2)
                    {
                        RunFilter = new Utils.ConduitFilter(sRunFilter, -1, 85);
                    }
                    else if (directionFilter == 1)
                    {
                        RunFilter = new Utils.ConduitFilter(sRunFilter, 15, -1);
                    }
                    else
                    {
                        RunFilter = new Utils.ConduitFilter(sRunFilter, -1, -1);
                    }
                    IList<Reference> RefList = new List<Reference>();
                    RefList = UIdoc.Selection.PickObjects(ObjectType.Element, RunFilter, "Please select Conduit Runs. ESC for Cancel.");
                    foreach (Reference Selection in RefList)
                    {
                        SelElements.Add(Doc.GetElement(Selection));
                    }
                }
            }
            #endregion
            #region filter by orientation
            else if (runSelection == 3)
            {
                // Mode 3 keeps each conduit in the document whose end-to-end angle from
                // AngleBetween2Line is below 15 for horizontal or above 85 for vertical, and keeps
                // all of them for any other direction. An angle of 10 passes as horizontal, while
                // 50 passes neither filter.
                SelElements.Clear();

                List<Element> lLst = new List<Element>(new FilteredElementCollector(Doc).OfCategory(BuiltInCategory.OST_Conduit));
                foreach (Conduit con in lLst.OfType<Conduit>())
                {
                    if (directionFilter == 1)
                    {
                        #region Horz
                        // The cast assumes each conduit is placed by a curve; its two end points
                        // feed the angle test.
                        LocationCurve As_lCurve = (LocationCurve)con.Location;
                        if (RevitConstants.AngleBetween2Line(As_lCurve.Curve.GetEndPoint(0), As_lCurve.Curve.GetEndPoint(1)) < 15)
                        {
                            SelElements.Add(con);
                        }
                        #endregion
                    }
                    else if (directionFilter == 2)
                    {
                        #region Vert
                        LocationCurve As_lCurve = (LocationCurve)con.Location;
                        if (RevitConstants.AngleBetween2Line(As_lCurve.Curve.GetEndPoint(0), As_lCurve.Curve.GetEndPoint(1)) > 85)
                        {
                            SelElements.Add(con);
                        }
                        #endregion
                    }
                    else
                    {
                        SelElements.Add(con);
                    }
                }
            }
            #endregion // filter by orientation
            #region if none of the above it must cancel
            else if (runSelection != 4)
            {
                m_errorMessage = m_errorMessage + "Canceled";
                return false;
            }
            #endregion // if none of the above it must cancel

            // Reached with an empty set when nothing was preselected in mode 4, no conduit passed
            // the orientation test, or the type choice matched no conduit.
            if (SelElements.Count() == 0)
            {
                m_errorMessage = m_errorMessage + "Please select Conduit Runs";
                return false;
            }

            // Existing marker instances are read so that their positions fill checkedAlready and
            // their marks fill sExistingMarks; placement uses both to skip occupied points and to
            // avoid reusing a mark number.
            List<Element> collectiveElecs = DRADATOR.ModelRev.LocationPointRev.GetBlocks(Doc, false, false);
            List<XYZ> @checkedAlready = new List<XYZ>();
            HashSet<string> sExistingMarks = new HashSet<string>();
            RevitConstants.CollectPointData(collectiveElecs, ref @checkedAlready, ref sExistingMarks);

            Options optionsSetting = new Options();
            // bw holds the per-family next mark numbers, which are updated and saved at the end
            // when at least one mark was placed.
            ProjectParameterWriter bw = new ProjectParameterWriter(Doc);
            optionsSetting.ComputeReferences = true;

            int i;

            // Location, Prefix and Suffix are parallel lists: every Add to Location is paired with
            // one Add to each of the others, so index i describes one marker.
            List<XYZ> @Location = new List<XYZ>();
            List<string> @Suffix = new List<string>();
            List<string> @Prefix = new List<string>();
            List<Element> ElmWall = new List<Element>();
            // For clash marking, walls, wall foundations, floors and parts are gathered once
            // before the conduit loop, since each conduit is tested against the same set; each
            // source is type-checked so only elements of the expected class are kept.
            if (tagLocation == 4)
            {
                #region Wall Break Comparision

                foreach (Element elem in RevitConstants.WallFoundations_Values(Doc))
                {
                    if (elem is WallFoundation)
                    {
                        ElmWall.Add(elem);
                    }
                }
                List<Element> colFloors = RevitConstants.Floors_Values(Doc);
                foreach (Element elem in colFloors)
                {
                    if (elem is Floor)
                    {
                        ElmWall.Add(elem);
                    }
                }
                foreach (Element elem in RevitConstants.Parts_Values(Doc))
                {
                    if (elem is Part)
                    {
                        ElmWall.Add(elem);
                    }
                }
                List<Element> colStructuralParts = RevitConstants.Parts_Structural(Doc);
                foreach (Element elem in colStructuralParts)
                {
                    if (elem is Part)
                    {
                        ElmWall.Add(elem);
                    }
                }
                foreach (Element elem in new FilteredElementCollector(Doc).OfCategory(BuiltInCategory.OST_Walls).ToElements())
                {
                    if (elem is Wall)
                    {
                        ElmWall.Add(elem);
                    }
                }

                #endregion
            }

            foreach (Element e in SelElements)
            {
                Conduit ductElem = (Conduit)e;
                string sBaseSysName = "Conduit Pt";
                // Option 1 uses the user text, resolved through ResolveLabel against the conduit
                // when it contains @. Option 0 uses the conduit's Name, and any other option keeps
                // the fixed default.
                if (namingOpt == 1)
                {
                    sBaseSysName = textName;
                    if (sBaseSysName.IndexOf("@") > -1)
                    {
                        RevitConstants.ResolveLabel(ductElem, ref sBaseSysName);
                    }
                }
                else if (namingOpt == 0)
                {
                    sBaseSysName = ductElem.Name;
                }
                LocationCurve lPipeCurve = (LocationCurve)ductElem.Location;
                XYZ startPt = lPipeCurve.Curve.GetEndPoint(0);
                XYZ endPt = lPipeCurve.Curve.GetEndPoint(1);

                // If the start is higher than the end, switch them
                if (startPt.Z > endPt.Z)
                {
                    XYZ tempPt = startPt;
                    startPt = endPt;
                    endPt = tempPt;
                }

                // dPipeOffset stays 0 when neither box is ticked or the diameter parameter is
                // missing or has no value, leaving the points on the conduit's location curve.
                double dPipeOffset = 0;
                if (bOffsetClearHalf)
                {
                    if (ductElem.get_Parameter(BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM) is Parameter
                        param)
                    {
                        if (param.HasValue)
                        {
                            dPipeOffset = param.AsDouble();
                        }
                    }

                    // The diameter is read once per conduit; bottom gives minus half, top plus
                    // half, and top wins when both are ticked.
                    if (dPipeOffset != 0)
                    {
                        if (bOffsetBottomClearHalf && !bOffsetTopClearHalf)
                        {
                            dPipeOffset = -(dPipeOffset / 2);
                        }
                        if (bOffsetTopClearHalf)
                        {
                            dPipeOffset = dPipeOffset / 2;
                        }
                    }

                    // The same vertical shift moves both end points; for example a diameter of 0.5
                    // with only bottom ticked lowers both by 0.25 in internal units.
                    if (dPipeOffset != 0)
                    {
                        startPt = startPt.Add(new XYZ(0d, 0d, dPipeOffset));
                        endPt = endPt.Add(new XYZ(0d, 0d, dPipeOffset));
                    }
                }


                #region Select Tag Location

                // After the swap above, startPt is the lower point and endPt the higher, so option
                // 2 (bottom) uses startPt and option 1 (top) uses endPt; with equal Z the curve's
                // own order is kept. Each end is added only if Find reports no match in Location,
                // so an end shared by two conduits gets one marker.
                if (tagLocation == 2 || tagLocation == 3)
                {
                    if (RevitConstants.Find(startPt, Location) == -1)
                    {
                        Location.Add(startPt);
                        // Prefix stores the conduit's start level as an id string; end points and
                        // every other point of the conduit use the same start level.
                        Prefix.Add(RevitConstants.ElementIdToString(ductElem.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM).AsElementId()));
                        Suffix.Add(sBaseSysName);
                    }
                }
                if (tagLocation == 1 || tagLocation == 3)
                {
                    if (RevitConstants.Find(endPt, Location) == -1)
                    {
                        Location.Add(endPt);
                        Prefix.Add(RevitConstants.ElementIdToString(ductElem.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM).AsElementId()));
                        Suffix.Add(sBaseSysName);
                    }
                }
                if (tagLocation == 0)
                {
                    #region Tags Along
                    List<XYZ> Points = new List<XYZ>();
                    // PointsAlongLine works on the unshifted location curve, so the diameter
                    // offset is added here to each returned point. These points skip the duplicate
                    // check in Location; a repeat at the same spot is dropped at placement because
                    // placed points go into checkedAlready.
                    RevitConstants.PointsAlongLine(lPipeCurve, footage, ref Points, offsetTop, offsetBottom);
                    if (Points.Count > 0)
                    {
                        foreach (XYZ pt in Points)
                        {
                            XYZ NewPt = pt;
                            if (dPipeOffset != 0)
                            {
                                NewPt = NewPt.Add(new XYZ(0d, 0d, dPipeOffset));
                            }
                            Location.Add(NewPt);
                            Prefix.Add(RevitConstants.ElementIdToString(ductElem.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM).AsElementId()));
                            Suffix.Add(sBaseSysName);
                        }
                    }
                    #endregion
                }
                if (tagLocation == 4)
                {
                    #region Find Clash
                    foreach (Element oElem in ElmWall)
                    {
                        Options opt = new Options();
                        opt.ComputeReferences = true;
                        // Fine detail level is requested so the intersection runs against the most
                        // detailed host geometry.
                        opt.DetailLevel = ViewDetailLevel.Fine;

                        // Only Solid objects found directly in the element's geometry are
                        // intersected; other geometry object kinds fall through the null check.
                        foreach (GeometryObject obj in oElem.get_Geometry(opt))
                        {
                            Solid solidElem = obj as Solid;
                            if (solidElem != null)
                            {
                                #region Faces
                                SolidCurveIntersectionOptions intersectingLine = new SolidCurveIntersectionOptions();
                                // The intersection uses the unshifted location curve, so clash
                                // points ignore the diameter offset. Each inside segment yields
                                // its entering and leaving points, each added once; a run crossing
                                // a 0.7-thick wall at right angles gives two markers 0.7 apart.
                                SolidCurveIntersection lineIntersecting = solidElem.IntersectWithCurve(lPipeCurve.Curve, intersectingLine);
                                for (int p_no = 0; p_no <= lineIntersecting.SegmentCount - 1; p_no++)
                                {
                                    lineIntersecting.GetCurveSegment(p_no);
                                    CurveExtents results = lineIntersecting.GetCurveSegmentExtents(p_no);
                                    // The extents are passed as raw, not normalized, curve
                                    // parameters.
                                    XYZ clashStart = lPipeCurve.Curve.Evaluate(results.StartParameter, false);
                                    XYZ clashEnd = lPipeCurve.Curve.Evaluate(results.EndParameter, false);
                                    if (RevitConstants.Find(clashStart, Location) == -1)
                                    {
                                        Location.Add(clashStart);
                                        Prefix.Add(RevitConstants.ElementIdToString(ductElem.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM).AsElementId()));
                                        Suffix.Add(sBaseSysName);
                                    }
                                    if (RevitConstants.Find(clashEnd, Location) == -1)
                                    {
                                        Location.Add(clashEnd);
                                        Prefix.Add(RevitConstants.ElementIdToString(ductElem.get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM).AsElementId()));
                                        Suffix.Add(sBaseSysName);
                                    }
                                }
                                #endregion
                            }
                        }
                    }

                    #endregion
                }
                #endregion
            }

            // The marker family type is looked up by the text chosen in the dialog; if none
            // matches, the method returns false before any instance exists, and Execute rolls back
            // with only the initial space as its message.
            FamilySymbol TextLocSC = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilies(Doc), textMult);
            if (TextLocSC is null)
            {
                return false;
            }
            else
            {
                // Locations already holding a marker, whether from before the run or placed
                // earlier in this loop, are skipped, because each placed point is appended to
                // checkedAlready.
                for (i = 0; i < Location.Count; i++)
                {
                    if (RevitConstants.Find(Location[i], @checkedAlready) == -1)
                    {
                        string sConnectDia = Suffix[i];
                        // HashSet.Add returns false for a mark already in use, so promptInc climbs
                        // to the first free number. Starting at 5 with 5 and 6 taken, both fail, 7
                        // is added and used, and promptInc ends at 8 for the next marker.
                        while (!sExistingMarks.Add(promptInc.ToString()))
                        {
                            promptInc++;
                        }
                        // The description is the name alone, or the Prefix level text, a space and
                        // the name when bAppendDia is set; the label prefix comes from module
                        // settings.
                        RevitConstants.CreateAdaptiveInstance(Location[i],
                                                            TextLocSC,
                                                            Doc,
                                                            (promptInc++).ToString(),
                                                            bAppendDia ? Prefix[i] + " " + sConnectDia : sConnectDia,
                                                            RevitMainApp.ModuleSettings.Marking_LabelPrefix,
                                                            "", textMult);
                        @checkedAlready.Add(Location[i]);
                    }
                }

                RevitConstants.FinishUpdate(Doc);

                // Only when at least one mark number was consumed is the stored start number for
                // this family type replaced by promptInc, the next candidate, and written to file;
                // a run that places nothing leaves the stored value alone.
                if (promptIncStart < promptInc)
                {
                    bool bMarkSetExists = bw.TagStartNumbers.ContainsKey(ProjectParameterWriter.GetName(textMult));
                    bw.TagStartNumbers[ProjectParameterWriter.GetName(textMult)] = promptInc;
                    bw.SaveFile();
                }

                return true;
            }
        }

    }
    #endregion // Command: CmdConduitStubUps

}
