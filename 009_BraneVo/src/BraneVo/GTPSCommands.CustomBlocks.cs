/*
 * Adds AutoCAD commands that read LocationPoint data from references of the GTP_BlockInsert block
 * and insert a numbered locator block at each point, plus a command that opens a settings dialog.
 * GTPS_NumCust does the main work. Inside one transaction it groups references, narrows them with
 * an option prompt and optional layer and block-name dialogs, reads a LocationPoint from each
 * stored reference and moves its point by the owning reference's BlockTransform. After the
 * transaction it numbers the points per MEP system from saved counters and creates layers. It then
 * inserts blocks under a document lock and saves the advanced counters and layer lists through
 * BlockDataReader. GTPS_LocCust does a similar read and transform into a local list, and every
 * command returns at once when the license check fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using System.Collections;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Windows;
using Rectangle = System.Drawing.Rectangle;

using Autodesk.AutoCAD.Runtime;
using Microsoft.Win32;
using System.Windows.Media;
using Autodesk.AutoCAD.Colors;

using DRADATOR.Model;
using Hangers;


namespace BraneVo
{
    public partial class GTPSCommands : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        /// <summary>
        /// Session lets the command run from the application context and NoBlockEditor keeps it out
        /// of the block editor. The method groups every reference of GTP_BlockInsert by Name,
        /// keeping each reference's id and insertion point. For every reference of each grouped
        /// name, it adds each stored point whose id yields a LocationPoint, transformed by that
        /// reference's BlockTransform, to listMD5RotPts.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_LocCust", Autodesk.AutoCAD.Runtime.CommandFlags.NoBlockEditor | Autodesk.AutoCAD.Runtime.CommandFlags.Session)]   
        public void TestLocateCustBlocks()
        {
            //mostly used to locate customer blocks found within the non-generic "GTP_BlockInsert" block 

            if (!ModuleSecurity.LicenseValidation())
            {
                return;
            }

            // Receives stored insertion points after each is moved by an outer reference's
            // BlockTransform.
            List<Point3d> listMD5RotPts = new List<Point3d>();
            List<List<ObjectId>> listobjContInBlockCollection = new List<List<ObjectId>>();

            List<List<Point3d>> listPtsContainedInBlockRef = new List<List<Point3d>>();

            // listBlockName, listPtsContainedInBlockRef and listobjContInBlockCollection are
            // parallel: index i in each belongs to the same name, so all three must grow together.
            List<string> listBlockName = new List<string>();

            var docDb = curDoc_.Database;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction transDB =
                docDb.TransactionManager.StartTransaction())
            {
                BlockTable blkTbl = (BlockTable)transDB.GetObject(docDb.BlockTableId, OpenMode.ForRead);

                // Without a GTP_BlockInsert definition nothing is collected and the transaction
                // simply commits.
                if (blkTbl.Has("GTP_BlockInsert"))
                {
                    BlockTableRecord blkRec = (BlockTableRecord)transDB.GetObject(blkTbl["GTP_BlockInsert"], OpenMode.ForRead);

                    // false asks for nested references as well as direct ones, and true forces
                    // valid ids; the same call is repeated below for each grouped name.
                    IEnumerator attRefEnum = blkRec.GetBlockReferenceIds(false, true).GetEnumerator();

                    int listItem;


                    while (attRefEnum.MoveNext())
                    {
                        ObjectId innerObj = (ObjectId)attRefEnum.Current;

                        BlockReference ms = (BlockReference)transDB.GetObject(innerObj, OpenMode.ForRead);

                        // Linear, case-sensitive lookup; an unseen name opens a new slot at the
                        // same index in all three parallel lists.
                        listItem = listBlockName.IndexOf(ms.Name);

                        if (listItem == -1)
                        {
                            listItem = listBlockName.Count;
                            listBlockName.Add(ms.Name);
                            listPtsContainedInBlockRef.Add(new List<Point3d>());
                            listobjContInBlockCollection.Add(new List<ObjectId>());
                        }

                        listobjContInBlockCollection[listItem].Add(innerObj);

                        listPtsContainedInBlockRef[listItem].Add(ms.Position);
                        ms.Dispose();
                    }

                    for (int i = 0; i < listBlockName.Count; i++)
                    {
                        string strBlkName = listBlockName[i];

                        // blkRec and attRefEnum are reused to walk every reference, nested
                        // included, of the grouped name.
                        blkRec = (BlockTableRecord)transDB.GetObject(blkTbl[strBlkName], OpenMode.ForRead);

                        attRefEnum = blkRec.GetBlockReferenceIds(false, true).GetEnumerator();

                        while (attRefEnum.MoveNext())
                        {
                            ObjectId innerObj = (ObjectId)attRefEnum.Current;

                            BlockReference ms = (BlockReference)transDB.GetObject(innerObj, OpenMode.ForRead);

                            // Every stored point of group i is paired with every reference of that
                            // name, so 3 stored points and 2 references give up to 6 transformed
                            // points.
                            for (int j = 0; j < listPtsContainedInBlockRef[i].Count; j++)
                            {

                                // The read only gates the point: the LocationPoint itself is
                                // discarded and the stored Position of that reference is
                                // transformed instead.
                                if (SharedInstance354.TryRead(new LocationPoint(), listobjContInBlockCollection[i][j], curDoc_, true))
                                {
                                    Point3d ptLocal = (Point3d)listPtsContainedInBlockRef[i][j];

                                    Point3d ptMD5 = new Point3d(ptLocal.X,
                                        ptLocal.Y,
                                        ptLocal.Z);

                                    listMD5RotPts.Add(ptMD5.TransformBy(ms.BlockTransform));
                                }
                            }

                            ms.Dispose();

                        }
                        blkRec.Dispose();


                    }
                }

                // Commit ends a pass that opened objects only for read.
                transDB.Commit();
            }
        }

        /// <summary>
        /// Finds LocationPoints inside GTP_BlockInsert references, numbers them per MEP system and
        /// inserts a locator block at each. Positions of pick-set blocks that carry a POINTNUMBER
        /// attribute form an exclusion list, so a spot already marked by such a block gets no new
        /// number.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_NumCust", Autodesk.AutoCAD.Runtime.CommandFlags.NoBlockEditor | Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void LocateCustLocBlocks()
        {
            if (!ModuleSecurity.LicenseValidation())
            {
                return;
            }

            // A null result skips the exclusion scan below.
            SelectionSet selSet = SelectionProvider.GetPickSet(curDoc_);


            // Positions of selected blocks with a POINTNUMBER attribute; a transformed
            // LocationPoint found in this list is skipped later.
            List<Point3d> listMD5RotPts = new List<Point3d>();
            List<List<ObjectId>> listobjContInBlockCollection = new List<List<ObjectId>>();
            // World-space LocationPoints that pass every filter; they are sorted, numbered and
            // inserted after the transaction.
            List<LocationPoint> LocationObjList = new List<LocationPoint>();

            List<List<Matrix3d>> listMatInBlockCollection = new List<List<Matrix3d>>();

            // listBlockName, listMatInBlockCollection and listobjContInBlockCollection are
            // parallel by index, so every add and removal below touches all three at the same
            // index.
            List<string> listBlockName = new List<string>();

            var docDb = curDoc_.Database;

            using (Autodesk.AutoCAD.DatabaseServices.Transaction trans4 = docDb.TransactionManager.StartTransaction())
            {
                if (selSet != null)
                {
                    foreach (ObjectId objID1 in selSet.GetObjectIds())
                    {
                        // Look For PointNumber Attribute
                        try
                        {
                            // The cast throws for a selected object that is not a block reference;
                            // the catch reports it and the loop moves on to the next id.
                            BlockReference br1 = (BlockReference)trans4.GetObject(objID1, OpenMode.ForRead);

                            foreach (ObjectId attId in br1.AttributeCollection)
                            {
                                // Tags are trimmed and then matched with exact case, and the first
                                // hit ends the scan so each block adds its position at most once.
                                if (((AttributeReference)trans4.GetObject(attId, OpenMode.ForRead)).Tag.Trim() == "POINTNUMBER")
                                {
                                    //found it
                                    listMD5RotPts.Add(br1.Position);
                                    break;
                                }
                            }
                        }
                        catch (
                        System.Exception ex4)
                        {
                            // Reports the failure for this one object without stopping the
                            // command.
                            curDoc_.Editor.WriteMessage("\nError Occured:" + ex4.ToString());
                        }
                    }
                }

                BlockTable blkTbl = (BlockTable)trans4.GetObject(docDb.BlockTableId, OpenMode.ForRead);

                if (blkTbl.Has("GTP_BlockInsert"))
                {
                    BlockTableRecord blkRec = (BlockTableRecord)trans4.GetObject(blkTbl["GTP_BlockInsert"], OpenMode.ForRead);

                    IEnumerator attRefEnum4 = blkRec.GetBlockReferenceIds(false, true).GetEnumerator();

                    while (attRefEnum4.MoveNext())
                    {
                        ObjectId obj = (ObjectId)attRefEnum4.Current;

                        BlockReference br1 = (BlockReference)trans4.GetObject(obj, OpenMode.ForRead);

                        // Only names that contain GTP_BLOCKINSERT, ignoring case, and do not end
                        // in MODEL_SPACE are grouped; other references are just disposed.
                        if (br1.Name.ToUpperInvariant().Contains("GTP_BLOCKINSERT"))
                        {

                            if (!br1.Name.ToUpperInvariant().EndsWith("MODEL_SPACE"))//DO NOT INCLUDE DIRECT BLOCKS ON MODEL
                            {
                                // A result of -1 marks an unseen name and opens a new slot in the
                                // three parallel lists.
                                int listItem = ValueConverter.GetStringListIndex(listBlockName, br1.Name);

                                if (listItem == -1)
                                {
                                    listItem = listBlockName.Count;

                                    listBlockName.Add(br1.Name);

                                    listMatInBlockCollection.Add(new List<Matrix3d>());
                                    listobjContInBlockCollection.Add(new List<ObjectId>());
                                }

                                listobjContInBlockCollection[listItem].Add(obj);

                                // Later the matrix list is used only for its count, which always
                                // equals the number of stored ids in the same group.
                                listMatInBlockCollection[listItem].Add(br1.BlockTransform);
                            }


                        }
                        br1.Dispose();
                    }



                    // Upper-cased layer names from the layer dialog; when it stays empty, every
                    // layer passes the filter below.
                    List<string> lat_switch = new List<string>();

                    string message1b = "Number All insert pts, filter by Layer, or filter by BlockName";
                    string value1b = "APL";

                    List<string> options1b = new List<string>();

                    options1b.Add("All");
                    options1b.Add("Layer");
                    options1b.Add("BlockName");
                    options1b.Add("Layer + BlockName");

                    // Returns the index into options1b: 0 All, 1 Layer, 2 BlockName, 3 Layer +
                    // BlockName, or -1 on cancel.
                    int switch_1 = BlockSelectionDialogRunner.GetStringOptionKeyWord(message1b, value1b, options1b);

                    // Cancel commits the read-only transaction before returning, so the drawing is
                    // left as it was.
                    if (switch_1 == -1)
                    {
                        //canceled
                        trans4.Commit();

                        return;
                    }

                    // Options 1 and 3 both apply the layer filter.
                    if (switch_1 == 1 || switch_1 == 3)
                    {
                        //FILTER BY LAYER------------------------
                        OffsetPointsDialog dlg1b = new OffsetPointsDialog(curDoc_);

                        // Show the dialog
                        DialogResult result1b = dlg1b.ShowDialog();
                        // listBox_2 is taken as the chosen layers whatever the dialog result; an
                        // empty list means no layer filter applies later.
                        lat_switch = dlg1b.listBox_2;

                        for (int i = 0; i < lat_switch.Count; i++)
                        {
                            // Upper-cased to match the ent.Layer.ToUpper() comparison below.
                            lat_switch[i] = lat_switch[i].ToUpper();
                        }

                    }
                    // Options 2 and 3 both apply the block-name filter.
                    if (switch_1 == 2 || switch_1 == 3)
                    {

                        //FILTER BY BLOCKNAME-----------
                        OffsetPointsDialog dlg1c = new OffsetPointsDialog();
                        dlg1c.Text = "Select Block/s:";

                        dlg1c.int_ = -1;

                        List<string> newList = listBlockName.ToList();

                        // The dialog offers only the grouped names found above.
                        dlg1c.listBox_1.AddRange(newList);

                        // Show the dialog
                        dlg1c.ShowDialog();


                        // Unlike the layer dialog, choosing no block ends the whole command.
                        if (dlg1c.listBox_2.Count == 0)
                        {
                            //empty list, do not continue, cancel
                            trans4.Commit();
                            return;
                        }

                        newList = dlg1c.listBox_2.ToList();

                        for (int i = 0; i < newList.Count; i++)
                        {

                            newList[i] = newList[i].ToUpper();
                        }
                        //if listBlockName contains an element NOT in newList remove that index from listBlockName.  
                        //This is important to match listBlockList elements/index with obj index count
                        for (int i = listBlockName.Count - 1; i >= 0; i--)
                        {
                            // Walking backwards keeps RemoveAt from shifting indices still to
                            // visit: with names A, B, C and only B chosen, index 2 and then 0 go,
                            // leaving B at index 0 in all three lists.
                            string item_ = listBlockName[i];

                            if (!newList.Contains(item_.ToUpper()))
                            {
                                listBlockName.RemoveAt(i);
                                listMatInBlockCollection.RemoveAt(i);
                                listobjContInBlockCollection.RemoveAt(i);
                            }
                        }
                    }

                    int r1;
                    for (int i = 0; i < listBlockName.Count; i++)
                    {
                        string strBlkName = listBlockName[i];

                        // Each remaining name is looked up again to visit all of its references,
                        // nested included.
                        blkRec = (BlockTableRecord)trans4.GetObject(blkTbl[strBlkName], OpenMode.ForRead);

                        attRefEnum4 = blkRec.GetBlockReferenceIds(false, true).GetEnumerator();

                        while (attRefEnum4.MoveNext())
                        {
                            ObjectId objId1 = (ObjectId)attRefEnum4.Current;

                            Entity ent = trans4.GetObject(objId1, OpenMode.ForRead) as Entity;

                            // Erased references are skipped, and entities that are not block
                            // references fail the as-cast check below.
                            if (!ent.IsErased)
                            {
                                if (ent != null)
                                {

                                    BlockReference blk1 = ent as BlockReference;

                                    if (blk1 != null)
                                    {


                                        // Every stored id of group i is read against this
                                        // reference, so a group of n ids with m references gives n
                                        // times m reads.
                                        for (r1 = 0;
                                             r1 < listMatInBlockCollection[i].Count;
                                             r1++)
                                        {
                                            // A fresh LocationPoint per read, because each one
                                            // that passes is kept in LocationObjList and must not
                                            // be shared.
                                            LocationPoint location = new LocationPoint();

                                            if (SharedInstance354.TryRead(location, listobjContInBlockCollection[i][r1], curDoc_, true))
                                            {

                                                // The filter checks the layer of the reference being
                                                // walked (ent), not of the stored reference.
                                                if (lat_switch.Count == 0 || lat_switch.Contains(ent.Layer.ToUpper()))
                                                {
                                                    // ms refers to the same object as location, so
                                                    // setting ms.Point moves location's point to its
                                                    // world position.
                                                    LocationPoint ms = location;

                                                    Point3d ptLocation = location.Point;
                                                    ms.Point = ptLocation.TransformBy(blk1.BlockTransform);

                                                    // Points equal to a POINTNUMBER block position from
                                                    // the pick set are left out, so already numbered
                                                    // spots are not numbered twice.
                                                    if (!listMD5RotPts.Contains(location.Point))
                                                    {

                                                        LocationObjList.Add(location);
                                                    }
                                                }


                                            }


                                        }

                                        blk1.Dispose();
                                    }


                                }

                            }

                        }
                        blkRec.Dispose();
                    }




                }

                // Only reads happen in this transaction; all writing happens after it under a
                // document lock.
                trans4.Commit();
            }



            // Covers a cancel as well as a drawing with no matching data; in that case nothing is
            // inserted or saved.
            if (LocationObjList.Count == 0)
            {
                //Canceled or no location points found.
                return;
            }

            BlockDataReader dlg = new BlockDataReader(
                curDoc_);

            System.Collections.Generic.Dictionary<string, double> gtp_settings;

            gtp_settings = dlg.GetSettings();

            // Fallbacks when the settings lack a key: 4.0 for the block scale and 6.0 for the
            // offset text height.
            double dtxt_ht = 4.0;
            double oftxt_ht = 6.0;
            if (gtp_settings.Count > 0)
            {
                double settingValue;
                if (gtp_settings.ContainsKey(BlockDataReader.s_textsize))
                {
                    settingValue = gtp_settings[BlockDataReader.s_textsize];
                    // The stored double is round-tripped through a string; a failed parse leaves
                    // the height at 0.
                    double.TryParse(settingValue.ToString(), out dtxt_ht);
                }

                if (gtp_settings.ContainsKey(BlockDataReader.s_ofsettextsize))
                {
                    settingValue = gtp_settings[BlockDataReader.s_ofsettextsize];
                    double.TryParse(settingValue.ToString(), out oftxt_ht);
                }
            }

            PlacementOptions options = new PlacementOptions();

            // These starting values are the PlacementOptions defaults of each service; they are
            // used only when the saved numbers lack a key.
            double duct = options.DuctCode;
            double pipe = options.PipeCode;
            double slvpt = options.SleeveCode;
            double mstr_wall = options.WallCode;
            double electri = options.ConduitCode;
            double mstr_hngr = options.MaxPoints;

            // Saved next numbers per service, keyed by BlockDataReader constants; each found key
            // replaces the fallback above.
            Dictionary<string, int> gtp_numbers = dlg.GetNumbers();

            if (gtp_numbers.Count > 0)
            {
                if (gtp_numbers.ContainsKey(BlockDataReader.s_ductnumber))
                {
                    duct = gtp_numbers[BlockDataReader.s_ductnumber];
                }


                if (gtp_numbers.ContainsKey(BlockDataReader.s_pipenumber))
                {
                    pipe = gtp_numbers[BlockDataReader.s_pipenumber];
                }

                if (gtp_numbers.ContainsKey(BlockDataReader.s_shelterpipenumber))
                {
                    slvpt = gtp_numbers[BlockDataReader.s_shelterpipenumber];
                }

                if (gtp_numbers.ContainsKey(BlockDataReader.s_wallnumber))
                {
                    mstr_wall = gtp_numbers[BlockDataReader.s_wallnumber];
                }

                if (gtp_numbers.ContainsKey(BlockDataReader.s_elecnumber))
                {
                    electri = gtp_numbers[BlockDataReader.s_elecnumber];
                }

                if (gtp_numbers.ContainsKey(BlockDataReader.s_hangernumber))
                {
                    mstr_hngr = gtp_numbers[BlockDataReader.s_hangernumber];
                }
            }

            // Sort uses LocationPoint's own comparison with SortingBy set to None first, and the
            // resulting order decides which point gets which number.
            LocationPoint.SortingBy = InsulationKind.None;

            LocationObjList.Sort();

            dlg.LoadDuctLayers();
            dlg.LoadPipeLayers();
            dlg.LoadSleeveLayers();
            dlg.LoadWallLayers();
            dlg.LoadElecLayers();
            dlg.LoadHangerLayers();

            // Copies let growth be detected below by comparing counts with the loaded lists.
            List<string> listDuctLayers = dlg.ductLayers_.ToList();
            List<string> listPipeLayers = dlg.pipeLayers_.ToList();
            List<string> listSleeveLayers = dlg.sleeveLayers_.ToList();
            List<string> listWallLayers = dlg.wallLayers_.ToList();
            List<string> listElecLayers = dlg.elecLayers_.ToList();
            List<string> listHangerLayers = dlg.hangerLayers_.ToList();

            // Distinct layers of the items, each created before any block is inserted.
            List<string> listModelLayers = new List<string>();

            string blkString = "";
            string strTheLayer = "";

            foreach (LocationPoint item in LocationObjList)
            {

                if (item.MEPTYPE == DRADATOR.MEPsystem.DUCT)
                {
                    // Post-increment hands out the current value and leaves the counter at the
                    // next free number: a duct counter of 100 with three duct points gives 100,
                    // 101, 102 and ends at 103, which is saved.
                    item.Number = duct++;

                    strTheLayer = options.DuctHangerLayer;
                    blkString = options.DuctHangerName;
                }
                else if (item.MEPTYPE == DRADATOR.MEPsystem.ELEC)
                {

                    item.Number = electri++;

                    strTheLayer = options.ElectricalHangerLayer;
                    blkString = options.HangerPointName;
                }
                else if (item.MEPTYPE == DRADATOR.MEPsystem.SLEEVE)
                {
                    item.Number = slvpt++;

                    strTheLayer = options.SleeveLayer;
                    blkString = options.SleeveName;
                }
                else if (item.MEPTYPE == DRADATOR.MEPsystem.PIPE)
                {
                    item.Number = pipe++;

                    strTheLayer = options.PipeHangerLayer;
                    blkString = options.PipeHangerName;

                }
                else if (item.MEPTYPE == DRADATOR.MEPsystem.WALL)
                {
                    item.Number = mstr_wall++;

                    strTheLayer = options.WallLayer;
                    blkString = options.WallName;
                }
                else if (item.MEPTYPE == DRADATOR.MEPsystem.HANGER)
                {
                    item.Number = mstr_hngr++;

                    strTheLayer = options.HangerLayer;
                    blkString = options.HangerName;
                }

                // An item whose MEPTYPE matches no branch gets no new number and takes blkString
                // and strTheLayer left by the previous item, or empty strings when it comes first.
                if (item.Name == "")
                {
                    item.Name = blkString;
                }

                if (item.Layer == "")
                {
                    item.Layer = strTheLayer;
                }

                if (!listModelLayers.Contains(item.Layer))
                {
                    listModelLayers.Add(item.Layer);
                }

                // Records the item's layer under its service so the layer is saved for that
                // service.
                switch (item.MEPTYPE)
                {
                    case DRADATOR.MEPsystem.DUCT:
                        if (!listDuctLayers.Contains(item.Layer))
                        {
                            listDuctLayers.Add(item.Layer);
                        }
                        break;
                    case DRADATOR.MEPsystem.ELEC:
                        if (!listElecLayers.Contains(item.Layer))
                        {
                            listElecLayers.Add(item.Layer);
                        }
                        break;
                    case DRADATOR.MEPsystem.SLEEVE:
                        if (!listSleeveLayers.Contains(item.Layer))
                        {
                            listSleeveLayers.Add(item.Layer);
                        }
                        break;
                    case DRADATOR.MEPsystem.PIPE:
                        if (!listPipeLayers.Contains(item.Layer))
                        {
                            listPipeLayers.Add(item.Layer);
                        }
                        break;
                    case DRADATOR.MEPsystem.WALL:
                        if (!listWallLayers.Contains(item.Layer))
                        {
                            listWallLayers.Add(item.Layer);
                        }
                        break;
                    case DRADATOR.MEPsystem.HANGER:
                        if (!listHangerLayers.Contains(item.Layer))
                        {
                            listHangerLayers.Add(item.Layer);
                        }
                        break;
                }
            }

            // The copied lists only grow, so a count difference means new layers were added and
            // the stored entry is replaced.
            if (listDuctLayers.Count != dlg.ductLayers_.Count)
            {
                dlg.layerSettings_[BlockDataReader.s_ductlayers] = listDuctLayers;
            }
            if (listPipeLayers.Count != dlg.pipeLayers_.Count)
            {
                dlg.layerSettings_[BlockDataReader.s_pipelayers] = listPipeLayers;
            }
            if (listSleeveLayers.Count != dlg.sleeveLayers_.Count)
            {
                dlg.layerSettings_[BlockDataReader.s_sleevelayers] = listSleeveLayers;
            }
            if (listWallLayers.Count != dlg.wallLayers_.Count)
            {
                dlg.layerSettings_[BlockDataReader.s_walllayers] = listWallLayers;
            }
            if (listElecLayers.Count != dlg.elecLayers_.Count)
            {
                dlg.layerSettings_[BlockDataReader.s_eleclayers] = listElecLayers;
            }
            if (listHangerLayers.Count != dlg.hangerLayers_.Count)
            {
                dlg.layerSettings_[BlockDataReader.s_hangerlayers] = listHangerLayers;
            }

            // Session commands run in the application context, so the document is locked before
            // layers and blocks are written.
            DocumentLock docLock = curDoc_.LockDocument();

            foreach (string item in listModelLayers)
            {
                // Creates each collected layer in the active space of the active document.
                BlockInserter.CreateLayer(curDoc_, item, ActiveSpaceReader.GetActiveSpace(ActiveDocumentProvider.GetActiveDocument()));
            }

            // Uniform scale equal to the text height, for example 4.0 on all three axes.
            Scale3d scaleValue = new Scale3d(dtxt_ht);

            //Create Locator Block using LocationPoints
            string textLocationFolder = path_.Substring(6);
            // path_ loses its first six characters and is then normalized, trimmed and ended with
            // a backslash to serve as the folder for LocBlockMake.
            textLocationFolder = PathNormalizer.Normalize(textLocationFolder).Trim();
            textLocationFolder = textLocationFolder + "\\";

            foreach (LocationPoint item in LocationObjList)
            {

                Point3d ptItemCoord = item.Point;

                // Inserts one LocationPoint block per item at its world point with the item's
                // layer, description, unit name, name and notify value; a non-OK status is
                // reported and the loop goes on.
                if (LocationPointInserter.LocBlockMake(textLocationFolder, "LocationPoint",
                                                    ref ptItemCoord, ref scaleValue,
                                                    item.Layer,
                                                    item.Description,
                                                    item.UnitName, item.Name,
                                                    oftxt_ht, "", item.Notify,
                                                    "") != ErrorStatus.OK)
                {
                    curDoc_.Editor.WriteMessage("\nError finding LocationPoint block !!!");
                }
            }

            // Remove then Add overwrites the entry whether or not the key existed, since Add alone
            // throws on an existing key; each counter is cast back to int.
            dlg.gtp_numbers_.Remove(BlockDataReader.s_ductnumber);
            dlg.gtp_numbers_.Add(BlockDataReader.s_ductnumber, (int)duct);

            dlg.gtp_numbers_.Remove(BlockDataReader.s_pipenumber);
            dlg.gtp_numbers_.Add(BlockDataReader.s_pipenumber, (int)pipe);

            dlg.gtp_numbers_.Remove(BlockDataReader.s_shelterpipenumber);
            dlg.gtp_numbers_.Add(BlockDataReader.s_shelterpipenumber, (int)slvpt);

            dlg.gtp_numbers_.Remove(BlockDataReader.s_wallnumber);
            dlg.gtp_numbers_.Add(BlockDataReader.s_wallnumber, (int)mstr_wall);

            dlg.gtp_numbers_.Remove(BlockDataReader.s_elecnumber);
            dlg.gtp_numbers_.Add(BlockDataReader.s_elecnumber, (int)electri);

            dlg.gtp_numbers_.Remove(BlockDataReader.s_hangernumber);
            dlg.gtp_numbers_.Add(BlockDataReader.s_hangernumber, (int)mstr_hngr);

            // Persists the advanced counters and any grown layer lists; this runs only if no
            // earlier step threw.
            dlg.SaveNumbers();
            dlg.SaveSettings();

            // Releases the lock taken before the inserts.
            docLock.Dispose();
        }

        /// <summary>
        /// Opens the settings dialog modally after the license check; with only Session set, this
        /// command, unlike the other two, is not barred from the block editor.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_Settings", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void GTPSettings()
        {
            //bring up settings

            if (!ModuleSecurity.LicenseValidation())
            {
                return;
            }

            new SettingsDialog().ShowDialog();
        }

    }
}
