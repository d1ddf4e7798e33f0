/*
 * Finds Revit location-point elements that share a point number and resolves the clashes, either
 * automatically or one element at a time. Execute checks the license, opens one manual
 * transaction, regenerates if needed and calls LocateDupes. It commits when LocateDupes returns
 * and rolls back when an exception escapes. LocateDupes reads each element's PointNumber into two
 * index-aligned lists (elements in OrderedDML, numbers in PreviousPointNums) and collects the
 * numbers seen more than once. It then either renumbers every extra copy by incrementing, or runs
 * a dialog loop where the user renumbers, deletes or steps between duplicates. Both paths write
 * each new number back into PreviousPointNums, so later free-number checks see numbers assigned
 * earlier in the same run.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DRADATOR.ModelRev;
using Support;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PelviDex
{
    /// <summary>
    /// Manual transaction mode: Execute opens the only transaction, and every parameter set, delete
    /// and regenerate done by LocateDupes happens inside it.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdLocateDuplicates : IExternalCommand
    {
        public static string path_;
        /// <summary>
        /// Holds the command data of the current Execute call; it is assigned before any document
        /// access.
        /// </summary>
        ExternalCommandData m_revit = null;
        
        /// <summary>
        /// Returns Failed with msg set when unlicensed or when an exception escapes LocateDupes,
        /// otherwise Succeeded; cancelling the manual dialog also counts as success, so renumbers
        /// and deletes made before the cancel are committed.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // The license check runs before any transaction exists, so an unlicensed run leaves
            // the document untouched.
            if (RevitMainApp.ModuleSecurity.IsLicensed() != true)
            {
                msg = "License could not be found.";
                return Result.Failed;
            }
            m_revit = cmdData;
            Result istat = Result.Succeeded;
            
            Transaction ThisTran = new Transaction(m_revit.Application.ActiveUIDocument.Document);
            try
            {
                TransactionStatus ts = ThisTran.Start("Locate Duplicate Points");
                try
                {
                    // Regenerates only when the helper reports pending changes, before any point
                    // numbers are read.
                    if (RevitConstants.NeedsRegeneration(m_revit.Application.ActiveUIDocument.Document))
                    {
                        m_revit.Application.ActiveUIDocument.Document.Regenerate();
                    }
                    // The returned count is discarded; only an exception escaping this call
                    // decides between commit and rollback.
                    int iDupes = LocateDupes(m_revit.Application.ActiveUIDocument);
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    istat = Result.Failed;
                }
                // Rolling back on failure undoes every parameter set and delete LocateDupes made
                // before the exception escaped.
                if (Result.Succeeded == istat)
                {
                    TransactionStatus st1 = ThisTran.Commit();
                }
                else
                {
                    TransactionStatus st1 = ThisTran.RollBack();
                }                
            }
            finally
            {
                // Disposal runs even if Commit or RollBack throws, so the transaction object is
                // always released.
                if (null != ThisTran)
                {
                    ThisTran.Dispose();
                }
            }
            return istat;
        }
        /// <summary>
        /// Must run inside an open transaction, since it sets parameters, deletes elements and
        /// regenerates. Returns -1 when there are no points or no duplicates, 0 after automatic
        /// renumbering, and otherwise the count of duplicated numbers still unresolved.
        /// CommandState.Done is set true on every exit except leaving the manual dialog by Cancel,
        /// closing it, or an unlisted button.
        /// </summary>
        public static int LocateDupes(UIDocument doc)
        {
            RevitHelpers.CommandState.Done = false;
            List<Element> AllpointLocations = LocationPointRev.GetBlocks(doc.Document, false, true);
            if (AllpointLocations.Count == 0)
            {
                DialogResult dr29 = RevitHelpers.MessageDisplay.Show("No Point locations found, thus no duplicates check could be performed.");
                RevitHelpers.CommandState.Done = true;
                return -1;
            }
            int counter = 0;
            // OrderedDML and PreviousPointNums are appended together, so index i in one always
            // belongs to index i in the other; every later lookup of an element by number index
            // depends on this alignment.
            List<Element> OrderedDML = new List<Element>();
            List<string> PreviousPointNums = new List<string>();
            // Holds each duplicated number once, in the order its second occurrence was met.
            List<string> ListOfCurrentPointNums = new List<string>();
            foreach (Element dml in AllpointLocations)
            {
                try
                {
                    double dNew = 0;
                    string sPointNumber = RevitConstants.GetParameterString(RevitConstants.GetParameter("PointNumber", dml));
                    // Elements with an empty number are skipped entirely, so they are never shown,
                    // renumbered or counted.
                    if (!string.IsNullOrEmpty(sPointNumber))
                    {
                        // Only numbers whose second part parses as a double can be flagged, yet
                        // the element is recorded either way, so an unparsable number still blocks
                        // reuse of that string.
                        if (double.TryParse(LocationPointRev.ParsePointString(sPointNumber)[1], out dNew))
                        {
                            // Matching ignores case: "P12" followed by "p12" flags "p12".
                            if (PreviousPointNums.Contains(sPointNumber, StringComparer.OrdinalIgnoreCase))
                            {
                                // A third or later copy adds nothing: "P12" three times gives one
                                // entry.
                                if (!ListOfCurrentPointNums.Contains(sPointNumber, StringComparer.OrdinalIgnoreCase))
                                {
                                    ListOfCurrentPointNums.Add(sPointNumber);
                                }
                            }
                        }
                        OrderedDML.Add(dml);
                        PreviousPointNums.Add(sPointNumber);
                        counter++;
                    }
                }
                catch (Exception) 
                {
                    
                }
                
            }
            if (ListOfCurrentPointNums.Count == 0)
            {
                DialogResult dr68 = RevitHelpers.MessageDisplay.Show("No duplicates were found.");
                RevitHelpers.CommandState.Done = true;
                return -1;
            }
            // This counts distinct duplicated numbers, not extra elements: four copies of "P12"
            // count as one.
            int ccon = ListOfCurrentPointNums.Count;
            string sMsg = ccon.ToString() + " duplicates detected:  Would you like Manual or Automatic renumbering.";
            string sTitle = "Duplicates";
            List<string> sButtons = new List<string>();
            sButtons.Add(RevitHelpers.ManualStyleProvider.GetText());
            sButtons.Add("Automatic");
            // The button index follows list order, 0 for the manual option and 1 for Automatic;
            // any other result, including a closed prompt, falls through to the manual loop.
            int dmt = UserPrompt.CommandButtons(sMsg, sTitle, sButtons);
            if (dmt == 1)
            {
                // For each duplicated number, the first element after sorting keeps it and every
                // further element gets the next free number with the same prefix.
                for (int npp = 0; npp < ListOfCurrentPointNums.Count; npp++)
                {
                    string sOg = ListOfCurrentPointNums[npp];
                    List<string> splt = LocationPointRev.ParsePointString(sOg);
                    // Cannot fail here, since detection only listed numbers whose second part
                    // already parsed.
                    double dlast = double.Parse(splt[1]);
                    List<Element> ElementsToRenumber = new List<Element>();
                    //  Get the old duplicate Points.
                    for (int nbg = 0; nbg < PreviousPointNums.Count; nbg++)
                    {
                        // Lower-casing both sides matches detection, so "P12" and "p12" are
                        // renumbered as one group.
                        if (PreviousPointNums[nbg].ToLower() == sOg.ToLower())
                        {
                            // The sort that follows compares ids as text, so id 100 orders before
                            // 99; only the first element in that order keeps the number.
                            ElementsToRenumber.Add(OrderedDML[nbg]);
                        }
                    }
                    //  Order the Points by their element id.
                    ElementsToRenumber.Sort((e1, e2) => string.Compare(e1.Id.ToString(), e2.Id.ToString()));
                    //  skipping first subsidiary Point.
                    for (int num3 = 1; num3 < ElementsToRenumber.Count; num3++)
                    {
                        //  Increment the Point name
                        double dCounter = dlast + 1;
                        // Example: "P12" three times with "P13" already used gives the second copy
                        // "P14"; the third starts again at 13, skips 13 and the just-recorded 14,
                        // and gets "P15".
                        while (PreviousPointNums.Contains(splt[0] + dCounter.ToString(), StringComparer.OrdinalIgnoreCase))
                        {
                            dCounter += 1;
                        }
                        try
                        {
                            Parameter ThisParameter = null;
                            // A nested family instance is numbered through a parameter on its
                            // outermost host, named by the element's own LinkedParam; a top-level
                            // element has its PointNumber set directly.
                            Element PointElem = (ElementsToRenumber[num3] as FamilyInstance)?.SuperComponent;
                            if (PointElem != null)
                            {
                                string sPar = RevitConstants.GetParameterString(RevitConstants.GetParameter("LinkedParam", ElementsToRenumber[num3]));
                                // With an empty LinkedParam on a nested element no parameter is
                                // set, but the new number is still recorded below.
                                if (!string.IsNullOrEmpty(sPar))
                                {
                                    FamilyInstance m1 = PointElem as FamilyInstance;
                                    // Climbs the SuperComponent chain, stopping at the first
                                    // parent that has no parent or is not a FamilyInstance.
                                    while (m1 != null && m1.SuperComponent != null)
                                    {
                                        PointElem = m1.SuperComponent;
                                        m1 = PointElem as FamilyInstance;
                                    }
                                    Parameter par = RevitConstants.GetParameter(sPar, PointElem);
                                    if (par != null)
                                    {
                                        ThisParameter = par;
                                    }
                                }
                            }
                            else
                            {
                                ThisParameter = RevitConstants.GetParameter("PointNumber", ElementsToRenumber[num3]);
                            }
                            if (ThisParameter != null)
                            {
                                // The result of Set is not checked; the number is recorded below
                                // whether or not the write took effect.
                                bool lpt = ThisParameter.Set(splt[0] + dCounter.ToString());
                            }
                            // Storing the new number at the element's aligned index is what lets
                            // the while loop above skip it for the next copy in the group.
                            PreviousPointNums[OrderedDML.IndexOf(ElementsToRenumber[num3])] = splt[0] + dCounter.ToString();
                        }
                        catch (Exception ex)
                        {
                            // A failure on one element is reported and the loop carries on with
                            // the next element.
                            DialogResult dl4 = RevitHelpers.MessageDisplay.Show("Error Occured:" + ex.Message);
                        }
                    }
                }

                // A single regenerate after all renumbering, still inside Execute's transaction.
                doc.Document.Regenerate();
                DialogResult dl70 = RevitHelpers.MessageDisplay.Show("All Duplicates Resolved.");
                RevitHelpers.CommandState.Done = true;
                return 0;
            }

            // The manual path starts by showing the first element that carries the first
            // duplicated number.
            doc.ShowElements(OrderedDML[PreviousPointNums.IndexOf(ListOfCurrentPointNums[0])]);
            // onm indexes ListOfCurrentPointNums (the current number); msn indexes duplicates (the
            // current element carrying that number).
            int onm = 0;
            double dActualPNtValue = 0.0;
            // Deleted elements get the placeholders "-1000", "-999" and so on, so their slots stop
            // matching the number they used to carry.
            double dRemovedValue = -1000;
            string sCurrentPntNum = ListOfCurrentPointNums[0];
            // sValedite holds the current number split into parts; part 0 is the prefix used when
            // building a new number.
            List<string> sValedite = LocationPointRev.ParsePointString(sCurrentPntNum);
            // duplicates holds aligned-list indices of every element whose number equals the
            // current one.
            List<int> duplicates = new List<int>();
            int msn = 0;
            // Remembers which number duplicates was built for; a change after an action triggers a
            // rebuild at the end of the loop.
            string sLastPntNum = sCurrentPntNum;
            // df16 holds the last value applied by Renumber, or -1 before any, and seeds the
            // suggested value in the input box.
            double df16 = -1;

            for (int num11 = 0; num11 < PreviousPointNums.Count; num11++)
            {
                // An exact, case-sensitive comparison, unlike the case-insensitive detection
                // above.
                if (PreviousPointNums[num11] == sCurrentPntNum)
                {
                    duplicates.Add(num11);
                }
            }

            //  launch form to resolve duplicates.
            ccon = ListOfCurrentPointNums.Count;
            int iShown = msn + 1;
            int iDupCount = duplicates.Count;
            // Example: "Current Duplicate #P12 (3)-(1/4)" means three numbers are outstanding and
            // this is the first of four elements carrying P12.
            string sHeader = string.Concat(new string[] { "Current Duplicate #", ListOfCurrentPointNums[0], " (", ccon.ToString(), ")-(", iShown.ToString(), "/", iDupCount.ToString(), ")" });
            List<string> sHolder = new List<string>();
            // Button indexes follow this order (0 Renumber, 1 Delete, 2 next number, 3 previous
            // number, 4 Cancel, 5 next element, 6 previous element), and the branches below test
            // those indexes.
            sHolder.Add("Renumber");
            sHolder.Add("Delete");
            sHolder.Add("Next #)");
            sHolder.Add("(Prev #");
            sHolder.Add("Cancel");
            sHolder.Add("Next " + ListOfCurrentPointNums[0].ToString() + ")");
            sHolder.Add("(Prev " + ListOfCurrentPointNums[0].ToString());
            int mng = UserPrompt.CommandButtons(sHeader, "Locate Duplicates:", sHolder);
            double dNextPoint = 0.0;
            // Repeats until Cancel (4), a closed prompt (-1) or every number is resolved.
            while (mng != 4 && mng != -1)
            {
                //  On Renumber the point passed will always be the current duplicate of the current point number.
                if (mng == 0)
                {
                    // The suggestion is one past the last applied value: after renumbering to 20
                    // the box offers 21. It advances on every press, so after a rejected entry the
                    // next offer moves on again.
                    if (df16 > -1)
                    {
                        df16++;
                    }
                    bool llx = double.TryParse(UserPrompt.CustomInput("New Location Point #:", "Autodesk Point Layout", (df16 > -1) ? df16.ToString() : ""), out dNextPoint);

                    // TryParse leaves 0 on unreadable input, so both bad text and an entered 0 do
                    // nothing.
                    if (dNextPoint != 0)
                    {
                        //  can't allow Points with the same number as one that already exists.
                        dActualPNtValue = Math.Round(dNextPoint);

                        // dActualPNtValue comes from Math.Round, which rounds halves to even: 20.5
                        // becomes 20 and 21.5 becomes 22.
                        int csr = 0;
                        // Checks against every recorded number, including numbers assigned earlier
                        // this session and deletion placeholders.
                        for (csr = 0; csr < PreviousPointNums.Count; csr++)
                        {
                            if (PreviousPointNums[csr] == sValedite[0] + dActualPNtValue.ToString())
                            {
                                break;
                            }
                        }

                        if (csr < PreviousPointNums.Count)
                        {
                            DialogResult dr04 = RevitHelpers.MessageDisplay.Show("Invalid # entered, " + sValedite[0] + dActualPNtValue.ToString() + " is already in use.");
                        }
                        else
                        {
                            try
                            {
                                Parameter sFinished = null;
                                // Renumber always acts on the element currently shown,
                                // duplicates[msn].
                                Element PointElem = (OrderedDML[duplicates[msn]] as FamilyInstance)?.SuperComponent;
                                if (PointElem != null)
                                {
                                    string sParm = RevitConstants.GetParameterString(RevitConstants.GetParameter("LinkedParam", OrderedDML[duplicates[msn]]));
                                    if (!string.IsNullOrEmpty(sParm))
                                    {
                                        FamilyInstance m2 = PointElem as FamilyInstance;
                                        while (m2 != null && m2.SuperComponent != null)
                                        {
                                            PointElem = m2.SuperComponent;
                                            m2 = PointElem as FamilyInstance;
                                        }
                                        Parameter par = RevitConstants.GetParameter(sParm, PointElem);
                                        if (par != null)
                                        {
                                            sFinished = par;
                                        }
                                    }
                                }
                                else
                                {
                                    sFinished = RevitConstants.GetParameter("PointNumber", OrderedDML[duplicates[msn]]);
                                }
                                if (sFinished != null)
                                {
                                    bool lny = sFinished.Set(sValedite[0] + dActualPNtValue.ToString());
                                }
                                // Recording the new number keeps later free-number checks and
                                // duplicate rebuilds in step with the model.
                                PreviousPointNums[duplicates[msn]] = sValedite[0] + dActualPNtValue.ToString();
                                df16 = dActualPNtValue;
                                // With three or more carriers, dropping the renamed one leaves the
                                // number still duplicated; with two, one carrier remains, so the
                                // number itself is resolved and leaves the list.
                                if (duplicates.Count > 2)
                                {
                                    duplicates.RemoveAt(msn);
                                    // Wraps to the first carrier when the removed one was last.
                                    if (msn >= duplicates.Count)
                                    {
                                        msn = 0;
                                    }
                                }
                                else
                                {
                                    ListOfCurrentPointNums.Remove(ListOfCurrentPointNums[onm]);
                                    // After removal onm already points at the following number; it
                                    // wraps to 0 only when the removed number was last.
                                    if (onm == ListOfCurrentPointNums.Count)
                                    {
                                        onm = 0;
                                    }
                                    // The new current number differs from sLastPntNum, so
                                    // duplicates is rebuilt after the branch.
                                    if (ListOfCurrentPointNums.Count > 0)
                                    {
                                        sCurrentPntNum = ListOfCurrentPointNums[onm];
                                        sValedite = LocationPointRev.ParsePointString(sCurrentPntNum);
                                    }
                                }
                                doc.Document.Regenerate();
                            }
                            catch (Exception m6)
                            {
                                DialogResult dl81 = RevitHelpers.MessageDisplay.Show("Error Occured:" + m6.Message);
                            }
                        }

                    }
                }   //  End Renumber Button.
                else if (mng == 1)
                {
                    //  On Delete, the point passed will always be the current duplicate of the current point number.
                    try
                    {
                        // Delete only removes top-level elements; a nested point is reported with
                        // its host family's name and left in place.
                        FamilyInstance PointElem = OrderedDML[duplicates[msn]] as FamilyInstance;
                        Element parentelem = PointElem?.SuperComponent;
                        if (parentelem != null)
                        {
                            DialogResult drq2 = RevitHelpers.MessageDisplay.Show("That location point is embeded within a family, you will have to manually delete it from the family: " + parentelem.Name + ".");
                        }
                        else
                        {
                            ICollection<ElementId> QRLcns = doc.Document.Delete(OrderedDML[duplicates[msn]].Id);
                            // Revit's Delete returns the ids of all elements it removed, so an
                            // empty collection means nothing was deleted.
                            if (QRLcns.Count == 0)
                            {
                                DialogResult dr06 = RevitHelpers.MessageDisplay.Show("Deleting the point in Revit failed.");
                            }
                            else
                            {
                                //  making sure this point can never be used.
                                double dRemoved = dRemovedValue++;
                                PreviousPointNums[duplicates[msn]] = dRemoved.ToString();
                                // The same bookkeeping as Renumber: drop the element, or the whole
                                // number once only one carrier is left.
                                if (duplicates.Count > 2)
                                {
                                    duplicates.RemoveAt(msn);
                                    if (msn >= duplicates.Count)
                                    {
                                        msn = 0;
                                    }
                                }
                                else
                                {
                                    ListOfCurrentPointNums.Remove(ListOfCurrentPointNums[onm]);
                                    if (onm == ListOfCurrentPointNums.Count)
                                    {
                                        onm = 0;
                                    }
                                    if (ListOfCurrentPointNums.Count > 0)
                                    {
                                        sCurrentPntNum = ListOfCurrentPointNums[onm];
                                        sValedite = LocationPointRev.ParsePointString(sCurrentPntNum);
                                    }
                                }
                                doc.Document.Regenerate();
                            }

                        }

                    }
                    catch (Exception m7)
                    {
                        DialogResult dl96 = RevitHelpers.MessageDisplay.Show("Error Occured:" + m7.Message);
                    }
                }   //  End Delete Button.
                else if (mng == 3)
                {   //  previous duplicate point number.
                    // Steps to the previous duplicated number, wrapping from the first to the
                    // last.
                    if (onm == 0)
                    {
                        onm = ListOfCurrentPointNums.Count - 1;
                    }
                    else
                    {
                        onm--;
                    }
                    sCurrentPntNum = ListOfCurrentPointNums[onm];
                    sValedite = LocationPointRev.ParsePointString(sCurrentPntNum);
                }
                else if (mng == 2)
                {   //  next duplicate point number.
                    // Steps to the next duplicated number, wrapping from the last back to the
                    // first.
                    if (onm == ListOfCurrentPointNums.Count - 1)
                    {
                        onm = 0;
                    }
                    else
                    {
                        onm++;
                    }
                    sCurrentPntNum = ListOfCurrentPointNums[onm];
                    sValedite = LocationPointRev.ParsePointString(sCurrentPntNum);
                }
                else if (mng == 6)
                {   //  previous point carrying the current number.
                    // Cycles backwards through the elements carrying the current number, wrapping,
                    // without changing the number.
                    if (msn == 0)
                    {
                        msn = duplicates.Count - 1;
                    }
                    else
                    {
                        msn--;
                    }
                }
                else if (mng == 5)
                {   //  next point carrying the current number.
                    // Cycles forwards through the elements carrying the current number, wrapping.
                    if (msn == duplicates.Count - 1)
                    {
                        msn = 0;
                    }
                    else
                    {
                        msn++;
                    }
                }
                else
                {
                    // Any index outside the handled buttons ends the method with the outstanding
                    // count and without setting Done.
                    return ListOfCurrentPointNums.Count;
                }
                // An empty list means every duplicated number has been renumbered or deleted.
                if (ListOfCurrentPointNums.Count > 0)
                {
                    // Rebuilds the element indices and resets to the first carrier whenever the
                    // current number changed.
                    if (sCurrentPntNum != sLastPntNum)
                    {
                        sLastPntNum = sCurrentPntNum;
                        duplicates.Clear();
                        for (int num10 = 0; num10 < PreviousPointNums.Count; num10++)
                        {
                            if (PreviousPointNums[num10] == sCurrentPntNum)
                            {
                                duplicates.Add(num10);
                            }
                        }
                        msn = 0;
                    }
                    // Brings the current element into view before the next prompt.
                    doc.ShowElements(OrderedDML[duplicates[msn]]);
                    ccon = ListOfCurrentPointNums.Count;
                    iShown = msn + 1;
                    iDupCount = duplicates.Count;
                    // The header and button labels are rebuilt from the updated number, counts and
                    // position.
                    sHeader = string.Concat(new string[] { "Current Duplicate #", sCurrentPntNum.ToString(), " (", ccon.ToString(), ")-(", iShown.ToString(), "/", iDupCount.ToString(), ")" });
                    sHolder = new List<string>();
                    sHolder.Add("Renumber");
                    sHolder.Add("Delete");
                    sHolder.Add("Next #)");
                    sHolder.Add("(Prev #");
                    sHolder.Add("Cancel");
                    sHolder.Add("Next " + sCurrentPntNum.ToString() + ")");
                    sHolder.Add("(Prev " + sCurrentPntNum.ToString());
                    mng = UserPrompt.CommandButtons(sHeader, "Locate Duplicates:", sHolder);
                }
                else
                {
                    // Reached only after the last duplicated number was resolved by Renumber or
                    // Delete.
                    DialogResult dr55 = RevitHelpers.MessageDisplay.Show("All Duplicates Resolved.");
                    RevitHelpers.CommandState.Done = true;
                    break;
                }
            }   //  while loop.
            // After Cancel or a closed prompt this is the count still outstanding; after full
            // resolution it is 0.
            return ListOfCurrentPointNums.Count;
        }
    }
}
