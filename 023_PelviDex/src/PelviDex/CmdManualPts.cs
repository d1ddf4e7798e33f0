/*
 * Places survey point markers one click at a time at positions the user picks in the active view.
 * Execute checks the license and wraps the work in a transaction group that is assimilated into
 * one undo step. SetManualPts loads saved defaults and existing points for a project document,
 * then shows the marker settings dialog. It can also take extra descriptions and elevation offsets
 * from a stored point file. In a loop it asks for a point, places a marker and any extra markers
 * there, advances the point number, and saves the per-type counter. The loop ends when the point
 * prompt reports Escape.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using RevitMainApp;

using DRADATOR.ModelRev;
using Support;

namespace PelviDex
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CmdManualPts : IExternalCommand
    {
        /// <summary>
        /// Set in Execute before SetManualPts runs; SetManualPts reads the document and the
        /// application from it for point picking.
        /// </summary>
        ExternalCommandData m_revit;
        /// <summary>
        /// Passed back through msg when SetManualPts reports false; a single space unless changed.
        /// </summary>
        string m_errorMessage = " ";
        public CmdManualPts()
        {
        }

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // The license check comes before any document access, so an unlicensed run changes
            // nothing.
            if (false == ModuleSecurity.CheckLicense())
            {
                msg = "License could not be found.";
                return Result.Failed;
            }
            Result reply = Result.Succeeded;

            m_revit = cmdData;

            // The group gathers the single inner transaction opened by SetManualPts. Assimilate
            // below merges whatever it holds into one undo entry, even after a caught exception.
            TransactionGroup tg = new(m_revit.Application.ActiveUIDocument.Document);
            try
            {
                TransactionStatus status = tg.Start();

                try
                {
                    if (false == SetManualPts())
                    {
                        msg = m_errorMessage;
                        reply = Result.Failed;
                    }
                }
                catch (Exception exc)
                {
                    msg = exc.Message;
                    reply = Result.Failed;
                }

                status = tg.Assimilate();
            }
            finally
            {
                tg?.Dispose();
            }

            return reply;
        }

        public bool SetManualPts()
        {
            //--------------------------------------
            //Get items, set parameters, and check validity
            //--------------------------------------
            Document doc = m_revit.Application.ActiveUIDocument.Document;

            // Settings object that is also the dialog shown below; the fields filled before
            // ShowDialog serve as its starting values.
            PointLayoutSettings UtilDat = new();
            ProjectParameterWriter revData = new(doc);
            // Stored integers only exist for project documents. Each one present is copied as text
            // into the matching starting-number field, and absent keys leave the defaults.
            if (false == doc.IsFamilyDocument)
            {
                Dictionary<string, int> sint = revData.GetSettingsInt();
                if (sint.Count > 0)
                {
                    if (sint.ContainsKey(ProjectParameterWriter.KeyNar))
                    {
                        UtilDat.NewMkrNar = sint[ProjectParameterWriter.KeyNar].ToString();
                    }
                    if (sint.ContainsKey(ProjectParameterWriter.KeyNdr))
                    {
                        UtilDat.NewMkrNdr = sint[ProjectParameterWriter.KeyNdr].ToString();
                    }
                    if (sint.ContainsKey(ProjectParameterWriter.KeyNbr))
                    {
                        UtilDat.NewMkrNbr = sint[ProjectParameterWriter.KeyNbr].ToString();
                    }
                    if (sint.ContainsKey(ProjectParameterWriter.KeyNcr))
                    {
                        UtilDat.NewMkrNcr = sint[ProjectParameterWriter.KeyNcr].ToString();
                    }
                    if (sint.ContainsKey(ProjectParameterWriter.KeyNsr))
                    {
                        UtilDat.NewMkrNsr = sint[ProjectParameterWriter.KeyNsr].ToString();
                    }
                    if (sint.ContainsKey(ProjectParameterWriter.KeyNaz))
                    {
                        UtilDat.NewMkrNaz = sint[ProjectParameterWriter.KeyNaz].ToString();
                    }
                }
            }

            //Get a list of the existing points to avoid duplicates
            List<XYZ> existPts = [];

            //Get a list of the existing point numbers to avoid duplicates
            HashSet<string> listExistPtRevU = [];
            // Existing points and point numbers are only gathered in a project document, so the
            // duplicate checks in the placing loop only apply there.
            if (false == doc.IsFamilyDocument)
            {
                UtilDat.PlaceX = (string)revData.GetStoredValue(ProjectParameterWriter.KeyPlaceX, TypeCode.String);
                UtilDat.PlaceY = (string)revData.GetStoredValue(ProjectParameterWriter.KeyPlaceY, TypeCode.String);
                UtilDat.PlaceZ = (string)revData.GetStoredValue(ProjectParameterWriter.KeyPlaceZ, TypeCode.String);
                UtilDat.PntDesc = (string)revData.GetStoredValue(ProjectParameterWriter.KeyPntDesc, TypeCode.String);
                UtilDat.PntFamName = (string)revData.GetStoredValue(ProjectParameterWriter.KeyFamilyName, TypeCode.String);
                UtilDat.PntFamType = (string)revData.GetStoredValue(ProjectParameterWriter.KeyFamilyType, TypeCode.String);

                //See what family points are in the doc already
                List<Element> fams = LocationPointRev.GetBlocks(doc, false, false);
                // Fills both lists from the found point families; the positions feed
                // FindExistingPoint and the numbers feed the HashSet check in the loop.
                RevitConstants.PlaceExistingPtsInList(fams, ref existPts, ref listExistPtRevU);

                //See what Point Descriptions are in the doc already
                List<string> revit_Descrips = [];
                // Collects each distinct non-empty PointDescription, sorted afterwards, as choices
                // for the dialog.
                foreach (Element fam in fams)
                {
                    string PointDescription = ParameterStringReader.ReadString(RevitConstants.GetParameter("PointDescription", fam));

                    if (false == string.IsNullOrEmpty(PointDescription))
                    {
                        if (false == revit_Descrips.Contains(PointDescription))
                        {
                            revit_Descrips.Add(PointDescription);
                        }
                    }
                }
                if (revit_Descrips.Count > 0)
                {
                    revit_Descrips.Sort();
                }

                UtilDat.Descriptions = revit_Descrips;
            }
            else
            {
                // Family documents have no stored settings, so the dialog starts from the defaults
                // set here instead.
                UtilDat.ChangeDefaults();
            }
            UtilDat.Mode = 1;
            UtilDat.ParameterWriter = revData;

            //Show New Markers form
            if (DialogResult.OK != UtilDat.ShowDialog())
            {
                // Cancelling the dialog places nothing but is not treated as a failure.
                return true;
            }

            // A starting number of 0 is replaced by 1.
            double dNdr = UtilDat.NewMarkerNum;
            if (0 == dNdr)
            {
                dNdr = 1;
            }

            LocationPointRev location = UtilDat.PointLocation;
            bool bUsePtFile = UtilDat.UsePtFile;

            List<int> indexesToUse = [];
            DataTable PointFileData = new();

            if (bUsePtFile)
            {
                //Get data from Survey Point File form
                PointFileData = PointFileStore.GetPointFileData(ActiveUserKeyProvider.GetActiveKey());
                if (PointFileData != null)
                {
                    if (PointFileData.Rows.Count > 0)
                    {
                        //Get a list of the Descriptions that are in the Point File
                        List<string> PointFileDesc = [];
                        // First pass builds distinct descriptions for the selection list; the
                        // second builds a per-row list so that a chosen description maps back to a
                        // row index.
                        for (int i = 0; i < PointFileData.Rows.Count; i++)
                        {
                            string sDesc = (string)PointFileData.Rows[i].ItemArray.GetValue(0);
                            if (false == PointFileDesc.Contains(sDesc))
                            {
                                PointFileDesc.Add(sDesc);
                            }
                        }

                        //Alphabetize the descriptions
                        List<string> se = [];
                        for (int i = 0; i < PointFileData.Rows.Count; i++)
                        {
                            se.Add((string)PointFileData.Rows[i].ItemArray.GetValue(0));
                        }
                        PointFileDesc.Sort();

                        //Present the user a list to choose points from
                        ListSelectionOptions MarkPtMulti = new() { PickMode = 2 };
                        MarkPtMulti.DescriptionList.AddRange(PointFileDesc);
                        DialogResult MarksResult = MarkPtMulti.ShowDialog();

                        List<string> PointFileDescToUse = MarkPtMulti.DescriptionsSelected;
                        foreach (string sDesc in PointFileDescToUse)
                        {
                            // Index into the per-row list, so it is the first row holding the
                            // description.
                            int iIndex = se.IndexOf(sDesc);
                            if (iIndex > -1)
                            {
                                indexesToUse.Add(iIndex);
                            }
                        }
                    }
                }
            }

            double dblEl = 0;
            // If the elevation text does not parse, TryParse leaves dblEl at 0, so markers use
            // elevation 0.
            bool bEl = double.TryParse(UtilDat.ElevText, out dblEl);
            location.SetElevation(dblEl);

            if (false == doc.IsFamilyDocument)
            {
                // The counter for this family type starts at the chosen number; the loop updates
                // it after each click.
                revData.Counters[ProjectParameterWriter.GetName(location.FamilyTypeName)] = (int)dNdr;
            }

            //hold ctrl for #.#

            XYZ ptInsert = XYZ.Zero;
            bool bESCpressed = false;

            //Whether to allow the use of Point Layout workplane based inserting
            int iStyle = UserPrompt.ShowTaskDialog("Use Workplane based snapping, or Element based?",
                    "Snap Style", [
                    "Workplane",
                    "Element"
                    ]);
            // Closing the snap-style dialog counts as Escape, so the loop below never runs and an
            // empty transaction is committed.
            if (-1 == iStyle)
            {
                bESCpressed = true;
            }
            else
            {
                // The chosen style index (0 for workplane, 1 for element) is handed to GetPoint,
                // which also reports whether Escape was pressed.
                RevitConstants.GetPoint(m_revit.Application, iStyle, "Enter insertion point for Marker placement (hold Ctrl for #.#)", out ptInsert, out bESCpressed);
            }

            Transaction trans = new(doc);
            try
            {
                TransactionStatus status = trans.Start("Add Manual Points");

                // Each pass places at the last picked point and then asks for the next one at the
                // bottom, so the loop ends only when GetPoint reports Escape.
                while (!bESCpressed)
                {
                    location.SetLocation(ptInsert);
                    XYZ InsertPoint = location.GetInsertPoint();

                    // Unless Ctrl alone is held, the number is rounded up to a whole number.
                    // Example: after placing 5 the number becomes 5.1, so the next click gives 6,
                    // or 5.1 with Ctrl held.
                    if (System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Control)
                    {
                        dNdr = Math.Ceiling(dNdr);
                    }

                    location.SetPointNumber(dNdr);

                    // When no family symbol matches the type name nothing is placed, but the
                    // number still advances below.
                    FamilySymbol fs = RevitConstants.GetFamilySymbol(RevitConstants.GetPointFamilies(doc), RevitConstants.GetPointTypeName(location.FamilyTypeName));

                    if (null != fs)
                    {
                        FamilyInstance ptFam;
                        // In a family the marker is placed as a nested instance and its number
                        // parameter is set through ChangePointNumberParameter; no duplicate check
                        // is done.
                        if (doc.IsFamilyDocument)
                        {
                            ptFam = RevitConstants.PlaceNestedInstance(InsertPoint, fs, StructuralType.NonStructural);
                            bool b_getnew = RevitConstants.ChangePointNumberParameter(doc, ptFam, location.Description, location.FamilyTypeName);

                            if (indexesToUse.Count > 0)
                            {
                                foreach (int ind in indexesToUse)
                                {
                                    string PointDescription = (string)PointFileData.Rows[ind].ItemArray.GetValue(0);
                                    // Column 1 of the point-file row, divided by 12, is the
                                    // vertical offset from the picked point; e.g. 24 gives an
                                    // offset of 2.
                                    double ptElev = (double)PointFileData.Rows[ind].ItemArray.GetValue(1) / 12;

                                    ptFam = RevitConstants.PlaceNestedInstance(InsertPoint + new XYZ(0, 0, ptElev), fs, StructuralType.NonStructural);
                                    b_getnew = RevitConstants.ChangePointNumberParameter(doc, ptFam, PointDescription, location.FamilyTypeName);
                                }
                            }
                        }
                        else
                        {
                            // A project marker is placed only where FindExistingPoint finds no
                            // existing point, and each placed point is added so a second click
                            // there is skipped.
                            if (RevitConstants.FindExistingPoint(InsertPoint, existPts) == -1)
                            {
                                // HashSet.Add returns false for a number already used, so the
                                // number is bumped by 1 until it is new. Example: 7 taken gives 8.
                                while (false == listExistPtRevU.Add(location.PointNumber))
                                {
                                    dNdr++;
                                    location.SetPointNumber(dNdr);
                                }

                                ptFam = RevitConstants.CreateAdaptiveInstance(InsertPoint, fs, doc, location.PointNumber, RevitConstants.GetPointFamType(location.Description), location.SurveyCode, location.ExportYN, location.FamilyTypeName);

                                existPts.Add(InsertPoint);

                                if (indexesToUse.Count > 0)
                                {
                                    foreach (int ind in indexesToUse)
                                    {
                                        string PointDescription = (string)PointFileData.Rows[ind].ItemArray.GetValue(0);
                                        double ptElev = (double)PointFileData.Rows[ind].ItemArray.GetValue(1) / 12;

                                        // Extra markers take the main number plus the row index,
                                        // e.g. 12.3 for row 3, and the description from that row.
                                        ptFam = RevitConstants.CreateAdaptiveInstance(InsertPoint + new XYZ(0, 0, ptElev), fs, doc, location.PointNumber + "." + ind.ToString(), RevitConstants.GetPointFamType(PointDescription), location.SurveyCode, location.ExportYN, location.FamilyTypeName);
                                    }
                                }
                            }
                        }

                        // Runs after each placement attempt whenever a symbol was found.
                        RevitConstants.FinishUpdate(doc);
                    }
                    if (false == doc.IsFamilyDocument)
                    {
                        // Adds 0.1 so the next Ctrl placement gets a decimal number. The saved
                        // counter is the whole part plus one, e.g. 5.1 saves 6.
                        dNdr = dNdr + .1;
                        int iro = (int)dNdr + 1;
                        revData.Counters[ProjectParameterWriter.GetName(location.FamilyTypeName)] = iro;

                        // Saved on every click, so the counter survives even if the user stops
                        // partway.
                        revData.Save();
                    }

                    RevitConstants.GetPoint(m_revit.Application, iStyle, "Enter insertion point for Marker placement (hold Ctrl for #.#)", out ptInsert, out bESCpressed);
                }

                // All markers from every click are committed together when the loop ends.
                status = trans.Commit();
            }
            finally
            {
                trans?.Dispose();
            }

            // Reached on every path that does not throw, so the result is always true.
            return true;
        }
    }
}
