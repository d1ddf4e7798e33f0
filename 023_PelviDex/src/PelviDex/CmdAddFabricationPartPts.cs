/*
 * Adds numbered point markers to Revit fabrication parts, one marker per distinct location. It
 * starts from the current selection or the parts in the document, shows a settings dialog, saves
 * the chosen styles and builds the list of target parts by one of several selection methods. It
 * then works out one or more marker positions per part, drops positions that repeat or already
 * hold a point, and places either an adaptive point family or a family with a nested point.
 * Positions, descriptions, levels and source part ids are kept in parallel lists that share one
 * index, and numbering continues from a counter that is saved back to the project after placement.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Fabrication;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using DRADATOR.ModelRev;
using Support;

namespace PelviDex
{
    /// <summary>
    /// Manual transaction and regeneration modes mean every model change below has to be wrapped in
    /// an explicit Transaction.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdAddFabricationPartPts : IExternalCommand
    {
        /// <summary>
        /// Command data stored by Execute. AddPts reads the application, document and UI document
        /// from it, so Execute must set it first.
        /// </summary>
        Autodesk.Revit.UI.ExternalCommandData m_revit = null;
        const double precision = 0.0000001; // precision used in geometry calculations
        /// <summary>
        /// Starts as a single space, and the error texts below are concatenated onto it. Execute
        /// hands it back as the failure message whenever AddPts returns false.
        /// </summary>
        string m_errorMessage = " ";
        /// <summary>
        /// Target parts, shared across the steps of AddPts. It is first filled from the
        /// pre-selection to seed the dialog, then cleared and refilled by whichever selection
        /// method the user picks.
        /// </summary>
        List<Element> SelElements = new List<Element>();

        /// <summary>
        /// Returns Failed without touching the model if the license check fails. Otherwise it runs
        /// AddPts and maps its result: false gives m_errorMessage, and any exception (for example
        /// Esc during PickObjects) gives the exception's message.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            //if validation required
            if (!RevitMainApp.ModuleSecurity.IsLicensed())
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            m_revit = cmdData;

            try
            {
                // A user cancel in the first dialog makes AddPts return true, so this path reports
                // Succeeded even though nothing was placed.
                if (!AddPts())
                {
                    msg = m_errorMessage;
                    return Result.Failed;
                }

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return Result.Failed;
            }
        }

        /// <summary>
        /// Runs the whole command in order: collect the pre-selection, show the dialog, persist
        /// settings, pick targets, compute positions, choose the family, place instances, then save
        /// the number counter. It returns false with m_errorMessage set on failure, and true on
        /// success or on some user cancels.
        /// </summary>
        private bool AddPts()
        {
            UIDocument activeUIDoc = m_revit.Application.ActiveUIDocument;
            UIApplication revitApp = m_revit.Application;
            Document rvtDoc = revitApp.ActiveUIDocument.Document;

            //*** SELECT FITTINGS *** 
            foreach (Element revitElem in RevitConstants.Get_Elements(activeUIDoc.Selection.GetElementIds(), rvtDoc))
            {
                // Only fabrication parts that are neither hangers nor straights are taken from the
                // pre-selection. The first of them seeds the type shown in the dialog.
                FabricationPart fpart = revitElem as FabricationPart;
                if (fpart != null)
                {
                    if (!fpart.IsAHanger())
                    {
                        if (!fpart.IsAStraight())
                        {
                            SelElements.Add(fpart);
                        }
                    }
                }
            }

            //** Get List of Selected Elements
            ConduitPointOptions inputInfo = new ConduitPointOptions();
            if (SelElements.Count > 0)
            {
                inputInfo.isSelectionAvailable = true;
                inputInfo.SelElementType = SelElements[0];
            }
            else
            {
                // With nothing usable pre-selected, the first fabrication element in the document
                // serves as the dialog's default type, if there is one.
                List<Element> allFabParts = RevitConstants.GetFabricationElements(rvtDoc, false, false);
                if (allFabParts.Count > 0)
                {
                    inputInfo.SelElementType = allFabParts[0];
                }
            }

            // ** GET INPUT
            inputInfo.cmdDoc = rvtDoc;
            inputInfo.cmdCaption = "Duct Pt";
            inputInfo.addFamilyNamesInTypeBox = true;
            inputInfo.TitleInfoMessage = "Add Fabrication Part Points:";
            inputInfo.FootInches = Properties.Settings.Default.FootAndInch;
            inputInfo.DecPlaceRounded = Properties.Settings.Default.NumbersAfterDecPt;
            inputInfo.MaxDecPlace = Properties.Settings.Default.MaximumDecimal;
            inputInfo.DecPlaceTrimmed = Properties.Settings.Default.NumbersAfterDecimalTrim;
            inputInfo.AngFormat = Properties.Settings.Default.AngFormat;
            inputInfo.MarkingsAvailable = true;
            inputInfo.isMarkingNotTypeNumList = false;
            inputInfo.MarkingsDescription = "Marking Style:";
            inputInfo.MarkingTypes = new List<string> { "Insertion Point", "Top Center", "Bottom Center", "Center", "Pick Point" };
            inputInfo.TempRefPointType = "ItemNumber as Point #";

            // Wraps the main Revit process window handle so the dialogs below open owned by Revit.
            IWin32Window activerevitWindow = new Utils.RevWindowHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            DialogResult dialogUse = inputInfo.ShowDialog(activerevitWindow);

            // Cancel or Abort ends the command as a success with no changes.
            if (dialogUse == DialogResult.Cancel || dialogUse == DialogResult.Abort)
            {
                return true;
            }

            // StartingNumber is cast to int and copied. The copy at tStartingNumber is compared
            // later to decide whether the counter moved and must be saved.
            int startNumber = (int)inputInfo.StartingNumber;
            int tStartingNumber = startNumber;
            int useTemporarySelMethod = inputInfo.SelectionMethod;
            int rules = inputInfo.PlacementPoint;
            bool sharedPointNumbering = inputInfo.SharedPointNumbering;
            // SelectionType picks the description mode: 0 uses the part's family and type, 1 uses
            // the fixed text, and 2 uses the constant "Fabrication Pt".
            int useModelNumForDesc1ModelDesc0 = inputInfo.SelectionType;
            string fixedDesc = inputInfo.useDescription;
            string prefOrNestedFamilyName = inputInfo.NestedFamilyName;
            string prefOrNestedFamilyWord = inputInfo.NestedPrefixWord;

            /// ** SET DEFAULT STYLE
            Properties.Settings.Default.FabPtDescriptionType = inputInfo.SelectionType;
            // Settings are saved here, before any target selection, so the choices persist even if
            // the command later fails or is cancelled.
            Properties.Settings.Default.FabPtPlacementPoint = inputInfo.PlacementPoint;
            Properties.Settings.Default.FabPtMarkingStyle = inputInfo.MarkingStyle;
            // Derived from the selection method. Methods 0 and 3 store 1 and the rest store 2. On
            // the next line, methods 0 and 2 store true. So method 2 gives 2 and true, and method
            // 3 gives 1 and false.
            Properties.Settings.Default.markerPlatePosition = inputInfo.SelectionMethod == 0 || inputInfo.SelectionMethod == 3 ? 1 : 2;
            Properties.Settings.Default.markerPlatePos = inputInfo.SelectionMethod == 0 || inputInfo.SelectionMethod == 2;
            Properties.Settings.Default.pipeMarkerPlateNoAnnotations = sharedPointNumbering;
            Properties.Settings.Default.Save();
            // NameNumberStart decides level assignment after placement: 1 uses the source part's
            // level, above 1 uses NestedBase, and 0 leaves the level as placed.
            int locateRadioButton = inputInfo.NameNumberStart;
            ElementId selectedFamily = inputInfo.NestedBase;

            if (useTemporarySelMethod == 0) // Select By Fabrication Part Type
            {
                // Builds a sorted, de-duplicated list of "service name : family and type" keys,
                // then keeps every fabrication part whose key was chosen in the list dialog.
                SelElements.Clear();
                List<string> fabTypes = new List<string>();
                List<Element> fabparts = RevitConstants.GetFabricationElements(rvtDoc, false, false);
                foreach (Element fabelem in fabparts)
                {
                    FabricationPart fabpart = fabelem as FabricationPart;
                    if (fabpart != null)
                    {
                        string fabType = fabpart.get_Parameter(BuiltInParameter.FABRICATION_SERVICE_NAME).AsValueString() + " : " + fabpart.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                        if (!fabTypes.Contains(fabType))
                        {
                            fabTypes.Add(fabType);
                        }
                    }
                }
                fabTypes.Sort();
                if (fabTypes.Count > 0)
                {
                    ListSelectionOptions strwin = new ListSelectionOptions();
                    strwin.Text = "Select Part Types:";
                    strwin.DisplayRows = 2;
                    strwin.ItemList.AddRange(fabTypes);
                    DialogResult result = strwin.ShowDialog(activerevitWindow);
                    // An empty choice fails with only the initial space in m_errorMessage. The
                    // dialog's DialogResult itself is not checked.
                    if (strwin.SelectedItems.Count == 0) { return false; }
                    List<string> fabricationparttypes = new List<string>(strwin.SelectedItems);
                    foreach (Element fabelem in fabparts)
                    {
                        FabricationPart fabpart = fabelem as FabricationPart;
                        if (fabpart != null)
                        {
                            string fabType = fabpart.get_Parameter(BuiltInParameter.FABRICATION_SERVICE_NAME).AsValueString() + " : " + fabpart.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                            if (fabricationparttypes.Contains(fabType))
                            {
                                SelElements.Add(fabpart);
                            }
                        }
                    }
                }
            }
            else if (useTemporarySelMethod == 1) // Pick Items Graphically
            {
                SelElements.Clear(); //start a new list
                // A null type list is passed to the filter here. Method 2 passes the chosen type
                // keys to the same filter to narrow what can be picked.
                ISelectionFilter FabricationPartsFilter = new Utils.FabRunFilter(null, -1.0, -1.0, false);
                // Esc during PickObjects throws OperationCanceledException, which is not caught
                // here and reaches Execute's catch.
                IList<Reference> pickedRef = activeUIDoc.Selection.PickObjects(ObjectType.Element, FabricationPartsFilter, "Please select Fabrication Parts. ESC for Cancel.");
                foreach (Reference r in pickedRef)
                {
                    SelElements.Add(RevitConstants.LoadElementFromRef(r, rvtDoc));
                }
            }
            else if (useTemporarySelMethod == 2) // Pick Items Filtered By Part Type
            {
                // Same key format and de-duplication as method 0, but the chosen keys restrict a
                // graphical pick instead of selecting every matching part.
                SelElements.Clear();

                List<string> prefMarkerFamilies = new List<string>();
                List<Element> allNestedFam = RevitConstants.GetFabricationElements(rvtDoc, false, false);
                foreach (Element elem in allNestedFam)
                {
                    FabricationPart fabpart = elem as FabricationPart;
                    if (fabpart != null)
                    {
                        string preferedKey = fabpart.get_Parameter(BuiltInParameter.FABRICATION_SERVICE_NAME).AsValueString() + " : " + fabpart.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                        if (!prefMarkerFamilies.Contains(preferedKey))
                        {
                            prefMarkerFamilies.Add(preferedKey);
                        }
                    }
                }
                prefMarkerFamilies.Sort();
                if (prefMarkerFamilies.Count > 0)
                {
                    ListSelectionOptions strwin = new ListSelectionOptions();
                    strwin.Text = "Select Fabrication Part Types:";
                    strwin.DisplayRows = 2;
                    strwin.ItemList.AddRange(prefMarkerFamilies);
                    DialogResult useanswer = strwin.ShowDialog(activerevitWindow);
                    if (strwin.SelectedItems.Count == 0) { return false; }
                    ISelectionFilter FabricationPartstypeFilter = new Utils.FabRunFilter(new List<string>(strwin.SelectedItems), -1.0, -1.0, false);
                    IList<Reference> pickedfabType = activeUIDoc.Selection.PickObjects(ObjectType.Element, FabricationPartstypeFilter, "Please select Fabrication Parts. ESC for Cancel.");
                    foreach (Reference pt in pickedfabType)
                    {
                        SelElements.Add(RevitConstants.LoadElementFromRef(pt, rvtDoc));
                    }
                }
            }
            else if (useTemporarySelMethod == 3) // Select All
            {
                SelElements.Clear();
                foreach (Element fabParts in RevitConstants.GetFabricationElements(rvtDoc, false, false))
                {
                    FabricationPart fabricationPart = fabParts as FabricationPart;
                    if (fabricationPart != null)
                    {
                        SelElements.Add(fabricationPart);
                    }
                }
            }
            else if (useTemporarySelMethod != 4)
            {
                m_errorMessage = String.Concat(m_errorMessage, "Canceled");
                return false;
            }
            if (SelElements.Count == 0)
            {
                m_errorMessage = String.Concat(m_errorMessage, "Please select Fabrication Parts");
                return false;
            }

            //****** GET TYPE *****
            List<Element> allFabParts2 = LocationPointRev.GetBlocks(rvtDoc, false, false);
            List<XYZ> usedelementXYZrvtlist = new List<XYZ>();
            HashSet<string> usednumbers = new HashSet<string>();
            RevitConstants.CollectPointData(allFabParts2, ref usedelementXYZrvtlist, ref usednumbers);

            Options geomOptions = new Options();
            geomOptions.ComputeReferences = true;
            List<XYZ> elementXYZrvtlist = new List<XYZ>();
            // These four lists are parallel: entry i of each describes the same marker (position,
            // description and number, level, source part id). They must always be appended
            // together.
            List<LocationPointRev> elementXYZdesclist = new List<LocationPointRev>();
            List<ElementId> elementXYZrvtIDlist = new List<ElementId>();
            List<ElementId> elementRoidRVTpoints = new List<ElementId>();
            List<XYZ> unorderedhitPoints = new List<XYZ>();

            // Pick-point mode isolates the target parts temporarily, in its own committed
            // transaction, so the picks can land only on them.
            if (rules == 4)  // manually select the points to mark on the parts
            {
                using (Transaction t = new Transaction(m_revit.Application.ActiveUIDocument.Document))
                {
                    TransactionStatus ts1 = t.Start("Temporary view Isolate");
                    activeUIDoc.ActiveView.IsolateElementsTemporary(RevitConstants.ids(SelElements));
                    t.Commit();
                }
                bool verifyquit = false;
                // Loops one PickObject at a time. Esc throws OperationCanceledException and ends
                // the loop, while any other exception keeps the loop running so the user can pick
                // again.
                while (!verifyquit)
                {
                    try
                    {
                        Reference nextFabLocationPoint = revitApp.ActiveUIDocument.Selection.PickObject(ObjectType.PointOnElement, new Utils.SelectionSetFilter(SelElements), "Select one or more points to mark on the intances, Press Esc when done:");
                        if (nextFabLocationPoint != null)
                        {
                            FabricationPart fabpart = RevitConstants.GetElement(nextFabLocationPoint.ElementId, rvtDoc) as FabricationPart;
                            if (fabpart != null)
                            {
                                // Each picked global point is stored in the picked part's local
                                // coordinates via the inverse of its transform. Case 4 below maps
                                // it back through each target part's own transform, so one pick is
                                // repeated at the same relative spot on every selected part.
                                unorderedhitPoints.Add(RevitConstants.GetPartTransform(fabpart).Inverse.OfPoint(nextFabLocationPoint.GlobalPoint));
                            }
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        verifyquit = true;
                    }
                    catch (Exception)
                    {
                        verifyquit = false;
                    }
                }

                // Leaves the temporary hide/isolate mode in a separate transaction once picking is
                // done.
                using (Transaction t = new Transaction(m_revit.Application.ActiveUIDocument.Document))
                {
                    TransactionStatus ts2 = t.Start("Temporary View reset");
                    activeUIDoc.ActiveView.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
                    TransactionStatus ts1 = t.Commit();
                }

                if (unorderedhitPoints.Count == 0)
                {
                    m_errorMessage = String.Concat(m_errorMessage, "You must select at least one point to mark on the Family instances");
                    return false;
                }
            }
            else
            {
                // Every other placement rule gets a single dummy entry, so the inner loop runs
                // exactly once per part and ignores the value.
                unorderedhitPoints.Add(XYZ.Zero);
            }

            using (Transaction t = new Transaction(m_revit.Application.ActiveUIDocument.Document))
            {
                TransactionStatus ts2 = t.Start("Locate and Verify");
                foreach (Element sel in SelElements)
                {
                    FabricationPart fabricationPart = sel as FabricationPart;
                    if (fabricationPart != null)
                    {
                        // The description defaults to empty, which is what mode 2 keeps here. The
                        // "Fabrication Pt" text for mode 2 is applied only at insertion.
                        string itemNumber = "";
                        if (useModelNumForDesc1ModelDesc0 == 1)
                        {
                            itemNumber = fixedDesc;
                            // Fixed text containing '@' is passed to ResolveLabel with the
                            // element, which may rewrite it per part.
                            if ((fixedDesc.IndexOf('@') > -1)) { RevitConstants.ResolveLabel(sel, ref itemNumber); }
                        }
                        else if (useModelNumForDesc1ModelDesc0 == 0)
                        {
                            itemNumber = fabricationPart.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                        }

                        ElementId levelId = sel.LevelId;

                        // Reset for each part and raised by 0.1 per accepted point of that part,
                        // so several picked points on one part get distinct fractional numbers.
                        double extraFtDefaultAdd = 0.0;
                        foreach (XYZ findPointNotInFamily in unorderedhitPoints)
                        {
                            XYZ pointBasisReference = null;
                            switch (rules)
                            {
                                case 0: // insert point
                                    pointBasisReference = RevitConstants.GetElementXYZ(fabricationPart);
                                    break;
                                case 1:  // Top
                                    pointBasisReference = RevitConstants.GetElementXYZ(fabricationPart);
                                    // Top and bottom keep the part's location X and Y but take Z
                                    // from the bounding box. The active-view box is used, with the
                                    // model box (null view) as a fallback.
                                    pointBasisReference = new XYZ(pointBasisReference.X, pointBasisReference.Y, (fabricationPart.get_BoundingBox(activeUIDoc.ActiveView) ?? fabricationPart.get_BoundingBox(null)).Max.Z);
                                    break;
                                case 2:  // bottom
                                    pointBasisReference = RevitConstants.GetElementXYZ(fabricationPart);
                                    pointBasisReference = new XYZ(pointBasisReference.X, pointBasisReference.Y, (fabricationPart.get_BoundingBox(activeUIDoc.ActiveView) ?? fabricationPart.get_BoundingBox(null)).Min.Z);
                                    break;
                                case 3:  // center
                                    BoundingBoxXYZ bbXYZ = fabricationPart.get_BoundingBox(activeUIDoc.ActiveView) ?? fabricationPart.get_BoundingBox(null);
                                    XYZ min = bbXYZ.Min;
                                    XYZ max = bbXYZ.Max;
                                    // Midpoint of the bounding box, for example Min (0,0,0) and
                                    // Max (2,4,6) give (1,2,3).
                                    pointBasisReference = new XYZ((min.X + max.X) / 2, (min.Y + max.Y) / 2, (min.Z + max.Z) / 2);
                                    break;
                                case 4:  // pick point
                                    pointBasisReference = RevitConstants.GetPartTransform(fabricationPart).OfPoint(findPointNotInFamily);
                                    break;
                            }
                            if (pointBasisReference != null)
                            {
                                // A Find result of -1 means the position is not yet collected. A
                                // position met again from another part or pick is skipped, so each
                                // location is marked once.
                                if ((RevitConstants.Find(pointBasisReference, elementXYZrvtlist) == -1))
                                {
                                    //*** Number and location Checks
                                    elementXYZdesclist.Add(new LocationPointRev(pointBasisReference, PenetrationKind.DUCT.ToString(), 1.0, itemNumber));

                                    // With shared numbering, an item number that ends in a digit
                                    // is split by SplitItemNumber. The first piece becomes the
                                    // marker Name and the second, if numeric, becomes its Number.
                                    // For example, a second piece parsing to 7 with three picked
                                    // points gives 7, 7.1 and 7.2.
                                    if (sharedPointNumbering && !string.IsNullOrEmpty(fabricationPart.ItemNumber))
                                    {
                                        int lastDigit;
                                        if (int.TryParse(fabricationPart.ItemNumber.Substring(fabricationPart.ItemNumber.Length - 1, 1), out lastDigit))
                                        {
                                            List<string> descriptionVertices = ElementFilters.SplitItemNumber(fabricationPart.ItemNumber);
                                            elementXYZdesclist[elementXYZdesclist.Count - 1].Name = descriptionVertices[0];
                                            double start = 0;
                                            if (double.TryParse(descriptionVertices[1], out start))
                                            {
                                                elementXYZdesclist[elementXYZdesclist.Count - 1].Number = start + extraFtDefaultAdd;
                                                extraFtDefaultAdd = extraFtDefaultAdd + 0.1;
                                            }
                                        }
                                    }

                                    //*** Marker Visuals
                                    elementXYZrvtlist.Add(pointBasisReference);
                                    elementXYZrvtIDlist.Add(levelId);
                                    elementRoidRVTpoints.Add(fabricationPart.Id);
                                }
                            }
                        }
                    }
                }
                TransactionStatus ts = t.Commit();
            }
            // Placement happens only if at least one new position was collected. Otherwise the
            // method returns true without placing anything.
            if (elementXYZrvtlist.Count > 0)
            {
                // The family name from the dialog chooses the path. Text containing "Nested
                // Family" means prompting for a category and a family with a nested point; any
                // other text is looked up directly as the family symbol.
                bool nested = prefOrNestedFamilyName.Contains("Nested Family");

                FamilySymbol preferredSymbol;
                if (!nested)
                {
                    using (Transaction t = new Transaction(m_revit.Application.ActiveUIDocument.Document))
                    {
                        t.Start("Load");
                        preferredSymbol = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilies(rvtDoc), prefOrNestedFamilyName);
                        t.Commit();
                    }
                }
                else
                {
                    List<string> catItemList = RevitConstants.GetFamilyCategoryNames(rvtDoc);
                    ListSelectionOptions strwin = new ListSelectionOptions();
                    strwin.Text = "Select Category that Family is in:";
                    strwin.DisplayRows = 20;
                    strwin.ItemList.AddRange(catItemList);
                    DialogResult strUp = strwin.ShowDialog(activerevitWindow);
                    // An empty category choice ends the command as a success with nothing placed.
                    if (strwin.SelectedItems.Count == 0) { return true; }
                    // The chosen text is mapped back to its index so the category name can be read
                    // from catItemList.
                    int categoryset = catItemList.IndexOf(strwin.SelectedItems[0]);
                    strwin.Dispose();
                    List<Family> fams = RevitConstants.GetFamiliesInCategory(rvtDoc, catItemList[categoryset]);
                    if (fams.Count == 0)
                    {
                        m_errorMessage = String.Concat("No families were in Category : ", catItemList[categoryset]);
                        return false;
                    }

                    List<FamilySymbol> fsyms = RevitConstants.GetLoadedFamilySymbols(rvtDoc, fams);
                    if (fsyms.Count == 0)
                    {
                        m_errorMessage = String.Concat("No currently loaded families in Category ", catItemList[categoryset], " have nested points.");
                        return false;
                    }

                    //get selected family
                    List<string> keylist = new List<string>();
                    foreach (FamilySymbol eleminst in fsyms)
                    {
                        // Keys are built in the same order as fsyms, so the index of the chosen
                        // key at the next choice selects the matching symbol.
                        keylist.Add(String.Concat(new string[] { eleminst.Category.Name, " : ", eleminst.Family.Name, " : ", eleminst.Name }));
                    }
                    strwin = new ListSelectionOptions();
                    strwin.Text = "Select Family:";
                    strwin.DisplayRows = 20;
                    strwin.ItemList.AddRange(keylist);
                    DialogResult strUpfamilySymbol = strwin.ShowDialog(activerevitWindow);
                    if (strwin.SelectedItems.Count == 0) { return true; }
                    categoryset = keylist.IndexOf(strwin.SelectedItems[0]);
                    preferredSymbol = fsyms[categoryset];
                }

                // A null symbol from the non-nested lookup makes the method return false.
                if (preferredSymbol != null)
                {
                    using (Transaction t = new Transaction(m_revit.Application.ActiveUIDocument.Document))
                    {
                        TransactionStatus ts1 = t.Start("Insert");
                        string refPointDescription2 = "";
                        // Mode 2 uses one constant description for every point. Modes 0 and 1
                        // overwrite it per point from the collected description.
                        if (useModelNumForDesc1ModelDesc0 == 2) { refPointDescription2 = "Fabrication Pt"; }
                        int baseRefPointNo = 0;
                        while (baseRefPointNo < elementXYZrvtlist.Count)
                        {
                            // Positions already holding an existing point are skipped and neither
                            // consume a number nor create an instance.
                            if (RevitConstants.Find(elementXYZrvtlist[baseRefPointNo], usedelementXYZrvtlist) == -1)
                            {
                                if (useModelNumForDesc1ModelDesc0 == 0 || useModelNumForDesc1ModelDesc0 == 1)
                                {
                                    refPointDescription2 = RevitConstants.ToPointName(elementXYZdesclist[baseRefPointNo].description);
                                }

                                // A Number other than 1.0 is taken as one set from the item
                                // number. Such a point uses NumberString and does not touch the
                                // running counter.
                                bool numberFromItem = sharedPointNumbering && elementXYZdesclist[baseRefPointNo].Number != 1.0;
                                if (!numberFromItem)
                                {
                                    // Advances startNumber until prefix plus number is new to
                                    // usednumbers, which also reserves it. For example, prefix "P"
                                    // starting at 5 with P5 and P6 taken stops at 7.
                                    while (!usednumbers.Add(prefOrNestedFamilyWord + startNumber.ToString())) { startNumber++; }
                                }

                                FamilyInstance element;
                                if (!nested)
                                {
                                    string pointName;
                                    if (numberFromItem)
                                    {
                                        pointName = prefOrNestedFamilyWord + elementXYZdesclist[baseRefPointNo].NumberString;
                                    }
                                    else
                                    {
                                        // Post-increment: the name uses the reserved number and
                                        // the counter moves on, so "P7" is placed and startNumber
                                        // becomes 8.
                                        pointName = prefOrNestedFamilyWord + (startNumber++).ToString();
                                    }
                                    // The adaptive instance gets the point name, description, a
                                    // saved setting, the source part id as text and the family
                                    // name.
                                    element = RevitConstants.CreateAdaptiveInstance(elementXYZrvtlist[baseRefPointNo], preferredSymbol, rvtDoc, pointName, refPointDescription2, Properties.Settings.Default.savesheetnumber, elementRoidRVTpoints[baseRefPointNo].ToString(), prefOrNestedFamilyName);
                                }
                                else
                                {
                                    element = RevitConstants.FamilyInstance(elementXYZrvtlist[baseRefPointNo], preferredSymbol, StructuralType.NonStructural);
                                    // Finds the first subcomponent whose family name contains
                                    // "VALRELIO". It moves that subcomponent by the difference
                                    // between the target position and its current location, so it
                                    // lands exactly on the marker position, then stops searching.
                                    foreach (ElementId nest in element.GetSubComponentIds())
                                    {
                                        Element subnest = rvtDoc.GetElement(nest);
                                        FamilySymbol subSymbol = RevitConstants.GetElement(subnest.GetTypeId(), rvtDoc) as FamilySymbol;
                                        if (subSymbol.Family.Name.Contains("VALRELIO"))
                                        {
                                            XYZ elementl = RevitConstants.GetRevitElementLocation(subnest.Location);
                                            XYZ elocation = new XYZ(elementXYZrvtlist[baseRefPointNo].X - elementl.X, elementXYZrvtlist[baseRefPointNo].Y - elementl.Y, elementXYZrvtlist[baseRefPointNo].Z - elementl.Z);
                                            bool rtnB = subnest.Location.Move(elocation);
                                            try
                                            {
                                                Parameter pointnumber = RevitConstants.GetParameter("PointNumber", subnest);
                                                Parameter pointrole = RevitConstants.GetParameter("PointRole", subnest);
                                                Parameter pointelement = RevitConstants.GetParameter("PointElement", subnest);
                                                if (pointnumber != null)
                                                {
                                                    // Parameters are filled only when the point number
                                                    // is still empty. If LinkedParam names a parameter,
                                                    // the host instance's parameters of that name, and
                                                    // of the names made by replacing "PointNumber" with
                                                    // "PointRole" and "PointElement", are used instead
                                                    // where they exist.
                                                    if (string.IsNullOrEmpty(RevitConstants.GetParameterString(pointnumber)))
                                                    {
                                                        string subfam = RevitConstants.GetParameterString(RevitConstants.GetParameter("LinkedParam", subnest));
                                                        if (!string.IsNullOrEmpty(subfam))
                                                        {
                                                            Parameter nm1 = RevitConstants.GetParameter(subfam, element);
                                                            if (nm1 != null) { pointnumber = nm1; }
                                                            Parameter nm2 = RevitConstants.GetParameter(subfam.Replace("PointNumber", "PointRole"), element);
                                                            if (nm2 != null) { pointrole = nm2; }
                                                            Parameter nm3 = RevitConstants.GetParameter(subfam.Replace("PointNumber", "PointElement"), element);
                                                            if (nm3 != null) { pointelement = nm3; }
                                                        }
                                                        // Uses the same numbering rule as the adaptive path.
                                                        // Failures in this block, including the role and
                                                        // element sets, are swallowed so placement carries
                                                        // on.
                                                        pointnumber.Set(prefOrNestedFamilyWord + (numberFromItem ? elementXYZdesclist[baseRefPointNo].NumberString : (startNumber++).ToString()));
                                                        try
                                                        {
                                                            pointrole.Set(Properties.Settings.Default.DefaultPointRole);
                                                        }
                                                        catch { }
                                                        try
                                                        {
                                                            pointelement.Set(elementRoidRVTpoints[baseRefPointNo].ToString());
                                                        }
                                                        catch { }
                                                    }
                                                }
                                            }
                                            catch { }
                                            break;
                                        }
                                    }
                                }

                                // Value 1 moves the marker to the source part's recorded level.
                                // Values above 1 use NestedBase as the level id when it is set.
                                if (locateRadioButton == 1)
                                {
                                    if (element.LevelId != elementXYZrvtIDlist[baseRefPointNo]) { FabricationHelpers.SetLevel(element, elementXYZrvtIDlist[baseRefPointNo]); }
                                }
                                else if (locateRadioButton > 1)
                                {
                                    if (selectedFamily != null)
                                    {
                                        if (element.LevelId != selectedFamily) { FabricationHelpers.SetLevel(element, selectedFamily); }
                                    }
                                }

                                // Recording the placed position makes the Find check above also
                                // skip later repeats of it within this loop.
                                usedelementXYZrvtlist.Add(elementXYZrvtlist[baseRefPointNo]);
                            }
                            baseRefPointNo++;
                        }

                        TransactionStatus ts59 = t.Commit();
                        // The same transaction object is started again after the commit for the
                        // finishing step.
                        TransactionStatus ts60 = t.Start("Finish");
                        RevitConstants.FinishUpdate(rvtDoc);
                        // The project counter is written only if numbers were consumed, storing
                        // the next free number under the key derived from the family name.
                        if (tStartingNumber < startNumber)
                        {
                            ProjectParameterWriter counterWriter = new ProjectParameterWriter(rvtDoc);
                            counterWriter.TagStartNumbers[ProjectParameterWriter.GetName(prefOrNestedFamilyName)] = startNumber;
                            counterWriter.SaveFile();
                        }
                        TransactionStatus ts3 = t.Commit();
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
    }
}
