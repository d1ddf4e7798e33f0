/*
 * Writes a spreadsheet that gives, for each chosen point, its nearest grid from each of two groups
 * with the offset distance and angle. Execute checks the license, opens a transaction and calls
 * ReportOffsets, then commits whether or not the report failed. ReportOffsets asks how to pick
 * points (fence, filter wizard, point types or all). It splits the grids into two lists by whether
 * their name starts with a digit and projects each point onto every grid to find the closest in
 * each list, collecting the results in Oresult records. The rows go to an .xls file chosen by the
 * user, which is then opened.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Support;
using System.Linq;
using System.IO;
using System.Diagnostics;
using DRADATOR.ModelRev;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;


namespace PelviDex
{
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdGridOffsetReport : IExternalCommand
    {

        /// <summary>
        /// Set by Execute so ReportOffsets can reach the active UI document.
        /// </summary>
        private Autodesk.Revit.UI.ExternalCommandData m_revit;
        private string m_errorMessage = " ";

        /// <summary>
        /// One report row's data: the point, the nearest grid from each list and the projection
        /// result giving its distance and foot point; a grid and its result stay null when its list
        /// is empty.
        /// </summary>
        private sealed class Oresult
        {
            public LocationPointRev LP;
            public IntersectionResult IR1;
            public IntersectionResult IR2;
            public Grid G1;
            public Grid G2;

        }

        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData cmdData,
                                                ref string msg, ElementSet elems)
        {
            if (!RevitMainApp.ModuleSecurity.LicCheck())
            {
                msg = "License could not be found.";
                return Autodesk.Revit.UI.Result.Failed;
            }
            Autodesk.Revit.UI.Result returnResult = Autodesk.Revit.UI.Result.Succeeded;

            m_revit = cmdData;

            Transaction trans = new Transaction(cmdData.Application.ActiveUIDocument.Document);
            try
            {

                trans.Start("Grid offset report");
                try
                {

                    if (!ReportOffsets())
                    {
                        msg = m_errorMessage;
                        returnResult = Autodesk.Revit.UI.Result.Failed;
                    }

                }

                catch (Exception ex)
                {
                    msg = ex.Message;
                    returnResult = Autodesk.Revit.UI.Result.Failed;
                }


                // Commit runs after both success and failure.
                trans.Commit();
            }
            finally
            {
                if (trans != null)
                {
                    trans.Dispose();
                }
            }

            return returnResult;
        }


        private bool ReportOffsets()
        {
            UIDocument uiApp = m_revit.Application.ActiveUIDocument;
            Autodesk.Revit.DB.Document Doc;
            Doc = m_revit.Application.ActiveUIDocument.Document;

            string caption = "Point Selection";
            string question = "Report on all points in current view, Specific point Types, use Filter wizard, or select specific points on screen?";
            // The branches below treat the answer as an index into the button list: 0 Fence, 1
            // Filter, 2 Types, 3 All, and -1 as cancel, which ends without a report.
            int choice = UserPrompt.AlertBox(question, caption, new List<string> { "Fence", "Filter", "Types", "All" });
            if (choice == -1)
            {
                return true;
            }
            List<Autodesk.Revit.DB.Element> filPoints = UtilityFunctions.NewElementList();
            List<Autodesk.Revit.DB.Element> TypPoints = UtilityFunctions.NewElementList();
            if (choice == 2) // by types
            {
                List<string> strings = new List<string>();
                strings.Add("DUCT PT");
                strings.Add("ELECTRICAL PT");
                strings.Add("PIPE PT");
                strings.Add("SLEEVE PT");
                strings.Add("DOOR PT");
                strings.Add("WALL PT");
                strings.Add("CONTROL PT");
                ListSelectionOptions dialogue = new ListSelectionOptions();
                dialogue.Text = "Select Point Types:";
                dialogue.MultiSelect = 2;
                dialogue.listBoxItems.DataSource = strings;
                dialogue.ShowDialog(Control.FromHandle(uiApp.Application.MainWindowHandle));
                // An empty return list means nothing was chosen and ends the command without a
                // report.
                if (dialogue.return_List.Count == 0)
                {
                    return true;
                }
                List<string> types = UtilityFunctions.ConvertToStringList(dialogue.return_List);
                // Control points come from their own search, separate from ordinary points.
                if (types.Contains("CONTROL PT"))
                {
                    TypPoints = UtilityFunctions.FindControlPoints(Doc, true);
                }
                // Ordinary points are searched only when some type other than CONTROL PT was
                // chosen: {"CONTROL PT"} skips the search, while {"PIPE PT"} or {"CONTROL PT",
                // "PIPE PT"} runs it.
                if ((types.Count > 1) || (types.ElementAt(0) != "CONTROL PT"))  // if all we've got is control point, otherwise, sort by type
                {
                    filPoints = UtilityFunctions.FindPoints(Doc, true, true);
                    // Walks backwards so RemoveAt does not shift indices still to be visited. A
                    // point is kept only when the type parsed from its name is one of the chosen
                    // strings.
                    for (int i = filPoints.Count() - 1; i >= 0; i--)
                    {
                        Element lab = (Element)filPoints.ElementAt(i);
                        if (!types.Contains(PointTagParser.Parse(lab.Name)))
                        {
                            filPoints.RemoveAt(i);
                        }
                    }

                }

            }
            else if (choice == 1) //otherwise, just filter
            {
                System.Collections.Generic.List<object> tags = DRADATOR.ModelServices.PointManager.SelectPoints(Doc, null);
                // A null result from the filter wizard means it was cancelled.
                if (tags == null)
                {
                    return true;
                }
                foreach (DRADATOR.ModelRev.LocationPointRev lp in tags)
                {
                    filPoints.Add(RevitConstants.GetElement(lp.BlockId_, Doc));
                }
            }
            else if (choice == 0) // selected
            {
                // The user picks on screen, with the SelectionFilter limiting what can be chosen.
                // The picked references become elements appended to filPoints. Pressing ESC makes
                // PickObjects throw, which Execute reports as a failure.
                SelectionFilter sf = new SelectionFilter(Doc, true, null);
                RevitConstants.AddElementsFromReferences(uiApp.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, sf, "Please pick some points to report on. ESC for Cancel."), Doc, ref filPoints);
            }
            else if (choice == 3)
            {
                filPoints = UtilityFunctions.FindPoints(Doc, true, true);
                TypPoints = UtilityFunctions.FindControlPoints(Doc, true);
            }
            else if (choice == -1)
            {
                return true;
            }
            // The command stops only when both lists are empty; points from either one are enough
            // to build a report.
            if (filPoints.Count() == 0)
            {
                if (TypPoints.Count() == 0)
                {
                    DialogResult rj = MessageBox.Show("No Point locations found, thus no report could be created.");
                    return true;
                }
          
            }
       
            // Ordinary and control points are merged into one list for the offset pass.
            List<Autodesk.Revit.DB.Element> eList = new List<Element>(filPoints);
            if (TypPoints.Count > 0) UtilityFunctions.ElementListAdd(eList, TypPoints);


            List<Autodesk.Revit.DB.Element> gridsAll = RevitConstants.FindElementsOfCategory(Doc, BuiltInCategory.OST_Grids);
            List<Grid> gridsh = new List<Grid>(); // temp list of horizontal grids
            List<Grid> gridsv = new List<Grid>();
            // A grid whose name starts with a digit goes to gridsv and any other to gridsh: "3"
            // and "12" land in gridsv, "A" in gridsh. Unnamed grids are left out of both.
            foreach (Element a in gridsAll)
            {
                if (a is Grid)
                {
                    if (!String.IsNullOrEmpty(a.Name))
                    {
                        if (!Int32.TryParse(a.Name.Substring(0, 1), out int temp))
                        {
                            gridsh.Add((Grid)a);
                        }
                        else
                        {
                            gridsv.Add((Grid)a);
                        }
                    }
                }
            }

            List<Oresult> myRes = new List<Oresult>();
            foreach (Element e in eList)
            {
                LocationPointRev lp = new LocationPointRev();
                // The easting and northing read from the element give a flat point at zero
                // elevation for projecting onto grid curves.
                lp.CreateLocationPointFromBlk(e, Doc, false);
                XYZ oPoint = UtilityFunctions.XYZ2D(lp.Easting, lp.Northing, 0.0);

                Grid g1 = null; Grid g2 = null;
                IntersectionResult ir1 = null; IntersectionResult ir2 = null;
                // find nearest horizontal grid
                foreach (Grid g in gridsh)
                {
                    // Each grid curve gets the point projected onto it. The smallest absolute
                    // distance wins and ties keep the earlier grid, so distances 4.0, 2.5, 2.5
                    // pick the second grid.
                    IntersectionResult b = g.Curve.Project(oPoint);
                    if (ir1 == null)
                    {
                        g1 = g;
                        ir1 = b;
                    }
                    else
                    {
                        if (Math.Abs(b.Distance) < Math.Abs(ir1.Distance))
                        {
                            g1 = g;
                            ir1 = b;
                        }
                    }

                }
                //find nearest vertical grid
                foreach (Grid g in gridsv)
                {
                    // Same nearest-grid search over gridsv; when that list is empty, g2 and ir2
                    // stay null.
                    IntersectionResult b = g.Curve.Project(oPoint);
                    if (ir2 != null)
                    {
                        if (Math.Abs(b.Distance) < Math.Abs(ir2.Distance))
                        {
                            g2 = g;
                            ir2 = b;
                        }
                    }
                    else
                    {
                        g2 = g;
                        ir2 = b;
                    }

                }
                Oresult res = new Oresult();
                res.G1 = g1;
                res.G2 = g2;
                res.IR1 = ir1;
                res.IR2 = ir2;
                res.LP = lp;

                myRes.Add(res);
            }
            if (myRes.Count() > 0)
            {
                // The values from gluePoint and XYZ2DSecond are passed to every angle conversion
                // below.
                XYZ doc = UtilityFunctions.gluePoint();
                GlueObjectsModifier g = new GlueObjectsModifier();
                XYZ iter = UtilityFunctions.XYZ2DSecond();
                System.Windows.Forms.SaveFileDialog sfd = UtilityFunctions.CreateSaveFileDialog();
                sfd.Filter = "(*.xls)|*.xls";
              
                // Cancelling the save dialog ends the command without writing anything.
                if (UtilityFunctions.ShowSaveDialog(sfd) != DialogResult.OK)
                {
                    return true;
                }
                
                // Rows are lists of cells: a title row, a header row, then one row per point.
                List<List<string>> cleanup = new List<List<string>>();
                cleanup.Add(UtilityFunctions.ConvertToStringList(new string[] { "APL", "Point Grid Offset List" }));

                cleanup.Add(UtilityFunctions.ConvertToStringList(new string[] { "Number","Description",
                "Grid"," Distance", "Angle","Grid","Distance", "Angle" }));

                for (int i = 0; i < myRes.Count(); i++)
                {
                    List<string> glueLP = new List<string>();
                    glueLP.Add(myRes.ElementAt(i).LP.PointString);
                    glueLP.Add(myRes.ElementAt(i).LP.PointDesc);
                    if (myRes.ElementAt(i).G1 != null)
                    {
                        glueLP.Add(myRes.ElementAt(i).G1.Name.ToString());
                        glueLP.Add(UnitConversion.FormatLength(Doc, myRes.ElementAt(i).IR1.Distance));

                        // The angle is built by XYZ2D from the point and its projection foot on
                        // the grid, converted by InternalAngle2ReportingSystem, and turned from
                        // radians into degrees. It is then rounded to two places and suffixed with
                        // a degree sign; e.g. 0.7854 rad gives 45°.
                        glueLP.Add(UtilityFunctions.Round(UtilityFunctions.InternalAngle2ReportingSystem(doc, UtilityFunctions.XYZ2D(UtilityFunctions.XYZ2D(myRes.ElementAt(i).LP.Easting, myRes.ElementAt(i).LP.Northing, 0.0), myRes.ElementAt(i).IR1.XYZPoint), iter) * 180 / Math.PI, 2).ToString() + "°");
                    }
                    else
                    {
                        // Blank cells keep the later columns aligned when gridsh is empty.
                        glueLP.Add("");
                        glueLP.Add("");
                        glueLP.Add("");
                    }
                    // When gridsv is empty no cells are added here, so the row ends after the
                    // first grid's columns.
                    if (myRes.ElementAt(i).G2 !=null)
                    {
                        glueLP.Add(myRes.ElementAt(i).G2.Name.ToString());
                        glueLP.Add(UnitConversion.FormatLength(Doc, myRes.ElementAt(i).IR2.Distance));

                        glueLP.Add(UtilityFunctions.Round(UtilityFunctions.InternalAngle2ReportingSystem(doc, UtilityFunctions.XYZ2D(UtilityFunctions.XYZ2D(myRes.ElementAt(i).LP.Easting, myRes.ElementAt(i).LP.Northing, 0.0), myRes.ElementAt(i).IR2.XYZPoint), iter) * 180 / Math.PI, 2).ToString() + "°");
                    }
                    cleanup.Add(glueLP);
                }
                // The rows are written to the chosen path. The existence check that follows is how
                // the method decides whether writing succeeded.
                ProjectDataUtils.BiffCrossReferenceCodeStreamWriter(MainModel.MainWindow(), UtilityFunctions.FullName(sfd), cleanup);
                if (System.IO.File.Exists(UtilityFunctions.FullName(sfd)) == false)
                {
                    DialogResult dr = MessageBox.Show("The excel file could not be created.");
                    return true;
                }

                ProcessStartInfo info = UtilityFunctions.ExcelProcessStartInfo(UtilityFunctions.FullName(sfd));
                // UseShellExecute lets the operating system open the file with whatever
                // application it associates with it.
                info.UseShellExecute = true;
                Process getout = UtilityFunctions.ProcessStart(info);
            }

            return true;
        }

    }
}
