/*
 * Places point family instances for Revit fabrication parts: at the lower and upper ends of each
 * part, at spaced positions along each run, or where each run enters and leaves walls, wall
 * foundations, floors and parts. Execute checks the license and hands control to AddFabRunPts.
 * That method gathers the pre-selection, shows an options form, saves the chosen options to user
 * settings, builds the set of parts from one of several creation modes, and computes candidate
 * points inside one transaction. Placement happens in later transactions, either as adaptive
 * instances or as a nested family whose matching subcomponent is moved onto each point. Point
 * names come from a running counter checked against mark values already in the model, or from each
 * part's item number, and the last counter value is stored for the next run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;


using System.Diagnostics;
using System.IO.Pipes;
using System.Windows.Forms;
using Autodesk.Revit.UI.Selection;
using DRADATOR.ModelRev;
using Support;

namespace PelviDex
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for the command, so every model
    /// change below must sit inside one of the Transaction objects the method starts itself.
    /// </summary>
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]

    public class CmdAddFabricationRunPts : IExternalCommand
    {
        /// <summary>
        /// Set in Execute before AddFabRunPts runs. AddFabRunPts reads the active UI document and
        /// the document through it, so calling that method first would find the field null.
        /// </summary>
        Autodesk.Revit.UI.ExternalCommandData m_revit;

        const double precision = 0.0000001;
        /// <summary>
        /// Text handed back to Revit through msg when AddFabRunPts returns false. Some failure
        /// paths append to it and others replace it. The user-cancel paths leave it untouched
        /// because they return true.
        /// </summary>
        string m_errorMessage = " ";

        /// <summary>
        /// Fabrication parts to mark. It is first filled from the current selection, then cleared
        /// and refilled by creation modes 0 to 3. Mode 4 keeps the selection gathered at the start.
        /// </summary>
        List<Element> SelElements = new List<Element>();

        /// <summary>
        /// Maps AddFabRunPts to a Revit result. True gives Succeeded, including when the user
        /// cancels a dialog. False gives Failed with m_errorMessage, and any exception gives Failed
        /// with a message built by ErrorHandler. Pressing Escape during PickObjects raises
        /// OperationCanceledException, which also lands in the catch block and so reports Failed.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(
            Autodesk.Revit.UI.ExternalCommandData cmdData,
            ref string msg,
            Autodesk.Revit.DB.ElementSet elems)
        {
            // Stays Failed unless AddFabRunPts completes with true.
            Autodesk.Revit.UI.Result res = Autodesk.Revit.UI.Result.Failed;

            // The license check comes before the document is touched, so without a license nothing
            // is read or changed.
            if (!RevitMainApp.ModuleSecurity.Installed())
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            m_revit = cmdData;
            try
            {
                // A false return carries its reason in m_errorMessage, written by whichever branch
                // gave up.
                if (AddFabRunPts() == false)
                {
                    msg = m_errorMessage;

                    return Result.Failed;
                }

                res = Result.Succeeded;
            }
            catch (Exception ex)
            {
                // Any exception from the dialogs, the picking, the transactions or the placement
                // calls ends here. Transactions opened in AddFabRunPts have already been disposed
                // in their finally blocks by the time control reaches this point.
                msg = ErrorHandler.GetResultErrorMessage(ex);

                return Result.Failed;
            }

            return res;
        }

        //========================================================================
        private bool AddFabRunPts()
        {
            //-------------------------------------------------------

            UIDocument UIdoc = m_revit.Application.ActiveUIDocument;
            // AddFabRunPts runs in a fixed order. It seeds the form from the selection, shows it,
            // persists the options, collects parts for the chosen mode and computes points in a
            // first transaction. It then picks or looks up the point family, places and numbers
            // points in another transaction, and stores the next start number in a last one. True
            // means finished or cancelled by the user; false means a reason was written to
            // m_errorMessage or no family symbol was found.
            Document GTPdoc = m_revit.Application.ActiveUIDocument.Document;

            //------------------------------------

            foreach (Element elem in RevitConstants.Get_Elements(UIdoc.Selection.GetElementIds(), GTPdoc))
            {
                // Only fabrication parts that pass volOK are kept here. This list seeds the form's
                // first element and is the working set only for creation mode 4.
                FabricationPart fabElem = elem as FabricationPart;

                if (fabElem != null)
                {
                    if (GTP_LocatePointsApp.volOK(fabElem))
                    {
                        SelElements.Add(fabElem);
                    }
                }
            }

            ConduitPointOptions ParamsForm = new ConduitPointOptions();

            // The form receives a first element: the first selected part, or else the first
            // fabrication part in the model. With no parts at all, FirstElement is left unset and
            // SelectedFirstElement stays at the form's default.
            if (SelElements.Count > 0)
            {
                ParamsForm.SelectedFirstElement = true;
                ParamsForm.FirstElement = SelElements[0];
            }
            else
            {
                List<Element> modelFabElements = RevitConstants.GetFabricationElements(GTPdoc, true, false);

                if (modelFabElements.Count > 0)
                {
                    ParamsForm.FirstElement = modelFabElements[0];
                }
            }

            ParamsForm.doc = GTPdoc;

            // Mark names for each point kind are read from user settings.
            ParamsForm.GTPmarkName = "Duct Pt";
            ParamsForm.SortOrderByLocation = true;
            ParamsForm.FormCaption = "Add Fabrication Run Points:";
            ParamsForm.PtAlongMarkName = Properties.Settings.Default.ptAlong;
            ParamsForm.PtCenterLineMarkName = Properties.Settings.Default.ptCent;
            ParamsForm.PtSingleMarkName = Properties.Settings.Default.ptSing;
            ParamsForm.PtCornerMarkName = Properties.Settings.Default.ptCorn;
            ParamsForm.PtTopMarkName = Properties.Settings.Default.ptTop;
            ParamsForm.PtBottomMarkName = Properties.Settings.Default.ptBott;
            ParamsForm.PtAverageTSMarkName = Properties.Settings.Default.ptAvgTS;

            ParamsForm.MarkingStyleCaption = "Marking Style:";

            // The branches below read setMarkingStyle as the position in this list: 0 along the
            // run, 1 the upper end, 2 the lower end, 3 both ends and 4 clash points. Inserting an
            // entry in the middle would shift every later branch.
            List<string> itemList = new List<string>();

            itemList.Add("Along Run");
            itemList.Add("Top/Start");
            itemList.Add("Bottom/End");
            itemList.Add("Both T/S B/E");
            itemList.Add("Clash/Intersections");

            ParamsForm.MarkingStyleItems = itemList;


            ParamsForm.FilterCaption = "Filter by direction:";

            itemList = new List<string>();

            // Also read by position. setDirection 0 takes every part, 1 takes parts whose
            // end-to-end angle is below 15 and 2 takes those above 85. This holds both in the
            // picking filters and in creation mode 3.
            itemList.Add("All");
            itemList.Add("Horizontal");
            itemList.Add("Vertical");

            ParamsForm.FilterItems = itemList;

            ParamsForm.ItemNumberCaption = @"ItemNumber as Point #";

            ParamsForm.OffsetTopCaption = @"Offset Top";
            ParamsForm.OffsetBottomCaption = @"Offset Bottom";

            ParamsForm.allowNestedFam = true;

            ParamsForm.showRoundOptions = true;

            // Wraps Revit's main window handle so the dialogs below open as owned windows of
            // Revit.
            System.Windows.Forms.IWin32Window revitWindow = new Utils.RevWindowHandle(Process.GetCurrentProcess().MainWindowHandle);

            DialogResult dlgResult = MethodUtils.VALRELIOShowDialog(ParamsForm, revitWindow);

            // On Cancel
            if (dlgResult == DialogResult.Cancel || dlgResult == DialogResult.Abort)
            {
                // Cancelling the form returns true, so Execute reports Succeeded and the model is
                // left unchanged. The settings further down are not saved in this case.
                return true;
            }

            // itemNumber is the running counter used to name points. startNumber keeps the first
            // value so the end of the method can tell whether any numbers were used and the
            // counter needs saving.
            int startNumber = (int)ParamsForm.startCount;

            int itemNumber = startNumber;

            // createType selects how parts are gathered: 0 by types chosen from the whole model, 1
            // by picking in the view, 2 by picking limited to chosen types, 3 by scanning the
            // whole model with the direction filter, and 4 by keeping the selection made before
            // the command. Any other value ends with Canceled.
            int createType = ParamsForm.createChoice;

            bool setOrderParam = ParamsForm.setOrderParam;
            bool setOffset = ParamsForm.setOffset;
            bool setOffsetNeg = ParamsForm.setOffsetNeg;
            // A top or bottom offset is computed below whenever either flag is set.
            bool setOffsetTopBottom = setOffset || setOffsetNeg;
            int setMarkingStyle = ParamsForm.setMarkingStyle;
            int setDirection = ParamsForm.setDirection;
            int countChoice = ParamsForm.countChoice;
            int setMarkLength = ParamsForm.setMarkLength;
            double markingLength = ParamsForm.markingLength;
            double startOffset = ParamsForm.startOffset;

            // countText2 is the item-number template used when countChoice is 1. countText4 is the
            // prefix put in front of every point name and every mark value checked against
            // existing marks.
            string GTPitemText2 = ParamsForm.countText2;
            string GTPitemText3 = ParamsForm.countText4;

            // Options are saved before any part is gathered, so they persist even if the picking
            // is cancelled or a later step fails.
            Properties.Settings.Default.FabRunCountChoice = ParamsForm.countChoice;
            Properties.Settings.Default.FabRunMarkingStyle = ParamsForm.setMarkingStyle;
            Properties.Settings.Default.FabRunDirection = ParamsForm.setDirection;
            // createChoice 0 or 3 is stored as pick mode 1 and any other value as 2; for example,
            // createChoice 1 stores 2. Use-types is stored as true only for choices 0 and 2, the
            // two modes that show the type list.
            Properties.Settings.Default.FabRunPickMode = ParamsForm.createChoice == 0 || ParamsForm.createChoice == 3 ? 1 : 2;
            Properties.Settings.Default.FabRunUseTypes = ParamsForm.createChoice == 0 || ParamsForm.createChoice == 2;
            Properties.Settings.Default.FabRunMarkLength = ParamsForm.setMarkLength;
            Properties.Settings.Default.FabRunItemNumberAsPoint = setOrderParam;
            Properties.Settings.Default.Save();

            // Both are used only at the very end, to change the type of each placed instance.
            // pointTypeChoice 1 uses the source part's type, and values above 1 use
            // pickedGTPmarkId.
            int pointTypeChoice = ParamsForm.pointTypeChoice;

            ElementId pointTypeId = ParamsForm.pickedGTPmarkId;

            // Mode 0 builds a sorted list of unique type keys from every fabrication part in the
            // model and lets the user choose some. It then takes every part whose key is among
            // them, without any picking in the view.
            if (createType == 0)
            {
                SelElements.Clear();

                List<string> listTypes = new List<string>(); // List of all types in Model

                List<Element> allFabParts = RevitConstants.GetFabricationElements(GTPdoc, true, false);

                foreach (Element elem in allFabParts)
                {
                    FabricationPart fabElem = elem as FabricationPart;

                    if (fabElem != null)
                    {
                        // The key joins the value strings of two parameters with " : ". The same
                        // expression is rebuilt when matching parts below and again in mode 2, so
                        // any change to it must be made in every place or no part will match.
                        string type = fabElem.get_Parameter((BuiltInParameter)(-1140339)).AsValueString() + " : " +
                            fabElem.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();

                        // The Contains check keeps each key once, so a type shared by many parts
                        // appears once in the dialog.
                        if (!listTypes.Contains(type))
                        {
                            listTypes.Add(type);
                        }
                    }
                }

                listTypes.Sort();

                // With no fabrication parts in the model the dialog is skipped and SelElements
                // stays empty. The check after the mode branches then reports that no parts were
                // selected.
                if (listTypes.Count > 0)
                {
                    ListSelectionOptions selector = new ListSelectionOptions();

                    selector.Text = "Select Types:";
                    selector.SelectionStyle = 2;
                    selector.listBoxItems.DataSource = listTypes;

                    // The dialog result is ignored; only the chosen items decide what happens.
                    // Choosing none returns false with m_errorMessage as it stands.
                    MethodUtils.VALRELIOShowDialog(selector, revitWindow);

                    if (selector.SelectedItems.Count == 0)
                    {
                        return false;
                    }

                    List<string> selectedTypes = selector.SelectedItems.ToList();

                    foreach (Element elem in allFabParts)
                    {
                        FabricationPart fabElem = elem as FabricationPart;

                        if (fabElem != null)
                        {
                            string typeKey = fabElem.get_Parameter((BuiltInParameter)(-1140339)).AsValueString() + " : " +
                            fabElem.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();

                            if (selectedTypes.Contains(typeKey))
                            {
                                SelElements.Add(fabElem);
                            }
                        }
                    }
                }
            }
            else if (createType == 1) // Locate on Picked
            {
                // Mode 1 lets the user pick elements in the view through a FabRunFilter built from
                // the direction choice. No type list is passed.
                SelElements.Clear();

                ISelectionFilter selFab;

                // Vertical passes 85 and horizontal passes 15, the same thresholds mode 3 applies
                // directly, with -1.0 in the other position. All passes -1.0 for both.
                if (setDirection == 2)
                {
                    selFab = new Utils.FabRunFilter(null, -1.0, 85.0, true);
                }
                else if (setDirection == 1)
                {
                    selFab = new Utils.FabRunFilter(null, 15.0, -1.0, true);
                }
                else
                {
                    selFab = new Utils.FabRunFilter(null, -1.0, -1.0, true);
                }

                IList<Reference> refElems;

                // PickObjects returns only when the user finishes the selection. Escape throws,
                // and the exception reaches Execute's catch block, so nothing after this line
                // runs.
                refElems = UIdoc.Selection.PickObjects(ObjectType.Element, selFab, "Please select Fabrication Runs. ESC for Cancel.");

                foreach (Reference elRef in refElems)
                {
                    // Each reference is resolved to its element. Elements that are not fabrication
                    // parts are skipped later by the cast in the point loop.
                    SelElements.Add(RevitConstants.GetElement(elRef, GTPdoc));
                }
            }

            else if (createType == 2) // Locate on Type
            {
                // Mode 2 combines modes 0 and 1. The same type list is shown first, then the user
                // picks in the view with a filter that also receives the chosen type keys.
                SelElements.Clear();

                List<string> listTypes = new List<string>();

                List<Element> allFabParts = RevitConstants.GetFabricationElements(GTPdoc, true, false);

                foreach (Element elem in allFabParts)
                {
                    FabricationPart fabElem = elem as FabricationPart;

                    if (fabElem != null)
                    {
                        string type = fabElem.get_Parameter((BuiltInParameter)(-1140339)).AsValueString() + " : " +
                            fabElem.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();

                        if (!listTypes.Contains(type))
                        {
                            listTypes.Add(type);
                        }
                    }
                }

                listTypes.Sort();

                // If the model has no fabrication parts, no dialog or picking happens, and the
                // empty SelElements is reported below.
                if (listTypes.Count > 0)
                {
                    ListSelectionOptions selector = new ListSelectionOptions();

                    selector.Text = "Select Fabrication Run Types:";
                    selector.SelectionStyle = 2;
                    selector.listBoxItems.DataSource = listTypes;
                    MethodUtils.VALRELIOShowDialog(selector, revitWindow);

                    if (selector.SelectedItems.Count == 0)
                    {
                        return false;
                    }

                    List<string> selectedTypes = selector.SelectedItems.ToList();

                    ISelectionFilter selFab;

                    if (setDirection == 2)
                    {
                        selFab = new Utils.FabRunFilter(selectedTypes, -1.0, 85.0, true);
                    }
                    else if (setDirection == 1)
                    {
                        selFab = new Utils.FabRunFilter(selectedTypes, 15.0, -1.0, true);
                    }
                    else
                    {
                        selFab = new Utils.FabRunFilter(selectedTypes, -1.0, -1.0, true);
                    }


                    IList<Reference> refElems;

                    refElems = UIdoc.Selection.PickObjects(ObjectType.Element, selFab, "Please select Fabrication Runs. ESC for Cancel.");

                    foreach (Reference elRef in refElems)
                    {
                        SelElements.Add(RevitConstants.GetElement(elRef, GTPdoc));
                    }
                }
            }
            else if (createType == 3) //Locate on Filter
            {
                // Mode 3 scans every fabrication part in the model and keeps it by the angle
                // between its curve's end points. There is no dialog or picking.
                SelElements.Clear();

                List<Element> allFabParts = RevitConstants.GetFabricationElements(GTPdoc, true, false);

                foreach (Element elem in allFabParts)
                {

                    FabricationPart fabElem = elem as FabricationPart;

                    if (fabElem != null)
                    {
                        if (setDirection == 1)
                        {
                            // Boundaries are strict: below 15 counts as horizontal and above 85 as
                            // vertical. A part at exactly 15 or 85, or anything in between such as
                            // 45, is kept by neither filter and only appears with All.
                            LocationCurve fabCurve = fabElem.Location as LocationCurve;

                            if (RevitConstants.AngleBetween2Line(fabCurve.Curve.GetEndPoint(0), fabCurve.Curve.GetEndPoint(1)) < 15.0)
                            {
                                SelElements.Add(fabElem);
                            }

                        }
                        else if (setDirection == 2)
                        {
                            LocationCurve fabCurve = fabElem.Location as LocationCurve;

                            if (RevitConstants.AngleBetween2Line(fabCurve.Curve.GetEndPoint(0), fabCurve.Curve.GetEndPoint(1)) > 85.0)
                            {
                                SelElements.Add(fabElem);
                            }
                        }
                        else
                        {
                            SelElements.Add(fabElem);
                        }
                    }

                }

            }
            else if (createType == 4)
            {
            }
            else
            {
                // Reached for any createType other than 0 to 4. The text is appended to whatever
                // m_errorMessage already holds.
                m_errorMessage += "Canceled";
                return false;
            }


            // Covers every mode: no matching types, nothing picked, or no part within the
            // direction filter all end here.
            if (SelElements.Count == 0)
            {
                m_errorMessage += "Please select Fabrication Parts";

                return false;
            }

            // Point blocks already in the model supply two things. Their positions prevent a new
            // point from being placed on one, and their mark values let new names skip values
            // already taken.
            List<Element> allModelElements = LocationPointRev.GetBlocks(GTPdoc, false, false);

            List<XYZ> existingPoints = new List<XYZ>();

            HashSet<string> hashMarkValues = new HashSet<string>();

            RevitConstants.CollectPointData(allModelElements, ref existingPoints, ref hashMarkValues);

            // These four lists are parallel: every site that accepts a point appends to all four
            // in the same step. Index ii in the insert loop therefore refers to one point's
            // location, its LocationPointRev, its source part's type id and its source part's id.
            List<XYZ> newPoints = new List<XYZ>();

            List<LocationPointRev> GTPLocationPts = new List<LocationPointRev>();

            List<ElementId> GTPhostIdList = new List<ElementId>();

            List<ElementId> GTPFabricationIdList = new List<ElementId>();

            // Filled only for the clash style. Each element's solids are intersected with every
            // run's curve below.
            List<Element> ExcludeElementsClash = new List<Element>();

            // find floors, walls & foundations to clash against

            if (setMarkingStyle == 4)
            {
                // Wall foundations, floors, parts and walls are collected as clash targets. Each
                // is checked by a type cast, so only elements of the matching class are added.
                foreach (Element elem in RevitConstants.WallFoundations_Values(GTPdoc))
                {
                    WallFoundation wallF = elem as WallFoundation;

                    if (wallF != null)
                    {
                        ExcludeElementsClash.Add(wallF);
                    }
                }

                List<Element> floors = RevitConstants.Floors_Values(GTPdoc);

                foreach (Element elem in floors)
                {
                    Floor floor = elem as Floor;

                    if (floor != null)
                    {
                        ExcludeElementsClash.Add(floor);
                    }
                }

                foreach (Element elem in RevitConstants.Parts_Values(GTPdoc))
                {
                    Part part = elem as Part;

                    if (part != null)
                    {
                        ExcludeElementsClash.Add(part);
                    }
                }

                RevitConstants.GetPartOfFilledRegion(GTPdoc);

                foreach (Element elem in floors)
                {
                    Part part = elem as Part;

                    if (part != null)
                    {
                        ExcludeElementsClash.Add(part);
                    }
                }

                foreach (Element elem in RevitConstants.GetElementsOfCategory(GTPdoc, BuiltInCategory.OST_Walls))
                {
                    Wall wall = elem as Wall;

                    if (wall != null)
                    {
                        ExcludeElementsClash.Add(wall);
                    }
                }
            }

            // Points are only computed inside this transaction, and it is committed before any
            // instance is placed. If an exception escapes before Commit, disposing the started
            // transaction in the finally block rolls it back.
            Transaction trans = new Transaction(m_revit.Application.ActiveUIDocument.Document);

            try
            {
                trans.Start("Locate and Verify");

                foreach (Element elem in SelElements)
                {
                    FabricationPart fabInst = elem as FabricationPart;

                    if (fabInst != null)
                    {
                        // The per-part item number depends on countChoice. 1 uses the template
                        // from the form, with any "@" token resolved against this part by
                        // ResolveLabel. 0 uses the part's family and type name. 2 leaves it empty
                        // here, and the insert step uses "Fabrication Pt" instead.
                        string GTPitemNumber = "";

                        if (countChoice == 1)
                        {
                            GTPitemNumber = GTPitemText2;

                            if (GTPitemNumber.IndexOf("@") > -1)
                            {
                                RevitConstants.ResolveLabel(elem, ref GTPitemNumber);
                            }
                        }
                        else if (countChoice == 0)
                        {
                            GTPitemNumber = fabInst.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                        }

                        // The part's type id, stored per point so that pointTypeChoice 1 can later
                        // give the placed instance this type.
                        ElementId hostId = elem.GetTypeId();

                        // Added to the parsed item number so several points from one part get
                        // distinct, increasing Number values. It restarts at 0 for each part: if
                        // the parsed number is 12, the part's first accepted point gets 12, the
                        // next 12.1 and the next 12.2.
                        double totalMarkingLength = 0.0;

                        LocationCurve fabCurve = fabInst.Location as LocationCurve;

                        XYZ pt1 = fabCurve.Curve.GetEndPoint(0);
                        XYZ pt2 = fabCurve.Curve.GetEndPoint(1);

                        // After the swap pt1 is the lower end and pt2 the upper one, which is why
                        // Bottom/End uses pt1 and Top/Start uses pt2. When both ends are at the
                        // same height no swap happens, so pt1 is curve end 0 and pt2 is curve end
                        // 1.
                        if (pt1.Z > pt2.Z)
                        {
                            XYZ tempXYZ = pt1;
                            pt1 = pt2;
                            pt2 = tempXYZ;
                        }

                        double startCenlinePt = 0.0;

                        // Three parameters are tried in order, and the first non-zero value is
                        // used as the size. If none has a value, the offset stays 0 and the points
                        // remain on the centreline.
                        if (setOffsetTopBottom)
                        {
                            Parameter lengthParameter = fabInst.get_Parameter((BuiltInParameter)(-1140238));

                            startCenlinePt = (lengthParameter != null && lengthParameter.HasValue) ? lengthParameter.AsDouble() : 0.0;

                            if (startCenlinePt == 0.0)
                            {
                                lengthParameter = fabInst.get_Parameter((BuiltInParameter)(-1140930));

                                startCenlinePt = (lengthParameter != null && lengthParameter.HasValue) ? lengthParameter.AsDouble() : 0.0;
                            }
                            if (startCenlinePt == 0.0)
                            {
                                lengthParameter = fabInst.get_Parameter((BuiltInParameter)(-1140912));

                                startCenlinePt = (lengthParameter != null && lengthParameter.HasValue) ? lengthParameter.AsDouble() : 0.0;
                            }
                            // With only setOffsetNeg set, a size of 2.0 becomes -1.0 and both ends
                            // move down by 1.0.
                            if (startCenlinePt != 0.0)
                            {
                                // Half the size moves the point from the centreline to the bottom
                                // (negative) or the top (positive). If both flags are set, the top
                                // wins: 2.0 becomes +1.0.
                                if (setOffsetNeg && !setOffset)
                                {
                                    startCenlinePt = -(startCenlinePt / 2.0);
                                }
                                if (setOffset)
                                {
                                    startCenlinePt = startCenlinePt / 2;
                                }
                            }
                            // Only pt1 and pt2 are moved here. Along-run points get the same
                            // offset added one by one below, while clash points are taken from the
                            // unmoved curve and get no offset.
                            if (startCenlinePt != 0.0)
                            {
                                pt1 = new XYZ(pt1.X, pt1.Y, pt1.Z + startCenlinePt);
                                pt2 = new XYZ(pt2.X, pt2.Y, pt2.Z + startCenlinePt);
                            }
                        }

                        // Find against newPoints drops a point already produced in this run, such
                        // as the shared end of two connected parts. Points already in the model
                        // are filtered later, at placement.
                        if (setMarkingStyle == 2 || setMarkingStyle == 3) // Bottom/End or both
                        {
                            if (RevitConstants.Find(pt1, newPoints) == -1)
                            {
                                GTPLocationPts.Add(new LocationPointRev(pt1, PenetrationKind.DUCT.ToString(), 1.0, GTPitemNumber));

                                if (setOrderParam)
                                {
                                    // Renaming by item number needs an item number whose last
                                    // character is a digit: "A12" qualifies, while "12A" does not
                                    // and the point is left as constructed. SplitItemNumber's
                                    // first part becomes the point's Name. Its second part, if it
                                    // parses as a number, becomes Number plus the running per-part
                                    // step.
                                    if (!string.IsNullOrEmpty(fabInst.ItemNumber))
                                    {
                                        int lastDigit;

                                        if (int.TryParse(fabInst.ItemNumber.Substring(fabInst.ItemNumber.Length - 1, 1), out lastDigit))
                                        {
                                            List<string> itemParts = ElementFilters.SplitItemNumber(fabInst.ItemNumber);

                                            GTPLocationPts[GTPLocationPts.Count - 1].Name = itemParts[0];

                                            double stolpr = 0.0;

                                            if (double.TryParse(itemParts[1], out stolpr))
                                            {
                                                GTPLocationPts[GTPLocationPts.Count - 1].Number = stolpr + totalMarkingLength;

                                                // The step is added only when a number was parsed,
                                                // so points without one do not shift the next
                                                // point's Number.
                                                totalMarkingLength += 0.1;
                                            }
                                        }
                                    }
                                }

                                newPoints.Add(pt1);

                                GTPhostIdList.Add(hostId);
                                GTPFabricationIdList.Add(fabInst.Id);
                            }

                        }
                        // Same steps as the lower-end block, but for pt2. With style 3 the lower
                        // end is handled first, so for a parsed number 12 the lower end gets 12
                        // and the upper end 12.1.
                        if (setMarkingStyle == 1 || setMarkingStyle == 3) // Top/Start or both
                        {
                            if (RevitConstants.Find(pt2, newPoints) == -1)
                            {
                                GTPLocationPts.Add(new LocationPointRev(pt2, PenetrationKind.DUCT.ToString(), 1.0, GTPitemNumber));

                                if (setOrderParam)
                                {
                                    if (!string.IsNullOrEmpty(fabInst.ItemNumber))
                                    {
                                        int lastDigit;

                                        if (int.TryParse(fabInst.ItemNumber.Substring(fabInst.ItemNumber.Length - 1, 1), out lastDigit))
                                        {
                                            List<string> itemParts = ElementFilters.SplitItemNumber(fabInst.ItemNumber);

                                            GTPLocationPts[GTPLocationPts.Count - 1].Name = itemParts[0];

                                            double stolpr = 0.0;

                                            if (double.TryParse(itemParts[1], out stolpr))
                                            {
                                                GTPLocationPts[GTPLocationPts.Count - 1].Number = stolpr + totalMarkingLength;
                                                totalMarkingLength += 0.1;
                                            }
                                        }
                                    }
                                }

                                newPoints.Add(pt2);

                                GTPhostIdList.Add(hostId);
                                GTPFabricationIdList.Add(fabInst.Id);
                            }

                        }
                        // Along-run points are generated by PointsAlongLine from the part's
                        // original curve, using the form's mark-length choice, marking length and
                        // start offset. Each point then gets the top or bottom offset, is checked
                        // against this run's points, and is named by the same item-number rules as
                        // the end points.
                        if (setMarkingStyle == 0)
                        {
                            List<XYZ> swatch = new List<XYZ>();

                            RevitConstants.PointsAlongLine(fabCurve, setMarkLength, ref swatch, markingLength, startOffset);

                            if (swatch.Count > 0)
                            {
                                foreach (XYZ pt in swatch)
                                {
                                    XYZ newPt = pt;

                                    if (startCenlinePt != 0.0)
                                    {
                                        newPt = new XYZ(newPt.X, newPt.Y, newPt.Z + startCenlinePt);
                                    }
                                    if (RevitConstants.Find(newPt, newPoints) == -1)
                                    {
                                        GTPLocationPts.Add(new LocationPointRev(newPt, PenetrationKind.DUCT.ToString(), 1.0, GTPitemNumber));

                                        if (setOrderParam)
                                        {
                                            if (!string.IsNullOrEmpty(fabInst.ItemNumber))
                                            {
                                                int lastDigit;

                                                if (int.TryParse(fabInst.ItemNumber.Substring(fabInst.ItemNumber.Length - 1, 1), out lastDigit))
                                                {
                                                    List<string> itemParts = ElementFilters.SplitItemNumber(fabInst.ItemNumber);

                                                    GTPLocationPts[GTPLocationPts.Count - 1].Name = itemParts[0];

                                                    double stolpr = 0.0;

                                                    if (double.TryParse(itemParts[1], out stolpr))
                                                    {
                                                        GTPLocationPts[GTPLocationPts.Count - 1].Number = stolpr + totalMarkingLength;
                                                        totalMarkingLength += 0.1;
                                                    }
                                                }
                                            }
                                        }

                                        newPoints.Add(newPt);
                                        GTPhostIdList.Add(hostId);
                                        GTPFabricationIdList.Add(fabInst.Id);
                                    }
                                }
                            }
                        }

                        // Only top-level Solid objects of each target's geometry are tested; other
                        // geometry objects, including instances that hold nested solids, are
                        // skipped by the cast. Each segment of the run's curve that lies inside a
                        // solid yields its entry and exit points.
                        if (setMarkingStyle == 4) // Clash
                        {
                            foreach (Element exChElem in ExcludeElementsClash)
                            {
                                // Fine detail and computed references are requested for each clash
                                // target's geometry.
                                Options opt = new Options();

                                opt.ComputeReferences = true;
                                opt.DetailLevel = ViewDetailLevel.Fine;

                                GeometryElement geomElem = exChElem.get_Geometry(opt);

                                foreach (GeometryObject geomObject in geomElem)
                                {
                                    Solid geomSolid = geomObject as Solid;

                                    if (null != geomSolid)
                                    {
                                        SolidCurveIntersectionOptions options = new SolidCurveIntersectionOptions();
                                        SolidCurveIntersection inters = geomSolid.IntersectWithCurve(fabCurve.Curve, options);

                                        for (int ii = 0; ii <= inters.SegmentCount - 1; ii++)
                                        {
                                            Curve curve = inters.GetCurveSegment(ii);
                                            CurveExtents curverange_1 = inters.GetCurveSegmentExtents(ii);
                                            // The extents hold parameters of the run's own curve,
                                            // so they are evaluated with normalized set to false
                                            // to get the entry and exit points in model
                                            // coordinates.
                                            XYZ fromPoint_1 = fabCurve.Curve.Evaluate(curverange_1.StartParameter, false);
                                            XYZ toPoint_1 = fabCurve.Curve.Evaluate(curverange_1.EndParameter, false);

                                            // Entry and exit points go through the same duplicate
                                            // check and numbering as end points. A segment
                                            // touching a point already produced adds only its
                                            // other point.
                                            if (RevitConstants.Find(fromPoint_1, newPoints) == -1)
                                            {
                                                GTPLocationPts.Add(new LocationPointRev(fromPoint_1, PenetrationKind.DUCT.ToString(), 1.0, GTPitemNumber));

                                                if (setOrderParam)
                                                {
                                                    if (!string.IsNullOrEmpty(fabInst.ItemNumber))
                                                    {
                                                        int lastDigit;

                                                        if (int.TryParse(fabInst.ItemNumber.Substring(fabInst.ItemNumber.Length - 1, 1), out lastDigit))
                                                        {
                                                            List<string> itemParts = ElementFilters.SplitItemNumber(fabInst.ItemNumber);

                                                            GTPLocationPts[GTPLocationPts.Count - 1].Name = itemParts[0];

                                                            double stolpr = 0.0;

                                                            if (double.TryParse(itemParts[1], out stolpr))
                                                            {
                                                                GTPLocationPts[GTPLocationPts.Count - 1].Number = stolpr + totalMarkingLength;

                                                                totalMarkingLength += 0.1;
                                                            }
                                                        }
                                                    }
                                                }
                                                newPoints.Add(fromPoint_1);
                                                GTPhostIdList.Add(hostId);
                                                GTPFabricationIdList.Add(fabInst.Id);
                                            }
                                            if (RevitConstants.Find(toPoint_1, newPoints) == -1)
                                            {
                                                GTPLocationPts.Add(new LocationPointRev(toPoint_1, PenetrationKind.DUCT.ToString(), 1.0, GTPitemNumber));

                                                if (setOrderParam)
                                                {
                                                    if (!string.IsNullOrEmpty(fabInst.ItemNumber))
                                                    {
                                                        int lastDigit;

                                                        if (int.TryParse(fabInst.ItemNumber.Substring(fabInst.ItemNumber.Length - 1, 1), out lastDigit))
                                                        {
                                                            List<string> itemParts = ElementFilters.SplitItemNumber(fabInst.ItemNumber);

                                                            GTPLocationPts[GTPLocationPts.Count - 1].Name = itemParts[0];

                                                            double stolpr = 0.0;

                                                            if (double.TryParse(itemParts[1], out stolpr))
                                                            {
                                                                GTPLocationPts[GTPLocationPts.Count - 1].Number = stolpr + totalMarkingLength;

                                                                totalMarkingLength += 0.1;
                                                            }
                                                        }
                                                    }
                                                }
                                                newPoints.Add(toPoint_1);
                                                GTPhostIdList.Add(hostId);
                                                GTPFabricationIdList.Add(fabInst.Id);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                trans.Commit();
            }
            finally
            {
                trans?.Dispose();
            }

            // With no computed points nothing is looked up or placed, and the method returns true
            // at its end. Execute then reports Succeeded with no change to the model.
            if (newPoints.Count > 0)
            {
                FamilySymbol newFamily = null;

                // A filter name containing "Nested Family" switches to the nested path, where the
                // user chooses a category and then a loaded symbol. Otherwise the symbol is found
                // by the filter name alone.
                bool NestedFamily = ParamsForm.filterName.Contains("Nested Family");

                if (!NestedFamily)
                {
                    Transaction ST3 = new Transaction(m_revit.Application.ActiveUIDocument.Document);

                    try
                    {
                        ST3.Start("Load");

                        // Looked up inside its own transaction, which is committed before the
                        // placement transaction starts.
                        newFamily = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilies(GTPdoc), ParamsForm.filterName);

                        ST3.Commit();
                    }
                    finally
                    {
                        ST3?.Dispose();
                    }
                }
                else
                {
                    List<string> categoryNames = RevitConstants.GetFamilyCategoryNames(GTPdoc);

                    ListSelectionOptions selector = new ListSelectionOptions();

                    selector.Text = "Select Category that Family is in:";
                    selector.SelectionStyle = 20;

                    selector.listBoxItems.DataSource = categoryNames;

                    DialogResult dlgRes1 = MethodUtils.VALRELIOShowDialog(selector, revitWindow);

                    // Choosing no category, like choosing no family below, returns true. The
                    // command ends as Succeeded and the computed points are discarded.
                    if (selector.SelectedItems.Count == 0)
                        return true;

                    // The selected text is mapped back to its index with IndexOf, which returns
                    // the first match, so this relies on each displayed name being unique.
                    int catIndex = categoryNames.IndexOf(selector.SelectedItems[0]);

                    selector.Close();

                    List<Family> familyList = RevitConstants.GetFamiliesInCategory(GTPdoc, categoryNames[catIndex]);

                    // Two distinct failures are reported: a category with no families, and a
                    // category whose families yield no symbol from GetLoadedFamilySymbols.
                    if (familyList.Count == 0)
                    {
                        m_errorMessage = "No families were in Category : " + categoryNames[catIndex];
                        return false;
                    }

                    List<FamilySymbol> symbols = RevitConstants.GetLoadedFamilySymbols(GTPdoc, familyList);

                    if (symbols.Count == 0)
                    {
                        m_errorMessage = "No currently loaded families in Category " + categoryNames[catIndex] + " have nested points.";
                        return false;
                    }

                    List<string> symbolNames = new List<string>();

                    foreach (FamilySymbol symbol in symbols)
                    {
                        // Names are shown as "Category : Family : Type". symbolNames keeps the
                        // order of symbols, so the index found below selects the matching symbol;
                        // if two symbols produce the same text, the first of them is taken.
                        symbolNames.Add(string.Concat(new string[] { symbol.Category.Name, " : ", symbol.Family.Name, " : ", symbol.Name }));
                    }

                    selector = new ListSelectionOptions();

                    selector.Text = "Select Family:";
                    selector.SelectionStyle = 20;

                    selector.listBoxItems.DataSource = symbolNames;

                    DialogResult dlgRes = MethodUtils.VALRELIOShowDialog(selector, revitWindow);

                    if (selector.SelectedItems.Count == 0)
                    {
                        return true;
                    }

                    catIndex = symbolNames.IndexOf(selector.SelectedItems[0]);

                    newFamily = symbols[catIndex];
                }

                // A null symbol skips placement, and the method returns false with m_errorMessage
                // unchanged.
                if (newFamily != null)
                {
                    Transaction ST4 = new Transaction(m_revit.Application.ActiveUIDocument.Document);

                    try
                    {
                        // All instances are placed in this one transaction. The same Transaction
                        // object is then started again as Finish, so numbers are saved only after
                        // placement commits.
                        ST4.Start("Insert");

                        string GTPitemNumber = "";

                        // With countChoice 2 every point gets the same fixed item number. With 0
                        // or 1 it is rebuilt per point from the LocationPointRev's ItemNumber
                        // through ToPointName.
                        if (countChoice == 2)
                        {
                            GTPitemNumber = "Fabrication Pt";
                        }

                        for (int ii = 0; ii < newPoints.Count; ii++)
                        {
                            // Points already standing in the model are skipped without using a
                            // number.
                            if (RevitConstants.Find(newPoints[ii], existingPoints) == -1)
                            {
                                if (countChoice == 0 || countChoice == 1)
                                {
                                    GTPitemNumber = RevitConstants.ToPointName(GTPLocationPts[ii].ItemNumber);
                                }

                                // HashSet.Add returns false for a value already present, so the
                                // loop moves itemNumber past taken marks and reserves the one it
                                // stops on. With prefix "P", itemNumber 5 and both "P5" and "P6"
                                // taken, it stops at 7 and adds "P7"; the name below then uses 7
                                // and leaves itemNumber at 8. Points named by item number skip
                                // this check.
                                if (!setOrderParam || GTPLocationPts[ii].Number == 1.0)
                                {
                                    while (!hashMarkValues.Add(GTPitemText3 + itemNumber.ToString()))
                                    {
                                        itemNumber++;
                                    }
                                }

                                FamilyInstance ptInst;

                                if (!NestedFamily)
                                {
                                    string pointName;

                                    // A Number other than 1.0 selects the item-number name, the
                                    // prefix plus Name. A parsed number of exactly 1 on a part's
                                    // first point still equals 1.0, so that point is numbered from
                                    // the counter instead.
                                    if (setOrderParam && GTPLocationPts[ii].Number != 1.0)
                                    {
                                        pointName = GTPitemText3 + GTPLocationPts[ii].Name;
                                    }
                                    else
                                    {
                                        pointName = GTPitemText3 + (itemNumber++).ToString();
                                    }

                                    // The source part's id is passed as a string, together with
                                    // the item number, the length unit from settings and the
                                    // filter name.
                                    ptInst = RevitConstants.CreateAdaptiveInstance(newPoints[ii], newFamily, GTPdoc, pointName,
                                        GTPitemNumber, Properties.Settings.Default.LengthUnit, GTPFabricationIdList[ii].ToString(), ParamsForm.filterName);
                                }
                                else
                                {
                                    // In the nested path the symbol is placed at the point. The
                                    // first subcomponent whose family name contains "VALRELIO" is
                                    // then moved so that its location lands on the point.
                                    ptInst = RevitConstants.FamilyInstance(newPoints[ii], newFamily, StructuralType.NonStructural);

                                    ICollection<ElementId> dependentIds = ptInst.GetSubComponentIds();

                                    foreach (ElementId dependentId in dependentIds)
                                    {
                                        Element dependentElement = GTPdoc.GetElement(dependentId);

                                        FamilySymbol dependentSymbol = RevitConstants.GetElement(dependentElement.GetTypeId(), GTPdoc) as FamilySymbol;

                                        if (dependentSymbol.Family.Name.Contains("VALRELIO"))
                                        {
                                            XYZ GTPlocation1 = RevitConstants.GetRevitElementLocation(dependentElement.Location);

                                            // The move vector is the target minus the current
                                            // location: a target of (10, 5, 3) with the
                                            // subcomponent at (9, 5, 2) gives (1, 0, 1).
                                            XYZ GTPendPt = new XYZ(newPoints[ii].X - GTPlocation1.X,
                                                newPoints[ii].Y - GTPlocation1.Y,
                                                newPoints[ii].Z - GTPlocation1.Z);

                                            bool move = dependentElement.Location.Move(GTPendPt);

                                            try
                                            {
                                                // This Instance Parameters
                                                Parameter param1 = RevitConstants.GetParameter("PointNumber", dependentElement);
                                                Parameter param2 = RevitConstants.GetParameter("PointRole", dependentElement);
                                                Parameter param3 = RevitConstants.GetParameter("PointElement", dependentElement);

                                                // Parameters are written only when the nested
                                                // point's own PointNumber is empty. A filled one is
                                                // kept as it is, and role and element are left
                                                // unchanged too.
                                                if (param1 != null && string.IsNullOrEmpty(RevitConstants.GetParameterString(param1)))
                                                {
                                                    // Inherited definition from the placed instance
                                                    string linkParamName = RevitConstants.GetParameterString(RevitConstants.GetParameter("LinkedParam", dependentElement));

                                                    if (!string.IsNullOrEmpty(linkParamName))
                                                    {
                                                        // LinkedParam names a parameter on the placed
                                                        // instance, and the role and element names are
                                                        // formed by replacing "PointNumber" in it: "Top
                                                        // PointNumber" leads to "Top PointRole" and "Top
                                                        // PointElement". Each host parameter found replaces
                                                        // the nested one, and any not found leaves the
                                                        // nested one in use.
                                                        Parameter hostInherited = RevitConstants.GetParameter(linkParamName, ptInst);

                                                        if (hostInherited != null)
                                                        {
                                                            param1 = hostInherited;
                                                        }

                                                        hostInherited = RevitConstants.GetParameter(linkParamName.Replace("PointNumber", "PointRole"), ptInst);

                                                        if (hostInherited != null)
                                                        {
                                                            param2 = hostInherited;
                                                        }

                                                        hostInherited = RevitConstants.GetParameter(linkParamName.Replace("PointNumber", "PointElement"), ptInst);

                                                        if (hostInherited != null)
                                                        {
                                                            param3 = hostInherited;
                                                        }
                                                    }

                                                    // Points with a parsed item number are named prefix
                                                    // plus Number, as above; for the others the number is
                                                    // used up whenever the nested point's own PointNumber
                                                    // is empty, even when a linked parameter on the host
                                                    // is set instead.
                                                    bool setParam1 = param1.Set(GTPitemText3 + (setOrderParam && GTPLocationPts[ii].Number != 1.0 ? GTPLocationPts[ii].Name : (itemNumber++).ToString()));

                                                    // Role and element are set in separate try blocks,
                                                    // so a failure on one, such as a parameter that is
                                                    // missing, does not stop the other.
                                                    try
                                                    {
                                                        param2.Set(Properties.Settings.Default.DefaultPointMarking);
                                                    }
                                                    catch { }
                                                    try
                                                    {
                                                        param3.Set(GTPFabricationIdList[ii].ToString());
                                                    }
                                                    catch { }
                                                }
                                            }
                                            catch
                                            {
                                            }

                                            // Only the first subcomponent whose family name
                                            // contains "VALRELIO" is moved and numbered. Any others
                                            // stay where the family put them.
                                            break;
                                        }
                                    }
                                }

                                // pointTypeChoice 1 gives the instance the stored type id of its
                                // source part. Values above 1 use the type picked in the form when
                                // one was returned, and 0 or below keeps the symbol's own type.
                                if (pointTypeChoice == 1)
                                {
                                    if (ptInst.GetTypeId() != GTPhostIdList[ii])
                                    {
                                        ptInst.ChangeTypeId(GTPhostIdList[ii]);
                                    }
                                }
                                else if (pointTypeChoice > 1)
                                {
                                    if (null != pointTypeId)
                                    {
                                        if (ptInst.GetTypeId() != pointTypeId)
                                        {
                                            ptInst.ChangeTypeId(pointTypeId);
                                        }
                                    }

                                }

                                // Adding the placed point keeps existingPoints current for the
                                // rest of the loop.
                                existingPoints.Add(newPoints[ii]);
                            }
                        }

                        ST4.Commit();

                        ST4.Start("Finish");

                        // Finish runs FinishUpdate, then saves itemNumber as the next start number
                        // under this family's name, but only when at least one counter value was
                        // used. Starting at 1 and numbering three points leaves itemNumber at 4,
                        // which is stored.
                        RevitConstants.FinishUpdate(GTPdoc);

                        if (startNumber < itemNumber)
                        {
                            ProjectParameterWriter moduleParams = new ProjectParameterWriter(GTPdoc);

                            moduleParams.TagStartNumbers[ProjectParameterWriter.GetName(ParamsForm.filterName)] = itemNumber;

                            moduleParams.SaveFile();
                        }

                        ST4.Commit();
                    }
                    finally
                    {
                        ST4?.Dispose();
                    }


                    // Returns true after placement, even if every point was skipped as already
                    // present.
                    return true;
                }

                // Reached when no family symbol was found by the filter name.
                return false;
            }

            return true;
        }
    }

}
