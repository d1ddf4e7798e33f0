/*
 * Asks for a point number, finds points whose PointNumber parameter equals or contains it, and
 * then zooms to and selects the chosen one. Execute only reads the input and calls the static
 * ZoomToNum, and it opens no transaction because showing and selecting elements does not change
 * the model. ZoomToNum prefers exact matches: a single exact match is shown directly, while
 * several exact matches, or partial matches alone, are offered in a pick list first.
 */
#region Namespaces

using System;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

#endregion

namespace PelviDex
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class CmdZoomPts : Autodesk.Revit.UI.IExternalCommand
    {
        public static string path_;
        
        // member variables
        private Autodesk.Revit.UI.ExternalCommandData m_revit;

        // methods
        public CmdZoomPts()
        {
        }

        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData cmdData, ref string msg, Autodesk.Revit.DB.ElementSet elems)
        {
            try
            {
                m_revit = cmdData; //save
                Autodesk.Revit.UI.UIDocument doc = m_revit.Application.ActiveUIDocument;
                string pntNum = Support.UserPrompt.CustomInput("Zoom to what PointNumber?", "APL", "");

                // IntPtr.Zero lets ZoomToNum fall back to the Revit main window as the owner of
                // its pick list.
                ZoomToNum(doc, Convert.ToString(pntNum), IntPtr.Zero);

                return Autodesk.Revit.UI.Result.Succeeded;
            }

            catch (Exception ex)
            {
                // Any exception from the search or the dialogs is reported back as a failed
                // command.
                msg = JalreTec.Utils.getExceptionDetails(ex);
                return Autodesk.Revit.UI.Result.Failed;
            }
        }

        /// <summary>
        /// pWin is the owner window for the pick list, and IntPtr.Zero falls back to the current
        /// process's main window.
        /// </summary>
        public static void ZoomToNum(Autodesk.Revit.UI.UIDocument doc, string pntNum, IntPtr pWin)
        {
            // Candidates come from the same call that CmdModifyPoints uses for its All scope, and
            // only elements carrying a PointNumber parameter take part.
            System.Collections.Generic.List<Autodesk.Revit.DB.Element> xSel_ = DRADATOR.ModelRev.ElementUtils.GetElements(doc.Document, false, true);

            System.Collections.Generic.List<Autodesk.Revit.DB.Element> exactMatch_ = new System.Collections.Generic.List<Autodesk.Revit.DB.Element>();
            System.Collections.Generic.List<string> exactMatchStrs_ = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<Autodesk.Revit.DB.Element> containsMatch_ = new System.Collections.Generic.List<Autodesk.Revit.DB.Element>();
            System.Collections.Generic.List<string> containsMatchStrs_ = new System.Collections.Generic.List<string>();

            foreach (Autodesk.Revit.DB.Element ele_ in xSel_)
            {
                string ptNum_ = string.Empty;
                Autodesk.Revit.DB.Parameter numParam_ = Support.RevitConstants.GetParameter("PointNumber", ele_);
                if (numParam_ != null)
                {
                    ptNum_ = Convert.ToString(numParam_.AsString());
                    // Missing or empty numbers are skipped; each number is first compared for
                    // exact, case-sensitive equality, and only otherwise tested as a substring
                    // match.
                    if (!string.IsNullOrEmpty(ptNum_))
                    {
                        if (ptNum_ == pntNum)
                        {
                            exactMatch_.Add(ele_);
                            // Each entry reads as number : location and is kept parallel to its
                            // element list, so a picked line can be mapped back to its element.
                            exactMatchStrs_.Add(ptNum_ + " : " + Support.RevitConstants.GetRevitElementLocation(ele_.Location).ToString());
                        }
                        else if (ptNum_.Contains(pntNum))
                        {
                            containsMatch_.Add(ele_);
                            containsMatchStrs_.Add(ptNum_ + " : " + Support.RevitConstants.GetRevitElementLocation(ele_.Location).ToString());
                        }
                    }
                }
            }

            Autodesk.Revit.DB.Element foundEle_ = null;
            // The search ends here only when both lists are empty; partial matches alone still
            // reach the pick list.
            if (exactMatch_.Count == 0)
            {
                if (containsMatch_.Count == 0)
                {
                    System.Windows.Forms.DialogResult __ = System.Windows.Forms.MessageBox.Show("Could not locate any points matching or containing " + pntNum + ".");
                    return;
                }
            }

            // Example: searching 12 with points 12, 120 and A12 finds one exact match and zooms
            // straight to it, while with only 120 and A12 the list offers both.
            if (exactMatch_.Count == 1)
            {
                foundEle_ = exactMatch_[0];
            }
            else
            {
                System.Collections.Generic.List<Autodesk.Revit.DB.Element> eList_ = new System.Collections.Generic.List<Autodesk.Revit.DB.Element>();
                System.Collections.Generic.List<string> fltrList_ = new System.Collections.Generic.List<string>();
                if (exactMatch_.Count > 1)
                {
                    eList_ = exactMatch_;
                    fltrList_ = exactMatchStrs_;
                }
                else
                {
                    eList_ = containsMatch_;
                    fltrList_ = containsMatchStrs_;
                }

                Support.ListSelectionOptions form_ = new Support.ListSelectionOptions();
                form_.Text = "Select PointNumber:";
                form_.lstWidth = 20;
                form_.fltrList.AddRange(fltrList_);
                IntPtr revitWinPtr_ = IntPtr.Zero;
                if ((pWin == IntPtr.Zero))
                {
                    revitWinPtr_ = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
                }
                else
                {
                    revitWinPtr_ = pWin;
                }

                System.Windows.Forms.IWin32Window revit_ = DRADATOR.ModelRev.WinUtils.IWin32Window(revitWinPtr_);
                System.Windows.Forms.DialogResult dlgResult_ = form_.ShowDialog(revit_);
                if (form_.fterdLstIndx.Count == 0)
                {
                    return;
                }

                // The picked text is looked up in the display list to get its position in eList_;
                // identical entries would resolve to the first.
                int indx_ = fltrList_.IndexOf(form_.fterdLstIndx[0]);
                foundEle_ = eList_[indx_];
            }

            // ShowElements brings the element into view, and selecting it afterwards highlights
            // it.
            doc.ShowElements(foundEle_);

            // A failure while setting the selection is ignored, so the zoom still stands.
            try
            {
                Autodesk.Revit.UI.Selection.Selection sel_ = doc.Selection;
                System.Collections.ObjectModel.Collection<Autodesk.Revit.DB.ElementId> selIds_ = new System.Collections.ObjectModel.Collection<Autodesk.Revit.DB.ElementId>();
                selIds_.Add(foundEle_.Id);
                sel_.SetElementIds(selIds_);
            }
            catch
            {
            }
        }
    }
}
