/*
 * Places adaptive "wall point" family instances at points taken from the geometry of basic walls
 * in the active Revit document. Execute opens a transaction group and calls AddWallPts, which
 * gathers walls from the current selection, a type filter, picking or the whole model, according
 * to choices made in a ConduitPointOptions dialog. For each wall it reads either the wall's own
 * horizontal faces or, through temporarily created parts, the faces of its structural layers. It
 * collects edge ends, edge centres or extra points along edges into parallel lists. It then
 * creates one numbered instance per new location, optionally hosts it and rotates it, and stores
 * the next free mark number for the family type.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using System.Windows.Forms;
using DRADATOR;
using JalreTec;
using System.Collections;
using DRADATOR.ModelRev;
using Support;
#endregion // Namespaces

namespace PelviDex
{
    /// <summary>
    /// Manual transaction mode means the command opens and commits its own transactions, which
    /// AddWallPts does several times inside the group created in Execute.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdAddWallPts : IExternalCommand
    {
        /// <summary>
        /// Set by Execute before AddWallPts runs; AddWallPts reads the active UI document from it.
        /// </summary>
        private ExternalCommandData m_revit;
        private const double precision = 0.0000001;
        /// <summary>
        /// Text handed back to Revit as the failure message when AddWallPts returns false; the
        /// branches append to this starting value rather than replace it.
        /// </summary>
        private string m_errorMessage = " ";
        /// <summary>
        /// Working list of Wall elements. It is first filled with basic walls from the current
        /// selection, and each selection mode except 4 clears and refills it before any points are
        /// computed.
        /// </summary>
        private List<Element> walls = new List<Element>();

        /// <summary>
        /// Entry point Revit calls for the command; maps AddWallPts' outcome and any exception to a
        /// Result, with msg carrying the reason on failure.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Result rc = Result.Succeeded;
            m_revit = cmdData;
            // Without an allowed license the command fails before touching the document or showing
            // any dialog.
            if (!RevitMainApp.ModuleSecurity.CheckAppLicenseAllowedExist())
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            // Every transaction started by AddWallPts (Load, Insert, Rotate, Finish and the
            // rolled-back parts ones) runs inside this group, so Assimilate can later merge them
            // into a single undo step.
            TransactionGroup tg1 = new TransactionGroup(m_revit.Application.ActiveUIDocument.Document);

            try
            {
                // The group must be started before AddWallPts, since Revit transactions opened
                // inside it are only merged if the group is already active.
                TransactionStatus tsstg1 = tg1.Start("Add Wall Points");

                try
                {
                    // A false return leaves the committed changes in place but reports Failed with
                    // m_errorMessage; a true return includes the case where the user cancelled the
                    // options dialog.
                    if (AddWallPts() == false)
                    {
                        msg = m_errorMessage;
                        rc = Result.Failed;
                    }
                    else
                    {
                        rc = Result.Succeeded;
                    }
                }
                catch (Exception ex)
                {
                    // Catches anything thrown during point creation, including the exception Revit
                    // raises when the user presses Escape during PickObjects, and turns it into
                    // the returned message.
                    msg = ErrorHandler.GetResultErrorMessage(ex);
                    rc = Result.Failed;
                }

                // Assimilate runs on both the success and the failure path, so whatever
                // transactions were committed before a failure stay in the model as one undo
                // entry.
                tg1.Assimilate();
            }//end try
            finally
            {
                if (tg1 != null)
                {
                    tg1.Dispose();
                }
            }

            return rc;
        }//end Execute

        /// <summary>
        /// Does the whole job in order: collect walls, ask options, resolve the wall set, compute
        /// candidate points per wall, then load the family type and insert, host, rotate and record
        /// marks. It returns true on dialog cancel or after insertion, and false when no walls
        /// remain, a type list is cancelled, the selection mode is unknown, or the family type is
        /// not found.
        /// </summary>
        private Boolean AddWallPts()
        {
            UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Document doc = uidoc.Document;

            //walls already selected in the model
            foreach (Element eI in RevitConstants.Get_Elements(uidoc.Selection.GetElementIds(), doc))
            {
                // Only basic walls are kept; curtain and stacked walls in the selection are
                // ignored here and in every later gathering branch.
                Wall wall = eI as Wall;
                if (wall != null)
                {
                    if (wall.WallType.Kind == WallKind.Basic)
                    {
                        walls.Add(wall);
                    }
                }
            }

            ConduitPointOptions gVALRELIODialog = new ConduitPointOptions();
            // A non-empty preselection tells the dialog it can offer mode 4 and gives it a sample
            // wall. Otherwise the first wall in the model, if any, is used as the sample.
            if (walls.Count > 0)
            {
                gVALRELIODialog.WallsPreselected = true;
                gVALRELIODialog.SampleElement = walls[0];
            }
            else
            {
                List<Element> allWalls = RevitConstants.GetWalls(doc);
                if (allWalls.Count > 0)
                {
                    gVALRELIODialog.SampleElement = allWalls[0];
                }
            }
            gVALRELIODialog.Document = doc;
            gVALRELIODialog.DefaultTypeName = "Wall Pt";
            gVALRELIODialog.PositionQuestion = "Mark Top, Bottom, or Both?";
            gVALRELIODialog.PositionChoices = new List<string> { "Both", "Bottom", "Top" };
            gVALRELIODialog.PointTypeQuestion = "Mark structure boundaries(Track), exterior boundaries(Finish) for walls, Centerline of Track, or Centerline of Finish?";
            gVALRELIODialog.PointTypeChoices = new List<string> { "Finish Center", "Track Center", "Finish", "Track" };
            gVALRELIODialog.Heading = "Add Wall Family Points:";
            // Defaults come from user settings that are written back further down, so the dialog
            // reopens with the previous run's choices.
            gVALRELIODialog.DefaultMarkMode = Properties.Settings.Default.addWallPointRBPointHostType;
            gVALRELIODialog.DefaultFacePosition = Properties.Settings.Default.addWallPointRBPos2;
            gVALRELIODialog.DefaultDirection = Properties.Settings.Default.addWallDirection;
            gVALRELIODialog.DefaultSource = Properties.Settings.Default.addWallPointRBPos;
            gVALRELIODialog.DefaultFilterByType = Properties.Settings.Default.addWallPointCBWallTypes;
            gVALRELIODialog.DefaultNumberOfPoints = Properties.Settings.Default.addWallPointCBNumberPoints;
            gVALRELIODialog.DistanceFromCenter = Properties.Settings.Default.addWallPointDistanceFromCenter;
            gVALRELIODialog.MinimalPointsText = "Minimal points";

            // Wraps Revit's main window handle so the WinForms dialog is shown as its child.
            System.Windows.Forms.IWin32Window revitWindow = new Utils.RevWindowHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            DialogResult gVALRELIODialogRes = MethodUtils.VALRELIOShowDialog(gVALRELIODialog, revitWindow);
            // Cancel or Abort ends the command with true, so Execute reports success even though
            // nothing was changed.
            if (gVALRELIODialogRes == System.Windows.Forms.DialogResult.Cancel || gVALRELIODialogRes == System.Windows.Forms.DialogResult.Abort)
            {
                return true;
            }

            // StartMark is truncated to an int. tempStartMark keeps the original so the Finish
            // step can tell whether any mark number was used.
            int startMark = (int)gVALRELIODialog.StartMark;
            int tempStartMark = startMark;
            int rbPos = gVALRELIODialog.SelectionMode;
            int rbDirection = gVALRELIODialog.Direction;
            int rbPos2 = gVALRELIODialog.FacePosition;
            int rbWallType = gVALRELIODialog.MarkMode;
            int numberPoints = gVALRELIODialog.NumberOfPoints;
            double trackOffset = gVALRELIODialog.TrackOffset;
            double finishOffset = gVALRELIODialog.FinishOffset;
            string mark = gVALRELIODialog.Mark;
            string typeName = gVALRELIODialog.TypeName;
            string markBase = gVALRELIODialog.MarkPrefix;
            bool minimalPoints = gVALRELIODialog.MinimalPoints;

            Properties.Settings.Default.addWallPointRBPointHostType = rbWallType;
            Properties.Settings.Default.addWallPointRBPos2 = rbPos2;
            Properties.Settings.Default.addWallDirection = rbDirection;
            // SelectionMode is stored as two settings: modes 0 and 3 (model-wide gathering) save
            // source 1, and every other mode saves 2. The type-filter flag is true only for modes
            // 0 and 2. For example, mode 4 saves source 2 with the filter off.
            Properties.Settings.Default.addWallPointRBPos = (rbPos == 0 || rbPos == 3) ? 1 : 2;
            Properties.Settings.Default.addWallPointCBWallTypes = rbPos == 0 || rbPos == 2;
            Properties.Settings.Default.addWallPointCBNumberPoints = numberPoints;
            // Settings are saved before the walls are resolved, so they persist even if a later
            // step fails or is cancelled.
            Properties.Settings.Default.Save();

            // HostMode selects hosting after insertion: 1 hosts each instance on the wall its
            // point came from, values above 1 use the dialog's HostId, and 0 leaves instances
            // unhosted.
            int markLoc = gVALRELIODialog.HostMode;
            ElementId hostId = gVALRELIODialog.HostId;

            // Mode 0: list the distinct basic wall type names in the model, let the user pick
            // some, then take every basic wall of those types.
            if (rbPos == 0)//walls in model with selected types
            {
                walls.Clear();
                List<string> wallTypes = new List<string>();
                List<Element> w = RevitConstants.GetElementsOfCategory(doc, BuiltInCategory.OST_Walls);
                foreach (Element eI in w)
                {
                    Wall wall = eI as Wall;
                    if (wall != null)
                    {
                        if (wall.WallType.Kind == WallKind.Basic)
                        {
                            // Names are deduplicated so each type appears once in the selection
                            // form, whatever number of walls use it.
                            if (!wallTypes.Contains(wall.WallType.Name))
                            {
                                wallTypes.Add(wall.WallType.Name);
                            }
                        }
                    }
                }
                // With no basic wall types in the model the form is skipped, walls stays empty,
                // and the later empty check reports the error.
                if (wallTypes.Count > 0)
                {
                    ListSelectionOptions selForm = new ListSelectionOptions();
                    selForm.Text = "Select Wall Types:";
                    selForm.selFlag = 2;
                    selForm.Items.AddRange(wallTypes);
                    MethodUtils.VALRELIOShowDialog(selForm, revitWindow);
                    // An empty selection is treated as cancel and returns false without adding any
                    // text to the error message.
                    if (selForm.SelectedItems.Count == 0)//cancel
                    {
                        return false;
                    }
                    // Walls are matched by type name, so two types with the same name would both
                    // be included.
                    List<string> selWalls = selForm.SelectedItems.ToList();
                    foreach (Element eI in w)
                    {
                        Wall wall = eI as Wall;
                        if (wall != null)
                        {
                            if (wall.WallType.Kind == WallKind.Basic)
                            {
                                if (selWalls.Contains(wall.WallType.Name))
                                {
                                    walls.Add(wall);
                                }
                            }
                        }
                    }
                }
            }
            else if (rbPos == 1)//select walls
            {
                walls.Clear();
                // An empty name list is passed to the filter, unlike mode 2 where the chosen type
                // names restrict what can be picked.
                ISelectionFilter projSelFilter = new Utils.BasicWallFilter(new List<string>());
                // Escape here throws out of AddWallPts rather than returning an empty list;
                // Execute's catch handles it.
                IList<Reference> picked = uidoc.Selection.PickObjects(ObjectType.Element,
                    projSelFilter, "Please select Walls. ESC for Cancel.");
                foreach (Reference r in picked)
                {
                    walls.Add(RevitConstants.LoadElementFromRef(r, doc));
                }
            }
            else if (rbPos == 2)//select walls with selected types
            {
                walls.Clear();
                List<string> wallTypes = new List<string>();
                // Mode 2 builds the same distinct type-name list as mode 0, but then lets the user
                // pick individual walls limited to the chosen types instead of taking all of them.
                foreach (Element eI in RevitConstants.GetElementsOfCategory(doc, BuiltInCategory.OST_Walls))
                {
                    Wall wall = eI as Wall;
                    if (wall != null)
                    {
                        if (wall.WallType.Kind == WallKind.Basic)
                        {
                            if (!wallTypes.Contains(wall.WallType.Name))
                            {
                                wallTypes.Add(wall.WallType.Name);
                            }
                        }
                    }
                }
                if (wallTypes.Count > 0)
                {
                    ListSelectionOptions selForm = new ListSelectionOptions();
                    selForm.Text = "Select Wall Types:";
                    selForm.selFlag = 2;
                    selForm.Items.AddRange(wallTypes);
                    MethodUtils.VALRELIOShowDialog(selForm, revitWindow);
                    if (selForm.SelectedItems.Count == 0)//cancel
                    {
                        return false;
                    }
                    ISelectionFilter projSelFilter = new Utils.BasicWallFilter(selForm.SelectedItems.ToList());
                    IList<Reference> picked = uidoc.Selection.PickObjects(ObjectType.Element,
                        projSelFilter, "Please select Walls. ESC for Cancel.");
                    foreach (Reference r in picked)
                    {
                        walls.Add(RevitConstants.LoadElementFromRef(r, doc));
                    }
                }
            }
            else if (rbPos == 3)//All Walls
            {
                // Mode 3 takes every basic wall in the model with no dialog.
                walls.Clear();
                foreach (Element eI in RevitConstants.GetElementsOfCategory(doc, BuiltInCategory.OST_Walls))
                {
                    Wall wall = eI as Wall;
                    if (wall != null)
                    {
                        if (wall.WallType.Kind == WallKind.Basic)
                        {
                            walls.Add(wall);
                        }
                    }
                }
            }
            else if (rbPos != 4)//4 keeps the walls already selected
            {
                // Any mode other than 0 to 4 ends as a cancel; mode 4 falls through and keeps the
                // preselected walls gathered at the start.
                m_errorMessage = m_errorMessage + "Canceled";
                return false;
            }

            // Also reached when modes 0 or 2 found no basic wall types, or when mode 4 was chosen
            // with an empty selection.
            if (walls.Count == 0)
            {
                m_errorMessage = m_errorMessage + "Please select Basic walls";
                return false;
            }

            // Positions and marks of elements already in the document are collected so that new
            // instances skip occupied locations and take mark numbers not already used.
            List<Element> wallsEx = LocationPointRev.GetBlocks(doc, false, false);
            List<XYZ> wallExPoints = new List<XYZ>();
            HashSet<String> wallExMarks = new HashSet<String>();

            RevitConstants.CollectPointData(wallsEx, ref wallExPoints, ref wallExMarks);

            // ComputeReferences is set so that the faces and edges returned by get_Geometry carry
            // references.
            Options optionGE = new Options();
            optionGE.ComputeReferences = true;

            // partsPos, wallIndex, lPoints and pDirection are parallel lists: every branch appends
            // to all four together, so index i in the insertion loop refers to one point, its
            // source wall, its LocationPointRev and the edge length recorded with it.
            List<XYZ> partsPos = new List<XYZ>();
            List<ElementId> wallIndex = new List<ElementId>();
            List<LocationPointRev> lPoints = new List<LocationPointRev>();
            // Collects points that were already taken from another edge loop or wall. When the
            // user chooses minimal points, instances are not placed at these shared positions.
            List<XYZ> pExBoundaryPos = new List<XYZ>();
            List<double> pDirection = new List<double>();

            // Each wall yields points by one of three routes chosen by Direction: 2 uses the
            // wall's own faces, 0 uses the end edges of those faces, and any other value reads
            // layer faces from temporary parts.
            foreach (Element vl in walls)
            {
                Wall resultWall = (Wall)vl;
                ElementId resultElemId = resultWall.Id;
                List<PlanarFace> pfWallList = new List<PlanarFace>();

                GeometryElement ge = resultWall.get_Geometry(optionGE);
                string currMark = "";

                // MarkMode 1 uses the dialog's mark text, resolving "@" labels against this wall.
                // Every other mode uses the wall's name. The result is stored on each
                // LocationPointRev from this wall.
                if (rbWallType == 1)
                {
                    currMark = mark;
                    if (currMark.IndexOf("@") > -1)
                    {
                        RevitConstants.ResolveLabel(resultWall, ref currMark);
                    }
                }
                else
                {
                    currMark = resultWall.Name;
                }

                // Collects the wall's planar faces whose normal IsVertical accepts within 0.001,
                // which are its top and bottom faces; the sign of normal.Z then tells which is
                // which.
                foreach (GeometryObject go in ge)
                {
                    Solid s = go as Solid;
                    if (s != null)
                    {
                        foreach (Face face in s.Faces)
                        {
                            PlanarFace pf = face as PlanarFace;
                            if (pf != null)
                            {
                                // The normal at UV.Zero is enough because a planar face has one
                                // normal everywhere.
                                XYZ normal = pf.ComputeNormal(UV.Zero);
                                if (RevitConstants.IsVertical(normal, 0.001))
                                {
                                    // FacePosition 0 keeps both faces, 1 keeps only downward
                                    // normals (bottom), and 2 keeps only upward normals (top). Any
                                    // other value skips every face.
                                    if (rbPos2 != 0)
                                    {
                                        if (rbPos2 != 1 || !(normal.Z < 0))//bottom
                                        {
                                            if (rbPos2 != 2 || !(normal.Z > 0))//top
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                    pfWallList.Add(pf);
                                }
                            }
                        }
                    }
                }

                // Direction 2 places points at every edge end of the wall's own top/bottom faces
                // plus the extra points along each edge, then goes on to the next wall without
                // creating parts.
                if (rbDirection == 2)
                {
                    foreach (PlanarFace f in pfWallList)
                    {
                        if (f != null)
                        {
                            // Edge loops are walked one by one; a face with an opening has more
                            // than one loop, and localPoints is reset per loop.
                            int edge = 0;
                            while (edge < f.EdgeLoops.Size)
                            {
                                EdgeArray eLoop = f.EdgeLoops.get_Item(edge);

                                List<XYZ> localPoints = new List<XYZ>();

                                foreach (Edge ee in eLoop)
                                {
                                    // Evaluate uses normalized parameters, so 0 and 1 give the
                                    // edge's two ends.
                                    XYZ start = ee.Evaluate(0);
                                    XYZ end = ee.Evaluate(1);
                                    // This straight-line length between the ends is what
                                    // pDirection records for every point derived from this edge.
                                    double length = RevitConstants.Distance(start, end);
                                    //add ends
                                    if (RevitConstants.Find(start, partsPos) == -1)
                                    {
                                        // A new location is added once; later hits from other
                                        // edges of the same loop are ignored because they are
                                        // already in localPoints.
                                        lPoints.Add(new LocationPointRev(start, PenetrationKind.WALL.ToString(), 1d, currMark));
                                        partsPos.Add(start);
                                        localPoints.Add(start);
                                        wallIndex.Add(resultElemId);
                                        pDirection.Add(length);
                                    }
                                    else if (RevitConstants.Find(start, localPoints) == -1)
                                    {
                                        // The position was already added by a different loop, face
                                        // or wall, so it is a shared boundary point and is
                                        // recorded once for the minimal-points filter.
                                        if (RevitConstants.Find(start, pExBoundaryPos) == -1)
                                        {
                                            pExBoundaryPos.Add(start);
                                        }
                                    }

                                    // Same rule for the edge's end point. Corners shared by two
                                    // edges of one loop are added by the first edge only.
                                    if (RevitConstants.Find(end, partsPos) == -1)
                                    {
                                        lPoints.Add(new LocationPointRev(end, PenetrationKind.WALL.ToString(), 1d, currMark));
                                        partsPos.Add(end);
                                        localPoints.Add(end);
                                        wallIndex.Add(resultElemId);
                                        pDirection.Add(length);
                                    }
                                    else if (RevitConstants.Find(end, localPoints) == -1 && RevitConstants.Find(end, pExBoundaryPos) == -1)
                                    {
                                        pExBoundaryPos.Add(end);
                                    }

                                    List<XYZ> Curvepoints = new List<XYZ>();
                                    // GetCurveXYZ adds NumberOfPoints-based points along the edge,
                                    // using the track and finish offsets. These are appended
                                    // without the duplicate check the ends get, so the insertion
                                    // loop's location test is what drops repeats.
                                    RevitConstants.GetCurveXYZ(ee, numberPoints, ref Curvepoints, trackOffset, finishOffset);
                                    if (Curvepoints.Count > 0)
                                    {
                                        foreach (XYZ P in Curvepoints)
                                        {
                                            lPoints.Add(new LocationPointRev(P, PenetrationKind.WALL.ToString(), 1d, currMark));
                                            partsPos.Add(P);
                                            wallIndex.Add(resultElemId);
                                            pDirection.Add(length);
                                        }
                                    }
                                }//end foreach
                                edge++;
                            }
                        }
                    }

                    continue;
                }

                // Any Direction other than 0 and 2 splits the wall into parts inside a transaction
                // that is rolled back at the end, so the parts exist only while their faces are
                // read.
                if (rbDirection != 0)
                {
                    using (Transaction partsTransaction = new Transaction(doc))
                    {
                        partsTransaction.Start("parts");
                        List<ElementId> wallIds = new List<ElementId>();
                        wallIds.Add(resultWall.Id);
                        try
                        {
                            // Failures while creating parts are swallowed. If no parts exist,
                            // HasAssociatedParts below is false and this wall yields no points.
                            PartUtils.CreateParts(doc, wallIds);
                            doc.Regenerate();
                        }
                        catch
                        {
                        }
                        // The wall's own faces collected above are discarded here; only faces of
                        // the parts count in this route.
                        pfWallList.Clear();

                        List<ElementId> materialLayers = new List<ElementId>();
                        // A layer's material is used when the layer's function is Structure, or
                        // when the wall has exactly one layer, whatever its function.
                        List<CompoundStructureLayer> layers = resultWall.WallType.GetCompoundStructure().GetLayers().ToList();
                        int layerNums = layers.Count;
                        if (layerNums > 0)
                        {
                            foreach (CompoundStructureLayer ly in layers)
                            {
                                MaterialFunctionAssignment ls = ly.Function;
                                if (ls.CompareTo(MaterialFunctionAssignment.Structure) == 0 || layerNums == 1)
                                {
                                    materialLayers.Add(ly.MaterialId);
                                }
                            }
                        }

                        // With no usable layer material the parts are not inspected, and the wall
                        // gives no points.
                        if (materialLayers.Count > 0)
                        {
                            foreach (ElementId wallId in wallIds)
                            {
                                if (PartUtils.HasAssociatedParts(doc, wallId))
                                {
                                    // Each part's geometry is read with the same options and the
                                    // same top/bottom face test as for the whole wall.
                                    foreach (ElementId partId in PartUtils.GetAssociatedParts(doc, wallId, true, true))
                                    {
                                        Element wallGeo = RevitConstants.GetElement(partId, doc);

                                        foreach (GeometryObject go in wallGeo.get_Geometry(optionGE))
                                        {
                                            Solid s = go as Solid;
                                            if (s != null)
                                            {
                                                foreach (Face face in s.Faces)
                                                {
                                                    PlanarFace pf = face as PlanarFace;
                                                    if (pf != null)
                                                    {
                                                        XYZ normal = pf.ComputeNormal(UV.Zero);
                                                        if (RevitConstants.IsVertical(normal, 0.001))
                                                        {
                                                            if (rbPos2 == 0 || (rbPos2 == 1 && normal.Z < 0 || rbPos2 == 2 && normal.Z > 0))
                                                            {
                                                                // A face whose material matches a structural layer
                                                                // is taken directly.
                                                                if (materialLayers.Contains(pf.MaterialElementId))
                                                                {
                                                                    pfWallList.Add(pf);
                                                                    continue;
                                                                }

                                                                // When the first listed material is not the invalid
                                                                // id -1, unmatched faces are skipped. Otherwise,
                                                                // since the structure has no material to match, a
                                                                // face is still taken if its part reports a Core
                                                                // function and a positive width.
                                                                if (materialLayers[0].ToString() != "-1")
                                                                {
                                                                    continue;
                                                                }

                                                                Parameter location = wallGeo.get_Parameter(BuiltInParameter.FUNCTION_PARAM);
                                                                if (location == null || location.AsString() != "Core")
                                                                    continue;

                                                                Parameter thickness = wallGeo.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM);
                                                                if (thickness == null || !(thickness.AsDouble() > 0))
                                                                    continue;

                                                                pfWallList.Add(pf);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The faces found on the parts are turned into points while the parts
                        // still exist, before the rollback.
                        foreach (PlanarFace pf in pfWallList)
                        {
                            if (pf != null)
                            {
                                int edge = 0;
                                while (edge < pf.EdgeLoops.Size)
                                {
                                    EdgeArray eLoop = pf.EdgeLoops.get_Item(edge);

                                    List<XYZ> localPoints = new List<XYZ>();
                                    foreach (Edge ee in eLoop)
                                    {
                                        XYZ start = ee.Evaluate(0);
                                        XYZ end = ee.Evaluate(1);
                                        double length = RevitConstants.Distance(start, end);

                                        //add ends
                                        if (rbDirection == 1)
                                        {
                                            // Direction 1 keeps only edges no longer than the wall
                                            // type's width, which are the short edges across the
                                            // layer. It places one point at each edge's midpoint
                                            // and does not record shared boundary points. For
                                            // example, with width 0.5, an edge of length 0.4 gives
                                            // a centre point and an edge of length 10 gives none.
                                            if (ee.ApproximateLength <= resultWall.WallType.Width)
                                            {
                                                XYZ center = new XYZ((start.X + end.X) / 2, (start.Y + end.Y) / 2, (start.Z + end.Z) / 2);
                                                if (RevitConstants.Find(center, partsPos) == -1)
                                                {
                                                    lPoints.Add(new LocationPointRev(center, PenetrationKind.WALL.ToString(), 1d, currMark));
                                                    partsPos.Add(center);
                                                    wallIndex.Add(resultElemId);
                                                    pDirection.Add(length);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Any other Direction (not 0, 1 or 2) follows the same
                                            // end-point and along-edge rules as Direction 2, but
                                            // on the structural part faces.
                                            if (RevitConstants.Find(start, partsPos) == -1)
                                            {
                                                lPoints.Add(new LocationPointRev(start, PenetrationKind.WALL.ToString(), 1d, currMark));
                                                partsPos.Add(start);
                                                localPoints.Add(start);
                                                wallIndex.Add(resultElemId);
                                                pDirection.Add(length);
                                            }
                                            else if (RevitConstants.Find(start, localPoints) == -1)
                                            {
                                                if (RevitConstants.Find(start, pExBoundaryPos) == -1)
                                                {
                                                    pExBoundaryPos.Add(start);
                                                }
                                            }

                                            if (RevitConstants.Find(end, partsPos) == -1)
                                            {
                                                lPoints.Add(new LocationPointRev(end, PenetrationKind.WALL.ToString(), 1d, currMark));
                                                partsPos.Add(end);
                                                localPoints.Add(end);
                                                wallIndex.Add(resultElemId);
                                                pDirection.Add(length);
                                            }
                                            else if (RevitConstants.Find(end, localPoints) == -1)
                                            {
                                                if (RevitConstants.Find(end, pExBoundaryPos) == -1)
                                                {
                                                    pExBoundaryPos.Add(end);
                                                }
                                            }

                                            // Extra points along part edges skip the duplicate
                                            // check, the same as in the Direction 2 route.
                                            List<XYZ> Curvepoints = new List<XYZ>();
                                            RevitConstants.GetCurveXYZ(ee, numberPoints, ref Curvepoints, trackOffset, finishOffset);
                                            if (Curvepoints.Count > 0)
                                            {
                                                foreach (XYZ P in Curvepoints)
                                                {
                                                    lPoints.Add(new LocationPointRev(P, PenetrationKind.WALL.ToString(), 1d, currMark));
                                                    partsPos.Add(P);
                                                    wallIndex.Add(resultElemId);
                                                    pDirection.Add(length);
                                                }
                                            }
                                        }
                                    }//end foreach
                                    edge++;
                                }
                            }
                        }

                        //the parts were only needed to read the layer faces
                        FailureHandlingOptions failureOptions = partsTransaction.GetFailureHandlingOptions();
                        // Rolling back with clear-after-rollback discards the parts and any
                        // warnings they raised. The points were already copied into the lists as
                        // plain XYZ values, so they survive the rollback.
                        failureOptions.SetClearAfterRollback(true);
                        TransactionStatus transactionStatus = partsTransaction.RollBack(failureOptions);
                        // The rollback is the final step of the parts route; continue prevents the
                        // end-centre logic below from also running for this wall.
                        continue;
                    }
                }

                // Only Direction 0 reaches this point. It needs the wall's location curve, so a
                // wall without a LocationCurve yields no points.
                LocationCurve level2 = resultWall.Location as LocationCurve;

                if (level2 != null)
                {
                    // endCenters and endLengths are kept in step, so index i pairs a centre with
                    // the length of its edge.
                    List<XYZ> endCenters = new List<XYZ>();
                    List<double> endLengths = new List<double>();

                    foreach (PlanarFace pf in pfWallList)
                    {
                        if (pf != null)
                        {
                            int edge = 0;
                            while (edge < pf.EdgeLoops.Size)
                            {
                                foreach (Edge ee in pf.EdgeLoops.get_Item(edge))
                                {
                                    // Only edges whose length equals the wall type width within
                                    // 0.001 are considered, since these may run across the wall
                                    // thickness.
                                    if (Math.Abs(ee.ApproximateLength - resultWall.WallType.Width) < 0.001)
                                    {
                                        XYZ start = ee.Evaluate(0);
                                        XYZ end = ee.Evaluate(1);
                                        // Both ends are projected onto the location curve, and an
                                        // across-the-wall edge at an end gives the same curve
                                        // parameter for both. For example, on a 10 by 0.5 wall, an
                                        // end edge's two corners project to the same end of the
                                        // curve, while a 0.5-long segment along a side would not.
                                        IntersectionResult startProjection = level2.Curve.Project(start);
                                        IntersectionResult endProjection = level2.Curve.Project(end);
                                        //edge across the wall at one of its ends
                                        if (Math.Abs(Math.Abs(startProjection.Parameter) - Math.Abs(endProjection.Parameter)) < 0.001)
                                        {
                                            // The midpoint of such an edge lies on the wall's end.
                                            // With FacePosition 0, a straight wall gives four such
                                            // points: two ends on the top face and two on the
                                            // bottom.
                                            double length = RevitConstants.Distance(start, end);
                                            XYZ center = new XYZ((start.X + end.X) / 2, (start.Y + end.Y) / 2, (start.Z + end.Z) / 2);
                                            // Duplicate midpoints from different loops or faces
                                            // are stored once per wall.
                                            if (RevitConstants.Find(center, endCenters) == -1)
                                            {
                                                endCenters.Add(center);
                                                endLengths.Add(length);
                                            }
                                        }
                                    }
                                }
                                edge++;
                            }
                        }
                    }

                    for (int i = 0; i < endCenters.Count; i++)
                    {
                        XYZ center = endCenters[i];
                        // Points already produced by an earlier wall are not added again.
                        if (RevitConstants.Find(center, partsPos) == -1)
                        {
                            partsPos.Add(center);
                            wallIndex.Add(resultElemId);
                            lPoints.Add(new LocationPointRev(center, PenetrationKind.WALL.ToString(), 1d, currMark));
                            pDirection.Add(endLengths[i]);
                        }
                    }
                }
            }//end main for loop 

            FamilySymbol ty;
            using (Transaction trans = new Transaction(doc))
            {
                trans.Start("Load");
                // The family symbol is looked up by the type name from the dialog inside its own
                // committed transaction. If none matches, the command returns false without
                // inserting anything.
                ty = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilies(doc), typeName);
                trans.Commit();
            }

            if (ty != null)
            {
                using (Transaction trans = new Transaction(doc))
                {
                    trans.Start("Insert");
                    // With MarkMode 2 every instance gets the fixed text "Wall Track Pt". For
                    // modes 0 and 1 it is replaced per point with the wall height text. Any other
                    // mode passes an empty string.
                    String wallTrackCenterVal = "";
                    if (rbWallType == 2)
                    {
                        wallTrackCenterVal = "Wall Track Pt";
                    }
                    // Instances to rotate are queued together with their angles, because rotation
                    // happens in a separate transaction after the insertions are committed.
                    List<FamilyInstance> rotatedElements = new List<FamilyInstance>();
                    List<double> rotatedElementsAngle = new List<double>();
                    for (int i = 0; i < partsPos.Count; i++)
                    {
                        // A point is skipped when an existing point element, or an instance
                        // created earlier in this loop, already sits at that location.
                        if (RevitConstants.Find(partsPos[i], wallExPoints) == -1)//only check for locations match
                        {
                            // With minimal points on, shared boundary positions are not placed.
                            if (!minimalPoints || RevitConstants.Find(partsPos[i], pExBoundaryPos) == -1)
                            {
                                if (rbWallType == 0 || rbWallType == 1)
                                {
                                    wallTrackCenterVal = RevitConstants.DoubleToString(lPoints[i].GetWallHeight());
                                }

                                // Skips numbers whose markBase+number already exists. For example,
                                // with prefix "W", start 5 and existing W5 and W6, this instance
                                // becomes W7 and startMark moves to 8. New marks are not added to
                                // wallExMarks, but startMark only grows, so they do not repeat.
                                while (wallExMarks.Contains(markBase + startMark.ToString()))
                                {
                                    ++startMark;
                                }

                                int ms = startMark++;

                                // The instance is created at the point with its mark, the text
                                // value chosen above, and the saved distance-from-center setting.
                                FamilyInstance fi = RevitConstants.CreateAdaptiveInstance(partsPos[i], ty, doc, markBase + ms.ToString(),
                                    wallTrackCenterVal, Properties.Settings.Default.fLayerDistanceFromCenter, "", typeName);

                                // Hosting is skipped when the instance's own id equals the target
                                // id, so an element is never set as its own host.
                                if (markLoc == 1)
                                {
                                    if (fi.Id != wallIndex[i])
                                    {
                                        UIUtils.SetUpHost(fi, wallIndex[i]);
                                    }
                                }
                                else if (markLoc > 1)
                                {
                                    if (null != hostId)
                                    {
                                        if (fi.Id != hostId)
                                        {
                                            UIUtils.SetUpHost(fi, hostId);
                                        }
                                    }
                                }

                                // pDirection[i] is read as an angle in degrees. Any value other
                                // than 0, 90, 180, 270 or 360 queues the instance for rotation.
                                if (pDirection.Count > 0)
                                {
                                    double ad = pDirection[i];
                                    if (ad != 0 && ad != 90 && ad != 180 && ad != 270 && ad != 360)
                                    {
                                        rotatedElements.Add(fi);
                                        rotatedElementsAngle.Add(ad);
                                    }
                                }

                                // Recording the placed position stops a later duplicate in
                                // partsPos, such as a repeated point along an edge, from creating
                                // a second instance.
                                wallExPoints.Add(partsPos[i]);
                            }
                        }
                    }

                    RevitConstants.FinishUpdate(doc);

                    // The same Transaction object is committed and then started again for the
                    // Rotate and Finish steps. All three commits fall inside the transaction group
                    // from Execute.
                    trans.Commit();
                    if (rotatedElements.Count > 0)
                    {
                        TransactionStatus tss2 = trans.Start("Rotate");
                        int counter = 0;
                        while (counter < rotatedElements.Count)
                        {
                            FamilyInstance e = rotatedElements[counter];

                            // Each instance turns about a vertical axis through its location; the
                            // 20-unit line only has to pass through that point.
                            XYZ origin = RevitConstants.GetRevitElementLocation(e.Location);
                            XYZ start = new XYZ(origin.X, origin.Y, origin.Z - 10);
                            XYZ end = new XYZ(origin.X, origin.Y, origin.Z + 10);
                            Line line = Line.CreateBound(start, end);
                            // Degrees are converted to radians. For example, a stored value of 45
                            // rotates by about 0.785.
                            bool rotated = e.Location.Rotate(line, rotatedElementsAngle[counter] * Math.PI / 180);

                            counter++;
                        }
                        TransactionStatus tsstd = trans.Commit();
                    }

                    TransactionStatus tsstf = trans.Start("Finish");
                    // The next start number is written only if at least one mark was used, so the
                    // next run of the same type continues after the last number placed.
                    if (tempStartMark < startMark)
                    {
                        ProjectParameterWriter writer = new ProjectParameterWriter(doc);
                        writer.TagStartNumbers[ProjectParameterWriter.GetName(typeName)] = startMark;
                        writer.SaveFile();
                    }

                    TransactionStatus tss2f = trans.Commit();
                }
                // Reached after insertion even when every point was skipped as a duplicate.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first WallType whose type name equals name exactly, or null when none
        /// matches.
        /// </summary>
        private static WallType GetAllWallTypeNamed(Document doc, String name)
        {
            // Filters on ALL_MODEL_TYPE_NAME with a string-equality rule, so only the type name is
            // compared.
            ParameterValueProvider pvp = new ParameterValueProvider(new ElementId(BuiltInParameter.ALL_MODEL_TYPE_NAME));
            FilterStringRuleEvaluator fsr = new FilterStringEquals();

            ElementParameterFilter epf = new ElementParameterFilter(new FilterStringRule(pvp, fsr, name));

            // OfClass restricts the search to wall types before the parameter filter runs;
            // FirstOrDefault gives null on no match, which the as-cast passes through.
            return new FilteredElementCollector(doc).OfClass(typeof(WallType))
              .WherePasses(epf).FirstOrDefault() as Autodesk.Revit.DB.WallType;
        }

        /// <summary>
        /// Returns the first Wall in the document whose type is wallType, or null if no wall uses
        /// it. wallType must be non-null because its Id is read.
        /// </summary>
        private static Wall GetFirstWallUsingType(Document doc, WallType wallType)
        {
            ParameterValueProvider pvp = new ParameterValueProvider(new ElementId(BuiltInParameter.ELEM_TYPE_PARAM));
            FilterNumericRuleEvaluator fsr = new FilterNumericEquals();

            // ELEM_TYPE_PARAM holds each element's type id, and the rule compares it numerically
            // with wallType.Id.
            ElementParameterFilter epf = new ElementParameterFilter(new FilterElementIdRule(pvp, fsr, wallType.Id));

            // Only Wall instances are considered, so other elements that share the type id are
            // ignored.
            return new FilteredElementCollector(doc).OfClass(typeof(Wall))
              .WherePasses(epf).FirstOrDefault() as Wall;
        }
    }
}
