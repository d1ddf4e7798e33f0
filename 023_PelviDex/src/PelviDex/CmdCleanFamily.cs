/*
 * Removes unused point-number parameters from the family being edited. Execute checks that the
 * active document is a family and opens one transaction. Inside it, CleanFamParameters walks
 * GTP_PointNumber_0, _1, _2 and onward through the FamilyManager. Each one with no associated
 * element parameters is deleted together with its LinkedParam, PointRole and PointElement siblings
 * of the same number. The transaction is committed even after a caught exception, so removals made
 * before the failure stay in the family.
 */
using System;
using System.Windows.Forms;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Support;

namespace PelviDex
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command, so Execute has to
    /// open its own before the family is edited.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CmdCleanFamily : IExternalCommand
    {
        /// <summary>
        /// Set at the start of Execute and read by CleanFamParameters to reach the active document,
        /// so Execute must run first.
        /// </summary>
        ExternalCommandData m_revit;
        /// <summary>
        /// Passed back through msg when the cleanup reports false; it holds a single space unless
        /// something changes it.
        /// </summary>
        string m_errorMessage = " ";
        public CmdCleanFamily()
        {
        }

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Result reply = Result.Succeeded;

            m_revit = cmdData;

            // For a project document the user only sees a message and the command still returns
            // Succeeded.
            if (m_revit.Application.ActiveUIDocument.Document.IsFamilyDocument == false)
            {
                DialogResult aResult = MessageDisplay.InformationBox("Point Layout: This function is only for use when editing a Family.");
            }
            else
            {
                Transaction trans = new(m_revit.Application.ActiveUIDocument.Document);
                try
                {
                    TransactionStatus status = trans.Start("Clean Family");

                    try
                    {
                        if (false == CleanFamParameters())
                        {
                            msg = m_errorMessage;
                            reply = Result.Failed;
                        }
                        else
                        {
                            DialogResult aResult = MessageDisplay.InformationBox("Point Layout: Family cleanup has been completed.");
                        }

                    }
                    catch (Exception exc)
                    {
                        msg = exc.Message;
                        reply = Result.Failed;
                    }

                    // Reached both after a normal run and after a caught exception, so any
                    // parameters already removed are kept.
                    status = trans.Commit();
                }
                finally
                {
                    trans?.Dispose();
                }
            }

            return reply;
        }

        private bool CleanFamParameters()
        {
            Document doc = m_revit.Application.ActiveUIDocument.Document;

            if (doc.IsFamilyDocument)
            {
                FamilyManager FamMan = doc.FamilyManager;

                // Starts at -1 so the first increment in the loop checks number 0.
                int iPtNum = -1;
                FamilyParameter PointNumber;
                // Counts the numbers found missing since the last point-number parameter that was
                // kept; it decides when the scan gives up.
                int iMissing = 0;
                do
                {
                    iPtNum++;

                    //See if the specific point number Parameter exists in the Family File
                    PointNumber = FamMan.get_Parameter("GTP_PointNumber_" + iPtNum.ToString());
                    if (PointNumber is not null)
                    {
                        if (PointNumber.AssociatedParameters.IsEmpty)
                        {

                            //Remove Point Number Parameter
                            FamMan.RemoveParameter(PointNumber);
                            //Remove Linked Parameter
                            FamilyParameter PointLinked = FamMan.get_Parameter("GTP_LinkedParam_" + iPtNum.ToString());
                            if (PointLinked is not null)
                            {
                                FamMan.RemoveParameter(PointLinked);
                            }
                            //Remove Point Role Parameter
                            FamilyParameter PointRole = FamMan.get_Parameter("GTP_PointRole_" + iPtNum.ToString());
                            if (PointRole is not null)
                            {
                                FamMan.RemoveParameter(PointRole);
                            }
                            //Remove Point Element Parameter
                            FamilyParameter PointElement = FamMan.get_Parameter("GTP_PointElement_" + iPtNum.ToString());
                            if (PointElement is not null)
                            {
                                FamMan.RemoveParameter(PointElement);
                            }
                            // In a do-while, continue jumps to the loop condition, which passes
                            // because PointNumber is not null. A removed parameter does not reset
                            // iMissing.
                            continue;
                        }
                    }
                    if (PointNumber is null)
                    {
                        iMissing += 1;
                    }
                    else
                    {
                        // A kept, still-associated parameter resets the miss count, so the scan
                        // can cross later gaps.
                        iMissing = 0;
                    }
                } while (PointNumber is not null || iMissing < 10);
            }
            // The result is true whether or not anything was removed.
            return true;

        }
    }
}
