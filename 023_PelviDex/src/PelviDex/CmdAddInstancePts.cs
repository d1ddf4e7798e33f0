/*
 * Runs a Revit external command that places marker point families at positions taken from chosen
 * family instances. Execute checks the license, then hands control to AddPts. AddPts collects seed
 * instances, shows an options dialog, widens or replaces the seed set by the chosen selection
 * mode, and computes one or more points for each instance. It then places a point family at each
 * new position, numbering the points and skipping positions and names already used by existing
 * points. The SelElements field carries the instance set through all of these stages, so each
 * stage depends on the one before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Structure;
using DRADATOR.ModelRev;
using Support;

namespace PelviDex
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class CmdAddInstancePts : IExternalCommand
    {
        /// <summary>
        /// Holds the command data passed to Execute; AddPts reads the active document and UI
        /// through it, so it must be set before AddPts runs.
        /// </summary>
        private ExternalCommandData m_revit;
        private const double precision = 0.0000001;
        /// <summary>
        /// Error text that AddPts builds up and Execute returns as the failure message. Several
        /// paths append to it instead of replacing it.
        /// </summary>
        private string m_errorMessage = " ";
        /// <summary>
        /// Working set of instances. It first holds the seed selection, then each selection mode
        /// clears and refills it with the instances to mark.
        /// </summary>
        List<Element> SelElements = new List<Element>();

        public CmdAddInstancePts()
        {
        }

        /// <summary>
        /// Returns Failed when no license is found, when AddPts reports failure, or when any
        /// exception escapes AddPts. The exception's message becomes the failure text. AddPts
        /// returns true on its user-cancel paths, so a cancelled run reports Succeeded.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            if (!RevitMainApp.ModuleSecurity.GetLicense())
            {
                msg = "License could not be found.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            m_revit = cmdData;
            try
            {
                // A false result means AddPts stored its reason in m_errorMessage; a true result
                // covers both completed runs and cancelled ones.
                if (!AddPts())
                {
                    msg = m_errorMessage;
                    return Autodesk.Revit.UI.Result.Failed;
                }
                else
                {
                    return Autodesk.Revit.UI.Result.Succeeded;
                }

            }
            catch (Exception e)
            {
                msg = e.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
        }

        /// <summary>
        /// Runs the whole marking flow: seeds, dialog, selection mode, point positions, family
        /// choice, then insertion. It returns false with m_errorMessage set on failure, and true on
        /// success or when the user backs out of a dialog.
        /// </summary>
        private bool AddPts()
        {
            UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            UIApplication app = m_revit.Application;

            Document doc = app.ActiveUIDocument.Document;

            // The instances already selected in Revit become the seeds; any selected element that
            // is not a FamilyInstance is dropped.
            foreach (Element el in RevitConstants.Get_Elements(uidoc.Selection.GetElementIds(), doc))
            {
                FamilyInstance fi = el as FamilyInstance;
                if (fi != null)
                    SelElements.Add(fi);
            }
            Element e;
            FamilyInstance instanceSelected;
            // When no usable instance was preselected, the user picks one. Picking nothing, or a
            // non-instance, shows a message and ends the command without an error.
            if (SelElements.Count == 0)
            {
                e = RevitConstants.PickElement(uidoc, "Please select an instance of the item type you want marked.");
                if (e != null)
                {
                    instanceSelected = e as FamilyInstance;
                    if (instanceSelected != null)
                        SelElements.Add(instanceSelected);
                }

                if (SelElements.Count == 0)
                {
                    DialogResult dialog4 = MessageBox.Show("You must select at least one item to indicate the Family you want to mark.");
                    return true;
                }
            }

            // Saved user settings give the dialog its defaults, and the user's choices are written
            // back to them after the dialog closes.
            Properties.Settings m_data_store = Properties.Settings.Default;

            ConduitPointOptions runDialog = new ConduitPointOptions();
            // Only the first seed is handed to the dialog, even when several instances were
            // preselected.
            runDialog.SelectedElement = SelElements[0];
            runDialog.m_doc = doc;
            runDialog.SelectPointName = "Duct Pt";
            runDialog.m_bRotate = true;
            runDialog.m_pstrTitle = "Add Family Instance Points:";
            runDialog.m_pdblMarkDiameter = m_data_store.swMarkPointDiameter;
            runDialog.m_pdblMarkLength = m_data_store.swMarkPointLength;
            runDialog.m_pintPlotMarkType = m_data_store.swMarkPointStyle;
            runDialog.m_pbolMarkAngle = m_data_store.swMarkPointPerp;
            runDialog.m_bClearLevel = true;
            runDialog.m_bAddTo = false;
            runDialog.m_pstrListPrompt = "Marking Style:";
            // The order of these entries matters: wallPlaceType indexes them, with 0 for insertion
            // point, 1 for top center, 2 for bottom center, 3 for center and 4 for picked points.
            runDialog.ListBox1 = new List<string> {"Insertion Point", "Top Center", "Bottom Center", "Center", "Pick Point"};

            IWin32Window revit_window = new Utils.RevWindowHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            DialogResult res = runDialog.ShowDialog(revit_window);
            if (res == DialogResult.Cancel || res == DialogResult.Abort)
                return true;

            // The start number becomes the first candidate point number. startNumber keeps the
            // initial value so the end of the run can tell whether any numbers were used.
            int patternNumber = (int)runDialog.m_pintStartNumber;
            int startNumber = patternNumber;

            int wallPlaceType = runDialog.m_intWhichPtMark;
            int labelMode = runDialog.m_intLabelMode;

            string strPrefix = runDialog.m_pstrAutoSketchNumberPrefix;
            string familyName = runDialog.m_pstrFamilyName;
            string strPointPrefix = runDialog.m_pstrPointPrefix;

            m_data_store.swPointLabelMode = runDialog.m_intLabelMode;
            m_data_store.swMarkPointPlacement = runDialog.m_intWhichPtMark;
            m_data_store.swMarkOption = runDialog.m_MarkOption;
            // Selection modes 0 and 3 are saved as scope 1 and all other modes as scope 2. Modes 0
            // and 2 are saved as select-by-type. For example, mode 2 saves scope 2 with
            // select-by-type true, and mode 1 saves scope 2 with select-by-type false.
            m_data_store.swSelectionScope = runDialog.m_intHow == 0 || runDialog.m_intHow == 3 ? 1 : 2;
            m_data_store.swSelectByType = runDialog.m_intHow == 0 || runDialog.m_intHow == 2;
            m_data_store.Save();

            // 0 leaves the new points' parameters alone, 1 copies them from each source instance,
            // and values above 1 copy them from the element the dialog returned in placeOn.
            int wallPlaceOnType = runDialog.m_intPlaceOnType;

            ElementId placeOn = runDialog.m_ElementApplyTo_Id;

            List<ElementId> lElem = new List<ElementId>();
            // Reduces the seeds to their distinct family ids. For example, three seeds of two
            // types in one family give a single id, and every mode below works from these ids.
            for (int i = 0; i < SelElements.Count; i++)
            {
                ElementId familyId = ((FamilyInstance)SelElements[i]).Symbol.Family.Id;
                if (!lElem.Contains(familyId))
                    lElem.Add(familyId);
            }
            // Mode 0 gathers every instance of the seed families, then keeps only the instances
            // whose family-and-type string the user ticks.
            if (runDialog.m_intHow == 0)
            {
                SelElements.Clear();
                List<KeyValuePair<ElementId, List<Element>>> SameBy = new List<KeyValuePair<ElementId, List<Element>>>();
                foreach (ElementId eID in lElem)
                    SameBy.Add(RevitConstants.GetFamilyInstances(doc, eID));
                List<string> TypeValues = new List<string>();
                // Instances of the same type share one family-and-type string, so the list ends up
                // with one entry for each type present in the model.
                foreach (Element instanceOfType in SameBy.SelectMany(keyValuePair => keyValuePair.Value))
                {
                    // Every instance offers its type string, so each type in the family is listed once.
                    FamilyInstance elementSummary = instanceOfType as FamilyInstance;
                    if (elementSummary != null)
                    {
                        string str1 = elementSummary.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                        if (!TypeValues.Contains(str1))
                            TypeValues.Add(str1);
                    }
                }
                TypeValues.Sort();
                if (TypeValues.Count > 0)
                {
                    ListSelectionOptions ListBox1 = new ListSelectionOptions();
                    ListBox1.Text = "Select Types:";
                    ListBox1.multi = 2;
                    ListBox1.ListItems.AddRange(TypeValues);
                    ListBox1.ShowDialog(revit_window);
                    // Closing the type list without ticking anything fails the command, with
                    // m_errorMessage left as it was.
                    if (ListBox1.Selected.Count == 0)
                        return false;
                    List<string> Selected = ListBox1.Selected;
                    foreach (Element instanceOfType in SameBy.SelectMany(keyValuePair => keyValuePair.Value))
                    {
                        FamilyInstance elementSummary = instanceOfType as FamilyInstance;
                        if (elementSummary != null && Selected.Contains(elementSummary.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString()))
                            SelElements.Add(elementSummary);
                    }
                }
            }
            else if (runDialog.m_intHow == 1)
            {
                SelElements.Clear();
                ISelectionFilter ElementFilt = new Utils.GenericFamilyFilter(lElem, null);
                foreach (Reference r in uidoc.Selection.PickObjects(ObjectType.Element, ElementFilt, "Please select Instances you want marked. ESC for Cancel."))
                    SelElements.Add(RevitConstants.LoadElementFromRef(r, doc));
            }
            else if (runDialog.m_intHow == 2)
            {
                SelElements.Clear();
                List<KeyValuePair<ElementId, List<Element>>> SameBy = new List<KeyValuePair<ElementId, List<Element>>>();
                foreach (ElementId eID in lElem)
                    SameBy.Add(RevitConstants.GetFamilyInstances(doc, eID));
                List<string> TypeValues = new List<string>();
                foreach (Element instanceOfType in SameBy.SelectMany(keyValuePair => keyValuePair.Value))
                {
                    FamilyInstance elementSummary = instanceOfType as FamilyInstance;
                    if (elementSummary != null)
                    {
                        string str1 = elementSummary.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                        if (!TypeValues.Contains(str1))
                            TypeValues.Add(str1);
                    }
                }
                TypeValues.Sort();
                if (TypeValues.Count > 0)
                {
                    ListSelectionOptions ListBox1 = new ListSelectionOptions();
                    ListBox1.Text = "Select Types:";
                    ListBox1.multi = 2;
                    ListBox1.ListItems.AddRange(TypeValues);
                    DialogResult dialog1 = ListBox1.ShowDialog(revit_window);
                    if (ListBox1.Selected.Count == 0)
                        return false;
                    List<string> Selected = ListBox1.Selected;
                    List<ElementId> ElemIds = new List<ElementId>();
                    foreach (Element instanceOfType in SameBy.SelectMany(keyValuePair => keyValuePair.Value))
                    {
                        FamilyInstance elementSummary = instanceOfType as FamilyInstance;
                        if (elementSummary != null && Selected.Contains(elementSummary.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString()))
                            ElemIds.Add(elementSummary.Symbol.Id);
                    }
                    ISelectionFilter ElementFilt = new Utils.GenericFamilyFilter(lElem, ElemIds);
                    foreach (Reference r in uidoc.Selection.PickObjects(ObjectType.Element, ElementFilt, "Please select Instances. ESC for Cancel."))
                        SelElements.Add(RevitConstants.LoadElementFromRef(r, doc));
                }
            }
            else if (runDialog.m_intHow == 3)
            {
                SelElements.Clear();
                List<KeyValuePair<ElementId, List<Element>>> SameBy = new List<KeyValuePair<ElementId, List<Element>>>();
                foreach (ElementId eID in lElem)
                    SameBy.Add(RevitConstants.GetFamilyInstances(doc, eID));
                foreach (KeyValuePair<ElementId, List<Element>> keyValuePair in SameBy)
                    SelElements.AddRange(keyValuePair.Value);
            }
            else if (runDialog.m_intHow != 4)
            {
                m_errorMessage = string.Concat(m_errorMessage, "Canceled");
                return false;
            }

            // Reached when a mode produced no instances, for example a family with no placed
            // instances of the ticked types.
            if (SelElements.Count == 0)
            {
                m_errorMessage = string.Concat(m_errorMessage, "Please select Family instances");
                return false;
            }

            // Existing point elements are gathered first. CollectPointData fills two lists from
            // them: listXYZIgnore, whose positions are never placed again, and SetLoggedIgnored,
            // whose point names are never reused for numbering.
            List<Element> list = LocationPointRev.GetBlocks(doc, false, false);
            List<XYZ> listXYZIgnore = new List<XYZ>();
            HashSet<string> SetLoggedIgnored = new HashSet<string>();
            RevitConstants.CollectPointData(list, ref listXYZIgnore, ref SetLoggedIgnored);

            new Options().ComputeReferences = true;

            // listXYZ, CadPoints, corrId and corrString are parallel lists. Entry i of each
            // describes the same new point, and the insertion loop relies on that alignment.
            List<XYZ> listXYZ = new List<XYZ>();
            List<LocationPointRev> CadPoints = new List<LocationPointRev>();

            List<ElementId> corrId = new List<ElementId>();
            List<ElementId> corrString = new List<ElementId>();

            List<XYZ> localPtFilter = new List<XYZ>();

            // Placement 4 asks the user to pick points on the instances. Only the selected
            // instances are shown during picking, and the view is restored afterwards.
            if (wallPlaceType == 4)
            {
                using (Transaction transaction8 = new Transaction(uidoc.Document, "Temporary view Isolate"))
                {
                    TransactionStatus status = transaction8.Start();
                    uidoc.ActiveView.IsolateElementsTemporary(RevitConstants.ids(SelElements));
                    TransactionStatus transactionStatus = transaction8.Commit();
                }

                bool bcancel = false;
                while (!bcancel)
                {
                    try
                    {
                        // The prompt shows how many points have been picked so far. The selection
                        // filter allows picks only on elements in SelElements.
                        Reference rfGetThis = app.ActiveUIDocument.Selection.PickObject(ObjectType.PointOnElement, new Utils.SelectionSetFilter(SelElements), "Select one or more points to mark on the intances, Press Esc when done.  Points picked: " + localPtFilter.Count);
                        if (rfGetThis != null)
                        {
                            FamilyInstance fi = RevitConstants.GetElement(rfGetThis.ElementId, doc) as FamilyInstance;
                            if (fi != null)
                                localPtFilter.Add(fi.GetTransform().Inverse.OfPoint(rfGetThis.GlobalPoint));
                        }
                    }
                    catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                    {
                        // Esc is the normal way to finish picking; any other failed pick is
                        // ignored and picking continues.
                        bcancel = true;
                    }
                    catch (Exception)
                    {
                    }
                }

                using (Transaction transaction9 = new Transaction(uidoc.Document, "Temporary View reset"))
                {
                    TransactionStatus status = transaction9.Start();
                    uidoc.ActiveView.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate);
                    TransactionStatus transactionStatus = transaction9.Commit();
                }

                // Finishing with no picked point fails the command, but only after the isolated
                // view has been reset.
                if (localPtFilter.Count == 0)
                {
                    m_errorMessage = string.Concat(m_errorMessage, "You must select at least one point to mark on the Family instances");
                    return false;
                }
            }
            else
            {
                // A single placeholder makes the per-instance loop run once for placements 0 to 3;
                // those cases never read its value.
                localPtFilter.Add(XYZ.Zero);
            }

            using (Transaction transaction10 = new Transaction(uidoc.Document, "Locate and Verify"))
            {
                TransactionStatus status = transaction10.Start();

                foreach (Element item in SelElements)
                {
                    FamilyInstance instance = item as FamilyInstance;
                    if (instance != null)
                    {
                        string strLabel = "";
                        // Label mode 0 uses the instance's family and type string, mode 1 uses the
                        // dialog prefix, and mode 2 leaves the label empty here and sets a fixed
                        // name at insertion.
                        switch (labelMode)
                        {
                            case 0:
                                strLabel = instance.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                                break;
                            case 1:
                                strLabel = strPrefix;
                                // A prefix containing "@" is passed to ResolveLabel, which may
                                // rewrite strLabel for this particular instance.
                                if (strLabel.IndexOf("@") > -1)
                                    RevitConstants.ResolveLabel(item, ref strLabel);
                                break;
                        }

                        ElementId id = item.Id;
                        foreach (XYZ ptLocal in localPtFilter)
                        {
                            XYZ newPoint = null;
                            switch (wallPlaceType)
                            {
                                case 0:
                                    newPoint = RevitConstants.GetRevitElementLocation(instance.Location);
                                    break;
                                case 1:
                                    newPoint = RevitConstants.GetRevitElementLocation(instance.Location);
                                    // Top center keeps the location's X and Y and takes Z from the
                                    // top of the bounding box. When the instance has no box in the
                                    // active view, its model box is used instead.
                                    newPoint = new XYZ(newPoint.X, newPoint.Y, (instance.get_BoundingBox(uidoc.ActiveView) ?? instance.get_BoundingBox(null)).Max.Z);
                                    break;
                                case 2:
                                    newPoint = RevitConstants.GetRevitElementLocation(instance.Location);
                                    newPoint = new XYZ(newPoint.X, newPoint.Y, (instance.get_BoundingBox(uidoc.ActiveView) ?? instance.get_BoundingBox(null)).Min.Z);
                                    break;
                                case 3:
                                    BoundingBoxXYZ bounds = instance.get_BoundingBox(uidoc.ActiveView) ?? instance.get_BoundingBox(null);
                                    // Center is the midpoint of the bounding box. For example, Min
                                    // (0,0,0) and Max (2,4,6) give the point (1,2,3).
                                    newPoint = new XYZ((bounds.Min.X + bounds.Max.X) / 2.0, (bounds.Min.Y + bounds.Max.Y) / 2.0, (bounds.Min.Z + bounds.Max.Z) / 2.0);
                                    break;
                                case 4:
                                    // Maps the stored local pick into model space through this
                                    // instance's own transform.
                                    newPoint = instance.GetTransform().OfPoint(ptLocal);
                                    break;
                            }

                            if (newPoint != null)
                            {
                                // A position already computed in this run is skipped, so instances
                                // or picks that land on the same point produce only one marker.
                                if (RevitConstants.Find(newPoint, listXYZ) == -1)
                                {
                                    CadPoints.Add(new LocationPointRev(newPoint, PenetrationKind.DUCT.ToString(), 1.0, strLabel));
                                    listXYZ.Add(newPoint);
                                    corrId.Add(id);
                                    // Both lists receive the same element id here: corrId supplies
                                    // the source for parameter copying and corrString supplies the
                                    // text written to the point.
                                    corrString.Add(instance.Id);
                                }
                            }
                        }
                    }
                }

                TransactionStatus transactionStatus1 = transaction10.Commit();
            }
            // When no positions were found, nothing is placed and the command still succeeds.
            if (listXYZ.Count > 0)
            {
                FamilySymbol familySymbol;

                // A family name containing "Nested Family" switches to a flow in which the user
                // chooses a category and a loaded symbol, and point numbers are written into a
                // nested component.
                bool nestedFam = familyName.Contains("Nested Family");
                if (!nestedFam)
                {
                    using (Transaction transaction11 = new Transaction(uidoc.Document, "Load"))
                    {
                        TransactionStatus status = transaction11.Start();
                        familySymbol = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilies(doc), familyName);
                        TransactionStatus transactionStatus = transaction11.Commit();
                    }
                }
                else
                {
                    List<string> FamiliesInCategory = RevitConstants.GetFamilyCategoryNames(doc);
                    ListSelectionOptions ListBox1 = new ListSelectionOptions();
                    ListBox1.Text = "Select Category that Family is in:";
                    ListBox1.multi = 20;
                    ListBox1.ListItems.AddRange(FamiliesInCategory);
                    DialogResult a = ListBox1.ShowDialog(revit_window);
                    // Closing either list without a choice ends the command without an error, and
                    // no points are placed.
                    if (ListBox1.Selected.Count == 0)
                        return true;
                    int indexOf = FamiliesInCategory.IndexOf(ListBox1.Selected[0]);
                    ListBox1.Dispose();
                    List<Family> familiesInCategory = RevitConstants.GetFamiliesInCategory(doc, FamiliesInCategory[indexOf]);
                    if (familiesInCategory.Count == 0)
                    {
                        m_errorMessage = "No families were in Category : " + FamiliesInCategory[indexOf];
                        return false;
                    }
                    List<FamilySymbol> loadedFamilySymbols = RevitConstants.GetLoadedFamilySymbols(doc, familiesInCategory);
                    if (loadedFamilySymbols.Count == 0)
                    {
                        m_errorMessage = "No currently loaded families in Category " + FamiliesInCategory[indexOf] + " have nested points.";
                        return false;
                    }
                    List<string> FamiliesInCategoryNames = new List<string>();
                    foreach (FamilySymbol loadedSymbol in loadedFamilySymbols)
                        FamiliesInCategoryNames.Add(loadedSymbol.Category.Name + " : " + loadedSymbol.Family.Name + " : " + loadedSymbol.Name);
                    ListBox1 = new ListSelectionOptions();
                    ListBox1.Text = "Select Family:";
                    ListBox1.multi = 20;
                    ListBox1.ListItems.AddRange(FamiliesInCategoryNames);
                    DialogResult a2 = ListBox1.ShowDialog(revit_window);
                    if (ListBox1.Selected.Count == 0)
                        return true;
                    int indexOf2 = FamiliesInCategoryNames.IndexOf(ListBox1.Selected[0]);
                    // The chosen text's index in the name list gives the symbol, because the names
                    // were built in the same order as loadedFamilySymbols.
                    familySymbol = loadedFamilySymbols[indexOf2];
                }

                if (familySymbol != null)
                {
                    using (Transaction transaction12 = new Transaction(uidoc.Document, "Insert"))
                    {
                        transaction12.Start();
                        string pointLabel = "";
                        if (labelMode == 2)
                            pointLabel = "Family Instance Pt";
                        for (int i = 0; i < listXYZ.Count; i++)
                        {
                            // Positions that already hold a point, from before this run or placed
                            // earlier in this loop, are skipped.
                            if (RevitConstants.Find(listXYZ[i], listXYZIgnore) == -1)
                            {
                                if (labelMode == 0 || labelMode == 1)
                                    pointLabel = RevitConstants.ToPointName(CadPoints[i].PointDesc);
                                // Steps the number past any name already in use, and the Add
                                // reserves the chosen name. For example, with prefix "P", number
                                // 5, and names P5 and P6 already taken, the point is named P7.
                                while (!SetLoggedIgnored.Add(strPointPrefix + patternNumber))
                                    patternNumber++;
                                FamilyInstance newPoint;
                                if (!nestedFam)
                                {
                                    // The post-increment moves the counter past the name just
                                    // used, so the next point starts its search one number higher.
                                    newPoint = RevitConstants.CreateAdaptiveInstance(listXYZ[i], familySymbol, doc, strPointPrefix + patternNumber++, pointLabel,
                                        m_data_store.swLevelToPlace, corrString[i].ToString(), familyName);
                                }
                                else
                                {
                                    newPoint = RevitConstants.FamilyInstance(listXYZ[i], familySymbol, StructuralType.NonStructural);
                                    // Only nested components whose family name contains "VALRELIO"
                                    // are handled; other nested components are left as placed.
                                    foreach (ElementId nestedElement in newPoint.GetSubComponentIds())
                                    {
                                        Element element = doc.GetElement(nestedElement);
                                        FamilySymbol symbol = RevitConstants.GetElement(element.GetTypeId(), doc) as FamilySymbol;
                                        if (symbol.Family.Name.Contains("VALRELIO"))
                                        {
                                            XYZ localPoint = RevitConstants.GetRevitElementLocation(element.Location);
                                            // The offset is the target minus the component's
                                            // current location. For example, target (10,5,0) and
                                            // component (9,5,0) give a move of (1,0,0), which
                                            // brings the component onto the target point.
                                            XYZ localTransform = new XYZ(
                                                listXYZ[i].X - localPoint.X,
                                                listXYZ[i].Y - localPoint.Y,
                                                listXYZ[i].Z - localPoint.Z
                                                );
                                            element.Location.Move(localTransform);

                                            try
                                            {
                                                Parameter parthis = RevitConstants.GetParameter("PointNumber", element);
                                                Parameter roleparm = RevitConstants.GetParameter("PointRole", element);
                                                Parameter lineparm = RevitConstants.GetParameter("PointElement", element);
                                                if (parthis != null)
                                                {
                                                    // Number, role and source id are written only when
                                                    // the component's number is still empty, so an
                                                    // existing value is never overwritten.
                                                    if (string.IsNullOrEmpty(RevitConstants.GetParameterString(parthis)))
                                                    {
                                                        // When LinkedParam names a parameter, the number is
                                                        // written to that parameter on the new instance
                                                        // instead. The role and element parameters are found
                                                        // by swapping "PointNumber" in that name for
                                                        // "PointRole" and "PointElement", so a name such as
                                                        // "A_PointNumber" leads to "A_PointRole".
                                                        string replaceParm = RevitConstants.GetParameterString(RevitConstants.GetParameter("LinkedParam", element));
                                                        if (!string.IsNullOrEmpty(replaceParm))
                                                        {
                                                            Parameter thisparm1 = RevitConstants.GetParameter(replaceParm, newPoint);
                                                            if (thisparm1 != null)
                                                                parthis = thisparm1;
                                                            Parameter roleparm2 = RevitConstants.GetParameter(replaceParm.Replace("PointNumber", "PointRole"), newPoint);
                                                            if (roleparm2 != null)
                                                                roleparm = roleparm2;
                                                            Parameter lineparm2 = RevitConstants.GetParameter(replaceParm.Replace("PointNumber", "PointElement"), newPoint);
                                                            if (lineparm2 != null)
                                                                lineparm = lineparm2;
                                                        }
                                                        // Uses the number reserved above and then advances
                                                        // the counter. The role and source-id writes can
                                                        // fail on their own without stopping the numbering.
                                                        parthis.Set(strPointPrefix + patternNumber++);
                                                        try
                                                        {
                                                            bool flag14 = roleparm.Set(m_data_store.swPointRole);
                                                        }
                                                        catch { }
                                                        try
                                                        {
                                                            bool flag15 = lineparm.Set(corrString[i].ToString());
                                                        }
                                                        catch { }
                                                    }
                                                }
                                            }
                                            catch { }
                                            // Only the first nested component whose family name
                                            // contains "VALRELIO" is moved and numbered.
                                            break;
                                        }
                                    }
                                }

                                if (wallPlaceOnType == 1)
                                {
                                    // Parameters are copied only when the source is a different
                                    // element from the new point.
                                    if (newPoint.Id != corrId[i])
                                        ElementParameterSetter.SetFromElement(newPoint, corrId[i]);
                                }
                                else if (wallPlaceOnType > 1)
                                {
                                    if (placeOn != null)
                                    {
                                        if (newPoint.Id != placeOn)
                                            ElementParameterSetter.SetFromElement(newPoint, placeOn);
                                    }
                                }
                                // Records the placed position so that a later index with the same
                                // position is skipped.
                                listXYZIgnore.Add(listXYZ[i]);
                            }
                        }
                        TransactionStatus transactionStatus = transaction12.Commit();
                        // The same transaction object is started again under a new name, so the
                        // final update and the saved start number are committed separately from
                        // the inserts.
                        TransactionStatus finishStatus = transaction12.Start("Finish");
                        RevitConstants.FinishUpdate(doc);
                        // The counter moves past startNumber only when at least one number was
                        // assigned or skipped over. In that case the next free number is stored
                        // under the name derived from familyName, for later runs to start from.
                        if (startNumber < patternNumber)
                        {
                            ProjectParameterWriter writer = new ProjectParameterWriter(doc);
                            bool sll = writer.TagStartNumbers.ContainsKey(ProjectParameterWriter.GetName(familyName));
                            writer.TagStartNumbers[ProjectParameterWriter.GetName(familyName)] = patternNumber;
                            writer.SaveFile();
                        }
                        TransactionStatus transactionStatus2 = transaction12.Commit();
                    }
                    return true;
                }
                // Reached when no symbol matched the family name from the dialog; the command
                // fails with m_errorMessage unchanged.
                return false;
            }
            return true;
        }

    }

}
