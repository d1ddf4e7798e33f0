/*
 * Places point family instances at the rod ends of fabrication hangers in the active Revit
 * document and numbers them. Execute checks the license and runs AddPts, which gathers hangers
 * from the current selection, shows an options dialog, saves its answers as defaults, and then
 * rebuilds the hanger list according to the chosen selection mode. In one transaction, existing
 * points whose PointElement value names a hanger are matched against its rod ends and may be
 * moved. Each rod end that is still unclaimed and not already queued goes into four parallel lists
 * that share one index. The family symbol is then resolved, either by name or through category and
 * family list dialogs, and a final transaction inserts, numbers and levels each queued point and
 * stores the next free number for that family.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DRADATOR.ModelRev;
using Support;

namespace PelviDex
{
    /// <summary>
    /// Revit external command using manual transaction mode, so every model change in AddPts runs
    /// inside a Transaction the code opens itself.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdAddFabricationHangerPts : IExternalCommand
    {
        /// <summary>
        /// Command data saved by Execute so AddPts can reach the active UI document; AddPts relies
        /// on Execute having set it first.
        /// </summary>
        private ExternalCommandData m_revit;
        private const double precision = 0.0000001;
        /// <summary>
        /// Built-in parameter read from each fabrication part to form the first half of the "value
        /// : family and type" label used in the hanger-type lists.
        /// </summary>
        private const BuiltInParameter HangerTypeParameter = (BuiltInParameter)(-1140339);
        /// <summary>
        /// Starts as a single space. Failure paths either append text to it, giving for example "
        /// Canceled", or replace it outright. Execute returns it as the failure message when AddPts
        /// returns false.
        /// </summary>
        private string m_errorMessage = " ";
        /// <summary>
        /// Hangers to process. It is seeded from the pre-selection, and selection modes 0 to 3
        /// clear and refill it. Mode 4 keeps the pre-selected hangers as they are.
        /// </summary>
        List<Element> SelElements = new List<Element>();

        public CmdAddFabricationHangerPts() { }

        /// <summary>
        /// Returns Failed without touching the document when the license check fails. If AddPts
        /// returns true the result is Succeeded, which includes a cancelled dialog; false gives
        /// Failed with m_errorMessage. Any exception, such as the one PickObjects throws when the
        /// user presses ESC, becomes Failed with the exception text.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            if (!RevitMainApp.ModuleSecurity.get_Permission())
            {
                msg = "License could not be found."; return Result.Failed;
            }

            m_revit = cmdData;
            try
            {
                if (!AddPts()) { msg = m_errorMessage; return Result.Failed; }

                return Result.Succeeded;
            }
            catch (Exception ex) { msg = ex.Message;  return Result.Failed; }
        }

        /// <summary>
        /// Returns false only on a reported failure. The steps run in a fixed order: first the
        /// dialog answers and the hanger list, then the existing points, then matching and queuing
        /// of rod ends in one transaction. The family symbol is resolved and points are inserted
        /// only when something was queued, so nothing is loaded for an empty result.
        /// </summary>
        private bool AddPts()
        {
            UIDocument doc = m_revit.Application.ActiveUIDocument;
            Document revDocument = m_revit.Application.ActiveUIDocument.Document;
            // Only fabrication parts that report themselves as hangers are kept from the current
            // selection; other selected elements are ignored.
            foreach (Element selectedElement in RevitConstants.Get_Elements(doc.Selection.GetElementIds(), revDocument))
            {
                FabricationPart addingElement = selectedElement as FabricationPart;
                if (addingElement != null && addingElement.IsAHanger())
                {
                    SelElements.Add(addingElement);
                }
            }
            
            // The dialog needs a sample element. The first pre-selected hanger is used and marked
            // primary. Without a selection, the first fabrication element in the model is passed
            // and bPrimary is left at the dialog's default.
            ConduitPointOptions frmFromModel = new ConduitPointOptions();
            if (SelElements.Count() > 0)
            {
                frmFromModel.bPrimary = true;
                frmFromModel.sherPrimary = SelElements.ElementAt(0);
            }
            else
            {
                List<Element> fabAll = RevitConstants.GetFabricationElements(revDocument, false, true);
                if (fabAll.Count() > 0)
                {
                    frmFromModel.sherPrimary = fabAll.ElementAt(0);
                }

            }
            frmFromModel.m_doc = revDocument;
            frmFromModel.m_defaultParam = "Duct Pt";
            frmFromModel.m_bParamVisible = true;
            frmFromModel.sCaption = "Add Fabrication Hanger Points:";
            // Previous answers are restored from user settings here and written back after the
            // dialog closes, so each run reopens with the last choices.
            frmFromModel.iDefaultIDParam = Properties.Settings.Default.HangerPtIDParam;
            frmFromModel.iDefaultUpdateOption = Properties.Settings.Default.HangerPtUpdateOption;
            frmFromModel.iDefaultLvl = Properties.Settings.Default.HangerPtLevelDefinition;
            frmFromModel.iDefaultSelectionScope = Properties.Settings.Default.HangerPtSelectionScope;
            frmFromModel.bDefaultSelectByType = Properties.Settings.Default.HangerPtSelectByType;
            frmFromModel.bDefaultInsertMissing = Properties.Settings.Default.HangerPtInsertMissing;
            frmFromModel.bUpdatePoints = false;
            frmFromModel.sUpdatePointPrompt = "Update previously created points?";
            List<string> sTempUpdate = new List<string>();
            sTempUpdate.Add("Move/Delete if needed");
            sTempUpdate.Add("Leave");
            frmFromModel.sUpdateOptions = sTempUpdate;
            frmFromModel.sStartNumberParam = "ItemNumber as Point #";

            // The dialog is parented to the Revit main window handle so that it stays modal over
            // Revit.
            System.Windows.Forms.IWin32Window iwin32Window = new Utils.RevWindowHandle(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
            System.Windows.Forms.DialogResult dr = frmFromModel.ShowDialog(iwin32Window);
            // Cancel or Abort ends the command with true, so Revit reports success and nothing is
            // changed.
            if (dr == System.Windows.Forms.DialogResult.Cancel || dr == System.Windows.Forms.DialogResult.Abort) { return true; }

            // oNumber is the running point number. iStartNumberParam keeps the starting value so
            // the end of AddPts can tell whether any number was used.
            int iStartNumberParam = (int)frmFromModel.iStartNumberParam;
            int oNumber = iStartNumberParam;
            int iSelElementWhat = frmFromModel.iSelElementWhat;
            int iUpdateOption = frmFromModel.iUpdateOption;
            bool bInsertMissing = frmFromModel.bInsertMissing;
            int iIDParam = frmFromModel.iIDParam;
            double dLvl = frmFromModel.dLvl;
            double dParamBOT = frmFromModel.dParamBOT;
            double dTOP = frmFromModel.dTOP;
            string sLinkedParm = frmFromModel.sLinkedParam;
            string sFamilySelected = frmFromModel.sFamilyCombo;
            string sPtCodeParam = frmFromModel.sPtCodeParam;
            Properties.Settings.Default.HangerPtIDParam = frmFromModel.iIDParam;
            Properties.Settings.Default.HangerPtUpdateOption = frmFromModel.iUpdateOption;
            Properties.Settings.Default.HangerPtLevelDefinition = frmFromModel.iLvl;
            // Converts the five selection modes into the two saved settings. Modes 0 and 3 save
            // scope 1, and the others save 2. Modes 0 and 2 save select-by-type as true. For
            // example, mode 2 saves scope 2 with by-type true, and mode 3 saves scope 1 with
            // by-type false.
            Properties.Settings.Default.HangerPtSelectionScope = frmFromModel.iSelElementWhat == 0 || frmFromModel.iSelElementWhat == 3 ? 1 : 2;
            Properties.Settings.Default.HangerPtSelectByType = frmFromModel.iSelElementWhat == 0 || frmFromModel.iSelElementWhat == 2;
            Properties.Settings.Default.HangerPtInsertMissing = bInsertMissing;
            Properties.Settings.Default.Save();
            int iLevelOption = frmFromModel.iLevelOption;
            // Level given by the dialog, used for every inserted point when iLevelOption is above
            // 1.
            ElementId eDrawingLEvelIfUsedPerRun = frmFromModel.eDrawingLEvelIfUsedPerRun;
            if (iSelElementWhat == 0) // all legal hangers
            {
                SelElements.Clear();
                List<string> sTypeNamesTemp = new List<string>();
                List<Element> allFabricationHangarsTemp = RevitConstants.GetElements(revDocument);                
                foreach (Element elementTemp in allFabricationHangarsTemp)
                {
                    FabricationPart fabConnectTemp = elementTemp as FabricationPart;
                    if (fabConnectTemp != null)
                    {
                        // Label built from the numbered hanger-type parameter and the
                        // family-and-type value. The filter loop below builds the same string so
                        // that the names chosen in the list match exactly.
                        string sTempName = fabConnectTemp.get_Parameter(HangerTypeParameter).AsValueString() + " : " + fabConnectTemp.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                        if (!sTypeNamesTemp.Contains(sTempName))
                        {
                            sTypeNamesTemp.Add(sTempName);
                        }
                    }
                }

                sTypeNamesTemp.Sort();

                if (sTypeNamesTemp.Count() > 0)
                {
                    ListSelectionOptions fToSelectFromList = new ListSelectionOptions();
                    fToSelectFromList.Text = "Select Hanger Types:";
                    fToSelectFromList.iSelectionType = 2;
                    fToSelectFromList.list.DataSource = sTypeNamesTemp;
                    System.Windows.Forms.DialogResult dr444 = fToSelectFromList.ShowDialog(iwin32Window);
                    // If the user chooses no types, AddPts returns false while m_errorMessage is
                    // still the single space, so the command fails with a blank message.
                    if (fToSelectFromList.orderedListOfSelected.Count() == 0)
                    {
                        return false;
                    }

                    List<string> sSelectedTypeNames = fToSelectFromList.orderedListOfSelected.ToList();
                    foreach (Element elementToCheck in allFabricationHangarsTemp)
                    {
                        FabricationPart fabConnect = elementToCheck as FabricationPart;
                        if (fabConnect != null)
                        {
                            string sName = fabConnect.get_Parameter(HangerTypeParameter).AsValueString() + " : " + fabConnect.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                            if (sSelectedTypeNames.Contains(sName))
                            {
                                SelElements.Add(fabConnect);
                            }
                        }
                    }
                }
            }
            else if (iSelElementWhat == 1) // select elements visually
            {
                SelElements.Clear();
                Selection choices = doc.Selection;                
                ISelectionFilter hangerSelectionFilter = new Utils.HangerFilter();
                // Interactive pick restricted by HangerFilter. Pressing ESC makes PickObjects
                // throw, and the catch in Execute ends the command as failed.
                IList<Reference> choiceElements = choices.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, hangerSelectionFilter, "Please select Hangers. ESC for Cancel.");
                foreach (Reference selRef in choiceElements)
                {
                    SelElements.Add(RevitConstants.GetElement(selRef, revDocument));
                }
            }
            else if (iSelElementWhat == 2) // prompt to select which hangers to get points from
            {
                SelElements.Clear();
                List<string> sTypeNames = new List<string>();
                List<Element> allFabricationHangars = RevitConstants.GetElements(revDocument);                
                foreach (Element elementToName in allFabricationHangars)
                {
                    FabricationPart fabConnect = elementToName as FabricationPart;
                    if (fabConnect != null)
                    {
                        string sName = fabConnect.get_Parameter(HangerTypeParameter).AsValueString() + " : " + fabConnect.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                        if (!sTypeNames.Contains(sName))
                        {
                            sTypeNames.Add(sName);
                        }
                    }
                }
                sTypeNames.Sort();

                if (sTypeNames.Count() > 0)
                {
                    ListSelectionOptions fToSelectFromList = new ListSelectionOptions();
                    fToSelectFromList.Text = "Select Hangers:";
                    fToSelectFromList.iSelectionType = 2;
                    fToSelectFromList.list.DataSource = sTypeNames;
                    System.Windows.Forms.DialogResult dr444 = fToSelectFromList.ShowDialog(iwin32Window);
                    if (fToSelectFromList.orderedListOfSelected.Count() == 0)
                    {
                        return false;
                    }

                    // This filter is built from the type labels the user ticked, so the following
                    // pick only accepts hangers of those types.
                    ISelectionFilter hangerSelectionFilter = new Utils.HangerFilter(fToSelectFromList.orderedListOfSelected.ToList());                    
                    IList<Reference> choiceElements = doc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, hangerSelectionFilter, "Please select Hangers. ESC for Cancel.");
                    foreach (Reference selRef in choiceElements)
                    {
                        SelElements.Add(RevitConstants.GetElement(selRef, revDocument));
                    }
                }
            }
            else if (iSelElementWhat == 3) // select all visible elements
            {
                SelElements.Clear();
                List<Element> allFabrications = RevitConstants.GetElements(revDocument);                
                foreach (Element elementToAdd in allFabrications)
                {
                    FabricationPart fabInstance = elementToAdd as FabricationPart;
                    if (fabInstance != null)
                    {
                        SelElements.Add(fabInstance);
                    }
                }
            }
            else if (iSelElementWhat != 4) // null case
            {
                m_errorMessage = m_errorMessage + "Canceled";
                return false;
            }

            // This is reached with an empty list when mode 4 had no pre-selection, when no legal
            // hangers exist, or when a pick returned nothing.
            if (SelElements.Count() == 0)
            {
                m_errorMessage = m_errorMessage + "Please select Hangers";
                return false;
            }

            // Existing point blocks are read before any change. CollectPointData fills ptsToAvoid
            // with their locations and sAllParamValues with values that later count as point codes
            // already taken.
            List<Element> existingPts = LocationPointRev.GetBlocks(revDocument, false, false);            
            List<XYZ> ptsToAvoid = new List<XYZ>();
            HashSet<string> sAllParamValues = new HashSet<string>();

            RevitConstants.CollectPointData(existingPts, ref ptsToAvoid, ref sAllParamValues);

            DocumentHelper.UpdateViews(DocumentHelper.getSelectedView(), true);
            List<XYZ> ptsToAdd = new List<XYZ>();
            List<LocationPointRev> LocationsOfAdds = new List<LocationPointRev>();
            List<ElementId> levelsAssigned = new List<ElementId>();
            List<ElementId> sourceElementIds = new List<ElementId>();

            // The matching step moves existing points, so it needs its own transaction; the insert
            // step later opens a separate one.
            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(doc.Document))
            {
                TransactionStatus tranStat1 = trans.Start("Locate and Verify");
                foreach (Element element in SelElements)
                {
                    FabricationPart part = element as FabricationPart;
                    if (part != null)
                    {
                        List<XYZ> sparePlaces = new List<XYZ>();
                        
                        string sAppType = "";
                        if (iIDParam == 1)
                        {
                            sAppType = sLinkedParm;
                            if (sAppType.IndexOf("@") > -1)
                            {
                                RevitConstants.ResolveLabel(element, ref sAppType);
                            }
                        }
                        else if (iIDParam == 0)
                        {
                            sAppType = part.get_Parameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM).AsValueString();
                        }

                        // Each rod end of the hanger is a place that needs a point. A hanger with
                        // two rods starts with two places.
                        FabricationRodInfo FabricationRodInfoTEMP = part.GetRodInfo();
                        for (int i = 0; i < FabricationRodInfoTEMP.RodCount; i++)
                        {
                            sparePlaces.Add(FabricationRodInfoTEMP.GetRodEndPosition(i));
                        }

                        List<Element>.Enumerator EXenum = existingPts.GetEnumerator();
                        while (EXenum.MoveNext())
                        {
                            Element exPt = EXenum.Current;
                            Parameter ParamOnExPt = RevitConstants.GetParameter("PointElement", exPt);
                            string sEXValue = ParamOnExPt.AsValueString();
                            if (String.IsNullOrEmpty(sEXValue))
                            {
                                sEXValue = ParamOnExPt.AsString();
                            }
                            // Existing points are matched to this hanger when their PointElement
                            // value equals the hanger id.
                            if (String.Equals(sEXValue?.Trim(), element.Id.ToString()))
                            {
                                // Find returns -1 when the existing point is not at any open rod
                                // end. Otherwise it returns that end's index, and the end is
                                // marked as claimed by being removed.
                                XYZ locationEX = RevitConstants.GetRevitElementLocation(exPt.Location);
                                int iAlreadyThere = RevitConstants.Find(locationEX, sparePlaces);
                                if (iAlreadyThere == -1)
                                {
                                    // Only update option 0 moves a stray point. It is moved onto
                                    // the first open rod end, which is then consumed. With any
                                    // other option the point stays where it is, and that end is
                                    // left open to receive a new point.
                                    if (iUpdateOption == 0)
                                    {
                                        XYZ locationEXTemp = sparePlaces.ElementAt(0) - locationEX;
                                        exPt.Location.Move(locationEXTemp);
                                        sparePlaces.RemoveAt(0);
                                    }
                                }
                                else
                                {
                                    sparePlaces.RemoveAt(iAlreadyThere);
                                }
                                // Once every rod end is claimed, the remaining points are not
                                // examined. Example: ends A and B, one point already at A, and a
                                // stray point moved to B under option 0; the list is then empty
                                // and nothing is queued for this hanger.
                                if (sparePlaces.Count() == 0)
                                {
                                    break;
                                }
                            }
                        }

                        // Rod ends that are still open are queued. Ends already queued by an
                        // earlier hanger in this run are skipped, so a shared end gets only one
                        // point.
                        if (sparePlaces.Count() > 0)
                        {
                            ElementId ptLvl = element.LevelId;
                            double dOffsetUsed = 0;
                            List<XYZ>.Enumerator aPt = sparePlaces.GetEnumerator();
                            while (aPt.MoveNext())
                            {
                                XYZ aSp = aPt.Current;
                                if (RevitConstants.Find(aSp, ptsToAdd) == -1)
                                {
                                    LocationsOfAdds.Add(new LocationPointRev(aSp, PenetrationKind.DUCT.ToString(), 1, sAppType));
                                    if (bInsertMissing)
                                    {
                                        // When the item number ends in a digit, its split parts
                                        // give an offset label and value. Each later rod end of
                                        // the same hanger adds 0.1 to the value: with a second
                                        // part of "5", three ends get 5, 5.1 and 5.2. The step
                                        // only advances when that part parses as a number.
                                        if (!String.IsNullOrEmpty(part.ItemNumber))
                                        {
                                            if (Int32.TryParse(part.ItemNumber.Substring(part.ItemNumber.Length - 1, 1), out int subNum))
                                            {
                                                List<string> offsetParamValues = ElementFilters.SplitItemNumber(part.ItemNumber);
                                                LocationsOfAdds[LocationsOfAdds.Count() - 1].LOC_OFFSET_LOCATION_STRING = offsetParamValues.ElementAt(0);
                                                if (Double.TryParse(offsetParamValues.ElementAt(1), out double secondValueSize))
                                                {
                                                    LocationsOfAdds[LocationsOfAdds.Count() - 1].LOC_OFFSET_LOCATION_VALUE = secondValueSize + dOffsetUsed;
                                                    dOffsetUsed = dOffsetUsed + 0.1;
                                                }
                                            }
                                        }
                                    }

                                    // ptsToAdd, LocationsOfAdds, levelsAssigned and
                                    // sourceElementIds are appended together, so index i refers to
                                    // the same point in all four lists. The insert loop depends on
                                    // this.
                                    ptsToAdd.Add(aSp);
                                    levelsAssigned.Add(ptLvl);
                                    sourceElementIds.Add(part.Id);
                                }
                            }
                        }
                    }
                }
                TransactionStatus tranStat7 = trans.Commit();
            }

            if (ptsToAdd.Count() > 0)
            {
                FamilySymbol origFamilySymbol;
                // A selected family name containing "Nested Family" switches to a two-dialog path
                // in which the user picks a category and then one of that category's loaded
                // symbols.
                bool bInsertingNestedFamily = sFamilySelected.Contains("Nested Family");
                if (!bInsertingNestedFamily)
                {
                    using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(doc.Document))
                    {
                        TransactionStatus tranStat1 = trans.Start("Load");
                        // The symbol is looked up by the dialog's family name inside a "Load"
                        // transaction. If no match is found, the insert step is skipped and AddPts
                        // returns false.
                        origFamilySymbol = RevitConstants.FindFamilySymbol(RevitConstants.GetFamilies(revDocument), sFamilySelected);
                        TransactionStatus tranStat7 = trans.Commit();
                    }
                }
                else
                {
                    List<string> sFamilyTypeOptionCombo = RevitConstants.GetFamilyCategoryNames(revDocument);
                    ListSelectionOptions fToSelectFromList = new ListSelectionOptions();
                    fToSelectFromList.Text = "Select Category that Family is in:";
                    fToSelectFromList.iSelectionType = 20;
                    fToSelectFromList.list.DataSource = sFamilyTypeOptionCombo;
                    System.Windows.Forms.DialogResult dr444 = fToSelectFromList.ShowDialog(iwin32Window);
                    // Closing either list without a choice returns true. The matching step has
                    // already been committed, but no points are inserted.
                    if (fToSelectFromList.orderedListOfSelected.Count() == 0)
                    {
                        return true;
                    }

                    // The chosen text is mapped back to its position in the list it came from. The
                    // family list works the same way: its "category : family : type" strings line
                    // up by index with fsymInTax.
                    int iTemp = sFamilyTypeOptionCombo.IndexOf(fToSelectFromList.orderedListOfSelected.ElementAt(0));
                    fToSelectFromList.Dispose();
                    List<Family> familiInTaxon = RevitConstants.GetFamiliesInCategory(revDocument, sFamilyTypeOptionCombo.ElementAt(iTemp));
                    if (familiInTaxon.Count() == 0)
                    {
                        m_errorMessage = "No families were in Category : " + sFamilyTypeOptionCombo.ElementAt(iTemp);
                        return false;
                    }

                    List<FamilySymbol> fsymInTax = RevitConstants.GetLoadedFamilySymbols(revDocument, familiInTaxon);
                    if (fsymInTax.Count() == 0)
                    {
                        m_errorMessage = "No currently loaded families in Category " + sFamilyTypeOptionCombo.ElementAt(iTemp) + " have nested points.";
                        return false;
                    }

                    List<string> sDropListChoicesTEMP = new List<string>();
                    foreach (FamilySymbol f in fsymInTax)
                    {
                        sDropListChoicesTEMP.Add(f.Category.Name + " : " + f.Family.Name + " : " + f.Name);
                    }
                    fToSelectFromList = new ListSelectionOptions();
                    fToSelectFromList.Text = "Select Family:";
                    fToSelectFromList.iSelectionType = 20;
                    fToSelectFromList.list.DataSource = sDropListChoicesTEMP;
                    System.Windows.Forms.DialogResult dr4444 = fToSelectFromList.ShowDialog(iwin32Window);
                    if (fToSelectFromList.orderedListOfSelected.Count() == 0)
                    {
                        return true;
                    }

                    iTemp = sDropListChoicesTEMP.IndexOf(fToSelectFromList.orderedListOfSelected.ElementAt(0));

                    origFamilySymbol = fsymInTax.ElementAt(iTemp);
                }

                if (origFamilySymbol != null)
                {
                    using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(doc.Document))
                    {
                        TransactionStatus tranStat1 = trans.Start("Insert");

                        // Point type text: fixed for ID mode 2, and for modes 0 and 1 taken again
                        // for each point from its queued location by ToPointName. For any other
                        // mode it stays empty.
                        string sPtType = "";
                        if (iIDParam == 2)
                        {
                            sPtType = "Fabrication Hanger Pt";
                        }
                        for (int i = 0; i < ptsToAdd.Count(); i++)
                        {
                            // Points that sit on an existing point, or on one already inserted in
                            // this loop, are skipped. Their queued number is then not used.
                            if (RevitConstants.Find(ptsToAdd.ElementAt(i), ptsToAvoid) == -1)
                            {
                                if (iIDParam == 0 || iIDParam == 1)
                                {
                                    sPtType = RevitConstants.ToPointName(LocationsOfAdds.ElementAt(i).CATEGORY_SYSTEM_ASSIGNED);
                                }
                                // Offset-numbered points take their label from the item number, so
                                // the search for a free number is skipped for them.
                                bool bOffsetNumbered = bInsertMissing && LocationsOfAdds.ElementAt(i).LOC_OFFSET_LOCATION_VALUE != 1;
                                if (!bOffsetNumbered)
                                {
                                    // Moves oNumber forward to the first number whose code is not
                                    // already taken. Example: code "H", oNumber 10, with "H10" and
                                    // "H11" taken; the search stops at 12, the point is named H12,
                                    // and oNumber moves on to 13.
                                    while (true)
                                    {
                                        string formatString = oNumber.ToString();
                                        if (sAllParamValues.Contains(sPtCodeParam + formatString))
                                        {
                                            oNumber++;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }

                                FamilyInstance famIns;
                                if (!bInsertingNestedFamily)
                                {
                                    string sPointNumber;
                                    if (bOffsetNumbered)
                                    {
                                        sPointNumber = sPtCodeParam + LocationsOfAdds.ElementAt(i).LOC_OFFSET_LOCATION_STRING;
                                    }
                                    else
                                    {
                                        sPointNumber = sPtCodeParam + (oNumber++).ToString();
                                    }
                                    famIns = RevitConstants.CreateAdaptiveInstance(ptsToAdd.ElementAt(i), origFamilySymbol, revDocument, sPointNumber, sPtType, Properties.Settings.Default.PointLevelParam, sourceElementIds.ElementAt(i).ToString(), sFamilySelected);
                                }
                                else
                                {
                                    // A nested family is placed as a plain non-structural
                                    // instance. Its point data is set on a subcomponent and not
                                    // through CreateAdaptiveInstance.
                                    famIns = RevitConstants.FamilyInstance(ptsToAdd.ElementAt(i), origFamilySymbol, StructuralType.NonStructural);
                                    IEnumerator<ElementId> anEIDenum = famIns.GetSubComponentIds().GetEnumerator();
                                    while (anEIDenum.MoveNext())
                                    {
                                        ElementId anEID = anEIDenum.Current;
                                        Element elemmm = revDocument.GetElement(anEID);
                                        // Only the first nested subcomponent whose family name
                                        // contains "VALRELIO" is moved and numbered; the break
                                        // below ends the search after it, even if its parameters
                                        // failed to set.
                                        if ((RevitConstants.GetElement(elemmm.GetTypeId(), revDocument) as FamilySymbol).Family.Name.Contains("VALRELIO"))
                                        {
                                            // The offset from the subcomponent's current location
                                            // to the target point is applied, so the subcomponent
                                            // lands exactly on the rod end, whatever its place
                                            // inside the host.
                                            XYZ myPtLocation = RevitConstants.GetRevitElementLocation(elemmm.Location);
                                            XYZ realThereChange = new XYZ(ptsToAdd[i].X - myPtLocation.X, ptsToAdd[i].Y - myPtLocation.Y, ptsToAdd[i].Z - myPtLocation.Z);
                                            bool t = elemmm.Location.Move(realThereChange);
                                            try
                                            {
                                                Parameter par1 = RevitConstants.GetParameter("PointNumber", elemmm);
                                                Parameter par2 = RevitConstants.GetParameter("PointRole", elemmm);
                                                Parameter par3 = RevitConstants.GetParameter("PointElement", elemmm);
                                                if (par1 != null)
                                                {
                                                    // Numbers are written only when PointNumber is
                                                    // empty. If the subcomponent names a LinkedParam,
                                                    // the host instance's parameter of that name is used
                                                    // instead. The role and element parameters are found
                                                    // by replacing "PointNumber" in that name.
                                                    if (String.IsNullOrEmpty(RevitConstants.GetParameterString(par1)))
                                                    {
                                                        string insideParamName = RevitConstants.GetParameterString(RevitConstants.GetParameter("LinkedParam", elemmm));
                                                        if (!String.IsNullOrEmpty(insideParamName))
                                                        {
                                                            Parameter insideParam = RevitConstants.GetParameter(insideParamName, (Element)famIns);
                                                            if (insideParam != null)
                                                            {
                                                                par1 = insideParam;
                                                            }
                                                            Parameter insideParam2 = RevitConstants.GetParameter(insideParamName.Replace("PointNumber", "PointRole"), (Element)famIns);
                                                            if (insideParam2 != null)
                                                            {
                                                                par2 = insideParam2;
                                                            }
                                                            Parameter insideParam3 = RevitConstants.GetParameter(insideParamName.Replace("PointNumber", "PointElement"), (Element)famIns);
                                                            if (insideParam3 != null)
                                                            {
                                                                par3 = insideParam3;
                                                            }
                                                        }

                                                        // The point number is taken from the running
                                                        // counter, which advances even if the role or
                                                        // element value fails to set. Those two failures are
                                                        // swallowed one by one, so they do not undo the
                                                        // number.
                                                        bool qTr = par1.Set(sPtCodeParam + (oNumber++).ToString());

                                                        try
                                                        {
                                                            bool qsss = par2.Set(Properties.Settings.Default.PointRole);
                                                        }
                                                        catch { }
                                                        try
                                                        {
                                                            bool qsssy = par3.Set(sourceElementIds.ElementAt(i).ToString());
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

                                // Level option 1 puts each point on the level of the hanger it
                                // came from. Options above 1 use the single level chosen in the
                                // dialog, when there is one. Option 0 leaves the level the
                                // instance was created with.
                                if (iLevelOption == 1)
                                {
                                    if (famIns.LevelId != levelsAssigned.ElementAt(i))
                                    {
                                        FabricationHelpers.SetLevel((Element)famIns, levelsAssigned.ElementAt(i));
                                    }
                                }
                                else if (iLevelOption > 1)
                                {
                                    if (eDrawingLEvelIfUsedPerRun != null)
                                    {
                                        if (famIns.LevelId != eDrawingLEvelIfUsedPerRun)
                                        {
                                            FabricationHelpers.SetLevel((Element)famIns, eDrawingLEvelIfUsedPerRun);
                                        }
                                    }
                                }

                                // Recording the placed location here makes later points at the
                                // same spot hit the avoid check above.
                                ptsToAvoid.Add(ptsToAdd.ElementAt(i));
                            }
                        }
                        // The inserts are committed as their own step. The same transaction object
                        // is then started again as "Finish" for the final update and for saving
                        // the number.
                        TransactionStatus tranStat777 = trans.Commit();
                        TransactionStatus tranStat2 = trans.Start("Finish");

                        RevitConstants.FinishUpdate(revDocument);
                        // When at least one number was used, the next free number is stored under
                        // the family's name, replacing any earlier entry, so that the next run for
                        // this family can continue from it.
                        if (iStartNumberParam < oNumber)
                        {
                            ProjectParameterWriter tempFamNum = new ProjectParameterWriter(revDocument);
                            bool tempFirst = tempFamNum.TagStartNumbers.Remove(ProjectParameterWriter.GetName(sFamilySelected));
                            tempFamNum.TagStartNumbers.Add(ProjectParameterWriter.GetName(sFamilySelected), oNumber);
                            tempFamNum.SaveFile();
                        }

                        TransactionStatus tranStat777777 = trans.Commit();
                    }

                    return true;
                }

                // No family symbol could be found for the selected name, so the command fails
                // without inserting points.
                return false;
            }

            return true;
        }
    }
}
