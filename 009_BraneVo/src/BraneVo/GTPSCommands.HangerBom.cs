/*
 * Registers AutoCAD commands that report duct hangers as bill-of-materials tables on a paper-space
 * layout, plus commands that convert 3D faces. One path reads location-point blocks and sorts each
 * into a list for its hanger kind. Each list merges repeats by raising a row count, and one table
 * per non-empty list is stacked downward from a picked point. Another path matches selected block
 * references to named templates and writes their counted parts to an Excel workbook. It then
 * places a single table that is bound to that workbook through a data link. Every command returns
 * at once when its ModuleSecurity check fails.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using JalreTec;
using DRADATOR.Model;
using DRADATOR.Presenter;
using Hangers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using DRADATOR.Presenter.FabricationData;
using System.Windows.Forms;
namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        /// <summary>
        /// Asks for the table point before it takes the document lock or reads any block, so a
        /// cancel at that prompt leaves the drawing unchanged and nothing is counted.
        /// </summary>
        [CommandMethod("GTPS_HangerBom", CommandFlags.Session | CommandFlags.NoBlockEditor)]
        public void HangerBom()
        {
            if (!ModuleSecurity.GTPS())
                return;

            string path = curDoc_.GetClicPath();
            // Substring(6) drops the first six characters of path_ and throws
            // ArgumentOutOfRangeException when path_ is shorter than six characters.
            string localFolder_ = path_.Substring(6) + "\\";

            ProgressLogger log = new ProgressLogger(path);
            // string.Compare with no options is case-sensitive, so only a current layout named
            // exactly "Model" stops the command here.
            if (string.Compare(LayoutManager.Current.CurrentLayout, "Model") == 0)
            {
                Windows.MessageBox("Model space is the current layout\nPlease select another Layout for tables before using this command!!!");
                return;
            }

            var editor2 = curDoc_.Editor;

            PromptPointOptions ppo = new PromptPointOptions("\nEnter insertion point for BOM Table");
            // The pattern also rejects a null result; any status other than OK, such as a cancel,
            // ends the command after logging.
            if (editor2.GetPoint(ppo) is not PromptPointResult ppr || ppr.Status != PromptStatus.OK)
            {
                log.Log("User canceled command");
                return;
            }

            // The command is registered with CommandFlags.Session and so runs in application
            // context; the document must be locked before its database is changed, and the using
            // declaration releases the lock on every exit from the method.
            Autodesk.AutoCAD.ApplicationServices.Document doc = curDoc_;
            using DocumentLock docLock = doc.LockDocument();

            log.Log("Collecting points for Hanger BOM Tables");
            // Anything other than a SelectionSet, including null, ends the command with a message
            // before any table is built.
            if (curDoc_.GetPartition() is not SelectionSet sampledSet)
            {
                log.Log("Error collecting LocationPoint blocks");
                curDoc_.Editor.WriteMessage("\nError selecting LocationPoint blocks !!!\nError HangerBom212");
                return;
            }
            List<LocationPoint> lp = new List<LocationPoint>();
            foreach (ObjectId oid in sampledSet.GetObjectIds())
            {
                DRADATOR.Model.LocationPoint lpt = new DRADATOR.Model.LocationPoint();
                // Only blocks for which CreateLocationPointFromBlk returns true are kept, in
                // selection order, and that order matters because the loop below pairs each point
                // with the one stored just before it.
                if (lpt.CreateLocationPointFromBlk(oid, curDoc_, true))
                    lp.Add(lpt);
            }
            DatabaseConnection.GetHangerTypes(InsulationKind.old);
            lp.SetHgrParameters();
            TrapezeHangerList trapeHangerTable_ = new TrapezeHangerList();
            StrapHangerList strapHangerTable_ = new StrapHangerList();
            RodHangerList rodHangerTable_ = new RodHangerList();
            WireHangerList wireHangerTable_ = new WireHangerList();
            GeneralPointList genLocTable_ = new GeneralPointList();
            // Walks the points from last to first and pairs each hanger point with lp[i - 1]. The
            // trapeze and strap cases decrement i once more, so their partner point is used up and
            // never tallied on its own. With four trapeze points at indexes 0 to 3, i = 3 pairs
            // with 2 and then jumps to 1, and i = 1 pairs with 0 and ends the loop, so points 2
            // and 0 are counted only as partners.
            for (int i = lp.Count -  1; i > -1; i--)
            {
                // A point counts as a hanger only when its text has at least seven characters and
                // contains Trapeze, Strap, Rod or Wire as a whole word, ignoring case. Text that
                // is just "Strap" has five characters and goes to the general table.
                if (!string.IsNullOrEmpty(lp[i].lgTxt) && lp[i].lgTxt.Length >= 7 && Regex.IsMatch(lp[i].lgTxt, "\\bTrapeze\\b|\\bStrap\\b|\\bRod\\b|\\bWire\\b", RegexOptions.IgnoreCase)) //found hanger based location point
                {
                    DuctHangerItem dhi = lp[i].lgHangerItem;
                    // When i is 0 there is no earlier point, so hic stays a new LocationPoint and
                    // the distances below are measured against its loc.
                    LocationPoint hic = new LocationPoint();
                    DuctHangerItem hp2 = new DuctHangerItem();
                    if (i > 0)
                    {
                        hic = lp[i - 1];
                        if (!string.IsNullOrEmpty(hic.lgTxt) && hic.lgTxt.Length >= 7 && Regex.IsMatch(hic.lgTxt, "\\bTrapeze\\b|\\bStrap\\b|\\bRod\\b|\\bWire\\b", RegexOptions.IgnoreCase)) //found previous hanger based location point
                            hp2 = hic.lgHangerItem;
                    }
                    double dist = 0.0;
                    try
                    {
                        // Matches the hanger name exactly; any other name falls to the default
                        // case, where the point is neither counted nor put in the general table.
                        switch (dhi.name)
                        {
                            case ("Trapeze Hanger"):
                                // The first trapeze row is added and sorted, and it gets a
                                // distance only when both points have exactly the same z, because
                                // the doubles are compared with ==.
                                if (trapeHangerTable_.GetCount() == 0)
                                {
                                    trapeHangerTable_.Add(dhi);
                                    trapeHangerTable_.Sort(0);
                                    if (lp[i].loc.z == hic.loc.z)
                                    {
                                        // Math.Round uses the midpoint-to-even rule by default, so
                                        // 12.5 becomes 12 and 13.5 becomes 14.
                                        dist = Math.Round(lp[i].loc.DistFromPointXY(hic.loc));
                                        trapeHangerTable_.SetDistance(0, dist);
                                    }
                                }
                                else
                                {
                                    // Later trapezes compute the distance whatever their elevation
                                    // and use serial plus that distance as the match key. A match
                                    // adds one to the existing row's count, while a new row is
                                    // stored with its distance only when the z values agree.
                                    dist = Math.Round(lp[i].loc.DistFromPointXY(hic.loc));
                                    int itemIndex = trapeHangerTable_.GetItem(dhi.serial, dist);
                                    if (itemIndex != -1)
                                        trapeHangerTable_.AddItem(itemIndex, 1);
                                    else
                                    {
                                        trapeHangerTable_.Add(dhi);
                                        if (lp[i].loc.z == hic.loc.z)
                                        {
                                            dist = Math.Round(lp[i].loc.DistFromPointXY(hic.loc));
                                            trapeHangerTable_.SetDistance(trapeHangerTable_.GetCount() - 1, dist);
                                        }
                                    }
                                }
                                // Skips the partner point that was just used for the distance.
                                i--;
                                break;
                            case ("Strap Hanger"):
                                if (strapHangerTable_.GetCount() == 0)
                                {
                                    strapHangerTable_.Add(dhi);
                                    if (lp[i].loc.z == hic.loc.z)
                                    {
                                        dist = Math.Round(lp[i].loc.DistFromPointXY(hic.loc));
                                        strapHangerTable_.SetDistance(0, dist);
                                    }
                                }
                                else
                                {
                                    dist = Math.Round(lp[i].loc.DistFromPointXY(hic.loc));
                                    // Straps match on group, serial and rounded distance; unlike
                                    // the first trapeze row, the first strap row is not sorted.
                                    int itemIndex = strapHangerTable_.GetItem(dhi.group, dhi.serial, dist);
                                    if (itemIndex != -1)
                                        strapHangerTable_.AddItem(itemIndex, 1);
                                    else
                                    {
                                        strapHangerTable_.Add(dhi);
                                        if (lp[i].loc.z == hic.loc.z)
                                        {
                                            dist = Math.Round(lp[i].loc.DistFromPointXY(hic.loc));
                                            strapHangerTable_.SetDistance(strapHangerTable_.GetCount() - 1, dist);
                                        }
                                    }
                                }
                                i--;
                                break;
                            // Rods match on group and serial only, take no distance and do not
                            // skip the earlier point, so that point is visited on its own next.
                            case ("Rod Hanger"):
                                if (rodHangerTable_.GetCount() == 0)
                                {
                                    rodHangerTable_.Add(dhi);
                                }
                                else
                                {
                                    int itemIndex = rodHangerTable_.GetItem(dhi.group, dhi.serial);
                                    if (itemIndex != -1)
                                        rodHangerTable_.AddItem(itemIndex, 1);
                                    else
                                        rodHangerTable_.Add(dhi);
                                }
                                break;
                            case ("Wire Hanger"):
                                if (wireHangerTable_.GetCount() == 0)
                                {
                                    wireHangerTable_.Add(dhi);
                                }
                                else
                                {
                                    // Wires match only on the value of their HS-1-Hanger
                                    // parameter.
                                    int itemIndex = wireHangerTable_.GetItem(dhi.GetParameterValue("HS-1-Hanger"));
                                    if (itemIndex != -1)
                                        wireHangerTable_.AddItem(itemIndex, 1);
                                    else
                                        wireHangerTable_.Add(dhi);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    catch (System.Exception)
                    {
                        // Rethrows the exception unchanged, which leaves the command; the
                        // using-declared lock is released during the unwind and no table is
                        // written.
                        throw;
                    }
                }
                else
                {
                    // Non-hanger points are grouped by their hanger item's group, one row per
                    // group with a count.
                    DuctHangerItem locItem = lp[i].lgHangerItem;
                    if (genLocTable_.GetCount() == 0)
                        genLocTable_.Add(locItem);
                    else
                    {
                        int itemIndex = genLocTable_.GetItem(locItem.group);
                        if (itemIndex != -1)
                            genLocTable_.AddItem(itemIndex, 1);
                        else
                            genLocTable_.Add(locItem);
                    }
                }
            }
            // Tables are stacked downward from the picked point: each table sits at ipt, and ipt
            // then moves down by that table's height plus 0.25, with z reset to 0. A trapeze table
            // 5 high placed at Y = 20 puts the strap table at Y = 14.75.
            Point3d ipt = ppr.Value;
            if (trapeHangerTable_.GetCount() > 0)
            {
                DuctHangerTable dt = Tables.CreateDuctHangerTable("BOM TRAPEZE HANGERS", ipt, trapeHangerTable_.GetItems(), curDoc_);
                // A failed write only prints a message; the next table is still placed below the
                // height of this one.
                if (!Tables.Write(dt))
                    editor2.WriteMessage("\nError adding Trapeze Hanger bom table to current layout");
                ipt.Set(ipt.X, ipt.Y - ((dt.Height) + 0.25), 0.0);
            }
            if (strapHangerTable_.GetCount() > 0)
            {
                DuctHangerTable dt = Tables.CreateDuctHangerTable("BOM STRAP HANGERS", ipt, strapHangerTable_.GetItems(), curDoc_);
                if (!Tables.Write(dt))
                    editor2.WriteMessage("\nError adding Strap Hanger bom table to current layout");
                ipt.Set(ipt.X, ipt.Y - (dt.Height + 0.25), 0.0);
            }
            if (rodHangerTable_.GetCount() > 0)
            {
                DuctHangerTable dt = Tables.CreateDuctHangerTable("BOM ROD HANGERS", ipt, rodHangerTable_.GetItems(), curDoc_);
                if (!Tables.Write(dt))
                    editor2.WriteMessage("\nError adding Rod Hanger bom table to current layout");
                ipt.Set(ipt.X, ipt.Y - ((dt.Height) + 0.25), 0.0);
            }
            if (wireHangerTable_.GetCount() > 0)
            {
                DuctHangerTable dt = Tables.CreateDuctHangerTable("BOM WIRE HANGERS", ipt, wireHangerTable_.GetItems(), curDoc_);
                if (!Tables.Write(dt))
                    editor2.WriteMessage("\nError adding Wire Hanger bom table to current layout");
                ipt.Set(ipt.X, ipt.Y - ((dt.Height) + 0.25), 0.0);
            }
            if (genLocTable_.GetCount() > 0)
            {
                DuctHangerTable dt = Tables.CreateDuctHangerTable("General Location Points", ipt, genLocTable_.GetItems(), curDoc_);
                if (!Tables.Write(dt))
                    editor2.WriteMessage("\nError adding General Loc Pt Bom table to current layout");
                ipt.Set(ipt.X, ipt.Y - ((dt.Height) + 0.25), 0.0);
            }
            try
            {
                // Releases the lock taken before point collection. The early return after a failed
                // partition or an exception in the hanger loop skips this line; the using releases it then.
                docLock.Dispose();
            }
            catch
            {
            }

        }

        /// <summary>
        /// Counts selected hanger block references against catalog templates, writes the parts
        /// report to an Excel workbook, and inserts a table linked to that workbook that breaks
        /// into pieces whose height is set by two picked points.
        /// </summary>
        [CommandMethod("GTPS_HangerBlockBom", CommandFlags.Session | CommandFlags.NoBlockEditor)]
        public void HangerBlockBom()
        {
            if (!ModuleSecurity.GTPS())
                return;
            if (string.Compare(LayoutManager.Current.CurrentLayout, "Model") == 0)
            {
                DialogResult result = Windows.MessageBox("Model space is the current layout\nPlease select another Layout for tables before using this command!!!");
                return;
            }
            BlockCatalog hlp = new BlockCatalog();
            // With no layer filter, the selection accepts only block references, since DXF code 0
            // "INSERT" is the entity type.
            string[] layerNameFilter = new string[] { "" };
            bool filterLayers = false;
            TypedValue[] tv1 = new TypedValue[] { new(0, "INSERT") };
            // Yes adds a layer filter, No or closing the box keeps all layers, and Cancel ends the
            // command.
            DialogResult dr = Windows.MessageBox("Report Hanger Blocks only on Specific Layers?", "", MessageBoxButtons.YesNoCancel);
            switch (dr)
            {
                case (DialogResult.Yes):
                    OffsetPointsDialog sel = new OffsetPointsDialog(curDoc_);
                    DialogResult result = sel.ShowDialog();
                    // An empty layer list from the dialog leaves the plain INSERT filter in place.
                    layerNameFilter = sel.Layerlist.ToArray();
                    if (layerNameFilter.Length > 0)
                    {
                        filterLayers = true;
                        // The new filter needs room for one entry per layer, the original entries
                        // and four grouping markers. With layers A and B it holds seven entries:
                        // <and, INSERT, <or, A, B, or>, and>.
                        TypedValue[] layerTV = new TypedValue[layerNameFilter.Length + tv1.Length + 4];
                        int index = 0;
                        layerTV.SetValue(new TypedValue(-4, "<and"), index++);
                        Array.Copy(tv1, 0, layerTV, index, tv1.Length);
                        index += tv1.Length;
                        // tv1 now refers to the larger array, whose first part was copied from the
                        // old filter just before.
                        tv1 = layerTV;
                        tv1.SetValue(new TypedValue(-4, "<or"), index++);
                        foreach (string name in layerNameFilter)
                        {
                            tv1.SetValue(new TypedValue((int)DxfCode.LayerName, name), index++);
                        }
                        tv1.SetValue(new TypedValue(-4, "or>"), index++);
                        tv1.SetValue(new TypedValue(-4, "and>"), index++);
                    }
                    break;
                case (DialogResult.No):
                default:
                    break;
                case (DialogResult.Cancel):
                    return;
            }

            SelectionFilter sf = new SelectionFilter(tv1);
            PromptSelectionResult psr = curDoc_.Editor.GetSelection(sf);
            // A cancelled or empty selection leaves Value null or empty and ends the command.
            if (psr.Value == null || psr.Value.Count < 1)
                return;
            Editor ed = curDoc_.Editor;
            {
                PromptPointResult ppr2;
                PromptPointResult ppr3;
                using (Transaction acTrans = curDoc_.GetDatabase().TransactionManager.StartTransaction())
                {
                    ObjectId[] bom_oids = new ObjectId[psr.Value.Count];
                    foreach (ObjectId oid in psr.Value.GetObjectIds())
                    {
                        try
                        {
                            // An exception for one entity is printed, and the loop goes on with
                            // the next selected object.
                            BlockReference br = (acTrans.GetObject(oid, OpenMode.ForRead) as BlockReference);
                            string name;
                            // Names containing an asterisk are read from the referenced block
                            // table record instead; either way, the reference is filed under the
                            // first template whose name compares equal, and blocks that match no
                            // template are ignored.
                            if (br.Name.Contains("*"))
                                name = (acTrans.GetObject(br.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord).Name;
                            else
                                name = br.Name;

                            for (int i = 0; i < hlp.Templates.Count; i++)
                            {
                                if (hlp.Templates[i].Name.CompareTo(name) == 0)
                                {
                                    (hlp.Templates[i].BlockRefs).Add(br);
                                    break;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            curDoc_.Editor.WriteMessage($"\nError Occured:{ex.ToString()}");
                        }
                    }

                    // Nothing has been changed at this point, so committing just ends the read
                    // transaction before returning.
                    if (hlp.TotalSelected() == 0)
                    {
                        curDoc_.Editor.WriteMessage("\nNo Hanger blocks were selected.");
                        acTrans.Commit();
                        return;
                    }

                    PromptPointOptions ppo = new PromptPointOptions("\nEnter insertion point for Excel Table");
                    // The insertion point and the bottom limit point are both required; their
                    // distance later becomes the table's break height.
                    ppr2 = ed.GetPoint(ppo);
                    if (ppr2.Status != PromptStatus.OK)
                    {
                        acTrans.Commit();
                        return;
                    }
                    ppo = new PromptPointOptions("\nEnter bottom limit point for Excel Table");
                    ppr3 = ed.GetPoint(ppo);
                    if (ppr3.Status != PromptStatus.OK)
                    {
                        acTrans.Commit();
                        return;
                    }

                    // Quantities are counted only after both points are accepted and while the
                    // transaction is still open.
                    hlp.CountQuantity(curDoc_);
                    acTrans.Commit();
                }
                Autodesk.AutoCAD.ApplicationServices.Document doc = curDoc_;
                // This lock is not in a using block; it is released by hand on both return paths
                // below.
                DocumentLock docLock = doc.LockDocument();
                // ReportOn returns groups of rows; empty groups are skipped and the rest are
                // joined in order into one sheet of rows.
                List<List<List<string>>> partList = hlp.ReportOn();
                List<List<string>> combPartList = new List<List<string>>();
                for (int index = 0; index < partList.Count; index++)
                {
                    if (partList[index].Count > 0)
                        combPartList.AddRange(partList[index]);
                }

                ExcelApp excelApp_ = new ExcelApp();

                string path = doc.GetClicPath();
                // The file name is formed by plain concatenation with the path, and the path the
                // workbook call returns is checked on disk before any link is made.
                string excelfilepath_ = excelApp_.CreateWorkbook(path + "BOM.xls", combPartList);
                if (!File.Exists(excelfilepath_))
                {
                    DialogResult result = Windows.MessageBox("The excel file could not be created.");
                    docLock.Dispose();
                    return;
                }
                else
                {
                    // An existing data link with the same name is removed first, so running the
                    // command again replaces the link instead of adding a second one under that
                    // name.
                    string name = "APLLocationList";
                    Database acCurDb = curDoc_.GetDatabase();
                    DataLinkManager dm = acCurDb.DataLinkManager;
                    ObjectId dlinkId = dm.GetDataLink(name);
                    if (!dlinkId.IsNull)
                        dm.RemoveDataLink(dlinkId);
                    DataLink dl = new DataLink();
                    dl.DataAdapterId = "AcExcel";
                    dl.Name = name;
                    dl.Description = "APL Location Points";
                    dl.ConnectionString = excelfilepath_;
                    dl.DataLinkOption = DataLinkOption.PersistCache;
                    dl.UpdateOption = dl.UpdateOption | 0x100000;

                    // The link is registered with the manager here and is then added to the
                    // transaction as a new object in the block below.
                    dlinkId = dm.AddDataLink(dl);

                    using (Transaction acTrans = curDoc_.TransactionManager.StartTransaction())
                    {

                        acTrans.AddNewlyCreatedDBObject(dl, true);
                        // Open block table for read
                        BlockTable acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                        // Create Table
                        Table acTable = new Table();

                        // The table takes the drawing's current table style and starts at the
                        // first picked point.
                        acTable.TableStyle = acCurDb.Tablestyle;
                        acTable.Position = ppr2.Value;
                        acTable.BreakOptions = TableBreakOptions.EnableBreaking;
                        // The table breaks into parts no taller than the distance between the two
                        // picked points, with 0.5 between parts. Points 10 apart give parts at
                        // most 10 high.
                        double height = ppr2.Value.DistanceTo(ppr3.Value);
                        acTable.SetBreakHeight(0, height);
                        acTable.BreakSpacing = 0.5;
                        // Binds the data link at the top-left cell with update requested, then
                        // lays the table out before it is appended to the current space, which is
                        // the active layout because Model was ruled out.
                        acTable.Cells[0, 0].SetDataLink(dlinkId, true);

                        acTable.GenerateLayout();

                        // Add table to database and add transaction
                        ObjectId oidt = (acTrans.GetObject(acCurDb.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord).AppendEntity(acTable);
                        acTrans.AddNewlyCreatedDBObject(acTable, true);
                        acTrans.Commit();
                    }
                    docLock.Dispose();
                    // Regenerates the drawing so the new linked table is displayed.
                    ed.Regen();

                    return;
                }
            }
        }

        /// <summary>
        /// Runs the silent timer check after the GTPS check and then passes the string "GTPS_F2P ",
        /// trailing space included, to BlockInserter.Convert.
        /// </summary>
        [CommandMethod("GTPS_ConvFace2Poly", CommandFlags.Session | CommandFlags.NoBlockEditor)]
        public void ConvertFace2Poly()
        {
            if (!ModuleSecurity.GTPS())
                return;
            ModuleSecurity.CheckBBSilentTimer();
            BlockInserter.Convert("GTPS_F2P ", curDoc_);
        }

        [CommandMethod("APL_ConvertFacesToLines", CommandFlags.Session)]
        public void ConvertFacesToLines()
        {
            // Either the EA or the GTPS module allows this command.
            if (!ModuleSecurity.EA() && !ModuleSecurity.GTPS())
                return;

            using DocumentLock docLock = curDoc_.LockDocument();

            ObjectIdCollection FaceEntities = null;

            List<string> items = new List<string>();
            items.Add("All");
            items.Add("Fence");
            // Returns the index of the chosen item, or -1 when the prompt is dismissed, which ends
            // the command.
            int choice = Autodesk.AutoCAD.Internal.Utils.PromptForChoice("Convert all Faces or Fence to select?", "Selection", items);

            if (choice == -1)
            {
                return;
            }

            if (choice == 0)
            {
                FaceEntities = BlockInserter.GetAllFaces(curDoc_);
            }
            else
            {
                Editor editor = curDoc_.Editor;

                PromptSelectionResult promptResult = null;

                // The second choice prompts for a selection limited to 3DFACE entities, with
                // duplicates and sub-selections turned off.
                SelectionFilter faceFilter = new SelectionFilter(new TypedValue[]
                {
                    new TypedValue(0, "3DFACE")
                });

                PromptSelectionOptions selectionOptions = new PromptSelectionOptions()
                {
                    AllowDuplicates = false,
                    AllowSubSelections = false,
                    MessageForAdding = "\nSelect Faces to convert:"
                };

                promptResult = editor.GetSelection(selectionOptions
                    , faceFilter);

                if (promptResult.Value != null)
                {
                    if (promptResult.Value.Count > 0)
                    {
                        FaceEntities = new ObjectIdCollection(promptResult.Value.GetObjectIds());
                    }
                }
            }

            try
            {
                // Nothing is converted when the selection was cancelled or found no faces.
                if (FaceEntities != null && FaceEntities.Count > 0)
                {
                    BlockInserter.ConvertFaceGroupsToLines(curDoc_, FaceEntities);
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // Only Autodesk runtime exceptions are shown in a message box; exceptions of other
                // types propagate out of the command.
                DialogResult result = Windows.MessageBox("An error occured: " + Environment.NewLine + ex.Message);
            }
        }
    }
}
