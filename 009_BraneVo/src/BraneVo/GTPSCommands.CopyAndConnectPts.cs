/*
 * Provides AutoCAD commands that work on location-point block references. A shared filter reduces
 * a selection to blocks that carry a POINTNUMBER attribute and turns each one into a
 * LocationPoint. The copy command collects the selected points and catalog blocks, then lets the
 * user place copies repeatedly through a jig. Each copy gets new numbers from per-system counters
 * that are read from the drawing and written back when the command ends. The connect command
 * repeatedly asks for a selection and draws geometry between the points, wrapping each result in
 * an undo mark; a separate command reports whether a license is present.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DRADATOR;
using DRADATOR.Model;
using Hangers;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using DialogResult = System.Windows.Forms.DialogResult;

namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        /// <summary>
        /// Remove all elements from objId list that are not locationpoints, slevees, duct, pipes, or walls
        /// </summary>
        /// <param name="ObjIds">list of objectIDs selected by a user</param>
        /// <param name="LPOnly">True: only location points will exist; False: any VALRELIO items will exist</param>
        public static List<LocationPoint> FilterOutNonVALRELIOBlocks(ObjectId[] ObjIds, bool LPOnly)
        {
            List<LocationPoint> locPts = new List<LocationPoint>();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database database = doc.Database;
            // Objects are only opened for read, and the transaction is committed once every id has
            // been examined.
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId objId in ObjIds)
                {
                    try
                    {
                        // An id that is not a block reference makes this cast throw; the catch
                        // below reports it and the loop moves on to the next id.
                        BlockReference br = (BlockReference)transaction.GetObject(objId, OpenMode.ForRead);
                        foreach (ObjectId arId in br.AttributeCollection)
                        {
                            AttributeReference ar = (AttributeReference)transaction.GetObject(arId, OpenMode.ForRead);
                            // Only blocks with an attribute tagged POINTNUMBER are considered; a
                            // zero result from Compare counts as a match.
                            if (ar.Tag.Compare("POINTNUMBER") == 0)
                            {
                                LocationPoint g = new LocationPoint();
                                // LocationPt decides, using LPOnly, whether the block qualifies,
                                // and returning false drops it. Both paths break, so each block
                                // adds at most one entry even if it has several POINTNUMBER
                                // attributes.
                                if (!g.LocationPt(objId, doc, LPOnly))
                                    break;
                                locPts.Add(g);

                                break;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // A failure on one object is written to the command line and does not stop
                        // the remaining ids from being processed.
                        doc.Editor.WriteMessage("\nError Occured:" + ex.ToString());
                    }
                }
                transaction.Commit();
            }
            return locPts;
        }

        #region License Reporter

        /// <summary>
        /// Writes "1" when either a network or a standalone license is reported and "0" otherwise,
        /// with no newline, to the editor of the curDoc_ document.
        /// </summary>
        [CommandMethod("APL_LicenseState", CommandFlags.Transparent | CommandFlags.Session | CommandFlags.NoUndoMarker)]
        public void ReportLicenseState()
        {
            string tempStr = "";

            if (ModuleSecurity.IsNetworkLicensed())
                tempStr = "1";
            else if (ModuleSecurity.IsStandaloneLicensed())
                tempStr = "1";
            else
                tempStr = "0";

            curDoc_.Editor.WriteMessage(tempStr);
        }

        #endregion

        #region Copy

        [CommandMethod("GTPS_CopyPts", CommandFlags.Session)]
        public void CopyPtPattern()
        {
            // The command returns silently unless a standalone license is reported; a network
            // license alone does not let it run.
            if (!ModuleSecurity.IsStandaloneLicensed())
                return;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Builds the folder passed to LocPointConst from path_ via dropLast and
            // GetDirectoryName, always ending in a backslash.
            string path = Generic.dropLast(path_, 6);
            path = Generic.Backslash(Path.GetDirectoryName(path)) + "\\";

            // The selection only accepts INSERT entities, so every picked object is a block
            // reference.
            TypedValue[] filterlist = new TypedValue[] { new TypedValue((int)DxfCode.Start, "INSERT") };
            SelectionFilter filter = new SelectionFilter(filterlist);
            PromptSelectionOptions proSelOptions = new PromptSelectionOptions();
            PromptSelectionResult proSelRes;
            proSelOptions.MessageForAdding = "\nSelect Location Points and Hangers to copy";
            proSelRes = doc.Editor.GetSelection(proSelOptions, filter);
            SelectionSet _acSSet_ = proSelRes.Value;

            // Value is null when the selection prompt is cancelled or nothing is picked.
            if (_acSSet_ == null || _acSSet_.Count < 1)
                return;

            // LPOnly is false here, so every qualifying item is kept, not just location points.
            List<LocationPoint> locPts = new List<LocationPoint>(FilterOutNonVALRELIOBlocks(_acSSet_.GetObjectIds(), false));//full list, with dims and landmarks

            // The returned vector is used only to test whether the user is viewing straight down
            // the world Z axis.
            Vector3d vect = Generic.acdbUcs2Wcs(doc.Editor);
            BlockCatalog VC = new BlockCatalog();

            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId objId in _acSSet_.GetObjectIds())
                {
                    try
                    {
                        BlockReference br = (BlockReference)transaction.GetObject(objId, OpenMode.ForRead);
                        string blkName;
                        // Dynamic block references carry anonymous names containing "*", so the
                        // name of the dynamic block definition is matched instead.
                        if (br.Name.Contains("*"))//anonymous
                            blkName = (transaction.GetObject(br.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord).Name;
                        else
                            blkName = br.Name;

                        for (int i = 0; i < VC.Templates.Count; i++)
                        {
                            // Template keys are compared with the upper-cased block name, so only
                            // upper-case keys can ever match; each block is added to at most one
                            // template.
                            if (string.Compare(VC.Templates[i].Key, blkName.ToUpper()) == 0)
                            {
                                VC.Templates[i].Value.Add(br);
                                break;
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        doc.Editor.WriteMessage("\nError Occured:" + ex.ToString());
                    }
                }

                transaction.Commit();
            }

            // This check runs after the catalog blocks were collected, so with no location points
            // the command ends even when hangers were selected.
            if (locPts.Count == 0)
            {
                DialogResult idk0 = System.Windows.Forms.MessageBox.Show("No valid Location points found.");
                return;
            }

            BlockDataReader nNumbers = new BlockDataReader(doc);

            //#################################################################
            //##                                                             ##
            //##         IT's TIME TO MOVE THOSE LOCATION POINTS             ##
            //##                check out that jig                           ##
            //##                                                             ##
            //#################################################################
            PointCopyJig jig = new PointCopyJig { CurDoc = doc, LocPts = locPts };

            // The jig is anchored on the first location point, and the picked base point is stored
            // as its displacement below.
            jig.BasePoint = new Point3d(locPts[0].Point.X, locPts[0].Point.Y, locPts[0].Point.Z);
            jig.Mode = 0;

            PromptResult jigResult3;

            PromptPointOptions ppo = new PromptPointOptions("\nSelect Base point:");
            PromptPointResult pointRes;
            pointRes = doc.Editor.GetPoint(ppo);
            if (pointRes.Status != PromptStatus.OK)
                return;

            jig.displacement = pointRes.Value;

            jigResult3 = null;

            bool ignoreElevChange = false;

            //check to see if we're directly above or below the pointset, our elevations could be bananas
            if (vect.IsParallelTo(new Vector3d(0, 0, 1)))
            {
                string msgStr = "You are in a top down view, which can produce erratic elevation values, would you like to force Point elevations to stay at their original values?";
                string msgCapt = "Ignore elevation changes?";
                List<string> opts = new List<string>();
                opts.Add("Yes");
                opts.Add("No");
                // Choice index 0 is "Yes", so only that choice makes copies keep their original Z
                // values.
                ignoreElevChange = (AutoCorrectMsgWindow.AskForChoice(msgStr, msgCapt, opts) == 0);
            }

            // Each counter starts at its PlacementOptions default and is replaced by the value
            // saved in the drawing when that key exists; dims start at 1.
            PlacementOptions options = new PlacementOptions();
            double ductNum = options.DuctCode;
            double pipeNum = options.PipeCode;
            double sleeveNum = options.SleeveCode;
            double wallNum = options.WallCode;
            double elecNum = options.ConduitCode;
            double hangerNum = options.MaxPoints;
            double dimsNum = 1;
            Dictionary<string, int> nextIds = nNumbers.ReadNextNumbers();
            if (nextIds.Count > 0)
            {
                if (nextIds.ContainsKey(BlockDataReader.DuctKey))
                    ductNum = nextIds[BlockDataReader.DuctKey];
                if (nextIds.ContainsKey(BlockDataReader.PipeKey))
                    pipeNum = nextIds[BlockDataReader.PipeKey];
                if (nextIds.ContainsKey(BlockDataReader.SleeveKey))
                    sleeveNum = nextIds[BlockDataReader.SleeveKey];
                if (nextIds.ContainsKey(BlockDataReader.WallKey))
                    wallNum = nextIds[BlockDataReader.WallKey];
                if (nextIds.ContainsKey(BlockDataReader.ElecKey))
                    elecNum = nextIds[BlockDataReader.ElecKey];
                if (nextIds.ContainsKey(BlockDataReader.HangerKey))
                    hangerNum = nextIds[BlockDataReader.HangerKey];
                if (nextIds.ContainsKey(BlockDataReader.DimsKey))
                    dimsNum = nextIds[BlockDataReader.DimsKey];
            }

            //setup for naming according to division
            Generic.SetSortMode(InsulationKind.Numerical);
            // Points are resequenced and laid out before their coordinates are captured, so
            // cpts[i] always belongs to locPts[i] in the loop below.
            LocationPoint.ReSequencePointIds(locPts);
            Generic.LocationPointLayout(locPts);

            // These original positions are used to restore Z values and to compute the offset that
            // moves catalog blocks.
            List<Point3d> cpts = new List<Point3d>(); //original coordinates
            for (int i = 0; i < locPts.Count; i++)
                cpts.Add(locPts[i].Point);

            DocumentLock docLock;
            // Each Drag returns once; None or Cancel ends the loop. Otherwise copies are written
            // only when the jig has set SavePts, using the locPts positions as the jig left them.
            while (true)
            {
                jigResult3 = doc.Editor.Drag(jig);

                if (jigResult3.Status == PromptStatus.None || jigResult3.Status == PromptStatus.Cancel)
                    break;

                if (jig.SavePts)
                {
                    // The command is registered with the Session flag, so the document is locked
                    // explicitly before blocks are inserted.
                    docLock = doc.LockDocument();

                    //redraw points if we shifted point elevations even though we were top down
                    if (ignoreElevChange)
                    {
                        for (int i = 0; i < locPts.Count; i++)
                        {
                            // Only Z is reset; X and Y keep the dragged position.
                            locPts[i].Point = new Point3d(locPts[i].Point.X, locPts[i].Point.Y, cpts[i].Z);
                        }

                    }

                    //Add new Ids to our loc pts
                    int lastId = -1;
                    int lastMinorId = -1;
                    foreach (LocationPoint g in locPts)
                    {
                        // A fractional number whose integer part equals the previous point's
                        // original integer keeps its fraction on that point's new number. Example:
                        // points 4, 4.1, 4.2 and 5 with the duct counter at 20 become 20, 20.1,
                        // 20.2 and 21. A lone 7.5 takes a whole counter value instead.
                        if ((g.PLineNum % 1) > 0 && (int)g.PLineNum == lastId)
                        {
                            g.PLineNum = lastMinorId + (g.PLineNum % 1);
                        }
                        else
                        {
                            lastId = (int)g.PLineNum;
                            // Each system type draws from its own counter. The counters are not
                            // reset between saves, so every placed copy gets fresh numbers, and
                            // the renumbered values stay in locPts for the next round.
                            switch (g.SystemType)
                            {
                                case MEPsystem.DUCT:
                                    g.PLineNum = ductNum++;
                                    break;
                                case MEPsystem.ELEC:
                                    g.PLineNum = elecNum++;
                                    break;
                                case MEPsystem.SLEEVE:
                                    g.PLineNum = sleeveNum++;
                                    break;
                                case MEPsystem.PIPE:
                                    g.PLineNum = pipeNum++;
                                    break;
                                case MEPsystem.WALL:
                                    g.PLineNum = wallNum++;
                                    break;
                                case MEPsystem.HANGER:
                                    g.PLineNum = hangerNum++;
                                    break;
                                case MEPsystem.NONE:
                                    g.PLineNum = dimsNum++;
                                    break;
                            }
                            lastMinorId = (int)g.PLineNum;
                        }

                        //Create Loc points at these new locations
                        Point3d zero = g.Point;
                        Scale3d scale = g.Scale;
                        // Points with no system type become BuildingControlPoint blocks that also
                        // receive their Y, X and Z as text. All others become LocationPoint
                        // blocks; position and scale are passed by ref.
                        ErrorStatus esLP = g.SystemType == MEPsystem.NONE ? ReconstructBlocks.LocPointConst(path, "BuildingControlPoint", ref zero, ref scale,
                            g.DivNum, g.Description, zero.Y.ToString(), zero.X.ToString(), zero.Z.ToString(), g.PLineNum, g.BusNumber, g.Rotation)
                            :
                            ReconstructBlocks.LocPointConst(path, "LocationPoint", ref zero, ref scale,
                            g.DivNum, g.Description, g.PanelName, g.PLineNum, g.BusNumber, "", g.Rotation, "");

                        // On failure the lock is released and the command returns before the
                        // counters are saved, so numbers used so far are not written back.
                        if (esLP != ErrorStatus.OK)
                        {
                            doc.Editor.WriteMessage("\nError creating LocationPoint block !!!");
                            docLock.Dispose();
                            return;
                        }
                    }

                    // Catalog blocks are moved by the offset between the first point's original
                    // position and its current position.
                    if (VC.BlockCount() > 0)
                        VC.TransformBlocks(doc, cpts[0].GetVectorTo(locPts[0].Point));

                    docLock.Dispose();
                    // Clearing the flag makes the next Drag wait for another save request before
                    // anything is written.
                    jig.SavePts = false;
                }
            }

            // After the loop the counters are written back. Each key is removed before it is added
            // so Add never throws on an existing key, and the double counters are truncated to
            // int.
            docLock = doc.LockDocument();
            nNumbers.NextNumbers.Remove(BlockDataReader.DuctKey);
            nNumbers.NextNumbers.Add(BlockDataReader.DuctKey, (int)ductNum);
            nNumbers.NextNumbers.Remove(BlockDataReader.PipeKey);
            nNumbers.NextNumbers.Add(BlockDataReader.PipeKey, (int)pipeNum);
            nNumbers.NextNumbers.Remove(BlockDataReader.SleeveKey);
            nNumbers.NextNumbers.Add(BlockDataReader.SleeveKey, (int)sleeveNum);
            nNumbers.NextNumbers.Remove(BlockDataReader.WallKey);
            nNumbers.NextNumbers.Add(BlockDataReader.WallKey, (int)wallNum);
            nNumbers.NextNumbers.Remove(BlockDataReader.ElecKey);
            nNumbers.NextNumbers.Add(BlockDataReader.ElecKey, (int)elecNum);
            nNumbers.NextNumbers.Remove(BlockDataReader.HangerKey);
            nNumbers.NextNumbers.Add(BlockDataReader.HangerKey, (int)hangerNum);
            nNumbers.NextNumbers.Remove(BlockDataReader.DimsKey);
            nNumbers.NextNumbers.Add(BlockDataReader.DimsKey, (int)dimsNum);
            nNumbers.Save();
            docLock.Dispose();
        }

        #endregion

        #region Connect Pts

        [CommandMethod("GTPS_ConnectPts", CommandFlags.Session)]
        public void ConnectPtPattern()
        {
            if (!ModuleSecurity.IsStandaloneLicensed())
                return;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // The COM document object is called by late-bound reflection below to open and close
            // undo marks.
            object oMyDoc = doc.GetAcadDocument();
            string path = Generic.dropLast(path_, 6);
            path = Generic.Backslash(Path.GetDirectoryName(path)) + "\\";

            PromptSelectionResult proSelRes = null;
            TypedValue[] filterlist = new TypedValue[] { new TypedValue((int)DxfCode.Start, "INSERT") };
            SelectionFilter filter = new SelectionFilter(filterlist);
            PromptSelectionOptions proSelOptions = new PromptSelectionOptions();
            proSelOptions.MessageForAdding = "\nSelect Location Points to connect";
            proSelRes = doc.Editor.GetSelection(proSelOptions, filter);
            SelectionSet _acSSet_ = proSelRes.Value;

            if (_acSSet_ == null || _acSSet_.Count < 1)
                return;


            //which way do you want to do this?
            string msgStr = "Connect in Numerical order, or connect all points?";
            string msgCapt = "Connection Style";
            List<string> opts = new List<string>();
            opts.Add("Numerical");
            opts.Add("All");
            // Index 0 is Numerical and 1 is All; a negative result means the dialog was dismissed,
            // which ends the command.
            int nda = AutoCorrectMsgWindow.AskForChoice(msgStr, msgCapt, opts);
            if (nda < 0)
                return;

            //we want this to run indefinately until someone cancels
            int useType = -1;
            if (nda == 0)
            {
                msgStr = "Connect points with?";
                msgCapt = "Connection Object";
                List<string> types = new List<string>();
                types.Add("Line");
                types.Add("PolyLine");
                types.Add("Spline");
                useType = AutoCorrectMsgWindow.AskForChoice(msgStr, msgCapt, types);
                if (useType < 0)
                    return;
            }

            bool firstTime = true;
            // One lock is held for the whole selection loop and released only around the queued
            // undo command and at the end.
            DocumentLock docLock = doc.LockDocument();
            while (_acSSet_ != null && (proSelRes.Status == PromptStatus.OK || proSelRes.Status == PromptStatus.Keyword))
            {
                // A Keyword result sends "_Undo 1" to reverse the last undo group, but only when
                // firstTime is false. The lock is dropped around the call and taken again
                // afterwards.
                if (proSelRes.Status == PromptStatus.Keyword)
                {
                    //undo the last connection and reset the loop
                    if (!(firstTime))
                    {
                        docLock.Dispose();
                        doc.SendStringToExecute("_Undo 1", true, false, false);
                        docLock = doc.LockDocument();
                    }
                }
                else
                {
                    List<LocationPoint> locPts = new List<LocationPoint>(FilterOutNonVALRELIOBlocks(_acSSet_.GetObjectIds(), true));//full list, with dims and landmarks

                    // With fewer than two valid points a message is shown and the loop goes on to
                    // prompt for the next selection.
                    if (locPts.Count < 2)
                    {
                        DialogResult idk0 = System.Windows.Forms.MessageBox.Show("No valid Location points found, or less than 2 points selected.");
                    }
                    else
                    {
                        // The undo mark groups everything created for this selection so one undo
                        // step reverses the whole connection.
                        object oA = oMyDoc.GetType().InvokeMember("StartUndoMark", BindingFlags.InvokeMethod, null, oMyDoc, null);


                        Point3dCollection points = new Point3dCollection();
                        // All mode traces a single path that runs out from each point to every
                        // other point and back. For points A, B, C the vertices are A C A B A B C
                        // A C B C, so every pair is joined at least once.
                        if (nda == 1)
                        {
                            for (int i = 0; i < locPts.Count; i++)
                            {
                                points.Add(locPts[i].Point);
                                for (int j = 0; j < locPts.Count; j++)
                                {
                                    if (j == i || j == (i + 1))//skip already connected things, or itself
                                        continue;

                                    int tmpJ = points.Add(locPts[j].Point);
                                    int tmpI = points.Add(locPts[i].Point);
                                }
                            }

                            // The polyline is a simple, open 3D polyline added to model space.
                            Polyline3d dimLn3d = new Polyline3d(Poly3dType.SimplePoly, points, false);
                            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                            {
                                BlockTable bTa = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead, false);
                                ObjectId bt_recUpid = (tr.GetObject(bTa[BlockTableRecord.ModelSpace], OpenMode.ForWrite, false) as BlockTableRecord).AppendEntity(dimLn3d);
                                tr.AddNewlyCreatedDBObject(dimLn3d, true);
                                tr.Commit();
                            }
                        }
                        else
                        {
                            //not connected, number in sequence
                            Generic.SetSortMode(InsulationKind.Numerical);
                            LocationPoint.ReSequencePointIds(locPts);

                            using (Transaction tx = doc.Database.TransactionManager.StartTransaction())
                            {
                                BlockTable bTa = (BlockTable)tx.GetObject(doc.Database.BlockTableId, OpenMode.ForRead, false);
                                BlockTableRecord bt_rec = (BlockTableRecord)tx.GetObject(bTa[BlockTableRecord.ModelSpace],
                                OpenMode.ForWrite, false);

                                for (int i = 0; i < locPts.Count; i++)
                                {
                                    // Line mode draws count-1 separate lines between consecutive
                                    // points. The using block disposes each wrapper after it has
                                    // been handed to the transaction.
                                    if (useType == 0)// line
                                    {
                                        if (i < (locPts.Count - 1))
                                        {
                                            using (Line dLine = new Line(locPts[i].Point, locPts[i + 1].Point))
                                            {
                                                bt_rec.AppendEntity(dLine);
                                                tx.AddNewlyCreatedDBObject(dLine, true);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Polyline and spline modes only gather the ordered points
                                        // here and build one entity after the loop.
                                        int tmpI = points.Add(locPts[i].Point);
                                    }
                                }

                                if (useType == 1)
                                {
                                    Polyline3d dimLn3d = new Polyline3d(Poly3dType.SimplePoly, points, false);
                                    bt_rec.AppendEntity(dimLn3d);
                                    tx.AddNewlyCreatedDBObject(dimLn3d, true);
                                }
                                else if (useType == 2)
                                {
                                    // The spline is fitted through the ordered points with degree
                                    // 3 and zero fit tolerance; a null result shows a message and
                                    // adds nothing.
                                    Spline spk = new Spline(points, 3, 0);
                                    if (!spk.IsNull)
                                    {
                                        ObjectId id2 = bt_rec.AppendEntity(spk);
                                        tx.AddNewlyCreatedDBObject(spk, true);
                                    }
                                    else
                                    {
                                        DialogResult idk0 = System.Windows.Forms.MessageBox.Show("AutoCAD could not create a spline for those points.");
                                    }
                                }

                                tx.Commit();
                            }
                        }

                        object oB = oMyDoc.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, oMyDoc, null);
                    }
                }
                // Prompts for the next selection with the same options and filter; the command
                // repeats until the user answers with None or Cancel.
                proSelRes = doc.Editor.GetSelection(proSelOptions, filter);//stays in loop here
                _acSSet_ = proSelRes.Value;//stays in loop here
                if (proSelRes.Status == PromptStatus.None || proSelRes.Status == PromptStatus.Cancel)
                    break;
            }
            // Releases the lock that was held across the whole selection loop.
            docLock.Dispose();
        }
        #endregion
    }
}
