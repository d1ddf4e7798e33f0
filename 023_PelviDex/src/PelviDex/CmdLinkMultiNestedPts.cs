/*
 * Links point-number parameters of nested families to GTP_ point parameters of the family being
 * edited. Execute checks for a family document and runs LinkMultiNested in one transaction.
 * GetParametersToLink first gathers writable GTP_PointNumber_N parameters from every non-type
 * element. LinkMultiNested then walks the family's own GTP_PointNumber_N series and drops nested
 * parameters that are already linked one-to-one. Each remaining parameter is bound to the first
 * free family slot, creating the PointNumber, LinkedParam, PointRole and PointElement family
 * parameters of that number when needed. It then sets a formula so that LinkedParam equals
 * PointNumber in every family type.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Support;

namespace PelviDex
{
    //note this command file was written for use with Point Layout

    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CmdLinkMultiNestedPts : IExternalCommand
    {
        /// <summary>
        /// Set at the start of Execute and used by LinkMultiNested to reach the active document.
        /// </summary>
        ExternalCommandData m_revit;
        /// <summary>
        /// Passed back through msg when linking reports false; a single space unless changed.
        /// </summary>
        string m_errorMessage = " ";
        public CmdLinkMultiNestedPts()
        {
        }

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            Result reply = Result.Succeeded;

            m_revit = cmdData;

            // In a project document nothing is changed and the command returns Succeeded after the
            // message.
            if (m_revit.Application.ActiveUIDocument.Document.IsFamilyDocument == false)
            {
                MessageDisplay.InformationBox("Point Layout: Nested points linking is only for use when editing a Family.");
            }
            else
            {
                Transaction trans = new Transaction(m_revit.Application.ActiveUIDocument.Document);
                try
                {
                    TransactionStatus status = trans.Start("Link Nested Points");

                    try
                    {
                        if (false == LinkMultiNested())
                        {
                            msg = m_errorMessage;
                            reply = Result.Failed;
                        }
                        else
                        {
                            DialogResult aResult = MessageDisplay.InformationBox("Point Layout: Nested points linking has completed.");
                        }

                    }
                    catch (Exception exc)
                    {
                        msg = exc.Message;
                        reply = Result.Failed;
                    }

                    // Committed after success and after a caught exception alike, so links made
                    // before a failure remain.
                    status = trans.Commit();
                }
                finally
                {
                    trans?.Dispose();
                }
            }

            return reply;
        }

        private bool LinkMultiNested()
        {
            Document doc = m_revit.Application.ActiveUIDocument.Document;

            if (doc.IsFamilyDocument)
            {
                // Each entry is a writable point-number parameter on some element in the family.
                // Entries are removed below when already linked, and the remainder are linked
                // afterwards.
                List<Parameter> ParamsToLink = GetParametersToLink(doc);

                if (ParamsToLink.Count > 0)
                {
                    FamilyManager FamMan = doc.FamilyManager;

                    // Starts at -1 so the first pass checks number 0. Unlike the cleanup command,
                    // this scan stops at the first missing number with no gap tolerance.
                    int iPtNum = -1;
                    FamilyParameter PointNumber;
                    FamilyParameter PointRole;
                    FamilyParameter PointElement;
                    do
                    {
                        iPtNum++;

                        //See if the specific point number Parameter exists in the Family File
                        PointNumber = FamMan.get_Parameter("GTP_PointNumber_" + iPtNum.ToString());

                        //If it finds an associated parameter for point number in the Family
                        if (PointNumber is not null && false == PointNumber.AssociatedParameters.IsEmpty)
                        {
                            //If it is associated more than once, remove the association
                            if (PointNumber.AssociatedParameters.Size > 1)
                            {
                                FamMan.AssociateElementParameterToFamilyParameter(null, PointNumber);
                            }
                            else
                            {
                                //Parameters that are linked already do not need to be linked again
                                foreach (Parameter UsedParam in PointNumber.AssociatedParameters)
                                {
                                    // Only a family parameter with exactly one association reaches
                                    // here, so that one nested parameter is counted as already
                                    // linked and is not bound to a second slot.
                                    int iIndex = ParamsToLink.IndexOf(UsedParam);
                                    if (iIndex >= 0)
                                    {
                                        ParamsToLink.RemoveAt(iIndex);
                                    }
                                }
                            }
                        }

                        // Role and element parameters of the same number get the
                        // multiple-association check but never change the list of parameters to
                        // link.
                        PointRole = FamMan.get_Parameter("GTP_PointRole_" + iPtNum.ToString());
                        if (PointRole is not null)
                        {
                            if (false == PointRole.AssociatedParameters.IsEmpty)
                            {
                                if (PointRole.AssociatedParameters.Size > 1)
                                {
                                    FamMan.AssociateElementParameterToFamilyParameter(null, PointRole);
                                }
                            }
                        }

                        PointElement = FamMan.get_Parameter("GTP_PointElement_" + iPtNum.ToString());
                        if (PointElement is not null)
                        {
                            if (false == PointElement.AssociatedParameters.IsEmpty)
                            {
                                if (PointElement.AssociatedParameters.Size > 1)
                                {
                                    FamMan.AssociateElementParameterToFamilyParameter(null, PointElement);
                                }
                            }
                        }

                    } while (PointNumber is not null);

                    // Only nested point-number parameters that are not yet linked to any family
                    // slot remain in the list here.
                    if (ParamsToLink.Count > 0)
                    {
                        // Sibling names come from the nested parameter's own name, e.g.
                        // GTP_PointNumber_2 gives GTP_LinkedParam_2, GTP_PointRole_2 and
                        // GTP_PointElement_2, looked up on the same element. A parameter is linked
                        // only when its LinkedParam sibling exists.
                        foreach (Parameter parToLink in ParamsToLink)
                        {
                            //Get the existing parameters (by the standard name) so that they can be used to link the new parameters to
                            Parameter parLinkedNum = RevitConstants.GetParameter(parToLink.Definition.Name.ToString().Replace("PointNumber", "LinkedParam"), parToLink.Element);
                            Parameter parLinkedRole = RevitConstants.GetParameter(parToLink.Definition.Name.ToString().Replace("PointNumber", "PointRole"), parToLink.Element);
                            Parameter parLinkedElem = RevitConstants.GetParameter(parToLink.Definition.Name.ToString().Replace("PointNumber", "PointElement"), parToLink.Element);

                            if (parLinkedNum is not null)
                            {
                                //Find the first empty set of parameters
                                iPtNum = -1;
                                // Finds the lowest number whose family PointNumber exists but has
                                // no association, or the first number with no PointNumber at all.
                                // Example: 0 and 1 linked, 2 missing gives iPtNum 2 with
                                // PointNumber null. Once a slot is filled it has an association,
                                // so the next parameter moves on to a later number.
                                do
                                {
                                    iPtNum++;
                                    PointNumber = FamMan.get_Parameter("GTP_PointNumber_" + iPtNum.ToString());
                                    if (PointNumber is not null && PointNumber.AssociatedParameters.IsEmpty)
                                    {
                                        break;
                                    }

                                } while (PointNumber is not null);

                                PointRole = FamMan.get_Parameter("GTP_PointRole_" + iPtNum.ToString());
                                FamilyParameter PointNumberUse;
                                FamilyParameter PointNumberL;
                                FamilyParameter PointRoleUse;
                                // All parameters created here are instance text parameters in the
                                // Text group, named with the slot number chosen above.
                                if (PointRole is null)
                                {
                                    PointRoleUse = FamMan.AddParameter("GTP_PointRole_" + iPtNum.ToString(), Autodesk.Revit.DB.GroupTypeId.Text, Autodesk.Revit.DB.SpecTypeId.String.Text, true);
                                }
                                else
                                {
                                    PointRoleUse = PointRole;
                                }

                                PointElement = FamMan.get_Parameter("GTP_PointElement_" + iPtNum.ToString());
                                FamilyParameter PointElementUse;
                                if (PointElement is null)
                                {
                                    PointElementUse = FamMan.AddParameter("GTP_PointElement_" + iPtNum.ToString(), Autodesk.Revit.DB.GroupTypeId.Text, Autodesk.Revit.DB.SpecTypeId.String.Text, true);
                                }
                                else
                                {
                                    PointElementUse = PointElement;
                                }

                                // A free existing PointNumber is reused and only its LinkedParam
                                // is added if absent. When the scan ran past the end, both
                                // PointNumber and LinkedParam are created for the new number.
                                if (PointNumber is not null)
                                {
                                    PointNumberUse = PointNumber;
                                    PointNumberL = FamMan.get_Parameter("GTP_LinkedParam_" + iPtNum.ToString());
                                    if (PointNumberL is null)
                                    {
                                        PointNumberL = FamMan.AddParameter("GTP_LinkedParam_" + iPtNum.ToString(), Autodesk.Revit.DB.GroupTypeId.Text, Autodesk.Revit.DB.SpecTypeId.String.Text, true);
                                    }
                                }
                                else
                                {
                                    PointNumberUse = FamMan.AddParameter("GTP_PointNumber_" + iPtNum.ToString(), Autodesk.Revit.DB.GroupTypeId.Text, Autodesk.Revit.DB.SpecTypeId.String.Text, true);
                                    PointNumberL = FamMan.AddParameter("GTP_LinkedParam_" + iPtNum.ToString(), Autodesk.Revit.DB.GroupTypeId.Text, Autodesk.Revit.DB.SpecTypeId.String.Text, true);
                                }

                                //Do all the linking
                                FamMan.AssociateElementParameterToFamilyParameter(parToLink, PointNumberUse);
                                // The nested LinkedParam is bound to the family LinkedParam of the
                                // same slot, whose value is driven by the formula set below.
                                FamMan.AssociateElementParameterToFamilyParameter(parLinkedNum, PointNumberL);

                                // Role and element links are made only when the nested element has
                                // those parameters; the family role and element parameters exist
                                // either way.
                                if (parLinkedRole is not null)
                                {
                                    FamMan.AssociateElementParameterToFamilyParameter(parLinkedRole, PointRoleUse);
                                }
                                if (parLinkedElem is not null)
                                {
                                    FamMan.AssociateElementParameterToFamilyParameter(parLinkedElem, PointElementUse);
                                }

                                //--------------------------------------------------
                                //Set the linked parameter formula in every family type for this Family
                                //--------------------------------------------------
                                if (FamMan.CurrentType is not null)
                                {
                                    // A formula is stored per family type, so each type is made
                                    // current in turn and the original current type is restored at
                                    // the end.
                                    FamilyType OriType = FamMan.CurrentType;
                                    FamilyTypeSet Fts = FamMan.Types;
                                    foreach (FamilyType FamType in Fts)
                                    {
                                        FamMan.CurrentType = FamType;
                                        FamMan.SetFormula(PointNumberL, "GTP_PointNumber_" + iPtNum.ToString());
                                    }
                                    FamMan.CurrentType = OriType;
                                }
                                else
                                {
                                    // With no current type the user is warned, and the formula is
                                    // set once without switching types.
                                    DialogResult Aresult = MessageDisplay.InformationBox("This Family has no Types in it, you must setup at least one Type.");
                                    FamMan.SetFormula(PointNumberL, "GTP_PointNumber_" + iPtNum.ToString());
                                }
                            }


                        }


                    }
                }
            }


            // The result is true in every path that does not throw.
            return true;
        }

        private List<Parameter> GetParametersToLink(Document doc)
        {
            List<Parameter> sCodeParams = new();


            List<Element> ConnectedFams = new();

            // The true argument inverts the filter so that element types are excluded and only
            // instances and other non-type elements are kept. WherePasses applies it to
            // collectorAll itself, which is why the iterator is taken from collectorAll.
            ElementIsElementTypeFilter filter = new(true);
            FilteredElementCollector collectorAll = new(doc);
            FilteredElementCollector collectorFams = collectorAll.WherePasses(filter);
            IEnumerator<Element> itor = collectorAll.GetElementIterator();
            try
            {
                while (itor.MoveNext())
                {
                    Element elem = itor.Current;
                    // Family definition elements are skipped; every other non-type element is
                    // searched for point-number parameters.
                    if (elem is not Family)
                    {
                        ConnectedFams.Add(elem);
                    }
                }
            }
            finally
            {
                itor?.Dispose();
            }
            if (ConnectedFams.Count > 0)
            {
                foreach (Element fam in ConnectedFams)
                {
                    try
                    {
                        // Same numbering scan as the cleanup command: it begins at 0 and counts
                        // misses to decide when to stop.
                        int iPtNum = -1;
                        Parameter PointNumber;
                        int iMissing = 0;
                        // The loop ends at a missing number once ten misses have piled up.
                        // Example: with only 0 to 3 present and writable, numbers 4 to 13 are
                        // checked and the scan stops after 13. A failure on one element is
                        // swallowed, keeping what was already collected and going on to the next
                        // element.
                        do
                        {
                            iPtNum++;
                            PointNumber = RevitConstants.GetParameter("GTP_PointNumber_" + iPtNum.ToString(), fam);
                            // Read-only point-number parameters are never collected, since they
                            // cannot be bound to a family parameter.
                            if (PointNumber is not null && false == PointNumber.IsReadOnly)
                            {
                                sCodeParams.Add(PointNumber);
                            }
                            else if (PointNumber is null)
                            {
                                iMissing++;
                            }
                            else
                            {
                                // Only a read-only hit resets the miss count; a collected writable
                                // hit leaves it unchanged.
                                iMissing = 0;
                            }

                        } while (PointNumber is not null || iMissing < 10);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return sCodeParams;
        }
    }
}
