/*
 * Adds AutoCAD commands and helpers to a partial command class. These export LocationPoint blocks
 * to an Excel workbook that is data-linked into a breaking table, dump one entity's filer values
 * to a text log, run find-and-replace on DESC attributes, pick offset-point rows, insert point
 * blocks, and track BUILDINGCONTROLPOINT references. Both find-and-replace commands build a
 * Find-to-Replace map and pass it to PerformFindAndReplace. CollectBuildingControlBlocks fills
 * _blkDefs, _blkConts and _blkRefs. The handlers wired by AddEventHandlers then keep _blkRefs
 * current as references are appended, erased or unerased. Several members rely on the shared
 * curDoc_ and _db fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using SharedUtils;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.LayerManager;
using Autodesk.AutoCAD.Runtime;
using System.Linq.Expressions;
using DRADATOR.Model;
using DRADATOR.Presenter;
using Hangers;
using CpApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        /// <summary>
        /// Builds a list of string rows: a title row, a header row, then one row per location
        /// point. It saves them as a workbook beside the drawing and inserts a table in the current
        /// space whose first cell is data-linked to that workbook.
        /// </summary>
        [CommandMethod("LORLENEX_ExcelList", CommandFlags.Session | CommandFlags.NoBlockEditor)]
        public void ExcelList()
        {
            if (!ModuleSecurity.IsLicensed()) return;

            string docName = curDoc_.Name;
            ProgressLogger exMsgs = new ProgressLogger(docName);

            // string.Compare here is case-sensitive, so only a layout named exactly "Model" stops
            // the command.
            if (string.Compare(LayoutManager.Current.CurrentLayout, "Model") == 0)
            {
                DialogResult result = MessageBox.Show("Model space is the current layout\nPlease select another Layout for tables before using this command!!!");
                return;
            }

            Editor ed = curDoc_.Editor;
            PromptPointOptions pointOptions = new PromptPointOptions("\nEnter insertion point for Excel Table");

            // The first pick becomes the table position; the command ends with a log entry if it
            // is cancelled.
            PromptPointResult ppr0 = ed.GetPoint(pointOptions);

            Point3d ins_point = new Point3d(0, 0, 0);

            if (ppr0.Status == PromptStatus.OK)
            {
                ins_point = ppr0.Value;
            }
            else
            {
                exMsgs.Log("User canceled command");
                return;
            }

            pointOptions = new PromptPointOptions("\nEnter bottom limit point for Excel Table");

            // The second point is used only for its distance from the first, which becomes the
            // break height. For example, picks at (0,10,0) and (0,2,0) split the table every 8
            // units.
            PromptPointResult ppr1 = ed.GetPoint(pointOptions);

            if (ppr1.Status != PromptStatus.OK)
            {
                exMsgs.Log("User canceled command");
                return;
            }

            // The lock is released explicitly on each later return path and at the end, not by a
            // using block.
            DocumentLock docLock = curDoc_.LockDocument();

            exMsgs.Log("Collecting points for Hanger BOM Tables");

            // A null set means the selection failed, so the command reports it and stops before
            // anything is written.
            SelectionSet ss = SelectionProvider.SelectLocationPoints(curDoc_);

            if (ss == null)
            {
                //Error Occurred

                exMsgs.Log("Error collecting LocationPoint blocks");

                ed.WriteMessage("\nError selecting LocationPoint blocks !!!\nError Excel List 212");

                docLock.Dispose();
                return;
            }

            List<LocationPoint> lps = new List<LocationPoint>();

            // Blocks for which CreateLocationPointFromBlk returns false are skipped without a
            // message.
            foreach (ObjectId id in ss.GetObjectIds())
            {
                LocationPoint lp = new LocationPoint();
                if (lp.CreateLocationPointFromBlk(id, curDoc_, true))
                {
                    lps.Add(lp);
                }
            }

            // SortingBy is assigned before Sort because the comparison reads it. Reversing after
            // the sort gives the table in descending order of that comparison.
            LocationPoint.SortingBy = InsulationKind.Standard;
            lps.Sort();
            lps.Reverse();

            var stable_ = new List<List<string>>();

            // uomSel stays -1 unless the drawing units are inches, which means coordinates are
            // written in raw drawing units.
            bool doGetCordinates = false; int uomSel = -1;

            UnitsValue curInsUnits = curDoc_.Database.Insunits;
            double convFctr = 1;

            doGetCordinates = MessageBox.Show("Include coordinates in table?", "Coordinates", MessageBoxButtons.YesNo) == DialogResult.Yes;

            if (doGetCordinates)
            {
                //get unit of measure convert factor

                while (curInsUnits == UnitsValue.Undefined)
                {
                    curInsUnits = BlockInserter.ShowUnitsDialog();
                }

                if (curInsUnits == UnitsValue.Inches)
                {
                    string msg = "Display coordinates in what Unit of Measure?";
                    string capt = "Coordinates Display UOM";

                    List<string> btns = new List<string>();

                    btns.Add("Architectural Feet");
                    btns.Add("Decimal Feet");
                    btns.Add("Inches");
                    btns.Add("Meters");

                    // Read against the button list by zero-based position, the switch and the
                    // formatting below treat 1 as decimal feet, 2 as inches, 3 as meters and any
                    // other answer as architectural.
                    uomSel = BlockSelectionDialogRunner.getKeyWordUsingWindowsForms(msg, capt, btns);
                }

                // Only 1 and 3 change convFctr; every other value keeps a factor of 1.
                switch (uomSel)
                {
                    case 1:
                        convFctr = UnitsConverter.GetConversionFactor(curInsUnits, UnitsValue.Feet);
                        break;
                    case 3:
                        convFctr = UnitsConverter.GetConversionFactor(curInsUnits, UnitsValue.Meters);
                        break;
                    default:
                        break;
                }
            }

            //Headers
            stable_.Add(new List<string>() { "APL", "Point List" });
            if (doGetCordinates)
            {
                stable_.Add(new List<string>() { "Number", "Description", "X (E)", "Y (N)", "Z" });
            }
            else
            {
                stable_.Add(new List<string>() { "Number", "Description" });
            }

            for (int i = 0; i < lps.Count; i++)
            {
                LocationPoint lp = lps[i];

                List<string> sl = new List<string>();

                sl.Add(lp.PointString);
                sl.Add(lp.PointDesc);

                if (doGetCordinates)
                {
                    string X; string Y; string Z;

                    // Raw values are rounded to three places, so an Easting of 1234.56789 becomes
                    // "1234.568". With uomSel 1 in an inch drawing, the factor converts inches to
                    // feet, so 1200 becomes "100".
                    if (uomSel == -1 || uomSel == 2)
                    {
                        X = Math.Round(lp.Easting, 3).ToString();
                        Y = Math.Round(lp.Northing, 3).ToString();
                        Z = Math.Round(lp.Elevation, 3).ToString();
                    }
                    else if (uomSel == 1 || uomSel == 3)
                    {
                        X = Math.Round(lp.Easting * convFctr, 3).ToString();
                        Y = Math.Round(lp.Northing * convFctr, 3).ToString();
                        Z = Math.Round(lp.Elevation * convFctr, 3).ToString();
                    }
                    else
                    {
                        // Architectural text is made from the unconverted values with precision 5;
                        // this branch catches every selection other than -1, 1, 2 and 3.
                        X = Converter.DistanceToString(lp.Easting, DistanceUnitFormat.Architectural, 5).ToString();
                        Y = Converter.DistanceToString(lp.Northing, DistanceUnitFormat.Architectural, 5).ToString();
                        Z = Converter.DistanceToString(lp.Elevation, DistanceUnitFormat.Architectural, 5).ToString();
                    }

                    sl.Add(X);
                    sl.Add(Y);
                    sl.Add(Z);
                }

                stable_.Add(sl);
            }


            // The workbook name is the full drawing name with ".xls" appended, so "plan.dwg"
            // yields "plan.dwg.xls". Success is judged by the file existing afterwards.
            ExcelApp ea = new ExcelApp();
            string xlPath = curDoc_.Name;
            string nPath = ea.CreateWorkbook(xlPath + ".xls", stable_);

            if (!File.Exists(xlPath + ".xls"))
            {
                DialogResult result = MessageBox.Show("The excel file could not be created.");
                docLock.Dispose();
                return;
            }

            string xlDBName = "APLLocationList";

            //Create Datalink and attach to Table
            Database xlDB = curDoc_.Database;

            DataLinkManager DLM = xlDB.DataLinkManager;

            // Any link already named APLLocationList is removed so the new link carries the
            // current workbook path.
            ObjectId dlid = DLM.GetDataLink(xlDBName);

            if (dlid != ObjectId.Null)
            {
                DLM.RemoveDataLink(dlid);
            }

            DataLink dl = new DataLink();

            dl.DataAdapterId = "AcExcel";

            dl.Name = xlDBName;
            dl.Description = "APL Location Points";

            dl.ConnectionString = xlPath + ".xls";

            dl.DataLinkOption = DataLinkOption.PersistCache;

            // The OR keeps the update flags the new link already has and adds AllowSourceUpdate.
            dl.UpdateOption = dl.UpdateOption | (int)UpdateOption.AllowSourceUpdate;

            dlid = DLM.AddDataLink(dl);

            Transaction acTrans = curDoc_.TransactionManager.StartTransaction();

            using (Transaction acT = acTrans)
            {
                // The link added through the manager is also registered with this transaction as a
                // newly created object.
                acTrans.AddNewlyCreatedDBObject(dl, true);

                BlockTable bt1 = (BlockTable)acTrans.GetObject(xlDB.BlockTableId, OpenMode.ForRead);

                Table acTable = new Table();
                acTable.TableStyle = xlDB.Tablestyle;
                acTable.Position = ins_point;
                Point3d pt1 = new Point3d(ins_point.X, ins_point.Y, ins_point.Z);
                Point3d pt2 = new Point3d(ppr1.Value.X, ppr1.Value.Y, ppr1.Value.Z);

                // Breaking splits the table into fragments at the break height, and
                // RepeatTopLabels repeats the top label rows in each fragment. Fragments are 0.5
                // units apart.
                acTable.BreakOptions = TableBreakOptions.EnableBreaking | TableBreakOptions.RepeatTopLabels;

                double rwht = pt1.DistanceTo(pt2);

                acTable.SetBreakHeight(0, rwht);
                acTable.BreakSpacing = 0.5;

                // Linking cell (0,0) fills the table from the workbook. GenerateLayout then sizes
                // rows and columns before the table is appended to the current space.
                acTable.Cells[0, 0].SetDataLink(dlid, true);

                acTable.GenerateLayout();

                ObjectId tblId = ((BlockTableRecord)acTrans.GetObject(xlDB.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(acTable);

                acTrans.AddNewlyCreatedDBObject(acTable, true);
                acT.Commit();
            }

            docLock.Dispose();
            ed.UpdateScreen();
        }

        /// <summary>
        /// Fetches the active document itself rather than using curDoc_, since the method is
        /// static. It appends a dump of the picked entity's filer values to a log next to the
        /// drawing.
        /// </summary>
        [CommandMethod("LORLENEX_ItemInfo", CommandFlags.Session)]
        public static void CreateFilerReport()
        {
            if (!ModuleSecurity.IsLicensed()) return;

            Document curDoc_ = CpApp.DocumentManager.MdiActiveDocument;

            Editor ed = curDoc_.Editor;

            // The log name is the drawing name with its file extension replaced by
            // ".ValrelioInfo".
            string outFile = Path.ChangeExtension(curDoc_.Name, ".ValrelioInfo");
            ed.WriteMessage(outFile + "\n");

            PromptEntityOptions optEnt = new PromptEntityOptions("Select an object to dump");

            PromptEntityResult entRes = null;

            // The prompt repeats only while the status is Error, such as a pick on empty space. A
            // cancel leaves the loop, and then nothing is written.
            do
            {
                entRes = ed.GetEntity(optEnt);
                optEnt.Message = "\nNo object selected. Select an object to dump";
            } while (entRes.Status == PromptStatus.Error);

            if (entRes.Status == PromptStatus.OK)
            {
                // DwgOut feeds the entity's data into this filer, which keeps doubles, integers,
                // points and strings in separate lists.
                var fil_ = new GTP_Entity.EntFiler();

                string oType = "";

                using (Transaction trans = curDoc_.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Any exception while opening or writing out the entity aborts the
                        // transaction and returns before the log is touched.
                        Entity dxf = (Entity)trans.GetObject(entRes.ObjectId, OpenMode.ForRead);
                        oType = dxf.GetType().ToString();
                        dxf.DwgOut(fil_);
                        trans.Commit();
                    }
                    catch (System.Exception)
                    {
                        trans.Abort();
                        return;
                    }
                }

                // The writer opens in append mode, so each run adds a new time-stamped section to
                // the same file.
                using (var sw = new StreamWriter(outFile, true))
                {
                    sw.WriteLine("Log Time Stamp:\t" + DateTime.Now.ToShortDateString() + "\t" + DateTime.Now.ToString());

                    sw.WriteLine(oType);

                    int i = 0;

                    sw.WriteLine("");
                    sw.WriteLine("");

                    i = 0;
                    sw.WriteLine("[DOUBLES]");
                    sw.WriteLine("");
                    // Each section numbers its values from 0 in the order the filer received them,
                    // for example "[0]: 1.5".
                    foreach (double d in fil_.entDoubles)
                    {
                        sw.WriteLine("[" + i.ToString() + "]: " + d.ToString());
                        i++;
                    }

                    sw.WriteLine("");
                    sw.WriteLine("");

                    i = 0;
                    sw.WriteLine("[INTEGERS]");
                    sw.WriteLine("");
                    foreach (int j in fil_.entIntegers)
                    {
                        sw.WriteLine("[" + i.ToString() + "]: " + j.ToString());
                        i++;
                    }

                    sw.WriteLine("");
                    sw.WriteLine("");

                    i = 0;
                    sw.WriteLine("[POINTS]");
                    sw.WriteLine("");
                    foreach (Point3d pt in fil_.entPoints)
                    {
                        sw.WriteLine("[" + i.ToString() + "]: " + pt);
                        i++;
                    }

                    sw.WriteLine("");
                    sw.WriteLine("");

                    i = 0;
                    sw.WriteLine("[STRINGS]");
                    sw.WriteLine("");
                    foreach (string s in fil_.entStrings)
                    {
                        sw.WriteLine("[" + i.ToString() + "]: " + s);
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Reads comma-separated row indexes into the FindReplaceTable and runs those rows'
        /// Find/Replace pairs. For example, "0, 3,99" with a four-row table uses rows 0 and 3;
        /// int.TryParse allows the surrounding spaces.
        /// </summary>
        [CommandMethod("LORLENEX_FindAndReplace2", CommandFlags.Session | CommandFlags.NoBlockEditor)]
        public void FindAndReplace2()
        {
            if (!ModuleSecurity.IsLicensed()) return;

            Editor ed = curDoc_.Editor;

            //get and parse command string
            PromptStringOptions pso = new PromptStringOptions("\nEnter command string (F&R Indexes):");

            string cmds = ed.GetString(pso).StringResult;

            string[] indxs = cmds.Split(',');

            Hashtable FindReplaceMap = new Hashtable();

            System.Data.DataTable FindReplace = VALRELIO.DataLib.GetCurrent().FindReplaceTable;

            for (int i = 0; i < indxs.Length; i++)
            {
                int j = -1;

                // Parts that are not integers, are negative or are past the last row are skipped
                // silently.
                if (int.TryParse(indxs[i], out j))
                {
                    if (j >= 0)
                    {
                        if (j < FindReplace.Rows.Count)
                        {
                            System.Data.DataRow drw = FindReplace.Rows[j];

                            // Set by key, so an index typed twice keeps one entry; of two chosen rows
                            // with the same Find text the later one wins.
                            FindReplaceMap[drw["Find"]] = drw["Replace"];
                        }
                    }

                }
            }

            // If no index was valid, the method ends without prompting for a selection.
            if (FindReplaceMap.Count > 0)
            {
                PerformFindAndReplace(FindReplaceMap);
            }
        }

        /// <summary>
        /// Gets the Find-to-Replace map from FindReplaceForm, which is given a BlockDataReader for
        /// the current document. The map is applied only when the form closes with OK.
        /// </summary>
        [CommandMethod("LORLENEX_FindAndReplace", CommandFlags.Session | CommandFlags.NoBlockEditor)]
        public void FindAndReplace()
        {
            if (!ModuleSecurity.IsLicensed()) return;

            BlockDataReader frm = new BlockDataReader(curDoc_);
            FindReplaceForm uiPrm = new FindReplaceForm();
            uiPrm.Data = frm;

            DialogResult res = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(uiPrm);

            if (uiPrm.DialogResult != DialogResult.OK) return;

            PerformFindAndReplace(uiPrm.Replacements);

        }

        /// <summary>
        /// Applies the map to the DESC attribute of each selected location point block. The tag
        /// test is case-sensitive, and the matching is case-insensitive through
        /// FindReplaceForm.ToPattern. Afterwards it shows how many blocks changed.
        /// </summary>
        private void PerformFindAndReplace(Hashtable FindReplaceMap)
        {
            SelectionSet ss = SelectionProvider.SelectLocationPoints(curDoc_);

            if (ss == null)
            {
                return;
            }
            Editor ed = curDoc_.Editor;

            Hashtable foundpoints = new Hashtable();

            RegexOptions rxOpt = new RegexOptions();

            rxOpt |= RegexOptions.IgnoreCase;

            DocumentLock docLock = curDoc_.LockDocument();

            using (Transaction trans = curDoc_.Database.TransactionManager.StartTransaction())
            {

                foreach (ObjectId id in ss.GetObjectIds())
                {
                    // An exception on one block is written to the command line and the loop goes
                    // on, so changes already made are still committed.
                    try
                    {

                        BlockReference blockRef = (BlockReference)trans.GetObject(id, OpenMode.ForRead);

                        AttributeCollection attColl = blockRef.AttributeCollection;
                        foreach (ObjectId ablock in attColl)
                        {
                            AttributeReference ar = (AttributeReference)trans.GetObject(ablock, OpenMode.ForRead);
                            if (ar.Tag.ToString() == "DESC")
                            {
                                // Keys are tried in Hashtable enumeration order, which is not
                                // insertion order. The first matching key replaces every
                                // occurrence in that attribute, and the break means no other key
                                // is tried on it.
                                foreach (string fnd in FindReplaceMap.Keys)
                                {
                                    string rg = FindReplaceForm.ToPattern(fnd);
                                    if (Regex.IsMatch(ar.TextString, rg, rxOpt))
                                    {
                                        // The replacement is regex replacement text, so a "$" in
                                        // it is read as a substitution.
                                        string val = Regex.Replace(ar.TextString, rg, FindReplaceMap[fnd].ToString(), rxOpt);
                                        ar.UpgradeOpen();
                                        ar.TextString = val;
                                        ar.DowngradeOpen();

                                        // The table is keyed by block id, so the final count is a
                                        // number of blocks, not attributes.
                                        foundpoints.Add(id, null);

                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        ed.WriteMessage("\nError Occured:" + ex.Message);
                    }
                }

                // All attribute edits are committed together in this one transaction.
                trans.Commit();
            }

            docLock.Dispose();

            int cnt = foundpoints.Count;

            DialogResult result = MessageBox.Show(cnt.ToString() + " points have been modified.");
        }

        /// <summary>
        /// Overwrites the caller's dof with the current OffsetPointsTable. It shows the distinct
        /// point types from column 0 and returns one row index per selected type. The list is empty
        /// when the table is null or has no rows, or when nothing is selected.
        /// </summary>
        public static List<int> GetOffsetPtSelection(ref System.Data.DataTable dof)
        {
            List<int> selIndx = new List<int>();

            dof = VALRELIO.DataLib.GetCurrent().OffsetPointsTable;

            if (dof != null)
            {
                if (dof.Rows.Count > 0)
                {
                    Document curDoc_ = CpApp.DocumentManager.MdiActiveDocument;

                    List<string> ptTypes = new List<string>();

                    for (int i = 0; i < dof.Rows.Count; i++)
                    {
                        // Distinct types are collected case-sensitively, so "a" and "A" both
                        // appear in the dialog.
                        string ptType = (string)dof.Rows[i].ItemArray[0];

                        if (!ptTypes.Contains(ptType))
                        {
                            ptTypes.Add(ptType);
                        }
                    }

                    // The upper-case copy holds every row's type in table order, so the index
                    // returned is the first row of that type. The display list is sorted apart
                    // from this copy, and a selected item is upper-cased before it is looked up in
                    // the copy.
                    List<string> selTypes = dof.Rows.Cast<System.Data.DataRow>().Select(r => (string)r.ItemArray[0]).ToList();

                    for (int i = 0; i < selTypes.Count; i++)
                    {
                        selTypes[i] = selTypes[i].ToUpper();
                    }

                    ptTypes.Sort();

                    // SelectedItems is read whatever the dialog result is.
                    var mForm = new OffsetPointsDialog(curDoc_);
                    mForm.Text = "Included Offset Pts";

                    mForm.Size = new System.Drawing.Size(250, 350);
                    mForm.ColumnCount = 2;
                    mForm.Items.AddRange(ptTypes);

                    DialogResult result = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(mForm);

                    foreach (string s in mForm.SelectedItems)
                    {
                        // For rows typed [B, a, B, A], the upper-cased copy is [B, A, B, A].
                        // Selecting "a" or "A" returns 1, and selecting "B" returns 0.
                        int j = selTypes.IndexOf(s.ToUpper());

                        if (j > -1)
                        {
                            selIndx.Add(j);
                        }
                    }
                }
            }

            return selIndx;
        }

        /// <summary>
        /// Uses the active document's block insertion with empty strings for the type,
        /// layer-attribute and object arguments, where InsertLocPtBlockMS forwards caller values.
        /// </summary>
        public static ErrorStatus InsertBldConPtBlockMS(string dataPath, string BlkName, ref Point3d ptPos, ref Scale3d scale, string Layer, string PointString, string Northing, string Easting, string Elevation, string PointDesc, double TextHeight, string ptRole)
        {
            Document doc = CpApp.DocumentManager.MdiActiveDocument;

            return doc.InsertBldConPtBlock(dataPath, BlkName, ref ptPos, ref scale, Layer, PointString, "", PointDesc, TextHeight, "", ptRole, "");
        }

        /// <summary>
        /// Forwards every argument unchanged to the active document's InsertBldConPtBlock.
        /// </summary>
        public static ErrorStatus InsertLocPtBlockMS(string dataPath, string BlkName, ref Point3d ptPos, ref Scale3d scale, string Layer, string PointString, string ptType, string PointDesc, double TextHeight, string layerAtt, string ptRole, string ptObj)
        {
            Document doc = CpApp.DocumentManager.MdiActiveDocument;

            return doc.InsertBldConPtBlock(dataPath, BlkName, ref ptPos, ref scale, Layer, PointString, ptType, PointDesc, TextHeight, layerAtt, ptRole, ptObj);
        }

        /// <summary>
        /// Always appends to the model space of the given database, whatever space is current. The
        /// entity has to be new and not yet in a database for AppendEntity to accept it.
        /// </summary>
        public static void AddToDatabase(Entity ent, Database db)
        {
            Transaction acTrans = db.TransactionManager.StartTransaction();

            using (Transaction acT = acTrans)
            {
                BlockTable bt = (BlockTable)acTrans.GetObject(db.BlockTableId, OpenMode.ForRead, false);

                BlockTableRecord btr =
                  (BlockTableRecord)acTrans.GetObject(bt[BlockTableRecord.ModelSpace],
                                                 OpenMode.ForWrite, false);

                ObjectId entId = btr.AppendEntity(ent);

                acTrans.AddNewlyCreatedDBObject(ent, true);
                acT.Commit();
            }
        }

        /// <summary>
        /// Does nothing if no BUILDINGCONTROLPOINT definition exists. Nothing is cleared first, so
        /// a second call adds the same ids again.
        /// </summary>
        private void CollectBuildingControlBlocks()
        {
            Transaction acTrans = _db.TransactionManager.StartTransaction();
            using (Transaction acT = acTrans)
            {
                BlockTable bt = (BlockTable)acTrans.GetObject(_db.BlockTableId, OpenMode.ForRead);

                if (bt.Has("BUILDINGCONTROLPOINT"))
                {
                    ObjectId blkDefId = bt["BUILDINGCONTROLPOINT"];

                    _blkDefs.Add(blkDefId); //add this definition to the collection;

                    BlockTableRecord btr =
                      (BlockTableRecord)acTrans.GetObject(blkDefId,
                                                     OpenMode.ForRead);
                    // _blkConts gets the id of every entity inside the definition, not the
                    // references.
                    foreach (ObjectId id in btr)
                    {
                        int i = _blkConts.Add(id);
                    }

                    // The arguments request only direct references, with ids validated.
                    foreach (ObjectId blkRefId in btr.GetBlockReferenceIds(true, true))
                    {
                        int i = _blkRefs.Add(blkRefId);
                    }
                }

                acT.Commit();
            }
        }

        /// <summary>
        /// Each call adds another subscription to every event, so calling it twice would run each
        /// handler twice.
        /// </summary>
        private void AddEventHandlers()
        {
            _db.ObjectAppended += new ObjectEventHandler(OnBlockReferenceAdded);
            _db.ObjectErased += new ObjectErasedEventHandler(OnObjectErased);
            _db.ObjectModified += new ObjectEventHandler(OnBlockMoved);
            _db.BeginDeepCloneTranslation += new IdMappingEventHandler(OnBlockContentsCloned);
            _db.BeginDeepClone += new IdMappingEventHandler(OnBlockContentsExploding);
            curDoc_.CommandWillStart += new CommandEventHandler(OnExplodeCommand);
        }

        /// <summary>
        /// Newly appended references are tracked only when their definition was recorded in
        /// _blkDefs.
        /// </summary>
        private void OnBlockReferenceAdded(object sender, ObjectEventArgs e)
        {
            BlockReference have_it = (e.DBObject as BlockReference);
            if (have_it != null)
            {
                if (_blkDefs.Contains(have_it.BlockTableRecord))
                {
                    int i = _blkRefs.Add(have_it.ObjectId);
                }
            }
        }
        /// <summary>
        /// While _exploding is set, erase and unerase events leave _blkRefs alone. When Erased is
        /// false the object is being unerased, for example by undo, so a reference to a tracked
        /// definition is added back.
        /// </summary>
        private void OnObjectErased(object sender, ObjectErasedEventArgs e)
        {
            if (_exploding)
                return;

            BlockReference have_it = (e.DBObject as BlockReference);
            if (have_it != null)
            {
                if (e.Erased)
                {
                    if (_blkRefs.Contains(have_it.ObjectId))
                    {
                        _blkRefs.Remove(have_it.ObjectId);
                    }
                }
                else
                {
                    if (_blkDefs.Contains(have_it.BlockTableRecord))
                    {
                        int i = _blkRefs.Add(have_it.ObjectId);
                    }
                }
            }
        }

    }
}
