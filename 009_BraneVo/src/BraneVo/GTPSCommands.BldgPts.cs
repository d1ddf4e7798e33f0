/*
 * Runs an AutoCAD command that places BuildingControlPoint marker blocks, one at a time or in
 * bulk, and keeps the next point number, placement key, scale and angle in the drawing between
 * runs. Values stored in the drawing seed a modal MarkerOptions dialog, with user settings as the
 * fallback, and descriptions from any preselected blocks are added to it. The dialog's result
 * picks a mode: one picked point (Yes), one typed X,Y,Z point (OK), repeated picks (Retry), or
 * markers at the crossings of selected curves and grids (Ignore). After each pass the dialog is
 * shown again with the next number, and any other result ends the loop. The command works in WCS
 * and locks the document for its edits, then writes the state back and restores the user's UCS.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Hangers;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;



namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        #region "AutoCAD Commands"

        /// <summary>
        /// Registered with CommandFlags.Session, so it runs in the application context. That is why
        /// the document is locked explicitly before any drawing edits below. NoBlockEditor keeps
        /// the command out of the block editor.
        /// </summary>
        [CommandMethod("GTPS_BldgPts", CommandFlags.Session | CommandFlags.NoBlockEditor)]
        public void SetBldgPts()
        {
            // Returns quietly when the check fails; nothing has been changed at this point.
            if (!ModuleSecurity.CheckALLLevels()) return;

            // Name of the block definition that UpdateBldgBlockObject is given, together with the
            // folder computed from path_.
            const string cControlPointBlockName = "BuildingControlPoint";

            // The user's UCS is kept for two purposes: converting typed coordinates into world
            // space, and being restored on both exit paths (Cancel and normal end).
            Matrix3d doc_mtx = curDoc_.Editor.CurrentUserCoordinateSystem;
            Matrix3d wcs = Matrix3d.Identity;
            // With the UCS set to world, points returned by GetPoint are already world coordinates
            // and can be used as block positions unchanged.
            curDoc_.Editor.CurrentUserCoordinateSystem = wcs;

            // Drops the first six characters of path_, then keeps only the folder with a trailing
            // backslash. For example, six characters followed by C:\Tools\App.dll gives C:\Tools\.
            var block_file_path_ = path_.Substring(6);

            block_file_path_ = Path.GetDirectoryName(block_file_path_).Trim() + "\\";

            // overall_scale holds the current and then the next point number as a double; it is
            // what gets saved as the stored point number at the end.
            double overall_scale = 1.0;

            string prefix_ = string.Empty;
            string placement_key_ = string.Empty;
            var data_model = new BlockDataReader(curDoc_);
            // The point number stored in the drawing wins. The user setting below is used only
            // when that key is absent, because an int always formats to a non-empty string.
            Dictionary<string, int> prefix_handles = data_model.ReadIntegerValues();

            if (prefix_handles.Count > 0)
            {
                if (prefix_handles.ContainsKey(BlockDataReader.PointNumberKey))
                {
                    int valHandle = prefix_handles[BlockDataReader.PointNumberKey];
                    prefix_ = valHandle.ToString();
                    overall_scale = valHandle;
                }
            }
            if (string.IsNullOrEmpty(prefix_))
            {
                // Fallback when the drawing has no stored number; it seeds both the dialog prefix
                // and the counter.
                int _h = Properties.Settings.Default.LastPointNumber;
                prefix_ = _h.ToString();
                overall_scale = _h;
            }

            // The stored placement key is trimmed, so a whitespace-only value counts as empty and
            // the user setting is used instead.
            var assocDataModelPropLookup = data_model.ReadStringValues();
            if (assocDataModelPropLookup.Count > 0)
            {
                if (assocDataModelPropLookup.ContainsKey(BlockDataReader.PlacementKeyName))
                {
                    var val = assocDataModelPropLookup[BlockDataReader.PlacementKeyName];
                    placement_key_ = val.Trim();
                }
            }

            MarkerOptions bld_pnt_dlg = new MarkerOptions(curDoc_, prefix_);

            if (!string.IsNullOrEmpty(placement_key_))
            {
                bld_pnt_dlg.PlacemntKey = placement_key_;
            }
            else
            {
                bld_pnt_dlg.PlacemntKey = Properties.Settings.Default.PlacementKey;
            }

            // The drawing's insertion units are passed to the dialog as their integer enum value.
            bld_pnt_dlg.gridchk = (int)curDoc_.Database.Insunits;

            // A stored scale or angle prefills the matching dialog text box. A missing key leaves
            // that box as the dialog set it.
            Dictionary<string, double> scaleLookup = data_model.ReadDoubleValues();
            double lookupValue;
            if (scaleLookup.Count > 0)
            {
                if (scaleLookup.ContainsKey(BlockDataReader.ScaleKey))
                {
                    lookupValue = scaleLookup[BlockDataReader.ScaleKey];
                    bld_pnt_dlg.ScltbxControl = lookupValue.ToString();
                }
                if (scaleLookup.ContainsKey(BlockDataReader.AngleKey))
                {
                    lookupValue = scaleLookup[BlockDataReader.AngleKey];
                    bld_pnt_dlg.Scltbx_Angl_Ctrl = lookupValue.ToString();
                }
            }

            // The dialog gets the data reader itself, as well as the values copied out of it
            // above.
            bld_pnt_dlg.db_prefix = data_model;
            bld_pnt_dlg.Description = Properties.Settings.Default.LastDescription;

            Editor editor = curDoc_.Editor;
            // Blocks selected before the command supply two things: the positions of existing
            // markers, used to skip duplicates in grid mode, and the distinct descriptions offered
            // in the dialog.
            SelectionSet pickfirstSet = SelectionProvider.GetPickFirstSet(curDoc_);
            List<Point3d> PointList1 = new List<Point3d>();
            List<string> DisplayDesc1 = new List<string>();
            // Read-only transaction; it is committed only to close it.
            using (Transaction acTrans1 = curDoc_.Database.TransactionManager.StartTransaction())
            {
                if (pickfirstSet != null)
                {
                    ObjectId[] PClineArray = pickfirstSet.GetObjectIds();

                    for (int i = 0; i < PClineArray.Length; ++i)
                    {
                        try
                        {
                            // A selected object that is not a block reference makes this cast
                            // throw. The catch reports the error and moves on to the next selected
                            // object.
                            BlockReference br1 = (BlockReference)acTrans1.GetObject(PClineArray[i], OpenMode.ForRead);
                            foreach (ObjectId arId in br1.AttributeCollection)
                            {
                                AttributeReference ar = (AttributeReference)acTrans1.GetObject(arId, OpenMode.ForRead);
                                // A block's position is added once for each attribute whose
                                // trimmed tag is POINTNUMBER. The DESCRIPTION tag must match
                                // exactly, including case and spacing.
                                if (ar.Tag.Trim() == "POINTNUMBER")
                                {
                                    PointList1.Add(br1.Position);
                                }
                                else if (string.Compare(ar.Tag, "DESCRIPTION") == 0)
                                {
                                    if (!DisplayDesc1.Contains(ar.TextString))
                                    {
                                        DisplayDesc1.Add(ar.TextString);
                                    }
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            editor.WriteMessage("\nError Occured:" + ex.Message);
                        }
                    }
                }

                acTrans1.Commit();
            }

            // The descriptions are sorted so the dialog lists them alphabetically.
            DisplayDesc1.Sort();
            bld_pnt_dlg.ControlPointDescList = DisplayDesc1;
            DialogResult dlgResult = AcApp.ShowModalDialog(bld_pnt_dlg);

            // On Cancel only the UCS switch has to be undone. Any other result outside the loop's
            // four skips placement but still saves state below.
            if (dlgResult == DialogResult.Cancel)
            {
                editor.CurrentUserCoordinateSystem = doc_mtx;
                return;
            }

            // Held until the end of the command because every mode writes to the database from the
            // session context.
            DocumentLock doc_mtx_lock = curDoc_.LockDocument();

            double dScaleXX = 0;
            // Text that fails to parse leaves 0, and that 0 is what gets saved later.
            bool isvalidScale = double.TryParse(bld_pnt_dlg.ScltbxControl, out dScaleXX);

            double dScaleYY = 0;
            // dScaleYY is parsed once here and passed to every block insert in all modes. It is
            // not re-read when the dialog is reopened.
            bool isvalidScale1 = double.TryParse(bld_pnt_dlg.Scltbx_Angl_Ctrl, out dScaleYY);

            DRADATOR.Model.BuildingControlPoint build_ctrl_pt;
            Point3d origin_pnt1;
            // One pass per dialog result. Each mode places its markers and then reopens the
            // dialog, whose new result decides whether the loop continues.
            while (dlgResult == DialogResult.Yes || dlgResult == DialogResult.OK || dlgResult == DialogResult.Retry || dlgResult == DialogResult.Ignore)
            {
                // The control point data is read from the dialog on each pass, so edits made
                // between passes apply to the next markers.
                build_ctrl_pt = bld_pnt_dlg.NewCOntrolPoint;
                // Origin stands for "no point given": a cancelled pick or empty input leaves it,
                // and a point entered exactly at 0,0,0 is not placed either.
                origin_pnt1 = Point3d.Origin;

                if (dlgResult == DialogResult.Yes || dlgResult == DialogResult.OK)
                {
                    if (dlgResult == DialogResult.Yes)
                    {
                        PromptPointOptions pt1Opts = new PromptPointOptions("\nEnter insertion point for Marker placement");

                        PromptPointResult pt1Res = editor.GetPoint(pt1Opts);
                        // On cancel origin_pnt1 stays at Origin and the placement block below is
                        // skipped.
                        if (pt1Res.Status != PromptStatus.Cancel)
                        {
                            origin_pnt1 = pt1Res.Value;
                        }
                    }
                    else if (dlgResult == DialogResult.OK)
                    {
                        string TBuffer = "";
                        // Repeats until the input is valid or empty. Invalid text is offered again
                        // as the default so it can be corrected.
                        while (TBuffer != null)
                        {
                            TBuffer = BlockSelectionDialogRunner.InputBox("\nEnter Control point location in X,Y,Z format:" + "\r\nCurrent unit setting is " + Enum.GetName(curDoc_.Database.Insunits.GetType(), curDoc_.Database.Insunits) + "\nIt is assumed that coordinates entered match the currently selected coordinate system.", "Place Control Point", TBuffer);
                            if (TBuffer != string.Empty)
                            {
                                // For example, "10,20,5" splits into three parts and becomes
                                // (10,20,5). "10,20", or a part that is not a number, leaves
                                // TBuffer set and prompts again.
                                string[] wf = TBuffer.Split(',');
                                if (wf.Length == 3)
                                {
                                    try
                                    {
                                        origin_pnt1 = new Point3d(Convert.ToDouble(wf[0]), Convert.ToDouble(wf[1]), Convert.ToDouble(wf[2]));
                                        TBuffer = null;
                                        // Typed values are taken to be in the user's saved UCS,
                                        // but the editor is now in WCS. They are therefore
                                        // transformed to world space unless the saved UCS was
                                        // already the world one.
                                        if (!doc_mtx.Equals(Matrix3d.Identity))
                                        {
                                            origin_pnt1 = origin_pnt1.TransformBy(doc_mtx);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            else
                            {
                                TBuffer = null;
                            }
                        }
                    }

                    if (Point3d.Origin != origin_pnt1)
                    {
                        Transaction acTrans = curDoc_.Database.TransactionManager.StartTransaction();
                        try
                        {
                            build_ctrl_pt.Location = origin_pnt1;
                            // The id returned by InsertColumnBlk is not used. Location is read
                            // back after the call, and both it and Scale are passed by ref to
                            // UpdateBldgBlockObject.
                            ObjectId blkId_for_eid1 = BlockInserter.InsertColumnBlk(curDoc_, build_ctrl_pt.PlacementKey, Properties.Settings.Default.BlockLineType);

                            origin_pnt1 = build_ctrl_pt.Location;

                            Scale3d scl_pnt = build_ctrl_pt.Scale;

                            // A failure is only reported: the point number still advances and the
                            // transaction still commits.
                            if (BlockCreator.UpdateBldgBlockObject(block_file_path_, cControlPointBlockName, ref origin_pnt1, ref scl_pnt, build_ctrl_pt.PlacementKey,
                                                                   build_ctrl_pt.PointString,
                                                                   build_ctrl_pt.Northing.ToString(),
                                                                   build_ctrl_pt.Easting.ToString(),
                                                                   build_ctrl_pt.Elevation.ToString(),
                                                                   build_ctrl_pt.PointDesc.Trim(),
                                                                   dScaleYY,
                                                                   build_ctrl_pt.Level) != ErrorStatus.OK)
                            {
                                editor.WriteMessage("\nError inserting BuildingControlPoint block !!!");
                            }

                            // In this mode the next number goes only into the dialog's text box;
                            // the object keeps its number. For example, placing point 12 leaves 13
                            // in the box for the next pass.
                            overall_scale = build_ctrl_pt.PointNumber;
                            overall_scale++;
                            bld_pnt_dlg.PointNumbertxbx = overall_scale.ToString();
                            bld_pnt_dlg.PlacemntKey = build_ctrl_pt.PlacementKey;

                            acTrans.Commit();
                        }
                        finally
                        {
                            // The transaction is disposed in finally. If an exception skips the
                            // Commit, disposing it aborts the changes.
                            acTrans.Dispose();
                        }
                    }
                }
                else if (dlgResult == DialogResult.Retry)
                {
                    // Keeps prompting for points until the user cancels, placing a marker at each
                    // one without reopening the dialog.
                    bool pickDone = false;
                    while (!pickDone)
                    {
                        origin_pnt1 = Point3d.Origin;
                        PromptPointOptions pickOpts = new PromptPointOptions("\nEnter insertion point for Marker placement");
                        PromptPointResult pickRes = editor.GetPoint(pickOpts);
                        if (pickRes.Status != PromptStatus.Cancel)
                        {
                            origin_pnt1 = pickRes.Value;
                        }
                        else
                        {
                            // Cancel ends the loop; origin_pnt1 is still Origin, so nothing is
                            // placed in this round.
                            pickDone = true;
                        }

                        if (Point3d.Origin != origin_pnt1)
                        {
                            using (Transaction pickTrans = curDoc_.Database.TransactionManager.StartTransaction())
                            {
                                build_ctrl_pt.Location = origin_pnt1;
                                BlockInserter.InsertColumnBlk(curDoc_, build_ctrl_pt.PlacementKey, Properties.Settings.Default.BlockLineType);

                                Point3d insertPoint = build_ctrl_pt.Location;
                                Scale3d insertScale = build_ctrl_pt.Scale;

                                if (BlockCreator.UpdateBldgBlockObject(block_file_path_, cControlPointBlockName, ref insertPoint, ref insertScale, build_ctrl_pt.PlacementKey,
                                                                       build_ctrl_pt.PointString,
                                                                       build_ctrl_pt.Northing.ToString(),
                                                                       build_ctrl_pt.Easting.ToString(),
                                                                       build_ctrl_pt.Elevation.ToString(),
                                                                       build_ctrl_pt.PointDesc.Trim(),
                                                                       dScaleYY,
                                                                       build_ctrl_pt.Level) != ErrorStatus.OK)
                                {
                                    editor.WriteMessage("\nError inserting BuildingControlPoint block !!!");
                                }

                                overall_scale = build_ctrl_pt.PointNumber;
                                overall_scale++;
                                // Unlike the single-point modes, the number also advances on the
                                // object itself, because the next pick in this loop reuses the
                                // same object with no new dialog. Starting at 7, successive picks
                                // carry 7, 8 and 9.
                                build_ctrl_pt.PointNumber = overall_scale;
                                bld_pnt_dlg.PointNumbertxbx = overall_scale.ToString();
                                bld_pnt_dlg.PlacemntKey = build_ctrl_pt.PlacementKey;

                                pickTrans.Commit();
                            }
                        }
                    }
                }
                else if (dlgResult == DialogResult.Ignore)
                {
                    string gridPrompt = "Append Grid Linestyle names to the description? Any alphanumeric charaters after the last - in the linestyle name will be used, e.g. a linestyle with name 'GridLine-abc-R.1' would be considered 'R.1'.";
                    string gridTitle = "Grid Description";
                    List<string> gridOptions = new List<string>();
                    gridOptions.Add("Yes");
                    gridOptions.Add("No");
                    // A gridChoice of 0, which is "Yes", the first entry in the list, appends
                    // labels to the descriptions. Any other value leaves the descriptions
                    // unchanged.
                    int gridChoice = BlockSelectionDialogRunner.ChooseOption(gridPrompt, gridTitle, gridOptions);

                    // Only these DXF types can be selected. The two custom names are grid objects
                    // that are exploded below.
                    SelectionFilter curveFilter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "LINE,ARC,CIRCLE,ELLIPSE,SPLINE,POLYLINE,LWPOLYLINE,GRTC_GRIDRECTANGULARE,ASTGRID") });
                    PromptSelectionOptions curveOpts = new PromptSelectionOptions();
                    curveOpts.AllowDuplicates = false;
                    curveOpts.AllowSubSelections = false;
                    curveOpts.MessageForAdding = "\nSelect objects(Lines\\Arcs\\Polylines\\etc) to add points to";
                    // Value is null when the selection is cancelled, and the null check below
                    // covers that case.
                    SelectionSet curveSet = editor.GetSelection(curveOpts, curveFilter).Value;

                    if (curveSet != null && curveSet.Count > 0)
                    {
                        using (Transaction gridTrans = curDoc_.Database.TransactionManager.StartTransaction())
                        {
                            List<Point3d> gridPoints = new List<Point3d>();
                            List<string> gridDescs = new List<string>();
                            DBObjectCollection curves = new DBObjectCollection();

                            foreach (ObjectId gridId in curveSet.GetObjectIds())
                            {
                                Entity gridEnt = (Entity)gridTrans.GetObject(gridId, OpenMode.ForRead);
                                string className = gridEnt.GetRXClass().Name;
                                // The two grid classes are exploded into pieces, and only LINE,
                                // ARC, SPLINE, POLYLINE and LWPOLYLINE pieces are kept. The grid
                                // entity itself is not added.
                                if (className == "GRTCGridRectangularE" || className == "AstGridRepr")
                                {
                                    DBObjectCollection pieces = new DBObjectCollection();
                                    gridEnt.Explode(pieces);
                                    foreach (Entity piece in pieces)
                                    {
                                        string dxfName = piece.GetRXClass().DxfName;
                                        if (dxfName == "LINE" || dxfName == "ARC" || dxfName == "SPLINE" || dxfName == "POLYLINE" || dxfName == "LWPOLYLINE")
                                        {
                                            curves.Add(piece);
                                        }
                                    }
                                    continue;
                                }
                                // Every other selected entity takes part in the intersection step
                                // as it is.
                                curves.Add(gridEnt);
                            }

                            // Each ordered pair of distinct curves is intersected, so every
                            // crossing is found twice, once from each side. The second copy is
                            // dropped at insertion by the PointList1 check.
                            foreach (Entity firstCurveEnt in curves)
                            {
                                string firstName = firstCurveEnt.Linetype;
                                // The part of the linetype name after its last dash labels the
                                // grid line, so GridLine-abc-R.1 gives R.1. A name with no dash
                                // gives an empty label.
                                int dashPos = firstName.LastIndexOf("-");
                                if (dashPos > -1)
                                {
                                    firstName = firstName.Substring(dashPos + 1);
                                }
                                else
                                {
                                    firstName = "";
                                }

                                Point3dCollection crossings = new Point3dCollection();
                                foreach (Entity secondCurveEnt in curves)
                                {
                                    if (firstCurveEnt.Equals(secondCurveEnt))
                                    {
                                        continue;
                                    }

                                    string secondName = secondCurveEnt.Linetype;
                                    dashPos = secondName.LastIndexOf("-");
                                    if (dashPos > -1)
                                    {
                                        secondName = secondName.Substring(dashPos + 1);
                                    }
                                    else
                                    {
                                        secondName = "";
                                    }

                                    // OnBothOperands keeps only points that lie on both curves,
                                    // not on their extensions. Results are appended to crossings,
                                    // which is cleared after each pair that produced points.
                                    firstCurveEnt.IntersectWith(secondCurveEnt, Intersect.OnBothOperands, crossings, IntPtr.Zero, IntPtr.Zero);
                                    if (crossings.Count > 0)
                                    {
                                        string gridDesc = "";
                                        // A numeric first label is put second, so lines labelled A
                                        // and 3 give A-3 whichever of them is first. If the first
                                        // label is empty, only the second label is used.
                                        if (gridChoice == 0)
                                        {
                                            if (!string.IsNullOrEmpty(firstName))
                                            {
                                                double gridNumber;
                                                if (!double.TryParse(firstName, out gridNumber))
                                                {
                                                    gridDesc = firstName + "-" + secondName;
                                                }
                                                else
                                                {
                                                    gridDesc = secondName + "-" + firstName;
                                                }
                                            }
                                            else if (!string.IsNullOrEmpty(secondName))
                                            {
                                                gridDesc = secondName;
                                            }
                                        }

                                        Curve firstCurve = firstCurveEnt as Curve;
                                        Curve secondCurve = secondCurveEnt as Curve;
                                        foreach (Point3d crossing in crossings)
                                        {
                                            // Crossings at either end of either curve are skipped,
                                            // so lines that only meet end to end, as at a corner,
                                            // get no marker. Entities that are not curves yield no
                                            // points here.
                                            if (firstCurve != null && secondCurve != null
                                                && !crossing.IsEqualTo(firstCurve.StartPoint)
                                                && !crossing.IsEqualTo(firstCurve.EndPoint)
                                                && !crossing.IsEqualTo(secondCurve.StartPoint)
                                                && !crossing.IsEqualTo(secondCurve.EndPoint))
                                            {
                                                gridPoints.Add(crossing);
                                                gridDescs.Add(gridDesc);
                                            }
                                        }

                                        crossings.Clear();
                                    }
                                }
                            }

                            // Every collected entity, exploded pieces included, is disposed here.
                            // The curves must not be used after this loop.
                            foreach (Entity curve in curves)
                            {
                                curve.Dispose();
                            }
                            curves.Dispose();

                            // Called once for the whole batch, unlike the per-point calls in the
                            // other modes.
                            BlockInserter.InsertColumnBlk(curDoc_, build_ctrl_pt.PlacementKey, Properties.Settings.Default.BlockLineType);
                            Scale3d gridScale = build_ctrl_pt.Scale;
                            // The counter starts at the current number, so it stays there if no
                            // crossing is placed.
                            overall_scale = build_ctrl_pt.PointNumber;
                            for (int pointIndex = 0; pointIndex < gridPoints.Count; pointIndex++)
                            {
                                Point3d gridPoint = gridPoints[pointIndex];
                                build_ctrl_pt.Location = gridPoint;
                                // The grid label is appended to the dialog description with no
                                // separator: description CP and label A-3 give CPA-3.
                                string pointDesc = build_ctrl_pt.PointDesc + (gridChoice == 0 ? gridDescs[pointIndex] : "");
                                // An exact position match against preselected markers and against
                                // markers already placed in this batch. It skips existing markers
                                // and the second copy of each crossing.
                                if (!PointList1.Contains(build_ctrl_pt.Location))
                                {
                                    Point3d insertPoint = build_ctrl_pt.Location;
                                    if (BlockCreator.UpdateBldgBlockObject(block_file_path_, cControlPointBlockName, ref insertPoint, ref gridScale, build_ctrl_pt.PlacementKey,
                                                                           build_ctrl_pt.PointString,
                                                                           build_ctrl_pt.Northing.ToString(),
                                                                           build_ctrl_pt.Easting.ToString(),
                                                                           build_ctrl_pt.Elevation.ToString(),
                                                                           pointDesc,
                                                                           dScaleYY,
                                                                           build_ctrl_pt.Level) != ErrorStatus.OK)
                                    {
                                        editor.WriteMessage("\nError inserting BuildingControlPoint block !!!");
                                    }

                                    // If no crossing gets a marker, overall_scale stays at the
                                    // current point number, and that value is shown and saved
                                    // as the next number.
                                    overall_scale = build_ctrl_pt.PointNumber;
                                    overall_scale++;
                                    build_ctrl_pt.PointNumber = overall_scale;
                                    PointList1.Add(build_ctrl_pt.Location);
                                }
                            }

                            // One update after the batch shows the number that follows the last
                            // placed marker.
                            bld_pnt_dlg.PointNumbertxbx = overall_scale.ToString();
                            bld_pnt_dlg.PlacemntKey = build_ctrl_pt.PlacementKey;

                            gridTrans.Commit();
                        }
                    }
                }

                // The dialog reopens after every mode, including one where nothing was placed.
                DialogResult bld_give_opt = AcApp.ShowModalDialog(bld_pnt_dlg);
                dlgResult = bld_give_opt;
            }

            // These settings seed the next run when a drawing has no stored values of its own.
            Properties.Settings.Default.LastDescription = bld_pnt_dlg.Description;
            Properties.Settings.Default.PlacementKey = bld_pnt_dlg.PlacemntKey;
            Properties.Settings.Default.Save();

            if (!string.IsNullOrEmpty(bld_pnt_dlg.Description))
            {
                // A non-empty description that is not already in the stored list is added to it.
                if (!data_model.DescriptionList.Contains(bld_pnt_dlg.Description))
                {
                    data_model.DescriptionList.Add(bld_pnt_dlg.Description);
                    data_model.ListValues[BlockDataReader.DescriptionListKey] = data_model.DescriptionList;
                }
            }

            // The next point number is saved as an integer. It is whatever the last mode left in
            // overall_scale, and stays the loaded number if nothing was placed.
            data_model.IntegerValues[BlockDataReader.PointNumberKey] = Convert.ToInt32(overall_scale);
            // The saved placement key comes from the control point object, not from the dialog's
            // PlacemntKey property set in the loop.
            data_model.StringValues[BlockDataReader.PlacementKeyName] = bld_pnt_dlg.NewCOntrolPoint.PlacementKey;
            data_model.SaveIntegerValues();
            data_model.SaveStringValues();
            // The values saved are the ones parsed before the loop, or 0 where parsing failed.
            data_model.DoubleValues[BlockDataReader.ScaleKey] = dScaleXX;
            data_model.DoubleValues[BlockDataReader.AngleKey] = dScaleYY;
            data_model.SaveDoubleValues();

            // Reached only when the loop ends. The Cancel path earlier restores the UCS itself and
            // never takes the lock.
            editor.CurrentUserCoordinateSystem = doc_mtx;
            doc_mtx_lock.Dispose();
        }
#endregion "AutoCAD Commands"
    }
}
