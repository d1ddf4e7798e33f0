/*
 * A Revit external command that places adaptive point family instances at the edge ends and
 * subdivision points of ceiling and part faces. Execute checks the license and then runs AddPts
 * inside a transaction group. AddPts gathers target elements from the current selection, a
 * type-list dialog, interactive picking or the whole model. It keeps the planar and ruled faces
 * whose normal passes the surface filter and collects their points into three index-aligned lists.
 * Existing points and used mark names are read first, so placement skips occupied locations and
 * numbers marks past taken ones. Dialog choices go back to user settings, and the next mark number
 * is stored in the project.
 */
namespace PelviDex
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Architecture;
    using Autodesk.Revit.DB.Structure;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using Microsoft.VisualBasic;
    using Newtonsoft.Json;
    using DRADATOR.ModelRev;
    using Support;

    /// <summary>
    /// Manual transaction mode is required because AddPts opens its own Transaction objects inside
    /// the group created by Execute.
    /// </summary>
    [RegenerationAttribute(RegenerationOption.Manual), TransactionAttribute(TransactionMode.Manual)]
    public class CmdAddCeilingPts : IExternalCommand
    {
        /// <summary>
        /// Set by Execute before AddPts runs; AddPts reads the active document and UI document only
        /// through this field.
        /// </summary>
        private ExternalCommandData m_revit = null;
        private const double precision = 0.0000001;
        /// <summary>
        /// Failure text that AddPts appends to and Execute copies into msg. Some false returns (an
        /// empty type choice, a missing family symbol) leave it at its initial single space.
        /// </summary>
        private string m_errorMessage = " ";
        /// <summary>
        /// Target elements for point placement. It is filled first from the current selection, then
        /// cleared and refilled by every selection mode except 4.
        /// </summary>
        private List<Element> walls = new List<Element>();

        /// <summary>
        /// Returns Failed with a message when unlicensed, when AddPts returns false, or when
        /// anything inside AddPts throws. A cancelled first dialog counts as Succeeded.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // The license check runs before any document access, so an unlicensed run opens no
            // transaction group.
            if (RevitMainApp.ModuleSecurity.IsLicensed() == false)
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            Result result = Result.Succeeded;
            // Stored before AddPts is called because AddPts reads cmdData only through m_revit.
            this.m_revit = cmdData;

            // The group collects the Load, Insert and Finish transactions that AddPts commits, so
            // they appear as one undo step named Add Ceiling Points.
            using (TransactionGroup tg = new TransactionGroup(this.m_revit.Application.ActiveUIDocument.Document))
            {
                tg.Start("Add Ceiling Points");

                try
                {
                    if (!this.AddPts())
                    {
                        msg = this.m_errorMessage;
                        result = Result.Failed;
                    }
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    result = Result.Failed;
                }

                // Assimilate runs on success, failure and exception alike. Transactions committed
                // before a failure or exception stay in the model, merged into the group.
                tg.Assimilate();
            }

            return result;
        }


        /// <summary>
        /// Returns true when the options dialog is cancelled or when a family symbol was found and
        /// insertion ran, even if no point was placed. Returns false when no targets remain, when
        /// the selection mode is unknown, when the type list choice is empty, or when no symbol
        /// matches the chosen family name.
        /// </summary>
        private bool AddPts()
        {
            UIDocument uidoc = this.m_revit.Application.ActiveUIDocument;
            Document doc = this.m_revit.Application.ActiveUIDocument.Document;

            // Only CeilingAndFloor elements that are not Floor are kept from the pre-selection.
            // Selection mode 4 uses this list unchanged.
            foreach (Element e in RevitConstants.GetElements(uidoc.Selection.GetElementIds(), doc))
            {
                {
                    if (e is CeilingAndFloor && !(e is Floor))
                        walls.Add(e);
                }
            }


            var helper = new ConduitPointOptions();

            // The first pre-selected element seeds the dialog. Without a selection, the first
            // element from GetDefaultCeilings is offered instead, and with neither the dialog gets
            // no element.
            if (walls.Count > 0)
            {
                helper.HasSelection = true;
                helper.SelectedElement = walls[0];
            }
            else
            {
                var defaults = RevitConstants.GetDefaultCeilings(doc);
                if (defaults.Count > 0)
                    helper.SelectedElement = defaults[0];
            }

            helper.Document                     = doc;
            helper.DialogTitleOverride          = "Wall Pt";
            helper.DialogMessage                = "Mark Top, Bottom, or Both?";
            helper.PositionItems                = new List<string> {
            "Both",
           "Bottom",
           "Top" };
            helper.Heading                      = "Add Ceiling Points:";
            // Each dialog default is restored from the user settings. The matching writes after
            // the dialog go through different holder classes, so read and write keys need not be
            // the same members.
            helper.InitialNamingMode    = SingletonHolder54.Read(Properties.Settings.Default);
            helper.InitialSurfaceType   = Holder170.Read(Properties.Settings.Default);
            helper.InitialOffset        = OffsetSettingReader.Read(Properties.Settings.Default);
            helper.InitialSelectionMode = Holder413.Read(Properties.Settings.Default);
            helper.InitialSelectionAll  = Holder318.Read(Properties.Settings.Default);
            helper.InitialDivisionMode  = Holder047.Read(Properties.Settings.Default);
            // The Revit main window handle parents the dialogs so they open modal to Revit.
            IWin32Window owner          = new Utils.RevWindowHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            DialogResult dialogResult   = helper.ShowDialog(owner);

            // Cancel or Abort returns true, so Execute reports Succeeded and nothing is written to
            // settings or the model.
            if (dialogResult == DialogResult.Cancel || dialogResult == DialogResult.Abort)
                return true;


            // Starting mark number. It advances past names already in toplines and once per placed
            // point, and startCount keeps the original to decide whether the counter must be
            // saved.
            int wpWallCnt                       = (int)helper.StartNumber;
            int startCount                      = wpWallCnt;
            int selMode                         = helper.SelectionMode;
            int   surfaceType                   = helper.SurfaceType;
            int   divMode                       = helper.DivisionMode;
            double intOffset                    = helper.Spacing;
            double bool_in_out                  = helper.Offset;
            string eItemid                      = helper.CustomName;
            string del_ntag_tg1                 = helper.FamilyName;
            string prefix_mtag                  = helper.Prefix;
            // Dialog choices are persisted before any geometry work, so they are saved even if the
            // later steps fail or are cancelled.
            Holder121.Write(Properties.Settings.Default, helper.NamingMode);
            OffsetSetter.Write(Properties.Settings.Default, helper.SurfaceType);
            // Selection modes 0 and 3 store 1 and all other modes store 2. For example,
            // SelectionMode 2 writes 2 here and true on the next line.
            Holder343.Write(Properties.Settings.Default, helper.SelectionMode == 0 || helper.SelectionMode == 3 ? 1 : 2);
            // True only for selection modes 0 and 2, the two modes that show the type list dialog.
            Holder268.Write(Properties.Settings.Default, helper.SelectionMode == 0 || helper.SelectionMode == 2);
            WidthSetter.Write(Properties.Settings.Default, helper.DivisionMode);
            // Nothing set in Properties.Settings.Default is kept past this run until Save is
            // called.
            Properties.Settings.Default.Save();

            int nameMode                        = helper.NamingMode;
            int paramMode                       = helper.ParameterMode;
            ElementId paramId                   = helper.ParameterElementId;
            // Modes 0 to 4 decide how walls is rebuilt. Any other value fails with Canceled.
            if (selMode == 0)
            {
                walls.Clear();

                // Type names are gathered from both sources: the Name of each ceiling, and for
                // parts the DPART_ORIGINAL_TYPE string. Contains keeps each name once, so a
                // ceiling type and a part of that type share one entry.
                List<string>          names = new List<string>();
                List<Element> ceilings      = RevitConstants.GetCeilings(doc);
                foreach (Element e in ceilings)
                {
                    {
                        if (e is CeilingAndFloor)
                        {
                            if (!names.Contains(e.Name))
                            {
                                names.Add(e.Name);
                            }
                        }
                    }
                }

                // Parts are included so ceilings divided into parts can still be targeted by their
                // original type name.
                List<Element> parts      = RevitConstants.GetParts(doc);
                foreach (Element e in parts)
                {
                    {
                        if (e is Part)
                        {
                            if (!names.Contains(((Part) e).get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsString()))
                            {
                                names.Add(((Part) e).get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsString());
                            }
                        }
                    }
                }

                // Sorted so the dialog lists types alphabetically regardless of collection order.
                names.Sort();

                // With no names found, walls stays empty and the method later fails with Please
                // select Ceilings.
                if (names.Count > 0)
                {
                    var frm = new ListSelectionOptions();
                    frm.Text = "Select Ceiling Types:";
                    frm.SelectionStyle          = 2;
                    frm.ItemList.AddRange(names);
                    DialogResult typeResult = frm.ShowDialog(owner);
                    // An empty choice returns false without adding to m_errorMessage, whether the
                    // dialog was closed or confirmed with nothing checked.
                    if (frm.SelectedItems.Count == 0)
                        return false;
                    // Every ceiling and part whose type name is in the chosen set is added, with
                    // no further picking in this mode.
                    var cei1 = new List<string>(frm.SelectedItems);
                    foreach (Element e in ceilings)
                    {
                        {
                            if (e is CeilingAndFloor)
                            {
                                if (cei1.Contains(e.Name))
                                    walls.Add(e);
                            }
                        }
                    }

                    foreach (Element e in parts)
                    {
                        {
                            if (e is Part)
                            {
                                if (cei1.Contains(((Part) e).get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsString()))
                                    walls.Add(e);
                            }
                        }
                    }
                }
            }

            else if (selMode == 1)
            {
                // Mode 1 picks elements by hand through a filter built from an empty name list.
                // Pressing ESC makes PickObjects throw, which Execute catches and reports as
                // Failed.
                walls.Clear();

                var              typeFilter  = SelectionFilterFactory.Create(new List<string>());
                IList<Reference> references  = uidoc.Selection.PickObjects(ObjectType.Element, typeFilter, "Please select Ceilings. ESC for Cancel.");
                foreach (Reference r in references)
                {
                    {
                        walls.Add(RevitConstants.GetElement(r, doc));
                    }
                }
            }
            else if (selMode == 2)
            {
                // Mode 2 builds the same type list as mode 0, but uses the chosen names to filter
                // the interactive pick instead of adding all matches.
                walls.Clear();

                List<string> names = new List<string>();
                List<Element> ceilings = RevitConstants.GetCeilings(doc);
                foreach (Element e in ceilings)
                {
                    {
                        if (e is CeilingAndFloor)
                        {
                            if (!names.Contains(e.Name))
                            {
                                names.Add(e.Name);
                            }
                        }
                    }
                }

                List<Element> parts = RevitConstants.GetParts(doc);
                foreach (Element e in parts)
                {
                    {
                        if (e is Part)
                        {
                            if (!names.Contains(((Part) e).get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsString()))
                            {
                                names.Add(((Part) e).get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsString());
                            }
                        }
                    }
                }

                names.Sort();

                if (names.Count > 0)
                {
                    var frm = new ListSelectionOptions();
                    frm.Text = "Select Ceiling Types:";
                    frm.SelectionStyle          = 2;
                    frm.ItemList.AddRange(names);
                    DialogResult typeResult = frm.ShowDialog(owner);
                    // An empty choice ends the command here, before any picking.
                    if (frm.SelectedItems.Count == 0)
                        return false;
                    var cei1 = new List<string>(frm.SelectedItems);

                    // The picked elements are limited by a filter built from the chosen type
                    // names.
                    var typeFilter  = SelectionFilterFactory.Create(cei1);
                    IList<Reference> references = uidoc.Selection.PickObjects(ObjectType.Element, typeFilter, "Please select Ceilings. ESC for Cancel.");
                    foreach (Reference r in references)
                    {
                        {
                            walls.Add(RevitConstants.GetElement(r, doc));
                        }
                    }
                }
            }
            else if (selMode == 3)
            {
                // Mode 3 takes every ceiling and part in the document without any dialog.
                walls.Clear();

                List<Element> ceilings = RevitConstants.GetCeilings(doc);
                foreach (Element e in ceilings)
                {
                    {
                        if (e is CeilingAndFloor)
                        {
                            walls.Add(e);
                        }
                    }
                }

                List<Element> parts = RevitConstants.GetParts(doc);
                foreach (Element e in parts)
                {
                    {
                        if (e is Part)
                        {
                            walls.Add(e);
                        }
                    }
                }


            }
            else if (selMode == 4)
            {
            }
            else
            {
                // Reached only for a selection mode outside 0 to 4.
                this.m_errorMessage = this.m_errorMessage + "Canceled";
                return false;
            }
            // Mode 4 with no pre-selection, or any mode that found nothing, ends here.
            if (walls.Count == 0)
            {
                this.m_errorMessage = this.m_errorMessage + "Please select Ceilings";
                return false;
            }

            // Existing placed points are read so new points are not stacked on them.
            // CollectExisting fills dontadd_xyz with their locations and toplines with their
            // names, which are later checked as marks.
            List<Element> lineElements = LocationPointRev.GetBlocks(doc, false, false);
            List<XYZ> dontadd_xyz = new List<XYZ>();
            HashSet<string> toplines = new HashSet<string>();
            RevitConstants.CollectExisting(lineElements, ref dontadd_xyz, ref toplines);

            Options viewOptions = new Options();
            // ComputeReferences is set to true here; the element
            // geometry below is read through these options.
            viewOptions.ComputeReferences = true;

            // These three lists stay index-aligned: every added point goes into all of them at
            // once. Index i gives the point, its LocationPointRev (used for naming) and the id of
            // the source element (used for parameter copying).
            List<XYZ> xyz_list_check = new List<XYZ>();
            List<LocationPointRev> pointsRevs = new List<LocationPointRev>();
            List<ElementId> inPointsId = new List<ElementId>();
            List<Reference> plFaces = new List<Reference>();

            // An element that is neither CeilingAndFloor nor Part keeps a null geometry and adds
            // no points.
            foreach (Element e in walls)
            {
                {
                    ElementId idx_ap = e.Id;
                    GeometryElement geomElem = null;
                    string eSizeOut = "";
                    // eSizeOut is the type name stored in each LocationPointRev. Ceilings use
                    // their Name and parts use their original type parameter, matching the names
                    // listed in the type dialog.
                    CeilingAndFloor elemCeiling = e as CeilingAndFloor;
                    if (object.ReferenceEquals(null, elemCeiling) == false)
                    {
                        geomElem = elemCeiling.get_Geometry(viewOptions);
                        eSizeOut = elemCeiling.Name;
                    }
                    else
                    {
                        Part elemPart = e as Part;
                        if (object.ReferenceEquals(null, elemPart) == false)
                        {
                            geomElem = elemPart.get_Geometry(viewOptions);
                            eSizeOut = elemPart.get_Parameter(BuiltInParameter.DPART_ORIGINAL_TYPE).AsString();
                        }
                    }

                    // Faces are gathered per element so all planar faces are processed before the
                    // ruled ones.
                    List<PlanarFace> faceListPln = new List<PlanarFace>();
                    List<RuledFace> faceListRule = new List<RuledFace>();
                    if (object.ReferenceEquals(null, geomElem) == false)
                    {
                        foreach (GeometryObject geomObj in geomElem)
                        {
                            {
                                Solid solid = geomObj as Solid;
                                if (Object.ReferenceEquals(null, solid) == false)
                                {
                                    var faces = solid.Faces;
                                    foreach (Face curFace in faces)
                                    {
                                        {
                                            var planarFace = curFace as PlanarFace;
                                            if (Object.ReferenceEquals(null, planarFace) == false)
                                            {
                                                // A planar face has one normal, so evaluating it at
                                                // UV (0,0) is enough. Ruled faces below are sampled
                                                // at (0.5,0.5) and pass different thresholds to
                                                // IsVertical (0.4 and 0.3).
                                                XYZ aa = planarFace.ComputeNormal(new UV());

                                                if (RevitConstants.IsVertical(aa, 0.4))
                                                {
                                                    // Surface type 0 keeps any face that passed
                                                    // IsVertical, 1 keeps normals with negative Z, and 2
                                                    // keeps positive Z. The three values line up with
                                                    // the order of PositionItems: Both, Bottom, Top.
                                                    if (
                                                           ( (surfaceType == 0)
                                                             || ((surfaceType == 1) && (aa.Z < 0d))
                                                             || ((surfaceType == 2) && (aa.Z > 0d))
                                                        )
                                                    )
                                                    {
                                                        faceListPln.Add(planarFace);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                var ruledFace = curFace as RuledFace;
                                                if (Object.ReferenceEquals(null, ruledFace) == false)
                                                {
                                                    XYZ aa = ruledFace.ComputeNormal(new UV(0.5, 0.5));

                                                    if (RevitConstants.IsVertical(aa, 0.3))
                                                    {
                                                        if (
                                                            ((surfaceType == 0)
                                                              || ((surfaceType == 1) && (aa.Z < 0d))
                                                              || ((surfaceType == 2) && (aa.Z > 0d))
                                                             )
                                                        )
                                                        {
                                                            faceListRule.Add(ruledFace);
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

                    // Both edge loops are walked, outer boundary and openings, so holes in a
                    // ceiling also get points.
                    foreach (var planarFace in faceListPln)
                    {
                        {
                            if (Object.ReferenceEquals(null, planarFace) == false)
                            {
                                for (int i1 = 0; i1 < planarFace.EdgeLoops.Size; i1++)
                                {
                                    {
                                        foreach (Edge edge in planarFace.EdgeLoops[i1])
                                        {
                                            {
                                                // Evaluate takes a normalized parameter, so 0 and 1
                                                // are the start and end of each edge.
                                                var edgePoint1 = edge.Evaluate(0);
                                                var edgePoint2 = edge.Evaluate(1);

                                                // Adjacent edges share endpoints, so each corner is
                                                // added only once, the first time
                                                // RevitConstants.IndexOf fails to find it in the
                                                // list so far.
                                                if (RevitConstants.IndexOf(edgePoint1, xyz_list_check) == -1)
                                                {
                                                    pointsRevs.Add(new LocationPointRev(edgePoint1, PenetrationKind.WALL.ToString(), 1d, eSizeOut));
                                                    xyz_list_check.Add(edgePoint1);
                                                    inPointsId.Add(idx_ap);
                                                }

                                                if (RevitConstants.IndexOf(edgePoint2, xyz_list_check) == -1)
                                                {
                                                    pointsRevs.Add(new LocationPointRev(edgePoint2, PenetrationKind.WALL.ToString(), 1d, eSizeOut));
                                                    xyz_list_check.Add(edgePoint2);
                                                    inPointsId.Add(idx_ap);
                                                }

                                                // Intermediate points are produced from the division
                                                // mode, spacing and offset chosen in the dialog.
                                                // They are appended without the duplicate check used
                                                // for endpoints, and duplicates are caught only at
                                                // insertion through dontadd_xyz.
                                                List<XYZ> xyz_list_m = new List<XYZ>();
                                                RevitConstants.AddEdgePoints(edge, divMode, ref xyz_list_m, intOffset, bool_in_out);

                                                if (xyz_list_m.Count > 0)
                                                {
                                                    foreach (var v in xyz_list_m)
                                                    {
                                                        pointsRevs.Add(
                                                            new LocationPointRev(v, PenetrationKind.WALL.ToString(), 1d, eSizeOut));
                                                        xyz_list_check.Add(v);
                                                        inPointsId.Add(idx_ap);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Ruled faces go through the same endpoint and subdivision steps as planar
                    // faces.
                    foreach (var ruledFace in faceListRule)
                    {
                        {
                            if (Object.ReferenceEquals(null, ruledFace) == false)
                            {
                                for (int ie = 0; ie < ruledFace.EdgeLoops.Size; ie++)
                                {
                                    {
                                        foreach (Edge edge in ruledFace.EdgeLoops[ie])
                                        {
                                            {
                                                var edgePoint1 = edge.Evaluate(0);
                                                var edgePoint2 = edge.Evaluate(1);

                                                if (RevitConstants.IndexOf(edgePoint1, xyz_list_check) == -1)
                                                {
                                                    pointsRevs.Add(new LocationPointRev(edgePoint1, PenetrationKind.WALL.ToString(), 1d, eSizeOut));
                                                    xyz_list_check.Add(edgePoint1);
                                                    inPointsId.Add(idx_ap);
                                                }

                                                if (RevitConstants.IndexOf(edgePoint2, xyz_list_check) == -1)
                                                {
                                                    pointsRevs.Add(new LocationPointRev(edgePoint2, PenetrationKind.WALL.ToString(), 1d, eSizeOut));
                                                    xyz_list_check.Add(edgePoint2);
                                                    inPointsId.Add(idx_ap);
                                                }

                                                List<XYZ> xyz_list_m = new List<XYZ>();
                                                RevitConstants.AddEdgePoints(edge, divMode, ref xyz_list_m, intOffset, bool_in_out);

                                                if (xyz_list_m.Count > 0)
                                                {
                                                    foreach (var v in xyz_list_m)
                                                    {
                                                        pointsRevs.Add(new LocationPointRev(v, PenetrationKind.WALL.ToString(), 1d, eSizeOut));
                                                        xyz_list_check.Add(v);
                                                        inPointsId.Add(idx_ap);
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
            }

            // The symbol lookup runs in its own committed transaction, so any change it makes to
            // the document is in place before instances are created.
            FamilySymbol symbol = null;
            using (Transaction t = new Transaction(uidoc.Document))
            {
                t.Start("Load");
                // The family name entered in the dialog selects the symbol. It is also passed to
                // CreateAdaptiveInstance and used as the counter key.
                symbol = RevitConstants.FindSymbol(RevitConstants.GetSymbols(doc), del_ntag_tg1);
                t.Commit();
            }

            // Without a matching symbol nothing is inserted and false is returned with no added
            // message.
            if (symbol != null)
            {
                using (Transaction t = new Transaction(uidoc.Document))
                {
                    t.Start("Insert");
                    string pointLocSuffix = "";

                    // Naming mode 1 uses the custom name for all points, 2 uses a fixed text, and
                    // 0 computes a name per point inside the loop. Any other value leaves the
                    // suffix empty.
                    if (nameMode == 1)
                        pointLocSuffix = eItemid;
                    else if (nameMode == 2)
                        pointLocSuffix = "Ceiling Pt";

                    for (int i = 0; i < xyz_list_check.Count; i++)
                    {
                        // Points at an existing point's location are skipped without using a mark
                        // number.
                        if (RevitConstants.IndexOf(xyz_list_check[i], dontadd_xyz) != -1)
                            continue;

                        // In mode 0 the name comes from the point's own LocationPointRev, found
                        // through the shared index i.
                        if (nameMode == 0)
                            pointLocSuffix          = RevitConstants.CleanName(Holder186.GetName(pointsRevs[i]));

                        // HashSet.Add returns false for a name already present, so the loop stops
                        // at the first free mark and reserves it. With prefix CP, counter 5 and
                        // CP5 and CP6 taken, it stops at 7.
                        while (true)
                        {
                            if (toplines.Add(prefix_mtag + wpWallCnt.ToString()))
                                break;
                            wpWallCnt++;
                        }

                        var ptLoc     = xyz_list_check[i];
                        var famSymbol = symbol;
                        var document  = doc;
                        // The post-increment uses the reserved number for this mark and leaves the
                        // counter one past it: CP7 is placed and the counter becomes 8.
                        var markName  = prefix_mtag + (wpWallCnt++).ToString();
                        {
                            FamilyInstance ceilingPt = RevitConstants.CreateAdaptiveInstance(ptLoc, famSymbol, document, markName, pointLocSuffix, Properties.Settings.Default.PointLevelParam, "", del_ntag_tg1);
                            // Parameter mode 1 copies from the element the point was taken from,
                            // and higher modes copy from the element chosen in the dialog. Mode 0
                            // copies nothing. The id checks skip copying when the source id equals
                            // the new instance's own id.
                            if (paramMode == 1)
                            {
                                if (ceilingPt.Id != inPointsId[i])
                                {
                                    ElementParameterSetter.Apply(ceilingPt, inPointsId[i]);
                                }
                            }
                            else if (paramMode > 1)
                            {
                                // A null ParameterElementId means no parameters are copied, even
                                // in the higher parameter modes.
                                if (null != paramId)
                                {
                                    if (ceilingPt.Id != paramId)
                                    {
                                        ElementParameterSetter.Apply(ceilingPt, paramId);
                                    }
                                }
                            }

                            // Recording each placed location stops later duplicates in the list,
                            // such as repeated subdivision points, from receiving a second
                            // instance.
                            dontadd_xyz.Add(xyz_list_check[i]);
                        }
                    }

                    // The same Transaction object is committed and started again, so FinishUpdate
                    // and the counter save land in a separate Finish transaction.
                    t.Commit();
                    t.Start("Finish");
                    RevitConstants.FinishUpdate(doc);

                    // The counter is saved only if at least one mark number was used. The stored
                    // value is the next number after the last mark placed.
                    if (startCount < wpWallCnt)
                    {
                        var writer = new ProjectParameterWriter(doc);
                        // The entry is removed before it is added, so the new value replaces any
                        // stored counter for this family name.
                        writer.Counters.Remove(ProjectParameterWriter.GetName(del_ntag_tg1));
                        writer.Counters.Add(ProjectParameterWriter.GetName(del_ntag_tg1), wpWallCnt);
                        writer.Save();
                    }

                    t.Commit();
                }

                // Success is returned even when every point was skipped as already present.
                return true;
            }

            // Reached only when no symbol matched the family name.
            return false;
        }


    }
}
