/*
 * Rewrites the PointDescription text of point and control point elements by regex find/replace
 * inside one Revit transaction. Execute checks the license, opens the transaction and calls
 * findandreplacecmd. That method gathers the distinct descriptions of the points, shows them in
 * PointDescriptionForm, then applies the chosen patterns from the form's typeDict to every point.
 * The transaction is committed when the work returns true and rolled back when it returns false or
 * throws, so a cancelled dialog still commits, with nothing changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Support;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Text.RegularExpressions;

namespace PelviDex
{
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdFindAndReplace : IExternalCommand
    {
        /// <summary>
        /// Set by Execute so findandreplacecmd can reach the active document.
        /// </summary>
        private Autodesk.Revit.UI.ExternalCommandData m_revit;
        /// <summary>
        /// Returned through msg when findandreplacecmd reports false.
        /// </summary>
        private string m_errorMessage = " ";



        public Result Execute(Autodesk.Revit.UI.ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            if (!RevitMainApp.ModuleSecurity.LicCheck())
            {
                msg = "License could not be found.";
                return Result.Failed;
            }
            Result retrunResult = Result.Succeeded;  // assume success

            m_revit = cmdData;

            Transaction trans = new Transaction(cmdData.Application.ActiveUIDocument.Document);
            try
            {
                TransactionStatus tStatus;
                trans.Start("Find/Replace Descriptions");
                try
                {

                    if (!findandreplacecmd())
                    {
                        msg = m_errorMessage;
                        retrunResult = Result.Failed;
                    }
                    else
                    {
                        cmdData.Application.ActiveUIDocument.Document.Regenerate();    // update display of locations
                    }

                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    retrunResult = Result.Failed;
                }

                // Any failure, from a false return or an exception, rolls back every parameter
                // change made so far in this transaction.
                if (retrunResult != Result.Failed)
                {

                    tStatus = trans.Commit();
                }
                else
                {
                    tStatus = trans.RollBack();
                }
            }
            finally
            {
                if (trans != null)
                {
                    trans.Dispose();
                }
            }


            return retrunResult;
        }
        /// <summary>
        /// Returns false only to signal failure; both a cancelled dialog and a completed pass
        /// return true.
        /// </summary>
        private bool findandreplacecmd()
        {

            List<Element> pList = UtilityFunctions.FindPoints(m_revit.Application.ActiveUIDocument.Document, true, true);
            // get list of point types
            List<string> pTypes = new List<string>();
            // Builds the sorted list of distinct, non-empty descriptions shown in the form; e.g.
            // descriptions "PIPE", "DUCT", "PIPE" give ["DUCT", "PIPE"].
            foreach (Element e in pList)
            {
                string dText = UtilityFunctions.GetParameterValue(RevitConstants.GetParameter("PointDescription", e));
                if (!String.IsNullOrEmpty(dText))
                {
                    if (!pTypes.Contains(dText))
                    {
                        pTypes.Add(dText);
                    }
                }
            }
            if (pTypes.Count() > 0)
            {
                pTypes.Sort();
            }
            PointDescriptionForm fr = new PointDescriptionForm();
            fr.types = pTypes;
            fr.TopMost = true;
            if (fr.ShowDialog() != DialogResult.OK)
            {
                return true;
            }
            // do find replace
            Hashtable modified = new Hashtable();
            // The points are fetched again, this time with control points added, so replacements
            // reach both kinds while the form lists descriptions of ordinary points only.
            List<Element> PlList = UtilityFunctions.FindPoints(m_revit.Application.ActiveUIDocument.Document, true, true);
            PlList.AddRange( UtilityFunctions.FindControlPoints(m_revit.Application.ActiveUIDocument.Document, true));
            if (PlList != null)
            {
                // Patterns match regardless of case, so a pattern "pipe" also matches "PIPE 4IN".
                RegexOptions options = RegexOptions.None;
                options |= RegexOptions.IgnoreCase;
                foreach (Element e in PlList)
                {
                    IEnumerator eParams = UtilityFunctions.GetElementParameters(e).GetEnumerator();// get all params of this point
                    while (eParams.MoveNext())
                    {

                        // Only a parameter named pointdescription, in any letter case, triggers
                        // the rewrite; the value is then read through the PointDescription lookup.
                        if (((Parameter)eParams.Current).Definition.Name.ToLower() == "pointdescription")
                        {
                            Parameter pd = RevitConstants.GetParameter("PointDescription", e);
                            string origText = UtilityFunctions.GetParameterValue(pd);

                            IEnumerator eList = fr.typeDict.Keys.GetEnumerator();
                            while (eList.MoveNext())
                            {
                                string curFor = (string)eList.Current;
                                // splitField turns each form key into the pattern. The first key
                                // whose pattern matches wins, and the break stops later keys from
                                // rewriting the same text again.
                                string lookFor = PointDescriptionForm.splitField(curFor);
                                if (Regex.IsMatch(UtilityFunctions.GetParameterValue(pd),lookFor, options))
                                {
                                    // Every match in the text is replaced by the unit-formatted
                                    // text stored for that key in typeDict.
                                    string newText = Regex.Replace(UtilityFunctions.GetParameterValue(pd),lookFor, UtilityFunctions.GetDescriptionWithDirectPropUnit(fr.typeDict[curFor])  , options);
                                    bool ret = UtilityFunctions.SetAnyParameterValueByDefinitionName(pd, newText);
                                    // Each rewritten element is recorded, and the count of
                                    // recorded elements is what the user is shown.
                                    modified.Add(e, null);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            int y = modified.Count;
            MessageBox.Show(y.ToString() + " points have been modified.");


            return true;
        }

    }
}
