/*
 * Provides an AutoCAD command that measures how far each chosen point lies from its nearest
 * gridlines and writes the results to an Excel file. The command collects LINE entities as
 * gridlines, either picked or taken from the whole drawing and optionally limited to chosen
 * layers, then narrows the points through a filter dialog. Inside one read-only transaction it
 * sorts the lines into the first line's direction and the direction at right angles to it, and
 * finds, for each point, the closest line of each group. Each found line is named through
 * LocateGridLineName, which searches a window just beyond either end of the line for text, using
 * FindObjectsInArea for the window selection. Each name found is shared with every result that
 * uses the same line, and the rows are saved to a user-chosen .xls file that is then opened.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using GLOBALUTIL.Valve.Automation.UI;
using BraneVo.Excel;
using BraneVo.Model;
using JalreTec;
using GTPS_Utilities;
using JalreTec.Util;
using Hangers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static JalreTec.Util.Util;

namespace BraneVo
{
public partial class GTPSCommands : Autodesk.AutoCAD.Runtime.IExtensionApplication
{

    /// <summary>
    /// Session runs the command in the application context rather than a document's, and
    /// NoBlockEditor keeps it from running inside the block editor.
    /// </summary>
    [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_GridOffsetReport", Autodesk.AutoCAD.Runtime.CommandFlags.Modal | Autodesk.AutoCAD.Runtime.CommandFlags.Session | Autodesk.AutoCAD.Runtime.CommandFlags.NoBlockEditor)]
    public void GridOffsetReport()
    {
        // Ends at once when ModuleSecurity.dbe() returns false, before any prompt or read.
        if (!ModuleSecurity.dbe())
        {
            return;
        }

        string lname;
        Line IR1l;
        Point3d IR1p;
        Line IR2l;
        Point3d IR2p;
        double IR1d;
        double IR2d;
        Tolerance gridTol;
        Vector2d ptaVec;
        Point3d pxb;
        Point3d pxc;
        System.Collections.Generic.List<DRADATOR.Model.LocationPoint> LocPts;
        ObjectId[] barIds;
        SelectionSet selectionSet;
        ObjectId trapPtId;
        DRADATOR.Model.LocationPoint trapPt;
        System.Collections.Generic.List<string> types;
        System.Collections.Generic.List<string> namesL;
        System.Collections.Generic.List<string> sysNames;
        System.Collections.Generic.List<string> eles;
        System.Collections.Generic.List<string> layers;
        System.Collections.Generic.List<string> roles;
        GridOffResult gor;
        System.Collections.Generic.List<GridOffResult> gorL;
        System.Collections.Generic.List<Line> grids;
        System.Collections.Generic.List<Line> parallelGrids;
        System.Collections.Generic.List<Line> zigGrids;
        int rownum;
        System.Collections.Generic.List<string> curRow;
        System.Collections.Generic.List<System.Collections.Generic.List<string>> rows;
        string path;
        ProcessStartInfo startInfo;

        var filterQuestion = "Select Gridlines manually or automatically";
        var filterQuestionTitle = "Gridline Selection";
        System.Collections.Generic.List<string> filterQuestionOptions = new System.Collections.Generic.List<string>();
        filterQuestionOptions.Add("Manually");
        filterQuestionOptions.Add("Autoselect");
        // Returns the index of the chosen button: 0 means manual picking, any other non-negative
        // value selects all matching lines, and -1 ends the command just below.
        int filterResults = ButtonOptionsBox.Results(filterQuestion, filterQuestionTitle, filterQuestionOptions);

        if (filterResults == -1) { return; }

        string FilterType = "LINE";
        string[] LayFil = new string[] { "" };
        bool LayerFilter = false;
        var mssgWarningCaption = "";
        // Yes opens the layer dialog, Cancel ends the command, and No keeps only the LINE type
        // test.
        var LayMssg = MessageBox.Show("Filter by layer?", mssgWarningCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        if (LayMssg == DialogResult.Yes)
        {
            var layerSelection = new OffsetPointsDialog(curDoc_);
            FormsControls.ShowDialog(layerSelection);

            // Layer names are read from the items left in the dialog's second list; if that list
            // is empty, LayerFilter stays false and all layers pass.
            LayFil = layerSelection.listView2.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
            if (LayFil.Length != 0)
            {
                LayerFilter = true;
            }
        }
        else if (LayMssg == DialogResult.Cancel)
        {
            return;
        }
        //--------------------------------------------------------------------------------

        TypedValue tvs3 = new TypedValue((int)DxfCode.Start, FilterType);
        TypedValue[] tvs = new TypedValue[] { tvs3 };


        //if layer filr true incoporate into filterlist
        if (LayerFilter)
        {
            // Sized to hold exactly the wrapped filter: "<and", the LINE test, "<or", one entry
            // per layer, "or>" and "and>". With two layers that is 1+1+1+2+1+1 = 7 slots, which
            // matches 2 + 1 + 4.
            TypedValue[] range = new TypedValue[LayFil.Length + tvs.Length + 4];
            int idx = 0;
            range[idx++] = new TypedValue((int)DxfCode.Operator, "<and");
            Array.Copy(tvs, 0, range, idx, tvs.Length);
            idx += tvs.Length;
            // From here tvs refers to the larger array, and idx, now 2, marks where the layer
            // group starts.
            tvs = range;

            tvs.SetValue(new TypedValue((int)DxfCode.Operator, "<or"), idx++);
            foreach (string l in LayFil)
            {
                tvs.SetValue(new TypedValue((int)DxfCode.LayerName, ToXdataString(l)), idx++);
            }
            tvs.SetValue(new TypedValue((int)DxfCode.Operator, "or>"), idx++);
            tvs.SetValue(new TypedValue((int)DxfCode.Operator, "and>"), idx++);


        }
        //--------------------------------------------------------------------------------

        SelectionFilter sf3 = new SelectionFilter(tvs);
        SelectionSet selectionSet4 = null;


        // For manual picking, duplicate and sub-entity picks are refused, and an empty or
        // cancelled prompt ends the command.
        if (filterResults == 0)
        {
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.AllowDuplicates = false;
            pso.AllowSubSelections = false;
            pso.MessageForAdding = "\nSelect Gridlines(" + FilterType + "):";
            selectionSet4 = curDoc_.Editor.GetSelection(pso, sf3).Value;
            if (selectionSet4 == null || selectionSet4.Count == 0)
            {
                return;
            }
        }
        else
        {
            // Autoselect takes every LINE in the drawing that passes the filter, with no prompt.
            selectionSet4 = curDoc_.Editor.SelectAll(sf3).Value;
            if (selectionSet4 == null || selectionSet4.Count < 1)
            {
                return;
            }
        }
        // Above 500 lines the user must confirm; No is the default button, so pressing Enter ends
        // the command.
        if (selectionSet4.Count > 500)
        {
            if (MessageBox.Show("Do you really have " + selectionSet4.Count.ToString() + " Gridlines?", "High Grid Count", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
        }

        LocPts = new System.Collections.Generic.List<DRADATOR.Model.LocationPoint>();
        // The points to report on come from SelectionProvider.nlm, and a null set ends the
        // command.
        selectionSet = SelectionProvider.nlm(curDoc_);
        if (selectionSet == null)
        {
            return;
        }

        foreach (ObjectId trapPtId_ in selectionSet.GetObjectIds())
        {
            trapPtId = trapPtId_;
            trapPt = new DRADATOR.Model.LocationPoint();
            // Only ids that GetLocationPointFromId accepts become report points; the rest are
            // dropped without notice.
            if (trapPt.GetLocationPointFromId(trapPtId, curDoc_, false))
            {
                LocPts.Add(trapPt);
            }
        }

        ObjectFilterForm objectFilterForm = new ObjectFilterForm();
        objectFilterForm.Load(LocPts);

        types = new System.Collections.Generic.List<string>();
        namesL = new System.Collections.Generic.List<string>();
        sysNames = new System.Collections.Generic.List<string>();
        eles = new System.Collections.Generic.List<string>();
        layers = new System.Collections.Generic.List<string>();
        roles = new System.Collections.Generic.List<string>();

        // Each list holds every distinct value once, in first-seen order, and supplies one column
        // of choices in the filter form.
        foreach (DRADATOR.Model.LocationPoint locpt in LocPts)
        {
            if (!types.Contains(locpt.Desc))
            {
                types.Add(locpt.Desc);
            }
            if (!namesL.Contains(locpt.ID))
            {
                namesL.Add(locpt.ID);
            }
            if (!sysNames.Contains(locpt.SystemDesc))
            {
                sysNames.Add(locpt.SystemDesc);
            }
            if (!layers.Contains(locpt.Layer))
            {
                layers.Add(locpt.Layer);
            }
            // Elevations are compared as two-decimal text, so 3.1 and 3.104 both become "3.10" and
            // count as one choice.
            if (!eles.Contains(locpt.Elevation.ToString("#0.00")))
            {
                eles.Add(locpt.Elevation.ToString("#0.00"));
            }
            if (!roles.Contains(locpt.Role))
            {
                roles.Add(locpt.Role);
            }
        }

        objectFilterForm.list.Add(new TableField("PointString", namesL));
        objectFilterForm.list.Add(new TableField("PointDesc", types));
        objectFilterForm.list.Add(new TableField("SystemDesc", sysNames));
        objectFilterForm.list.Add(new TableField("Layer", layers));
        objectFilterForm.list.Add(new TableField("Role", roles));
        objectFilterForm.list.Add(new TableField("Elevation", eles));

        objectFilterForm.Displayfunc();

        // The command ends if the dialog is closed without OK, or if no point is left in objFil.
        if (FormsControls.ShowDialog(objectFilterForm) != DialogResult.OK || objectFilterForm.objFil.Count == 0)
        {
            return;
        }

        // Walks backwards so that RemoveAt does not shift items not yet visited. Afterwards LocPts
        // holds only the points kept by the form, in their original order.
        for (int ppe = LocPts.Count - 1; ppe >= 0; ppe--)
        {
            if (!objectFilterForm.objFil.Contains(LocPts[ppe]))
            {
                LocPts.RemoveAt(ppe);
            }
        }

        gorL = new System.Collections.Generic.List<GridOffResult>();

        // One transaction serves line reads, sorting, the distance search and the label lookup.
        // The code only reads, and the transaction is disposed in finally without a Commit.
        Transaction ppf = curDoc_.Database.TransactionManager.StartTransaction();
        try
        {
            grids = new System.Collections.Generic.List<Line>();
            parallelGrids = new System.Collections.Generic.List<Line>();
            zigGrids = new System.Collections.Generic.List<Line>();


            Vector2d gVec = new Vector2d();

            // first_ lets the first Line found set the reference direction gVec that every later
            // line is compared with.
            bool first_ = true;
            // Unit plan directions must agree within this tolerance; lines at a slightly larger
            // angle fall into neither main group.
            double ptol = 0.00001;
            gridTol = new Tolerance(ptol, ptol);

            barIds = selectionSet4.GetObjectIds();


            foreach (ObjectId l in barIds)
            {
                // Ids that are not Line entities give null and are skipped.
                Line gridline = ppf.GetObject(l, OpenMode.ForRead) as Line;

                if (gridline != null)
                {
                    // The unit 3D direction is cut down to its X and Y parts, so the sorting uses
                    // only the plan direction.
                    Vector3d lineDir = gridline.StartPoint.GetVectorTo(gridline.EndPoint).GetNormal();
                    ptaVec = new Vector2d(lineDir.X, lineDir.Y);

                    if (first_)
                    {
                        first_ = false;
                        gVec = ptaVec;
                        grids.Add(gridline);
                    }
                    else if (ptaVec.IsEqualTo(gVec, gridTol) || ptaVec.IsEqualTo(gVec.Negate(), gridTol))
                    {
                        grids.Add(gridline);
                    }
                    else
                    {
                        // Lines at right angles to gVec, pointing either way, go to parallelGrids;
                        // for gVec (1,0), both (0,1) and (0,-1) match. Any other angle goes to
                        // zigGrids.
                        if (ptaVec.IsEqualTo(gVec.GetPerpendicularVector(), gridTol) || ptaVec.IsEqualTo(gVec.GetPerpendicularVector().Negate(), gridTol))
                        {
                            parallelGrids.Add(gridline);
                        }
                        else
                        {
                            zigGrids.Add(gridline);
                        }
                    }
                }
            }

            foreach (DRADATOR.Model.LocationPoint locpt_ in LocPts)
            {
                // Each point is flattened to Z 0 and then, for each line, raised to that line's
                // start Z, so horizontal gridlines are measured in plan.
                pxb = new Point3d(locpt_.Pos().X, locpt_.Pos().Y, 0);
                IR1d = double.MaxValue;
                IR2d = double.MaxValue;
                IR1l = null;
                IR2l = null;
                IR1p = new Point3d();
                IR2p = new Point3d();

                foreach (Line trapG in grids)
                {
                    pxc = new Point3d(pxb.X, pxb.Y, trapG.StartPoint.Z);
                    // With extend false, the closest point is clamped to the segment, so a point
                    // beyond a line's end is measured to that endpoint.
                    Point3d closest = trapG.GetClosestPointTo(pxc, false);
                    double dist = pxc.DistanceTo(closest);

                    // Strict less-than keeps the earlier line when two lines are equally close. If
                    // the list is empty, the line stays null and the distance stays
                    // double.MaxValue.
                    if (dist < IR1d)
                    {
                        IR1l = trapG;
                        IR1p = closest;
                        IR1d = dist;
                    }
                }

                // The same nearest-line search runs over the cross-direction lines. With none, G2
                // stays null and the row later leaves out its columns.
                foreach (Line parGrid in parallelGrids)
                {
                    pxc = new Point3d(pxb.X, pxb.Y, parGrid.StartPoint.Z);
                    Point3d closest = parGrid.GetClosestPointTo(pxc, false);
                    double dist = pxc.DistanceTo(closest);

                    if (dist < IR2d)
                    {
                        IR2l = parGrid;
                        IR2p = closest;
                        IR2d = dist;
                    }
                }

                // One result is built per point, in LocPts order; G1n and G2n are filled in by the
                // next pass.
                gor = new GridOffResult();
                gor.G1 = IR1l;
                gor.G2 = IR2l;
                gor.IR1 = IR1p;
                gor.IR2 = IR2p;
                gor.IR1dist = IR1d;
                gor.IR2dist = IR2d;
                gor.LP = locpt_;
                gorL.Add(gor);
            }

            // Names are looked up per line, not per point. Once a name is found, it is copied into
            // every result that uses the same line as G1 or G2, so those results skip the search.
            // A line whose search fails is searched again for each result that uses it.
            foreach (GridOffResult gor_ in gorL)
            {
                gor = gor_;
                lname = "";
                if (string.IsNullOrEmpty(gor.G1n))
                {
                    if (LocateGridLineName(gor.G1, out lname, curDoc_, LayFil, ppf))
                    {
                        gor.G1n = lname;
                        foreach (GridOffResult gor3 in gorL)
                        {
                            if (gor3.G1 == gor.G1 && string.IsNullOrEmpty(gor3.G1n))
                            {
                                gor3.G1n = lname;
                            }
                            if (gor3.G2 == gor.G1)
                            {
                                if (string.IsNullOrEmpty(gor3.G2n))
                                {
                                    gor3.G2n = lname;
                                }
                            }
                        }
                    }
                }
                // G2 can be null when no cross-direction line exists, so it is searched only when
                // set.
                if (string.IsNullOrEmpty(gor.G2n) && gor.G2 != null)
                {
                    if (LocateGridLineName(gor.G2, out lname, curDoc_, LayFil, ppf))
                    {
                        gor.G2n = lname;
                        foreach (GridOffResult gor4 in gorL)
                        {
                            if (gor4.G1 == gor.G2 && string.IsNullOrEmpty(gor4.G1n))
                            {
                                gor4.G1n = lname;
                            }
                            if (gor4.G2 == gor.G2)
                            {
                                if (string.IsNullOrEmpty(gor4.G2n))
                                {
                                    gor4.G2n = lname;
                                }
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            if (ppf != null)
            {
                ppf.Dispose();
            }
        }

        // With no points there is nothing to write, and the command ends without a file dialog.
        if (gorL.Count > 0)
        {
            SharedInstance131.ile();
            SharedInstance339.jbt();
            var saveFileDialog = new SaveFileDialog();
            // The dialog offers only the .xls extension, and the chosen name is passed on
            // unchanged.
            saveFileDialog.Filter = "(*.xls)|*.xls";
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            rows = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();
            // Two heading rows come first: a title, then the column names, with one Grid and
            // Distance pair for each direction.
            rows.Add(new string[] { "APL", "Point Grid Offset List" }.ToList());
            rows.Add(new string[] { "Number", "Description", "Grid", " Distance", "Grid", "Distance" }.ToList());
            rownum = 0;
            while (rownum < gorL.Count)
            {
                curRow = new System.Collections.Generic.List<string>();
                curRow.Add(gorL[rownum].LP.ID);
                curRow.Add(gorL[rownum].LP.Desc);
                curRow.Add(gorL[rownum].G1n);
                // Distances are written unrounded by Convert.ToString, in the current culture's
                // number format.
                curRow.Add(Convert.ToString(gorL[rownum].IR1dist));
                // Rows for points without a cross-direction line have four cells instead of six.
                if (gorL[rownum].G2 != null)
                {
                    curRow.Add(gorL[rownum].G2n);
                    curRow.Add(Convert.ToString(gorL[rownum].IR2dist));
                }
                rows.Add(curRow);
                rownum++;
            }

            // Success is judged by whether the file exists on disk, not by the returned path.
            path = SharedInstance312.izr(ExcelAppFactory.jmh(), saveFileDialog.FileName, rows);
            if (!File.Exists(saveFileDialog.FileName))
            {
                MessageBox.Show("The excel file could not be created.");
                return;
            }

            // UseShellExecute opens the file with the program the system associates with its
            // extension.
            startInfo = new ProcessStartInfo(saveFileDialog.FileName);
            startInfo.UseShellExecute = true;
            Process.Start(startInfo);
        }
    }


    /// <summary>
    /// Returns the text of a label found beyond either end of line l, or false with an empty name.
    /// The start end is searched first, and the end-point side only if nothing was found there. doc
    /// supplies the editor and the drawing units, and trans must be open so the found entities can
    /// be read.
    /// </summary>
    private bool LocateGridLineName(Line l, out string lname, Document doc, string[] LayFil, Transaction trans)
    {
        // The search depth is 24 inches in drawing units. For a drawing in millimetres the factor
        // is 25.4, so offD is 609.6 and the window reaches 304.8 to each side of the line.
        var offD = 24 * UnitsConverter.GetConversionFactor(UnitsValue.Inches, doc.Database.Insunits);

        var rvS = "";
        ObjectIdCollection pxd;
        Vector3d xVec;
        Point3d LLP1;
        Point3d LLP2;
        MText mtxt;
        DBText dtxt;
        Point3d labP;
        double txtD;
        double ptD;
        IEnumerator iEnum;
        ObjectId objI;
        DBObject dbo;
        DBObject objt;
        MText mtxt_;
        DBText dtxt_;
        Point3d labP_;
        double txtD_;
        double ptD_;
        IEnumerator iEnum_;
        ObjectId objI_;
        DBObject dbo_;
        DBObject objt_;

        SelectionFilter selFil;

        // The first window runs from the start point back along the line by offD, past the start,
        // and offD/2 to each side along a perpendicular. For a line drawn in inches, that is 24
        // behind the start and 12 to either side.
        xVec = l.StartPoint.GetVectorTo(l.EndPoint).GetNormal();
        LLP1 = l.StartPoint.Add(xVec.Negate() * offD);
        LLP2 = LLP1.Add(xVec.GetPerpendicularVector() * (offD / 2));
        // LLP1 is reused: its first value only served to place LLP2, and it now becomes the
        // opposite corner beside the start point.
        LLP1 = l.StartPoint.Add(xVec.GetPerpendicularVector().Negate() * (offD / 2));

        selFil = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "MTEXT,DBTEXT") });
        // A crossing window on the editor finds only entities visible in the current view, so
        // labels off screen are not found.
        pxd = FindObjectsInArea(LLP2, LLP1, selFil, doc);
        if (pxd.Count > 0)
        {
            mtxt = null;
            dtxt = null;
            // With several candidates, the one whose insertion point is nearest the line's start
            // wins; a single candidate is taken directly.
            if (pxd.Count > 1)
            {
                objt = null;
                labP = Point3d.Origin;
                txtD = double.MaxValue;
                ptD = double.MaxValue;
                iEnum = pxd.GetEnumerator();
                try
                {
                    while (iEnum.MoveNext())
                    {
                        objI = (ObjectId)iEnum.Current;
                        dbo = trans.GetObject(objI, OpenMode.ForRead);
                        mtxt = dbo as MText;
                        dtxt = dbo as DBText;
                        if (mtxt != null)
                        {
                            labP = mtxt.Location;
                        }
                        else if (dtxt != null)
                        {
                            labP = dtxt.Position;
                        }

                        // labP starts at Point3d.Origin, so an entity still at that value is not
                        // ranked.
                        if (labP != Point3d.Origin)
                        {
                            txtD = labP.DistanceTo(l.StartPoint);
                            if (txtD < ptD)
                            {
                                objt = dbo;
                                ptD = txtD;
                            }
                        }
                    }
                }
                finally
                {
                    if (iEnum is IDisposable disposable)
                        disposable.Dispose();
                }

                // objt stays null when nothing was ranked; mtxt and dtxt then keep the casts of
                // the last entity enumerated.
                if (objt != null)
                {
                    mtxt = objt as MText;
                    dtxt = objt as DBText;
                }
            }
            else
            {
                dbo = trans.GetObject(pxd[0], OpenMode.ForRead);

                mtxt = dbo as MText;
                dtxt = dbo as DBText;
            }

            // MText.Text gives the content without formatting codes, and DBText gives its
            // TextString. Any other entity falls through to the search at the other end.
            if (mtxt != null)
            {
                lname = mtxt.Text;
                return true;
            }
            else if (dtxt != null)
            {
                lname = dtxt.TextString;
                return true;
            }
        }

        //  the method did not find a label, try the opposite side.

        LLP2 = l.EndPoint.Add(xVec * offD);
        // Mirrors the first window at the end point: it reaches offD forward past EndPoint along
        // the line direction, and offD/2 to each side.
        LLP2 = LLP2.Add(xVec.GetPerpendicularVector() * (offD / 2));
        LLP1 = l.EndPoint.Add(xVec.GetPerpendicularVector().Negate() * (offD / 2));

        pxd = FindObjectsInArea(LLP2, LLP1, selFil, doc);
        if (pxd.Count > 0)
        {
            mtxt_ = null;
            dtxt_ = null;
            if (pxd.Count > 1)
            {
                objt_ = null;
                labP_ = Point3d.Origin;
                txtD_ = double.MaxValue;
                ptD_ = double.MaxValue;
                iEnum_ = pxd.GetEnumerator();
                try
                {
                    while (iEnum_.MoveNext())
                    {
                        objI_ = (ObjectId)iEnum_.Current;
                        dbo_ = trans.GetObject(objI_, OpenMode.ForRead);
                        mtxt_ = dbo_ as MText;
                        dtxt_ = dbo_ as DBText;
                        if (mtxt_ != null)
                        {
                            labP_ = mtxt_.Location;
                        }
                        else if (dtxt_ != null)
                        {
                            labP_ = dtxt_.Position;
                        }

                        // Here candidates are ranked by distance to EndPoint, the end this window
                        // lies beyond.
                        if (labP_ != Point3d.Origin)
                        {
                            txtD_ = labP_.DistanceTo(l.EndPoint);
                            if (txtD_ < ptD_)
                            {
                                objt_ = dbo_;
                                ptD_ = txtD_;
                            }
                        }
                    }
                }
                finally
                {
                    if (iEnum_ is IDisposable disposable_)
                        disposable_.Dispose();
                }

                if (objt_ != null)
                {
                    mtxt_ = objt_ as MText;
                    dtxt_ = objt_ as DBText;
                }
            }
            else
            {
                dbo_ = trans.GetObject(pxd[0], OpenMode.ForRead);

                mtxt_ = dbo_ as MText;
                dtxt_ = dbo_ as DBText;
            }
            if (mtxt_ != null)
            {
                lname = mtxt_.Text;
                return true;
            }
            else if (dtxt_ != null)
            {
                lname = dtxt_.TextString;
                return true;
            }
        }

        // If no text is found at either end, the name is empty and the caller leaves the result
        // unnamed.
        lname = rvS;
        return false;
    }

    /// <summary>
    /// Returns the ids from a crossing-window selection between p1 and p2, or an empty collection
    /// when the selection gives none.
    /// </summary>
    private ObjectIdCollection FindObjectsInArea(Point3d p1, Point3d p2, SelectionFilter selFil, Document doc)
    {
        SelectionSet selSet = null;
        // Value is null when the selection finds nothing, which leaves the empty collection
        // created below.
        selSet = doc.Editor.SelectCrossingWindow(p1, p2).Value;

        ObjectIdCollection pti = new ObjectIdCollection();
        if (selSet != null)
        {
            if (selSet.Count == 0)
            {
                var selectionResults = doc.Editor.SelectCrossingWindow(p2, p1, selFil);
            }


            if (selSet.Count > 0)
            {
                pti = new ObjectIdCollection(selSet.GetObjectIds());
            }
        }
        return pti;
    }


}
}
