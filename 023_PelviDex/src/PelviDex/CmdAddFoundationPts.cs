/*
 * Places adaptive point family instances along the edges of wall foundations, floors and parts in
 * the active Revit document. Execute wraps all the work in one transaction group, which is
 * assimilated into a single undo step. AddPts first takes candidate elements from the current
 * selection and shows an options dialog. It then rebuilds the shared walls list according to the
 * chosen selection mode and collects points from edges of faces that
 * RevitConstants.IsAlmostVertical accepts. Each point becomes a numbered instance unless it lies
 * close to an existing block. Finally, the next free mark number is written back to the project
 * counters.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using DRADATOR.ModelRev;
using Support;

namespace PelviDex
{
    /// <summary>
    /// TransactionMode.Manual lets Execute and AddPts open their own transaction group and
    /// transactions.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdAddFoundationPts : IExternalCommand
    {
        /// <summary>
        /// Set by Execute before AddPts runs, so AddPts can reach the active UI document without
        /// parameters.
        /// </summary>
        private Autodesk.Revit.UI.ExternalCommandData m_revit;
        const double precision = 0.0000001;
        /// <summary>
        /// Parameter id cast from a raw integer. It is read with AsValueString to get each Part's
        /// type name, both for the type list and for flag names.
        /// </summary>
        private const BuiltInParameter partTypeParam = (BuiltInParameter)(-1001132);
        /// <summary>
        /// Messages are appended to the initial single space, so the text returned to Revit begins
        /// with a space; if no message is appended, only that space is returned.
        /// </summary>
        private String m_errorMessage = " ";
        /// <summary>
        /// Target elements. They are first filled from the pre-selection, then cleared and refilled
        /// by selection modes 0 to 3; mode 4 keeps the pre-selection.
        /// </summary>
        private List<Element> walls = new List<Element>();

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // The connection check runs before any document access, so an unlicensed run fails
            // without opening a transaction group.
            if (!RevitMainApp.ModuleSecurity.GetIsConnected())
            {
                msg = "License could not be found.";
                return (Result.Failed);
            }
            Result rvtResult = Result.Succeeded;

            m_revit = cmdData;

            // The group collects the Load, Insert and Finish transactions made in AddPts.
            TransactionGroup tg = new TransactionGroup(m_revit.Application.ActiveUIDocument.Document);
            try
            {
                tg.Start("Add Slab/Footing Points");
                try
                {
                    // A false result means the command ended without placing points;
                    // m_errorMessage holds any reason that was appended.
                    if (!AddPts())
                    {
                        msg = m_errorMessage;
                        rvtResult = Result.Failed;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions, including the one PickObjects throws when the user presses
                    // Escape, become a failed result carrying the exception text.
                    msg = ex.Message;
                    rvtResult = Result.Failed;
                }
                // Assimilate runs even after a failure or exception, so transactions that already
                // committed stay in the model as one undo entry.
                TransactionStatus oStatus = tg.Assimilate();
            }
            finally
            {
                if (tg != null)
                    tg.Dispose();
            }
            return (rvtResult);
        }

        /// <summary>
        /// Returns true when the options dialog is cancelled or the placement transactions
        /// complete. Returns false when the type selection is empty, the mode is unknown, no
        /// elements are found, or no family symbol matches the category.
        /// </summary>
        private Boolean AddPts()
        {
            UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Document doc = m_revit.Application.ActiveUIDocument.Document;

            // Only WallFoundation and Floor elements are taken from the pre-selection; parts
            // selected beforehand are ignored here.
            foreach (Element foundation in RevitConstants.GetElementsFromIds(uidoc.Selection.GetElementIds(), doc))
            {
                if (foundation as WallFoundation != null)
                    walls.Add((WallFoundation)foundation);
                if (foundation as Floor != null)
                    walls.Add((Floor)foundation);
            }

            ConduitPointOptions newForm = new ConduitPointOptions();
            // The first pre-selected element, or else the first entry of GetAllLevelsSorted, is
            // handed to the dialog as its filter element.
            if (walls.Count > 0)
            {
                newForm.filterSelection = true;
                newForm.elemForFilter = walls[0];
            }
            else
            {
                List<Element> levels = RevitConstants.GetAllLevelsSorted(doc);
                if (levels.Count > 0)
                {
                    newForm.elemForFilter = levels[0];
                }
            }
            newForm.myDocument = doc;
            newForm.catSel = "Wall Pt";
            newForm.radioButtonText = "Mark Top, Bottom, or Both?";
            newForm.radioButtonOptions = new List<string>() { "Both", "Bottom", "Top" };
            newForm.formTitle = "Add Foundation/Slab/Footing Points:";
            // Margin and host options are seeded from saved user settings, so the dialog reopens
            // with the previous choices.
            newForm.useMargin = Properties.Settings.Default.ClickMark;
            newForm.angleMargin = Properties.Settings.Default.UseMarginAngle;
            newForm.edgeMargin = Properties.Settings.Default.UseMarginEdge;
            newForm.cutMargin = Properties.Settings.Default.UseMarginCut;
            newForm.flatMargin = Properties.Settings.Default.WallMarginDist;
            newForm.useHost = Properties.Settings.Default.UseFoundationHost;

            // The dialog is parented to the Revit main window through its process handle, which
            // keeps it modal over Revit.
            System.Windows.Forms.IWin32Window revit_window = new JTWindowHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            System.Windows.Forms.DialogResult rst = System.Windows.Forms.DialogResult.OK;
            rst = newForm.ShowDialog(revit_window);
            // Cancel and Abort return true, so Execute reports success and the document stays
            // unchanged.
            if (rst == System.Windows.Forms.DialogResult.Cancel || rst == System.Windows.Forms.DialogResult.Abort)
            {
                return true;
            }

            int nextMarkNum = (int)newForm.nextMarkNum;
            // The starting number is kept so the code can later tell whether any mark number was
            // consumed and the counter must be written.
            int oldMarkNum = nextMarkNum;
            int selBy = newForm.refToGet;
            // The index follows the option list "Both", "Bottom", "Top". Face filtering keeps
            // every qualifying face for 0, faces with a negative normal Z for 1, and faces with a
            // positive normal Z for 2.
            int markTop = newForm.radioButtonIdx;
            // flagDir 1 builds flag names from the dialog template, and any other value uses the
            // type name. flagDir 0 or 1 derives point marks from those names, and 2 uses the fixed
            // mark "Foundation Pt".
            int flagDir = newForm.idxFlagDir;
            int ptInterval = newForm.ptInterval;
            double flatMargin = newForm.flatMarginDist;
            double cornerMargin = newForm.cornerMarginDist;
            string varyingFlagName = newForm.flagOpt;
            string category = newForm.category;
            string defaultElemMark = newForm.elemMark;
            // Settings are saved before selection, so they persist even if the command later
            // fails. For example, refToGet 2 stores MarkTop 2 and MarkRef true, while refToGet 3
            // stores MarkTop 1 and MarkRef false.
            Properties.Settings.Default.FlagDir = newForm.idxFlagDir;
            Properties.Settings.Default.MarkSide = newForm.radioButtonIdx;
            Properties.Settings.Default.MarkTop = newForm.refToGet == 0 || newForm.refToGet == 3 ? 1 : 2;
            Properties.Settings.Default.MarkRef = newForm.refToGet == 0 || newForm.refToGet == 2;
            Properties.Settings.Default.PointInterval = newForm.ptInterval;
            Properties.Settings.Default.Save();

            // placementOpt 1 hosts each instance on the element it came from. A value above 1
            // hosts it on the element chosen in the dialog, and 0 leaves hosting as created.
            int placementOpt = newForm.placementOpt;
            ElementId platePlacementElemId = newForm.placementElemId;

            // Mode 0 builds a list of distinct type names from wall foundations, floors and both
            // part collections, lets the user pick names, and adds every element whose type name
            // matches.
            if (selBy == 0)
            {
                walls.Clear();
                List<String> optionNames = new List<string>();
                List<Element> wallFoundations = RevitConstants.GetAllWallFoundations(doc);
                foreach (Element elem in wallFoundations)
                {
                    if (elem as WallFoundation != null)
                    {
                        WallFoundation wf = elem as WallFoundation;
                        // Names are deduplicated as text, so two types with the same name appear
                        // once and both match when that name is picked.
                        if (!optionNames.Contains(RevitConstants.GetElementFromId(wf.GetTypeId(), elem.Document).Name))
                            optionNames.Add(RevitConstants.GetElementFromId(wf.GetTypeId(), elem.Document).Name);
                    }
                }
                List<Element> floors = RevitConstants.GetAllFloors(doc);
                foreach (Element foundation in floors)
                {
                    if (foundation as Floor != null)
                    {
                        Floor floor = (Floor)foundation;
                        if (!optionNames.Contains(floor.FloorType.Name))
                            optionNames.Add(floor.FloorType.Name);
                    }
                }
                List<Element> parts = RevitConstants.GetAllParts(doc);
                foreach (Element part in parts)
                {
                    if (part as Part != null)
                    {
                        Part rpart = (Part)part;
                        if (!optionNames.Contains(rpart.get_Parameter(partTypeParam).AsValueString()))
                            optionNames.Add(rpart.get_Parameter(partTypeParam).AsValueString());
                    }
                }
                List<Element> parts2 = RevitConstants.GetAllPartsAlt(doc);
                foreach (Element part in parts2)
                {
                    if (part as Part != null)
                    {
                        Part rpart = (Part)part;
                        if (!optionNames.Contains(rpart.get_Parameter(partTypeParam).AsValueString()))
                            optionNames.Add(rpart.get_Parameter(partTypeParam).AsValueString());
                    }
                }
                // Sorting with the default string comparison orders the list alphabetically for
                // the dialog.
                optionNames.Sort();
                if (optionNames.Count > 0)
                {
                    ListSelectionOptions newForm2 = new ListSelectionOptions();
                    newForm2.Text = "Select Foundation Types:";
                    newForm2.listMode = 2;
                    newForm2.optionList.DataSource = optionNames;
                    rst = newForm2.ShowDialog(revit_window);
                    // The dialog result is not checked. An empty selNames ends the command as
                    // failed, with no message appended.
                    if (newForm2.selNames.Count == 0)
                        return false;
                    List<string> selOptionNames = newForm2.selNames.ToList();
                    foreach (Element foundation in wallFoundations)
                    {
                        if (foundation as WallFoundation != null)
                        {
                            WallFoundation wf = foundation as WallFoundation;
                            if (selOptionNames.Contains(RevitConstants.GetElementFromId(wf.GetTypeId(), foundation.Document).Name))
                                walls.Add(foundation);
                        }
                    }
                    foreach (Element foundation in floors)
                    {
                        if (foundation as Floor != null)
                        {
                            Floor floor = foundation as Floor;
                            if (selOptionNames.Contains(floor.FloorType.Name))
                                walls.Add(foundation);
                        }
                    }
                    foreach (Element part in parts)
                    {
                        if (part as Part != null)
                        {
                            Part rpart = part as Part;
                            if (selOptionNames.Contains(rpart.get_Parameter(partTypeParam).AsValueString()))
                                walls.Add(rpart);
                        }
                    }
                    foreach (Element part in parts2)
                    {
                        if (part as Part != null)
                        {
                            Part rpart = part as Part;
                            if (selOptionNames.Contains(rpart.get_Parameter(partTypeParam).AsValueString()))
                                walls.Add(rpart);
                        }
                    }
                }
            }
            else if (selBy == 1)
            {
                // Mode 1 lets the user pick elements with an empty name list for the filter. Each
                // picked reference is resolved to its host element before being added.
                walls.Clear();
                ISelectionFilter filt = new DataRowSelectionFilterQreateWallNames(new List<string>());
                IList<Reference> selectedRefs = uidoc.Selection.PickObjects(ObjectType.Element, filt, "Please select Foundations. ESC for Cancel.");
                foreach (Reference r in selectedRefs)
                {
                    walls.Add(RevitConstants.GetHostFromRef(r, doc));
                }
            }
            else if (selBy == 2)
            {
                // Mode 2 builds the same type-name list as mode 0. The names the user picks become
                // the pick filter, and only the elements then clicked are added.
                walls.Clear();
                List<String> optionNames = new List<string>();
                foreach (Element elem in RevitConstants.GetAllWallFoundations(doc))
                {
                    if (elem as WallFoundation != null)
                    {
                        WallFoundation wf = elem as WallFoundation;
                        if (!optionNames.Contains(RevitConstants.GetElementFromId(wf.GetTypeId(), elem.Document).Name))
                            optionNames.Add(RevitConstants.GetElementFromId(wf.GetTypeId(), elem.Document).Name);
                    }
                }
                List<Element> floors = RevitConstants.GetAllFloors(doc);
                foreach (Element foundation in floors)
                {
                    if (foundation as Floor != null)
                    {
                        Floor floor = (Floor)foundation;
                        if (!optionNames.Contains(floor.FloorType.Name))
                            optionNames.Add(floor.FloorType.Name);
                    }
                }
                foreach (Element part in RevitConstants.GetAllParts(doc))
                {
                    if (part as Part != null)
                    {
                        Part rpart = (Part)part;
                        if (!optionNames.Contains(rpart.get_Parameter(partTypeParam).AsValueString()))
                            optionNames.Add(rpart.get_Parameter(partTypeParam).AsValueString());
                    }
                }
                List<Element> parts2 = RevitConstants.GetAllPartsAlt(doc);
                foreach (Element part in parts2)
                {
                    if (part as Part != null)
                    {
                        Part rpart = (Part)part;
                        if (!optionNames.Contains(rpart.get_Parameter(partTypeParam).AsValueString()))
                            optionNames.Add(rpart.get_Parameter(partTypeParam).AsValueString());
                    }
                }
                optionNames.Sort();
                if (optionNames.Count > 0)
                {
                    ListSelectionOptions newForm2 = new ListSelectionOptions();
                    newForm2.Text = "Select Foundation Types:";
                    newForm2.listMode = 2;
                    newForm2.optionList.DataSource = optionNames;
                    rst = newForm2.ShowDialog(revit_window);
                    if (newForm2.selNames.Count == 0)
                        return false;

                    ISelectionFilter filt = new DataRowSelectionFilterQreateWallNames(newForm2.selNames.ToList());
                    IList<Reference> selectedRefs = uidoc.Selection.PickObjects(ObjectType.Element, filt, "Please select Foundations. ESC for Cancel.");
                    foreach (Reference r in selectedRefs)
                    {
                        walls.Add(RevitConstants.GetHostFromRef(r, doc));
                    }
                }
            }
            else if (selBy == 3)
            {
                // Mode 3 takes every wall foundation, floor and part in the document without
                // asking.
                walls.Clear();
                foreach (Element foundation in RevitConstants.GetAllWallFoundations(doc))
                {
                    if (foundation as WallFoundation != null)
                        walls.Add((WallFoundation)foundation);
                }
                List<Element> floors = RevitConstants.GetAllFloors(doc);
                foreach (Element foundation in floors)
                {
                    if (foundation as Floor != null)
                        walls.Add((Floor)foundation);
                }
                foreach (Element part in RevitConstants.GetAllParts(doc))
                {
                    if (part as Part != null)
                    {
                        Part rpart = (Part)part;
                        walls.Add(rpart);
                    }
                }
                List<Element> parts2 = RevitConstants.GetAllPartsAlt(doc);
                foreach (Element part in parts2)
                {
                    if (part as Part != null)
                    {
                        Part rpart = (Part)part;
                        walls.Add(rpart);
                    }
                }
            }
            else if (selBy != 4)
            {
                // Mode 4 skips this chain and keeps the pre-selected elements; any other value is
                // treated as a cancellation.
                m_errorMessage = m_errorMessage + "Canceled";
                return false;
            }
            if (walls.Count == 0)
            {
                m_errorMessage = m_errorMessage + "Please select Foundations";
                return false;
            }

            // Existing blocks supply the locations that new points must avoid and the marks that
            // must not be reused.
            List<Element> orphanedTags = LocationPointRev.GetBlocks(doc, false, false);
            List<XYZ> existingPoints = new List<XYZ>();
            HashSet<string> existingPointMarks = new HashSet<string>();
            RevitConstants.GetTagsPointsAndMarks(orphanedTags, ref existingPoints, ref existingPointMarks);

            Options geomOptions = new Options();
            // Face and edge references are computed along with the geometry.
            geomOptions.ComputeReferences = true;

            // These three lists run in parallel: index i in each describes the same point, so
            // every add must touch all three together.
            List<XYZ> newPoints = new List<XYZ>();
            List<LocationPointRev> ptList = new List<LocationPointRev>();
            List<ElementId> hostWallList = new List<ElementId>();

            Holder239.Run();

            foreach (Element foundation in walls)
            {
                ElementId hostWallId = foundation.Id;
                GeometryElement geomElem = null;
                // The flag name defaults to empty, which an element of any other type keeps.
                String curWallFlagName = "";
                if (foundation as WallFoundation != null)
                {
                    geomElem = foundation.get_Geometry(geomOptions);
                    if (flagDir == 1)
                    {
                        // With flagDir 1, the dialog template is used, and a template containing
                        // '@' is rewritten by GetWallProperties from the element's properties.
                        // Otherwise the type name is used, so a floor of type "Slab 200" gets the
                        // flag "Slab 200".
                        curWallFlagName = varyingFlagName;
                        if (curWallFlagName.IndexOf('@') > -1)
                            RevitConstants.GetWallProperties(foundation, ref curWallFlagName);
                    }
                    else
                        curWallFlagName = RevitConstants.GetElementFromId(((WallFoundation)foundation).GetTypeId(), doc).Name;
                }
                else if (foundation as Floor != null)
                {
                    geomElem = foundation.get_Geometry(geomOptions);
                    if (flagDir == 1)
                    {
                        curWallFlagName = varyingFlagName;
                        if (curWallFlagName.IndexOf('@') > -1)
                            RevitConstants.GetWallProperties(foundation, ref curWallFlagName);
                    }
                    else
                        curWallFlagName = ((Floor)foundation).FloorType.Name;
                }
                else if (foundation as Part != null)
                {
                    geomElem = foundation.get_Geometry(geomOptions);
                    if (flagDir == 1)
                    {
                        curWallFlagName = varyingFlagName;
                        if (curWallFlagName.IndexOf('@') > -1)
                            RevitConstants.GetWallProperties(foundation, ref curWallFlagName);
                    }
                    else
                        curWallFlagName = foundation.get_Parameter(partTypeParam).AsValueString();
                }

                // Planar faces go to topFaces and ruled faces go to botFaces. Both lists pass the
                // same side test, so the split is by face type, not by top or bottom.
                List<PlanarFace> topFaces = new List<PlanarFace>();
                List<RuledFace> botFaces = new List<RuledFace>();
                if (geomElem != null)
                {
                    foreach (GeometryObject geomObject in geomElem)
                    {
                        Solid solid = geomObject as Solid;
                        if (null != solid)
                        {
                            FaceArray facearray = solid.Faces;
                            foreach (Face face in facearray)
                            {
                                if (face as PlanarFace != null)
                                {
                                    PlanarFace pf = face as PlanarFace;
                                    // A planar face has one normal, so sampling it at UV.Zero is
                                    // enough. For example, with markTop 1, a normal of (0,0,-1)
                                    // passes the 0.4 tolerance test and Z < 0, so the face is
                                    // kept.
                                    XYZ faceNormal = pf.ComputeNormal(UV.Zero);
                                    if (RevitConstants.IsAlmostVertical(faceNormal, 0.4))
                                        if (markTop == 0 || (markTop == 1 && faceNormal.Z < 0.0) || (markTop == 2 && faceNormal.Z > 0.0))
                                            topFaces.Add(pf);
                                }
                                else if (face as RuledFace != null)
                                {
                                    RuledFace rf = face as RuledFace;
                                    // A ruled face's normal can vary, so it is sampled only at the
                                    // middle parameter (0.5, 0.5), with a tighter tolerance of
                                    // 0.3.
                                    XYZ rfFaceNormal = rf.ComputeNormal(new UV(0.5, 0.5));
                                    if (RevitConstants.IsAlmostVertical(rfFaceNormal, 0.3))
                                        if (markTop == 0 || (markTop == 1 && rfFaceNormal.Z < 0.0) || (markTop == 2 && rfFaceNormal.Z > 0.0))
                                            botFaces.Add(rf);
                                }
                            }
                        }
                    }
                }
                foreach (PlanarFace pf in topFaces)
                {
                    if (pf != null)
                    {
                        // Every edge loop is walked, so inner loops such as openings in a slab
                        // also receive points.
                        for (int i = 0; i < pf.EdgeLoops.Size; i++)
                        {
                            EdgeArray ea = pf.EdgeLoops.get_Item(i);
                            foreach (Edge edge in ea)
                            {
                                // Evaluate takes a normalized parameter, so 0 and 1 give the
                                // edge's two endpoints.
                                XYZ p1 = edge.Evaluate(0); //Starting point of the edge
                                XYZ p2 = edge.Evaluate(1);  //Ending point of the edge

                                // Endpoints are checked against points already collected, so a
                                // corner shared by adjacent edges, faces or elements gets one
                                // point. The first element to reach that corner becomes its host
                                // in hostWallList.
                                if ((RevitConstants.IndexOfExistingClosePoint(p1, newPoints) == -1))
                                {
                                    ptList.Add(new LocationPointRev(p1, PenetrationKind.WALL.ToString(), 1, curWallFlagName));
                                    newPoints.Add(p1);
                                    hostWallList.Add(hostWallId);
                                }
                                if ((RevitConstants.IndexOfExistingClosePoint(p2, newPoints) == -1))
                                {
                                    ptList.Add(new LocationPointRev(p2, PenetrationKind.WALL.ToString(), 1, curWallFlagName));
                                    newPoints.Add(p2);
                                    hostWallList.Add(hostWallId);
                                }
                                List<XYZ> points = new List<XYZ>();
                                // SubdivideEdge adds points along the edge at ptInterval, kept
                                // away from the ends by the flat and corner margins. These points
                                // are appended without the proximity check used for endpoints.
                                RevitConstants.SubdivideEdge(edge, ptInterval, ref points, flatMargin, cornerMargin);
                                if (points.Count() > 0)
                                {
                                    foreach (XYZ p in points)
                                    {
                                        ptList.Add(new LocationPointRev(p, PenetrationKind.WALL.ToString(), 1, curWallFlagName));
                                        newPoints.Add(p);
                                        hostWallList.Add(hostWallId);
                                    }
                                }
                            }
                        }
                    }
                }
                foreach (RuledFace pf in botFaces)
                {
                    if (pf != null)
                    {
                        for (int i = 0; i < pf.EdgeLoops.Size; i++)
                        {
                            foreach (Autodesk.Revit.DB.Edge curve in pf.EdgeLoops.get_Item(i))
                            {
                                // Ruled-face edges get the same treatment as planar-face edges:
                                // deduplicated endpoints, then subdivision points.
                                XYZ p1 = curve.Evaluate(0); //Starting point of the edge
                                XYZ p2 = curve.Evaluate(1);  //Ending point of the edge

                                if ((RevitConstants.IndexOfExistingClosePoint(p1, newPoints) == -1))
                                {
                                    ptList.Add(new LocationPointRev(p1, PenetrationKind.WALL.ToString(), 1, curWallFlagName));
                                    newPoints.Add(p1);
                                    hostWallList.Add(hostWallId);
                                }

                                if ((RevitConstants.IndexOfExistingClosePoint(p2, newPoints) == -1))
                                {
                                    ptList.Add(new LocationPointRev(p2, PenetrationKind.WALL.ToString(), 1, curWallFlagName));
                                    newPoints.Add(p2);
                                    hostWallList.Add(hostWallId);
                                }

                                List<XYZ> points = new List<XYZ>();
                                RevitConstants.SubdivideEdge(curve, ptInterval, ref points, flatMargin, cornerMargin);
                                if (points.Count() > 0)
                                {
                                    foreach (XYZ p in points)
                                    {
                                        ptList.Add(new LocationPointRev(p, PenetrationKind.WALL.ToString(), 1, curWallFlagName));
                                        newPoints.Add(p);
                                        hostWallList.Add(hostWallId);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The symbol lookup by category runs inside its own committed transaction. A null
            // symbol skips placement entirely and AddPts returns false.
            Transaction t2 = new Transaction(m_revit.Application.ActiveUIDocument.Document);
            FamilySymbol rFam;
            using (t2)
            {
                TransactionStatus t2Status = t2.Start("Load");
                rFam = RevitConstants.GetFamilySymbol(RevitConstants.GetFamilySymbols(doc), category);
                TransactionStatus t2StatusCommit = t2.Commit();
            }
            if (rFam != null)
            {
                Transaction t3 = new Transaction(m_revit.Application.ActiveUIDocument.Document);
                using (t3)
                {
                    TransactionStatus t3Status = t3.Start("Insert");
                    String pointMark = "";
                    // pointMark stays fixed for flagDir 2, is recomputed for each point for
                    // flagDir 0 or 1, and stays empty for any other value.
                    if (flagDir == 2)
                        pointMark = "Foundation Pt";
                    for (int i = 0; i < newPoints.Count; i++)
                    {
                        // A point is skipped when it lies close to an existing block or to a point
                        // placed earlier in this loop, because each placed point is added to
                        // existingPoints.
                        if (RevitConstants.IndexOfExistingClosePoint(newPoints[i], existingPoints) == -1)
                        {
                            if (flagDir == 0 || flagDir == 1)
                                pointMark = RevitConstants.stripLetters(ptList[i].locName);
                            // HashSet.Add returns false for a mark that already exists, so
                            // numbering moves past it. For example, with prefix "F", nextMarkNum 5
                            // and existing marks F5 and F6, the new point gets F7 and nextMarkNum
                            // becomes 8.
                            while (!existingPointMarks.Add(defaultElemMark + nextMarkNum))
                            {
                                nextMarkNum++;
                            }

                            int markNum = nextMarkNum++;
                            FamilyInstance addedFS = RevitConstants.CreateAdaptiveInstance(newPoints[i], rFam, doc, defaultElemMark + markNum, pointMark, Properties.Settings.Default.WorksetName, "", category);
                            if (placementOpt == 1)
                            {
                                // Hosting is changed only when the host id differs from the new
                                // instance's own id.
                                if (addedFS.Id != hostWallList[i])
                                {
                                    ElementParameterSetter.SetHost(addedFS, hostWallList[i]);
                                }
                            }
                            else if (placementOpt > 1)
                            {
                                // A null placement element leaves the instance as created.
                                if (null != platePlacementElemId)
                                {
                                    if (addedFS.Id != platePlacementElemId)
                                        ElementParameterSetter.SetHost(addedFS, platePlacementElemId);
                                }
                            }
                            existingPoints.Add(newPoints[i]);
                        }
                    }
                    // After the Insert commit, the same transaction object is started again as
                    // "Finish", so FinishUpdate and the counter write form a separate transaction.
                    TransactionStatus t3StatusCommit = t3.Commit();
                    t3.Start("Finish");
                    RevitConstants.FinishUpdate(doc);
                    // The counter is written only when at least one mark was consumed. It stores
                    // the next free number under the name derived from the category.
                    if (oldMarkNum < nextMarkNum)
                    {
                        ProjectParameterWriter ip = new ProjectParameterWriter(doc);
                        ip.counters[ProjectParameterWriter.GetName(category)] = nextMarkNum;
                        ip.Commit();
                    }
                    TransactionStatus t3StatusCommit2 = t3.Commit();
                }
                // True is returned even when every point was skipped as already existing.
                return true;
            }
            return false;
        }
    }
}
