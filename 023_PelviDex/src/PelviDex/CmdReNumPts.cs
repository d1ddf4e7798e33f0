/*
 * Renumbers point elements in the active Revit document inside one manual transaction that is
 * committed on success and rolled back otherwise. Execute asks whether to renumber automatically
 * or manually. Manual mode repeatedly prompts for a pick and gives each picked point a prefix plus
 * a rising number. Automated mode takes options from a form and collects points by pick, by the
 * current selection or by a model-wide search. It then retags them per chosen system type and
 * saves each type's end number. The helpers read the document through m_revit, so Execute must set
 * it before calling them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.ApplicationServices;
using Microsoft.VisualBasic;
using DRADATOR.ModelRev;
using Support;

namespace PelviDex
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command, so Execute must
    /// create, commit or roll back its own.
    /// </summary>
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    
    public class CmdReNumPts : IExternalCommand
    {
        /// <summary>
        /// Command data kept by Execute so both renumbering helpers can reach the active UI
        /// document and its selection.
        /// </summary>
        private Autodesk.Revit.UI.ExternalCommandData m_revit;
        /// <summary>
        /// Copied into msg when a helper reports failure; it starts as a single space.
        /// </summary>
        private string m_errorMessage = " ";
        public CmdReNumPts() { }

        //----------------------------------------------------
        //---------------  Renumber Points  ------------
        //----------------------------------------------------
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData cmdData,  ref string msg, Autodesk.Revit.DB.ElementSet elems)
        {    //*** License Check ***
            // The check runs before any transaction is opened, so a failed check leaves the
            // document untouched.
            if (!RevitMainApp.ModuleSecurity.CheckRevitVersion()) { msg = "License could not be found."; return Result.Failed; }

            Autodesk.Revit.UI.Result result = Autodesk.Revit.UI.Result.Succeeded;
            // Must be set before ReNumberPts or ReNumberPtsManual runs, since both read the
            // document through m_revit.
            m_revit = cmdData;
            Autodesk.Revit.DB.Document doc = cmdData.Application.ActiveUIDocument.Document;
            
            using (Transaction transaction = SharedUtilities.NewTransaction(doc))
            {
                transaction.Start("Renumber Points");
                try
                {
                    String msg1 = "Automated Renumbering or Manual Renumbering?";
                    String msg2 = "Renumbering Style";
                    // The order of this list decides the returned index, so 0 means Automated and
                    // 1 means Manual below.
                    List<string> sButtonNames = new List<string> { "Automated", "Manual" };
                    // Any value other than 0 or 1 takes neither branch, so result stays Succeeded
                    // and the transaction is committed with no changes.
                    int dlgResult = SharedUtilities.CustomTaskDialog(msg1, msg2, sButtonNames);
                    if (dlgResult == 0)  //Auto Point Renumbering
                    {
                        if (!ReNumberPts()) { msg = m_errorMessage; result = Autodesk.Revit.UI.Result.Failed; }
                        else
                        {
                            // Regenerates so the parameter changes made during automated
                            // renumbering are applied to the model before the commit.
                            doc.Regenerate();
                        }
                    }
                    else if (dlgResult == 1)  // Manual Numbering
                    {
                        if (!ReNumberPtsManual()) { msg = m_errorMessage; result = Autodesk.Revit.UI.Result.Failed; }
                    }
                }
                catch (Exception exc)
                {
                    // Exceptions thrown anywhere in either mode end up here, which turns them into
                    // a rollback of all changes made so far.
                    msg = exc.Message;
                    result = Autodesk.Revit.UI.Result.Failed;
                }
                if (result == Autodesk.Revit.UI.Result.Succeeded) { transaction.Commit(); } //All or nothing
                else { transaction.RollBack(); }
            }
            return result;
        }
        //----------------End of  Renumber Points  ------------
        //--------Extrernal modules not part of a Commands--------

        //-----------------------------------------------
        //---------------Re-Number Manual  ------------
        //-----------------------------------------------
        private Boolean ReNumberPtsManual()
        {
            Document doc = m_revit.Application.ActiveUIDocument.Document;
            ISelectionFilter sPoint = new VALRELIOSelFilter(doc, false, null);
            int ptNum = 0;
            // TryParse fails on an empty or non-numeric entry, so the method returns true and
            // nothing is renumbered; entering "12" makes the first picked point get 12.
            if (!int.TryParse(Interaction.InputBox("Enter starting point #", "Start #", ""), out ptNum)) { return true; } //user cancelled

            Reference pickPoint = null;
            try
            {
                // PickObject throws when the user presses Esc; the empty catch leaves pickPoint
                // null, so the loop below never runs.
                pickPoint = m_revit.Application.ActiveUIDocument.Selection.PickObject(ObjectType.Element, sPoint, "Select a Point to number: " + ptNum.ToString() + "    Press ESC to Finish");
            }
            catch { }
            while (pickPoint != null)
            {
                // If no element loads, the number is not advanced and the same number is offered
                // on the next pick.
                Element oElem = RevitConstants.LoadElementFromRef(pickPoint, doc);
                if (oElem != null)
                {
                    List<string> oNames = LocationPointRev.GetPointStringFromElement(oElem);
                    // The first string from GetPointStringFromElement is kept as a prefix and the
                    // counter appended; with prefix "A" and ptNum 12 the new number is "A12".
                    SharedUtilities.SetPointNumber(oElem, oNames[0] + ptNum.ToString());
                    // The counter only advances after a successful assignment, so the numbers run
                    // without gaps across the picks.
                    ptNum = ptNum + 1;
                    // Regenerates after each assignment so every change is applied to the model
                    // before the next pick.
                    doc.Regenerate();
                }
                try
                {
                    // The prompt shows the number the next pick will receive.
                    pickPoint = m_revit.Application.ActiveUIDocument.Selection.PickObject(ObjectType.Element, sPoint, "Select a Point to number: " + ptNum.ToString() + "    Press ESC to Finish");
                }
                catch
                {
                    // Any exception from picking, including Esc, ends the loop, and the method
                    // still returns true.
                    pickPoint = null;
                }
            }
            return true;
        }
        //-----------------------------------------------
        //------------End of Re-Number Manual  ------------
        //-----------------------------------------------

        //-----------------------------------------------
        //---------------Re-Number Pts  ------------
        //-----------------------------------------------
        private Boolean ReNumberPts()
        {
            Document doc = m_revit.Application.ActiveUIDocument.Document;

            RenumberDialogHost frmPtNum = new RenumberDialogHost(doc);
            // Cancelling the form returns true, so Execute commits an unchanged transaction
            // instead of reporting failure.
            if (frmPtNum.ShowDialog() != DialogResult.OK)
                return true;
            var userOptions = frmPtNum.UserOptions;     //get the options the user defined on the form

            // AutoNumberPts reads the document from the options object, so it is filled in here
            // rather than by the form.
            userOptions.ModelDocument = doc;
            userOptions.SourceName = RevitMainApp.dataPath;
            
            AutoNumberPts(userOptions);    //Seek and mark all points with number properties
            return true;
        }           //end of functions
        //----------------------------------------------------
        //---------------End of  Renumber Points  -------------
        //----------------------------------------------------

        //----------------------------------------------------
        //---------------  Internal modules  -----------------
        //----------------------------------------------------
        public void AutoNumberPts(HangerSettings userOptions_)
        {
            // With no system types chosen there is nothing to retag; the method returns after the
            // message, and Execute still commits.
            if (userOptions_.MepSystems.Count == 0)
            {   DialogResult dlgResult = MessageBox.Show("No Point types were selected.\nCheck the points types and set a starting number value.\nPoint numbering canceled!!!");
                return; }

            //---Start by identifying all points locations by the point category---
            ProjectParameterWriter oSharedParamsConfig = new ProjectParameterWriter(userOptions_.ModelDocument);
            List<Element> originPts = new List<Element>();           //List of points locations
            // Only the model-wide search branch fills this list; in the other two branches it
            // stays empty.
            List<Element> masterPts = new List<Element>();           //List of points locations

            // PickObjects throws on Esc and is not caught here, so cancelling this pick reaches
            // Execute's catch and rolls back the transaction.
            if (userOptions_.LastSequence == 1)      //points in the short list...get the locations using selection
            {   ISelectionFilter sPoint = new VALRELIOSelFilter(userOptions_.ModelDocument, true, null);
                RevitConstants.AddElementsFromReferences(m_revit.Application.ActiveUIDocument.Selection.PickObjects(ObjectType.Element, sPoint, "Please select the points to renumber(Note that fencing will select the parent family of nested points, if you want individual points in a family they must be clicked on). ESC for Cancel."), userOptions_.ModelDocument, ref originPts);
            }
            else if (userOptions_.LastSequence == 2)     //only the points selected by the user before entering the command
            {   List<object> selAllList = RevitConstants.GetSelectedItems(userOptions_.ModelDocument, null);
                if (selAllList == null) { return; }     //cancelled

                // The typed foreach casts each selected object to LocationPointRev, so an item of
                // another type throws and rolls back the command.
                foreach (LocationPointRev oLocationPoint in selAllList)
                {
                    originPts.Add(RevitConstants.GetElement(oLocationPoint.BlockId_, userOptions_.ModelDocument));
                }
            }
            else        //searching for all points
            {   originPts = ModelUtilities.GetPumps(userOptions_.ModelDocument, true, true);
                masterPts = ModelUtilities.GetFamilyTypePoints(userOptions_.ModelDocument, true);
            }
            // An empty result in every branch stops here before any start numbers are written or
            // saved.
            if ((originPts.Count == 0) && (masterPts.Count == 0))
            { DialogResult dlgResult = MessageBox.Show("No Point locations found, thus no renumbering could be done."); return; }

            // The combined list is passed unchanged to every retag call, so each system type
            // chooses its own points from the same set.
            List<Element> allPts = new List<Element>();       //list of all points
            allPts.AddRange(originPts);
            allPts.AddRange(masterPts);

            //---Process all Family types in the user selected options---
            int counter = 0;
            // Each chosen type gets a fresh SortPoints built with the same pattern; the start
            // number comes from the option field named in its case, and the count returned by
            // DuctAutoRetag is added to counter.
            foreach (MepSystem ptType in userOptions_.MepSystems)
            {   SortPoints oSortObj = new SortPoints(userOptions_.PointPattern);
                switch (ptType)
                {
                    // The NONE case retags but does not write its end number back to the saved
                    // start numbers.
                    case MepSystem.NONE:
                        oSortObj.StartNumber = userOptions_.Step;
                        oSortObj.Type = PenetrationKind.NONE.ToString();
                        counter += ModelUtilities.DuctAutoRetag(oSortObj, userOptions_.ModelDocument, allPts, "NONE");
                        break;
                    case MepSystem.DUCT:
                        oSortObj.StartNumber = userOptions_.PipeCode;
                        oSortObj.Type = PenetrationKind.DUCT.ToString();
                        counter += ModelUtilities.DuctAutoRetag(oSortObj, userOptions_.ModelDocument, allPts, "DUCT");
                        // EndNumber is read after DuctAutoRetag has run and is recorded under
                        // DuctStartKey.
                        int tagStartNumberDuct = oSortObj.EndNumber;
                        oSharedParamsConfig.TagStartNumbers[ProjectParameterWriter.DuctStartKey] = tagStartNumberDuct;
                        break;
                    case MepSystem.PIPE:
                        oSortObj.StartNumber = userOptions_.SleeveCode;
                        oSortObj.Type = PenetrationKind.PIPE.ToString();
                        counter += ModelUtilities.DuctAutoRetag(oSortObj, userOptions_.ModelDocument, allPts, "PIPE");
                        int tagStartNumberPipe = oSortObj.EndNumber;
                        oSharedParamsConfig.TagStartNumbers[ProjectParameterWriter.PipeStartKey] = tagStartNumberPipe;
                        break;
                    case MepSystem.SLEEVE:
                        oSortObj.StartNumber = userOptions_.ControlCode;
                        oSortObj.Type = PenetrationKind.SLEEVE.ToString();
                        counter += ModelUtilities.DuctAutoRetag(oSortObj, userOptions_.ModelDocument, allPts, "SLEEVE");
                        int tagStartNumberSlv = oSortObj.EndNumber;
                        oSharedParamsConfig.TagStartNumbers[ProjectParameterWriter.SleeveStartKey] = tagStartNumberSlv;
                        break;
                    case MepSystem.WALL:
                        oSortObj.StartNumber = userOptions_.WallCode;
                        oSortObj.Type = PenetrationKind.WALL.ToString();
                        counter += ModelUtilities.DuctAutoRetag(oSortObj, userOptions_.ModelDocument, allPts, "WALL");
                        int tagStartNumberWall = oSortObj.EndNumber;
                        oSharedParamsConfig.TagStartNumbers[ProjectParameterWriter.WallStartKey] = tagStartNumberWall;
                        break;
                    case MepSystem.ELEC:
                        oSortObj.StartNumber = userOptions_.DuctCode;
                        oSortObj.Type = PenetrationKind.ELEC.ToString();
                        counter += ModelUtilities.DuctAutoRetag(oSortObj, userOptions_.ModelDocument, allPts, "ELEC");
                        int tagStartNumberElec = oSortObj.EndNumber;
                        oSharedParamsConfig.TagStartNumbers[ProjectParameterWriter.ElecStartKey] = tagStartNumberElec;
                        break;
                    // HANGER sets Type from PenetrationKind.NONE, passes the label "CONTROL" and
                    // stores its end number under ControlStartKey.
                    case MepSystem.HANGER:
                        oSortObj.StartNumber = userOptions_.ElectricalCode;
                        oSortObj.Type = PenetrationKind.NONE.ToString();
                        counter += ModelUtilities.DuctAutoRetag(oSortObj, userOptions_.ModelDocument, allPts, "CONTROL");
                        int tagStartNumberControl = oSortObj.EndNumber;
                        oSharedParamsConfig.TagStartNumbers[ProjectParameterWriter.ControlStartKey] = tagStartNumberControl;
                        break;
                    // Values without a case add nothing to counter and write no start number.
                    default:
                        break;
                };
            }
            // Written once, after every chosen type has been processed; the early returns above
            // skip it, so the file then keeps its previous numbers.
            oSharedParamsConfig.SaveFile();   //save off the new start numbers

            // counter is the sum of the counts returned for each type; for example, 5 DUCT and 3
            // PIPE points report 8.
            DialogResult dlgResult_ = MessageBox.Show("Renumbering completed: " + counter.ToString() + " points were renumbered.");
        }       //end of Function

    }  //end of class
}
