/*
 * Lets the user pick a set of point elements in the active document and change one property on all
 * of them inside a single transaction. Execute checks the license, opens the transaction and calls
 * ModifyPoints, which reads the command data that Execute stored in m_revit. ModifyPoints asks
 * first for a scope (fence pick, filter wizard or every point) and then for the property to
 * change. Prefix, description, role and type are written through BuildingControlPointUtils, while
 * phase, colour and visibility are set on the element or the active view directly. An exception
 * rolls everything back, while an early return from a prompt still commits the transaction with no
 * changes in it.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DRADATOR;
   
#endregion

namespace PelviDex
{
    // CmdModifyPoints
    [Autodesk.Revit.Attributes.RegenerationAttribute(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class CmdModifyPoints : Autodesk.Revit.UI.IExternalCommand
    {
        // member variables
        private Autodesk.Revit.UI.ExternalCommandData m_revit;

        // methods
        public CmdModifyPoints()
        {

        }

        /// <summary>
        /// Revit entry point for the command; a failed license check returns Failed with a message
        /// before any transaction is opened, so nothing is changed.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData cmdData, ref String msg, Autodesk.Revit.DB.ElementSet elems)
        {
            // check license
            if (!RevitMainApp.ModuleSecurity.checkLicense())
            {
                msg = "License could not be found.";
                return Autodesk.Revit.UI.Result.Failed;
            }

            // ModifyPoints takes the UI document from this field, so it must be set before that
            // call.
            m_revit = cmdData; //save    
            Autodesk.Revit.UI.Result functionReturnValue = Result.Succeeded;

            // All edits made by ModifyPoints share this one transaction, including view overrides
            // and hide or unhide, so they commit or roll back together.
            using (Transaction t_ = new Transaction(m_revit.Application.ActiveUIDocument.Document))
            {
                Autodesk.Revit.DB.TransactionStatus Report_ = t_.Start("Modify Points");
                try
                {
                    m_revit = cmdData; //save    
                    // Cancelling a PickObjects call with ESC raises an exception in the Revit API,
                    // so a fence pick cancelled that way ends in the catch below as Failed and
                    // rolls back.
                    ModifyPoints();
                    functionReturnValue = Result.Succeeded;
                }
                catch (Exception ex)
                {
                    // The exception details become the message Revit reports for the failed
                    // command.
                    msg = JalreTec.Utils.getExceptionDetails(ex);
                    functionReturnValue = Result.Failed;
                }
                // call commit or rollback on the transaction based on isSuccessful
                if (functionReturnValue == Result.Succeeded)
                    t_.Commit();
                else
                    t_.RollBack();

            }



            return functionReturnValue;
        }

        /// <summary>
        /// Drives the scope prompt and the property prompt and then applies the chosen change;
        /// cancelling a prompt returns without edits, which Execute still counts as success.
        /// </summary>
        private void ModifyPoints()
        {
            // The context carries the UI document for the hidden-state predicates used with
            // RemoveAll in the visibility branch.
            PointFilterContext _cr = new PointFilterContext
            {
                doc = m_revit.Application.ActiveUIDocument
            };

            Autodesk.Revit.DB.View cView_ = _cr.doc.Document.ActiveView;

            // take selection scope
            string msg_ = "Modify all points in current view, use Filter wizard, or select specific points on screen?";
            string title_ = "Set Selection";
            List<string> Buttons_ = new List<string>();
            // 0
            Buttons_.Add("Fence");
            // 1
            Buttons_.Add("Filter");
            // 2
            Buttons_.Add("All");
            // CommandButtons returns the index of the pressed button in Buttons_, so 0 is Fence, 1
            // is Filter and 2 is All; -1 is treated as cancel.
            int thisScope_ = Support.UserPrompt.CommandButtons(msg_, title_, Buttons_);
            if (thisScope_ == -1)
            {
                return;
            }

            if (Support.RevitConstants.IsTemporaryVisible(m_revit.Application.ActiveUIDocument.Document))
            {
                m_revit.Application.ActiveUIDocument.Document.Regenerate();
            }

            // Make a list of blocks in scope
            List<Autodesk.Revit.DB.Element> xSel_ = new List<Autodesk.Revit.DB.Element>();
            // Selection
            if (thisScope_ == 1)
            {
                // FILTER
                List<object> locPts = DRADATOR.ModelServices.PointManager.SelectPoints(_cr.doc.Document, null);
                // A null result from the filter wizard is treated as cancel.
                if (locPts == null)
                {
                    return;
                }

                // Populate the block location object
                foreach (DRADATOR.ModelRev.LocationPointRev lPt in locPts)
                {
                    // Each wizard result holds the id of its block, and the element is resolved
                    // from that id before it joins the scope.
                    xSel_.Add(Support.RevitConstants.GetElement(lPt.BlockId_, _cr.doc.Document));
                }
            }
            else if (thisScope_ == 0)
            {
                // FENCE / SURFACE
                ISelectionFilter selFilter_ = new DRADATOR.ModelRev.VALRELIOSelFilter(_cr.doc.Document, true, null);
                // The selection filter limits what can be picked, and the picked references are
                // resolved to elements and appended to xSel_ through the ref argument.
                Support.RevitConstants.AddElementsFromReferences(_cr.doc.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, selFilter_, "Please select some points to modify. ESC for Cancel."), _cr.doc.Document, ref xSel_);
            }
            else if (thisScope_ == 2)
            {
                // ALL
                xSel_ = DRADATOR.ModelRev.ElementUtils.GetElements(_cr.doc.Document, false, true);
            }
            else if (thisScope_ == -1)
            {
                // ESC CANCEL
                return;
            }

            // verify identified points
            if (xSel_.Count == 0)
            {
                // Reached when the scope yields no elements, for example when the filter wizard
                // returns an empty list.
                System.Windows.Forms.DialogResult __ = System.Windows.Forms.MessageBox.Show("No Points found/selected.");
                return;
            }

            // Modify pts
            string msg2_ = "What would you like to modify about the selected points?";
            string title2_ = "Modify points";
            List<string> Buttons2_ = new List<string>();
            Buttons2_.Add("Prefix");
            Buttons2_.Add("Description");
            Buttons2_.Add("Phase");
            Buttons2_.Add("Color");
            Buttons2_.Add("Visibility");

            Buttons2_.Add("Role");
            Buttons2_.Add("Type");
            // The index follows Buttons2_: 0 Prefix, 1 Description, 2 Phase, 3 Color, 4
            // Visibility, 5 Role, 6 Type, and each branch below handles one of them.
            int thisChoise_ = Support.UserPrompt.CommandButtons(msg2_, title2_, Buttons2_);
            if (thisChoise_ == -1)
            {
                return;
            }

            if (thisChoise_ == 0)
            {
                List<string> prefList_ = new List<string>();
                // The configured prefixes, when present, become the picklist choices; when there
                // are none the list is empty.
                if (DRADATOR.ModelRev.AppData.Config.Standards.Prefixes != null)
                {
                    foreach (string str_ in DRADATOR.ModelRev.AppData.Config.Standards.Prefixes)
                    {
                        prefList_.Add(str_);
                    }
                }

                string prefix_ = DRADATOR.ModelRev.VALRELIOInputDialogRev.ShowPicklist("Select/Enter Prefix to use.", "Prefix", "", prefList_);

                // An empty answer could mean cancel or clear, so the user decides: Cancel or
                // closing the prompt returns with nothing changed, and only Clear (index 1) falls
                // through to the loop with the empty value.
                if (string.IsNullOrEmpty(prefix_))
                {
                    string msg3_ = "Cancel or Clear prefixes?";
                    string title3_ = "Clear prefixes?";
                    List<string> Buttons3_ = new List<string>();
                    Buttons3_.Add("Cancel");
                    Buttons3_.Add("Clear");
                    if (Support.UserPrompt.CommandButtons(msg3_, title3_, Buttons3_) != 1)
                    {
                        return;
                    }
                }

                foreach (Autodesk.Revit.DB.Element ele_ in xSel_)
                {
                    DRADATOR.ModelRev.BuildingControlPoint bPt_ = new DRADATOR.ModelRev.BuildingControlPoint();
                    // Elements that GetBuildingControlPt cannot read as a control point are
                    // skipped, and parameters are written back only when the value differs, so
                    // unchanged points are not touched.
                    if (DRADATOR.ModelRev.BuildingControlPointUtils.GetBuildingControlPt(bPt_, ele_, _cr.doc.Document, false))
                    {
                        if (bPt_.PointPrefix != prefix_)
                        {
                            bPt_.PointPrefix = prefix_;
                            DRADATOR.ModelRev.BuildingControlPointUtils.SetBuildingControlPtParams(bPt_, _cr.doc.Document);
                        }
                    }
                }
            }
            else if (thisChoise_ == 1)
            {
                string descrip_ = Support.UserPrompt.CustomInput("Enter description to use.", "Description", "");

                // Same Cancel/Clear rule as for prefixes: an empty description is written only
                // after Clear is pressed.
                if (string.IsNullOrEmpty(descrip_))
                {
                    string msg4_ = "Cancel or Clear descriptions?";
                    string title4_ = "Clear descriptions?";
                    List<string> Buttons4_ = new List<string>();
                    Buttons4_.Add("Cancel");
                    Buttons4_.Add("Clear");
                    if (Support.UserPrompt.CommandButtons(msg4_, title4_, Buttons4_) != 1)
                    {
                        return;
                    }
                }

                foreach (Autodesk.Revit.DB.Element ele_ in xSel_)
                {
                    DRADATOR.ModelRev.BuildingControlPoint bPt_ = new DRADATOR.ModelRev.BuildingControlPoint();
                    if (DRADATOR.ModelRev.BuildingControlPointUtils.GetBuildingControlPt(bPt_, ele_, _cr.doc.Document, false))
                    {
                        if (bPt_.PointDesc != descrip_)
                        {
                            bPt_.PointDesc = descrip_;
                            DRADATOR.ModelRev.BuildingControlPointUtils.SetBuildingControlPtParams(bPt_, _cr.doc.Document);
                        }
                    }
                }
            }
            else if (thisChoise_ == 2)
            {
                List<string> phaseStr_ = new List<string>();
                List<Autodesk.Revit.DB.ElementId> phaseIDs_ = new List<Autodesk.Revit.DB.ElementId>();
                // phaseStr_ and phaseIDs_ are filled in the same order, so a position in one gives
                // the matching entry in the other.
                foreach (Autodesk.Revit.DB.Element Ele_ in _cr.doc.Document.Phases)
                {
                    phaseStr_.Add(Ele_.Name);
                    phaseIDs_.Add(Ele_.Id);
                }

                // SELECT A PHASE
                Support.ListSelectionOptions form_ = new Support.ListSelectionOptions();
                form_.Text = "Select Phase:";
                form_.lstWidth = 20;
                form_.fltrList.AddRange(phaseStr_);
                System.Windows.Forms.IWin32Window revit_ = DRADATOR.ModelRev.WinUtils.IWin32Window(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
                System.Windows.Forms.DialogResult dlgResult_ = form_.ShowDialog(revit_);

                if (form_.fterdLstIndx.Count == 0)
                {
                    return;
                }

                // The picked name is mapped back to its position; for example, with phases
                // Existing and New Construction, picking New Construction gives 1 and so
                // phaseIDs_[1]. Duplicate names would resolve to the first.
                int newPhaseId_ = phaseStr_.IndexOf(form_.fterdLstIndx[0]);
                foreach (Autodesk.Revit.DB.Element Ele_ in xSel_)
                {
                    // Only instances with no SuperComponent, meaning they are not nested inside
                    // another family, get their created phase changed.
                    Autodesk.Revit.DB.Element FamilyInstance_ = (Ele_ as Autodesk.Revit.DB.FamilyInstance).SuperComponent;
                    if (FamilyInstance_ == null)
                    {
                        if (Ele_.CreatedPhaseId != phaseIDs_[newPhaseId_])
                        {
                            // change if not the same
                            Ele_.CreatedPhaseId = phaseIDs_[newPhaseId_];
                        }
                    }
                }
            }
            else if (thisChoise_ == 3)
            {
                using (System.Windows.Forms.ColorDialog cDialog_ = new System.Windows.Forms.ColorDialog())
                {
                    // Any result other than OK from the colour dialog leaves the points unchanged.
                    if (cDialog_.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }

                    List<Autodesk.Revit.DB.ElementId> eleIds_ = new List<Autodesk.Revit.DB.ElementId>(1);
                    foreach (Autodesk.Revit.DB.Element thisEle in xSel_)
                    {
                        eleIds_.Add(thisEle.Id);
                    }

                    // The WinForms colour is copied channel by channel into a Revit Color, so R
                    // 255, G 0, B 0 stays the same colour in both.
                    Autodesk.Revit.DB.Color cDlgColor_ = new Autodesk.Revit.DB.Color(cDialog_.Color.R, cDialog_.Color.G, cDialog_.Color.B);

                    // find a solid fill pattern
                    List<Autodesk.Revit.DB.FillPatternElement> fillPattern_ = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<Autodesk.Revit.DB.FillPatternElement>(new Autodesk.Revit.DB.FilteredElementCollector(_cr.doc.Document).WherePasses(new Autodesk.Revit.DB.ElementClassFilter(typeof(Autodesk.Revit.DB.FillPatternElement))).ToElements()));
                    // The first solid fill pattern in the document is used; if there is none, only
                    // the projection line colour is overridden.
                    Autodesk.Revit.DB.FillPatternElement solidFill_ = null;
                    foreach (Autodesk.Revit.DB.FillPatternElement pattern in fillPattern_)
                    {
                        if (pattern.GetFillPattern().IsSolidFill)
                        {
                            solidFill_ = pattern;
                            break;
                        }
                    }

                    foreach (Autodesk.Revit.DB.ElementId eid in eleIds_)
                    {
                        // The element's current overrides in the active view are read first, so
                        // setting the colours keeps its other override settings.
                        Autodesk.Revit.DB.OverrideGraphicSettings graphSetting_ = _cr.doc.ActiveView.GetElementOverrides(eid);
                        graphSetting_.SetProjectionLineColor(cDlgColor_);
                        if (solidFill_ != null)
                        {
                            graphSetting_ = graphSetting_.SetSurfaceForegroundPatternId(solidFill_.Id);
                            graphSetting_.SetSurfaceForegroundPatternColor(cDlgColor_);
                        }

                        // The changed settings take effect only once they are written back to the
                        // view.
                        _cr.doc.ActiveView.SetElementOverrides(eid, graphSetting_);
                    }
                }
            }
            else if (thisChoise_ == 4)
            {
                string msg5_ = "Show or Hide the selected points?";
                string title5_ = "Set point visibility";
                List<string> Buttons5_ = new List<string>();
                Buttons5_.Add("Show");
                Buttons5_.Add("Hide");
                Buttons5_.Add("Temporary Hide");
                int showHide = Support.UserPrompt.CommandButtons(msg5_, title5_, Buttons5_);
                if (showHide == -1)
                {
                    return;
                }

                // Index 0 shows the points, 1 hides them in the view, and 2 hides them only
                // temporarily.
                if (showHide == 0)
                {
                    // Keeps only the points that are hidden in the active view; for example, with
                    // 5 selected and 2 hidden, 3 are removed and 2 are unhidden.
                    int ret_ = xSel_.RemoveAll(new Predicate<Autodesk.Revit.DB.Element>(_cr.IsNotHidden));
                    // The view is only called when there is something left to change.
                    if (xSel_.Count > 0)
                    {
                        List<Autodesk.Revit.DB.ElementId> eIdHiddenIds_ = Support.RevitConstants.ids(xSel_);
                        _cr.doc.Document.ActiveView.UnhideElements(eIdHiddenIds_);
                    }
                }
                else
                {
                    // Drops points that are already hidden, leaving only visible ones to hide.
                    int ret_ = xSel_.RemoveAll(new Predicate<Autodesk.Revit.DB.Element>(_cr.IsHidden));
                    if (xSel_.Count > 0)
                    {
                        List<Autodesk.Revit.DB.ElementId> eIdHiddenIds_ = Support.RevitConstants.ids(xSel_);
                        if (showHide == 1)
                        {
                            _cr.doc.Document.ActiveView.HideElements(eIdHiddenIds_);
                        }
                        else
                        {
                            _cr.doc.Document.ActiveView.HideElementsTemporary(eIdHiddenIds_);
                        }
                    }
                }
            }
            else if (thisChoise_ == 5)
            {
                string key_ = Support.UserPrompt.CustomInput("Enter role to use.", "Role", "");
                // Same Cancel/Clear rule: an empty role is applied only after Clear is pressed.
                if (string.IsNullOrEmpty(key_))
                {
                    string msg6_ = "Cancel or Clear roles?";
                    string title6_ = "Clear roles?";
                    List<string> Buttons6_ = new List<string>();
                    Buttons6_.Add("Cancel");
                    Buttons6_.Add("Clear");
                    if (Support.UserPrompt.CommandButtons(msg6_, title6_, Buttons6_) != 1)
                    {
                        return;
                    }
                }

                foreach (Autodesk.Revit.DB.Element ele_ in xSel_)
                {
                    DRADATOR.ModelRev.BuildingControlPoint bPt_ = new DRADATOR.ModelRev.BuildingControlPoint();
                    if (DRADATOR.ModelRev.BuildingControlPointUtils.GetBuildingControlPt(bPt_, ele_, _cr.doc.Document, false))
                    {
                        if (bPt_.Role != key_)
                        {
                            bPt_.Role = key_;
                            DRADATOR.ModelRev.BuildingControlPointUtils.SetBuildingControlPtParams(bPt_, _cr.doc.Document);
                        }
                    }
                }
            }
            else if (thisChoise_ == 6)
            {
                string foo_ = Support.UserPrompt.CustomInput("Enter Point Type to use.", "Type", "");
                // An empty type entry follows the same Cancel/Clear rule before the loop writes
                // FamilyType.
                if (string.IsNullOrEmpty(foo_))
                {
                    string msg7_ = "Cancel or Clear Types?";
                    string title7_ = "Clear Types?";
                    List<string> Buttons7_ = new List<string>();
                    Buttons7_.Add("Cancel");
                    Buttons7_.Add("Clear");
                    if (Support.UserPrompt.CommandButtons(msg7_, title7_, Buttons7_) != 1)
                    {
                        return;
                    }
                }

                foreach (Autodesk.Revit.DB.Element ele_ in xSel_)
                {
                    DRADATOR.ModelRev.BuildingControlPoint bPt_ = new DRADATOR.ModelRev.BuildingControlPoint();
                    if (DRADATOR.ModelRev.BuildingControlPointUtils.GetBuildingControlPt(bPt_, ele_, _cr.doc.Document, false))
                    {
                        if (bPt_.FamilyType != foo_)
                        {
                            bPt_.FamilyType = foo_;
                            DRADATOR.ModelRev.BuildingControlPointUtils.SetBuildingControlPtParams(bPt_, _cr.doc.Document);
                        }
                    }
                }
            }

            // Regenerates once after all edits so the model reflects them before Execute commits
            // the transaction.
            _cr.doc.Document.Regenerate();
        }

        /// <summary>
        /// Wraps the UI document so that its two methods can serve as RemoveAll predicates that
        /// test hidden state in the document's active view.
        /// </summary>
        internal sealed class PointFilterContext
        {
            public Autodesk.Revit.UI.UIDocument doc;
            internal bool IsNotHidden(Autodesk.Revit.DB.Element e)
            {
                return !e.IsHidden(doc.Document.ActiveView);
            }

            internal bool IsHidden(Autodesk.Revit.DB.Element e)
            {
                return e.IsHidden(doc.Document.ActiveView);
            }
        }
    }

}
