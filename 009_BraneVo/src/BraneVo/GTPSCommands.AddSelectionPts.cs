/*
 * Places numbered LocationPoint blocks on points taken from selected objects, as the
 * GTPS_AddSelectionPts command. Stored counters, lists, locations and sizes are read through one
 * BlockDataReader into a DuctHangerForm. After the user confirms, the choices for the chosen
 * system type are written back and saved, and the anchor block is imported. The user then picks
 * optional offset rows, the kind of point to mark and an elevation filter. Each selected object
 * yields points that are filtered, numbered and inserted, skipping positions of existing
 * POINTNUMBER blocks; the next free number is saved, and the document lock taken before the form
 * is disposed on each return.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using DRADATOR;
using DRADATOR.Model;
using Hangers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using BlockReference = Autodesk.AutoCAD.DatabaseServices.BlockReference;

namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        /// <summary>
        /// UsePickSet lets SelectImplied further down see objects picked before the command;
        /// Session runs it in the application context, which is why the document is locked by hand
        /// before any database edits.
        /// </summary>
        [CommandMethod("GTPS_AddSelectionPts", CommandFlags.UsePickSet | CommandFlags.Session)]
        public void AddSelectionPts()
        {

            // Stops silently when the check fails; nothing has been read or locked yet.
            if (!ModuleSecurity.IsAuthorized()) return;

            string regroot = DocumentHelper.GetName(curDoc_);
            // The truncated, normalized folder with a trailing backslash is the first argument of
            // every LocationPointInserter.InsertLocationPoint call below; regroot only feeds
            // ProgressLogger.
            string path = PathTruncator.Truncate(path_, 6);
            path = Convert.ToString(PathNormalizer.Normalize(path));
            path = path + "\\";

            // The instance is not kept; only its constructor runs.
            new ProgressLogger(regroot);


            DuctHangerForm s = new DuctHangerForm();


            // ao is shared by the whole command: it fills the form, takes the form's edits and
            // finally the point counter, so each Save call must come after the matching values are
            // changed.
            BlockDataReader ao = new BlockDataReader(curDoc_);
            Dictionary<string, int> oDtimerVars = ao.ReadIntValues();

            // Each stored integer reaches the form only when its key exists, so a drawing with no
            // saved values keeps the form's defaults; the numbers arrive as text, e.g. a stored 25
            // becomes "25".
            if (oDtimerVars.Count > 0)
            {
                if (oDtimerVars.ContainsKey(BlockDataReader.DuctCountKey))
                {
                    s.Spacing = oDtimerVars[BlockDataReader.DuctCountKey].ToString();
                }
                if (oDtimerVars.ContainsKey(BlockDataReader.PipeCountKey))
                {
                    s.Elevation = oDtimerVars[BlockDataReader.PipeCountKey].ToString();
                }
                if (oDtimerVars.ContainsKey(BlockDataReader.SleeveCountKey))
                {
                    s.RodLength = oDtimerVars[BlockDataReader.SleeveCountKey].ToString();
                }
                if (oDtimerVars.ContainsKey(BlockDataReader.WallCountKey))
                {
                    s.ClampType = oDtimerVars[BlockDataReader.WallCountKey].ToString();
                }
                if (oDtimerVars.ContainsKey(BlockDataReader.ElecCountKey))
                {
                    s.LoadRating = oDtimerVars[BlockDataReader.ElecCountKey].ToString();
                }
                if (oDtimerVars.ContainsKey(BlockDataReader.HangerCountKey))
                {
                    s.Notes = oDtimerVars[BlockDataReader.HangerCountKey].ToString();
                }
            }

            // The six lists are loaded here because the form lists below copy ao.DuctLayers,
            // ao.PipeLayers and the rest.
            ao.LoadDuctLayers();
            ao.LoadPipeLayers();
            ao.LoadSleeveLayers();
            ao.LoadWallLayers();
            ao.LoadElecLayers();
            ao.LoadHangerSizes();
            // Stored strings fill the form only where their key exists, like the integers above.
            Dictionary<string, string> oSvars = ao.ReadStringValues();

            if (oSvars.Count > 0)
            {
                if (oSvars.ContainsKey(BlockDataReader.DuctLayerKey))
                {
                    s.Supplier = Convert.ToString(oSvars[BlockDataReader.DuctLayerKey]);
                }
                if (oSvars.ContainsKey(BlockDataReader.PipeLayerKey))
                {
                    s.Model = Convert.ToString(oSvars[BlockDataReader.PipeLayerKey]);
                }
                if (oSvars.ContainsKey(BlockDataReader.SleeveLayerKey))
                {
                    s.Finish = Convert.ToString(oSvars[BlockDataReader.SleeveLayerKey]);
                }
                if (oSvars.ContainsKey(BlockDataReader.WallLayerKey))
                {
                    s.Coating = Convert.ToString(oSvars[BlockDataReader.WallLayerKey]);
                }
                if (oSvars.ContainsKey(BlockDataReader.ElecLayerKey))
                {
                    s.Orientation = Convert.ToString(oSvars[BlockDataReader.ElecLayerKey]);
                }
                if (oSvars.ContainsKey(BlockDataReader.HangerLayerKey))
                {
                    s.Mount = Convert.ToString(oSvars[BlockDataReader.HangerLayerKey]);
                }
            }

            // Each form list starts with one of ao's stored lists and then adds whatever a
            // document reader returns; the reader is called twice, once for the null test and once
            // for the values, and a null result adds nothing.
            s.Services.AddRange(ao.SleeveLayers);
            if (DocumentAttributeReader.Read(Application.DocumentManager.MdiActiveDocument) != null)
            {
                s.Services.AddRange(ValueConverter.ToStringList(DocumentAttributeReader.Read(Application.DocumentManager.MdiActiveDocument)));
            }
            s.Finishes.AddRange(ao.WallLayers);
            if (SharedInstance135.Read(Application.DocumentManager.MdiActiveDocument) != null)
            {
                s.Finishes.AddRange(ValueConverter.ToStringList(SharedInstance135.Read(Application.DocumentManager.MdiActiveDocument)));
            }
            s.Sizes.AddRange(ao.PipeLayers);
            if (AlternateResolver.Resolve(Application.DocumentManager.MdiActiveDocument) != null)
            {
                s.Sizes.AddRange(ValueConverter.ToStringList(AlternateResolver.Resolve(Application.DocumentManager.MdiActiveDocument)));
            }
            s.Materials.AddRange(ao.DuctLayers);
            if (QuaternaryFieldFinder.Find(Application.DocumentManager.MdiActiveDocument) != null)
            {
                s.Materials.AddRange(ValueConverter.ToStringList(QuaternaryFieldFinder.Find(Application.DocumentManager.MdiActiveDocument)));
            }
            s.Coatings.AddRange(ao.ElecLayers);
            if (SharedInstance015.Read(Application.DocumentManager.MdiActiveDocument) != null)
            {
                s.Coatings.AddRange(ValueConverter.ToStringList(SharedInstance015.Read(Application.DocumentManager.MdiActiveDocument)));
            }
            // Orientations gets only the hanger sizes and, unlike the five lists after it, keeps
            // its stored order.
            s.Orientations.AddRange(ao.HangerSizes);
            // Sorting runs after both sources are merged, so stored and document values interleave
            // alphabetically; AddRange keeps duplicates between the two sources.
            s.Materials.Sort();
            s.Sizes.Sort();
            s.Services.Sort();
            s.Finishes.Sort();
            s.Coatings.Sort();

            // Each stored location is read as a string; if its Value is null, Convert.ToString
            // gives an empty string.
            TypedValue tt = ao.ReadValue(BlockDataReader.DuctLocationKey, TypeCode.String);
            s.AnchorType = Convert.ToString(tt.Value);
            tt = ao.ReadValue(BlockDataReader.PipeLocationKey, TypeCode.String);
            s.Zone = Convert.ToString(tt.Value);
            tt = ao.ReadValue(BlockDataReader.SleeveLocationKey, TypeCode.String);
            s.Level = Convert.ToString(tt.Value);
            tt = ao.ReadValue(BlockDataReader.WallLocationKey, TypeCode.String);
            s.Room = Convert.ToString(tt.Value);
            tt = ao.ReadValue(BlockDataReader.HangerLocationKey, TypeCode.String);
            s.Comment = Convert.ToString(tt.Value);
            tt = ao.ReadValue(BlockDataReader.ElecLocationKey, TypeCode.String);
            s.Reference = Convert.ToString(tt.Value);

            // These two doubles prefill Material and HangerType; after the dialog the same two
            // properties are parsed back into the block scale and elevation and saved under the
            // same keys.
            Dictionary<string, double> attrData = ao.ReadDoubleValues();

            if (attrData.Count > 0)
            {
                if (attrData.ContainsKey(BlockDataReader.SizeKey))
                {
                    s.Material = attrData[BlockDataReader.SizeKey].ToString();
                }
                if (attrData.ContainsKey(BlockDataReader.LengthKey))
                {
                    s.HangerType = attrData[BlockDataReader.LengthKey].ToString();
                }
            }

            // The drawing's INSUNITS enum is passed to the form as its integer value.
            s.SelectedRow = (int)curDoc_.Database.Insunits;
            s.Candidate = ao;
            s.Settings.ActiveDocument = curDoc_;

            // The lock is held from here to the end of the command; it is not in a using block, so
            // every return below disposes it by hand.
            DocumentLock initLockDoc = curDoc_.LockDocument();

            // Anything but OK ends the command before this method saves anything back.
            if (Application.ShowModalDialog(s) != DialogResult.OK)
            {
                initLockDoc.Dispose();
                return;
            }

            PlacementOptions sd = s.Settings;
            double _mScaleNum = s.Size;
            // A Size of 0 becomes 1, so numbering then starts at 1.
            if (_mScaleNum == 0) _mScaleNum = 1;

            LocationPoint p0 = s.Anchor;
            MEPsystem mEPsystem = s.SystemType;

            // Only the branch for the chosen system updates ao: a non-empty layer choice becomes
            // the stored value and is appended to that system's list if new, and a non-empty
            // Location is written as the stored location. NONE has no branch.
            switch (mEPsystem)
            {
                case MEPsystem.DUCT:
                    if (!string.IsNullOrEmpty(s.Supplier))
                    {
                        ao.StringValues[BlockDataReader.DuctLayerKey] = s.Supplier;
                        if (!ao.DuctLayers.Contains(s.Supplier))
                        {
                            ao.DuctLayers.Add(s.Supplier);
                            ao.LayerLists[BlockDataReader.DuctLayersKey] = ao.DuctLayers;
                        }
                    }
                    if (!string.IsNullOrEmpty(s.Location))
                    {
                        ao.WriteValue(BlockDataReader.DuctLocationKey, new TypedValue(18, Convert.ToString(s.Location)));
                        // The floor list receives AnchorType, the value loaded into the form
                        // unless the form changed it, rather than Location; PIPE, SLEEVE, WALL and
                        // ELEC do the same with Zone, Level, Room and Reference.
                        if (!ao.DuctFloors.Contains(s.AnchorType))
                        {
                            ao.DuctFloors.Add(s.AnchorType);
                            ao.FloorLists[BlockDataReader.DuctFloorsKey] = ao.DuctFloors;
                        }
                    }
                    break;
                case MEPsystem.PIPE:
                    if (!string.IsNullOrEmpty(s.Model))
                    {
                        ao.StringValues[BlockDataReader.PipeLayerKey] = s.Model;
                        if (!ao.PipeLayers.Contains(s.Model))
                        {
                            ao.PipeLayers.Add(s.Model);
                            ao.LayerLists[BlockDataReader.PipeLayersKey] = ao.PipeLayers;
                        }
                    }
                    if (!string.IsNullOrEmpty(s.Location))
                    {
                        ao.WriteValue(BlockDataReader.PipeLocationKey, new TypedValue(18, Convert.ToString(s.Location)));
                        if (!ao.PipeFloors.Contains(s.Zone))
                        {
                            ao.PipeFloors.Add(s.Zone);
                            ao.FloorLists[BlockDataReader.PipeFloorsKey] = ao.PipeFloors;
                        }
                    }
                    break;
                case MEPsystem.SLEEVE:
                    if (!string.IsNullOrEmpty(s.Finish))
                    {
                        ao.StringValues[BlockDataReader.SleeveLayerKey] = s.Finish;
                        if (!ao.SleeveLayers.Contains(s.Finish))
                        {
                            ao.SleeveLayers.Add(s.Finish);
                            ao.LayerLists[BlockDataReader.SleeveLayersKey] = ao.SleeveLayers;
                        }
                    }
                    if (!string.IsNullOrEmpty(s.Location))
                    {
                        ao.WriteValue(BlockDataReader.SleeveLocationKey, new TypedValue(18, Convert.ToString(s.Location)));
                        if (!ao.SleeveFloors.Contains(s.Level))
                        {
                            ao.SleeveFloors.Add(s.Level);
                            ao.FloorLists[BlockDataReader.SleeveFloorsKey] = ao.SleeveFloors;
                        }
                    }
                    break;
                case MEPsystem.WALL:
                    if (!string.IsNullOrEmpty(s.Coating))
                    {
                        ao.StringValues[BlockDataReader.WallLayerKey] = s.Coating;
                        if (!ao.WallLayers.Contains(s.Coating))
                        {
                            ao.WallLayers.Add(s.Coating);
                            ao.LayerLists[BlockDataReader.WallLayersKey] = ao.WallLayers;
                        }
                    }
                    if (!string.IsNullOrEmpty(s.Location))
                    {
                        ao.WriteValue(BlockDataReader.WallLocationKey, new TypedValue(18, Convert.ToString(s.Location)));
                        if (!ao.WallFloors.Contains(s.Room))
                        {
                            ao.WallFloors.Add(s.Room);
                            ao.FloorLists[BlockDataReader.WallFloorsKey] = ao.WallFloors;
                        }
                    }
                    break;
                case MEPsystem.ELEC:
                    if (!string.IsNullOrEmpty(s.Orientation))
                    {
                        ao.StringValues[BlockDataReader.ElecLayerKey] = s.Orientation;
                        if (!ao.ElecLayers.Contains(s.Orientation))
                        {
                            ao.ElecLayers.Add(s.Orientation);
                            ao.LayerLists[BlockDataReader.ElecLayersKey] = ao.ElecLayers;
                        }
                    }
                    if (!string.IsNullOrEmpty(s.Location))
                    {
                        ao.WriteValue(BlockDataReader.ElecLocationKey, new TypedValue(18, Convert.ToString(s.Location)));
                        if (!ao.ElecFloors.Contains(s.Reference))
                        {
                            ao.ElecFloors.Add(s.Reference);
                            ao.FloorLists[BlockDataReader.ElecFloorsKey] = ao.ElecFloors;
                        }
                    }
                    break;
                case MEPsystem.HANGER:
                    // The hanger branch replaces the whole size list with the form's Orientations
                    // and stores Mount even when it is empty.
                    ao.LayerLists[BlockDataReader.HangerSizesKey] = s.Orientations;
                    ao.StringValues[BlockDataReader.HangerLayerKey] = s.Mount;
                    if (!string.IsNullOrEmpty(s.Location)) ao.WriteValue(BlockDataReader.HangerLocationKey, new TypedValue(18, Convert.ToString(s.Location)));
                    break;
            }
            // The edited values and lists in ao are saved back to the drawing.
            ao.SaveStringValues();
            // All three saves run for every system type, NONE included.
            ao.SaveLayerLists();
            ao.SaveFloorLists();

            // The LocationPoint block named by the anchor is imported into the current space
            // before any point is inserted.
            BlockInserter.ImportBlock(curDoc_, p0.LocationPointName, Application.DocumentManager.MdiActiveDocument.Database.CurrentSpaceId);

            // The counter is truncated to an int, e.g. a Size of 12.7 starts numbering at 12.
            int ScaleCounter = (int)_mScaleNum;

            // Material and HangerType are parsed from the form's text into numbers that start at
            // 0; e.g. "2.5" gives a scale of 2.5 on all three axes.
            double scaleValue = 0;
            DoubleParser.TryParse(s.Material, ref scaleValue);
            p0.Scale = new Scale3d(scaleValue);
            double elevationValue = 0;
            DoubleParser.TryParse(s.HangerType, ref elevationValue);
            p0.Elevation = elevationValue;
            // The parsed numbers, not the form text, are stored under SizeKey and LengthKey and
            // saved at once, so the next run shows them in Material and HangerType.
            ao.DoubleValues[BlockDataReader.SizeKey] = scaleValue;
            ao.DoubleValues[BlockDataReader.LengthKey] = elevationValue;
            ao.SaveDoubleValues();

            // The form's IsCancelled flag turns on the offset step; when it is false
            // ScaleCounterChanges stays empty and no offset copies are inserted.
            bool includeOffsets = s.IsCancelled;
            List<int> ScaleCounterChanges = new List<int>();
            System.Data.DataTable oCFileDataTable = new System.Data.DataTable();

            if (includeOffsets)
            {
                oCFileDataTable = ActiveDataTableReader.Read(Application.DocumentManager.MdiActiveDocument);
                if (oCFileDataTable != null)
                {
                    if (oCFileDataTable.Rows.Count > 0)
                    {
                        List<string> offsetNames = new List<string>();
                        List<int> firstRows = new List<int>();
                        // Rows are grouped by the name in column 0, which must be a string:
                        // offsetNames keeps each name once and firstRows the row where it first
                        // appears, e.g. names A, B, A, C give [A, B, C] and [0, 1, 3].
                        for (int i = 0; i < oCFileDataTable.Rows.Count; i++)
                        {
                            string offsetName = (string)oCFileDataTable.Rows[i][0];
                            if (!offsetNames.Contains(offsetName))
                            {
                                offsetNames.Add(offsetName);
                                firstRows.Add(i);
                            }
                        }
                        // offsetKeys is copied before the sort, so its positions still match
                        // firstRows; it holds the names after ExtensionXmlChecker.Apply.
                        List<string> offsetKeys = new List<string>(offsetNames);
                        for (int i = 0; i < offsetKeys.Count; i++)
                        {
                            offsetKeys[i] = ExtensionXmlChecker.Apply(offsetKeys[i]);
                        }
                        // Only the list shown in the dialog is sorted.
                        offsetNames.Sort();
                        OffsetPointsDialog offsetDialog = new OffsetPointsDialog(curDoc_);
                        offsetDialog.Text = "Included Offset Pts";
                        offsetDialog.Mode = 2;
                        offsetDialog.Items.AddRange(offsetNames);
                        // The dialog's result is not checked; whatever SelectedItems holds
                        // afterwards is used.
                        Application.ShowModalDialog(offsetDialog);
                        foreach (string selectedName in offsetDialog.SelectedItems)
                        {
                            // The name is formatted the same way and looked up in offsetKeys;
                            // firstRows turns its index into the first table row with that name.
                            int offsetIndex = offsetKeys.IndexOf(ExtensionXmlChecker.Apply(selectedName));
                            // -1 means the formatted name is not in offsetKeys, and that choice is
                            // dropped.
                            if (offsetIndex > -1)
                            {
                                ScaleCounterChanges.Add(firstRows[offsetIndex]);
                            }
                        }
                    }
                }
            }
            Editor ed = curDoc_.Editor;
            // Objects picked before the command are used as they are; only when there are none
            // does the user get a prompt, which rejects duplicates and subselections.
            PromptSelectionResult getSelection = ed.SelectImplied();

            if (getSelection.Status != PromptStatus.OK)
            {
                PromptSelectionOptions promptSelectionOp_ = new PromptSelectionOptions();
                promptSelectionOp_.AllowDuplicates = false;
                promptSelectionOp_.AllowSubSelections = false;
                promptSelectionOp_.MessageForAdding = "\nSelect objects to add points onto.";
                getSelection = ed.GetSelection(promptSelectionOp_);
            }

            Document doc = Application.DocumentManager.MdiActiveDocument;
            // ChooseOption returns an index, so this order matters: indexes 0 and 1 (Bottom
            // Center, Top Center) skip the elevation filter, and the chosen text selects the
            // branch in the point loop.
            List<string> typeChoice = new List<string>();
            typeChoice.Add("Bottom Center");
            typeChoice.Add("Top Center");
            typeChoice.Add("Intersection");
            typeChoice.Add("Insert");
            typeChoice.Add("Center");
            typeChoice.Add("Mid");
            typeChoice.Add("End");
            typeChoice.Add("Node");
            typeChoice.Add("Quad");
            typeChoice.Add("Grips");
            List<string> elevationChoice = new List<string>();
            elevationChoice.Add("All");
            elevationChoice.Add("Top");
            elevationChoice.Add("Bottom");

            int getType = BlockSelectionDialogRunner.ChooseOption("What would you like to mark on the selected objects?", "Mark selection", typeChoice);
            // Ending here leaves ao's strings, lists and doubles saved above, but the counter is
            // not saved.
            if (getType == -1)
            {
                initLockDoc.Dispose();
                return;
            }

            string checkType = typeChoice[getType];

            int getElevation = 0;

            // getElevation 0 means All, 1 Top and 2 Bottom; a cancelled choice falls back to All,
            // and the two center types never ask.
            if (getType != 0 && getType != 1)
            {
                getElevation = BlockSelectionDialogRunner.ChooseOption("Would you like to mark only top or bottom points on the selected objects?", "Elevation filter", elevationChoice);
                if (getElevation == -1) getElevation = 0;
            }

            // Positions of existing point blocks are gathered first, and points placed in this run
            // are added later, so a point is never placed twice on the same spot, e.g. one
            // intersection found from both of its objects.
            SelectionSet curSel = SelectionProvider.GetSelectionSet(curDoc_);
            List<Point3d> markedPoints = new List<Point3d>();
            // This transaction only reads; it is committed and disposed before the placement
            // transaction opens.
            Transaction tr = curDoc_.Database.TransactionManager.StartTransaction();
            try
            {

                if (curSel != null)
                {
                    foreach (ObjectId sId in curSel.GetObjectIds())
                    {
                        try
                        {

                            // An object that is not a BlockReference throws on the cast, is
                            // reported by the catch, and the loop moves on.
                            BlockReference br2 = (BlockReference)tr.GetObject(sId, OpenMode.ForRead);

                            foreach (ObjectId attId in br2.AttributeCollection)
                            {
                                AttributeReference att2 = (AttributeReference)tr.GetObject(attId, OpenMode.ForRead);

                                // A block counts when any attribute has the exact, case-sensitive
                                // tag POINTNUMBER; the block's insertion position is recorded, not
                                // the attribute's.
                                if (string.Equals(Convert.ToString(att2.Tag), "POINTNUMBER"))
                                {
                                    markedPoints.Add(br2.Position);
                                    break;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            curDoc_.Editor.WriteMessage("\nError Occured:" + ex.ToString());
                        }
                    }
                }
                tr.Commit();
            }

            finally
            {
                tr.Dispose();
            }

            SelectionSet eds = getSelection.Value;
            // The inner catch ends the whole loop at the first unexpected exception and trs is
            // still committed afterwards.
            Transaction trs = curDoc_.Database.TransactionManager.StartTransaction();
            try
            {
                try
                {
                    // Parallel lists shared by all selected objects: each MatchAngle already used
                    // as a point number, and how many points have taken it so far.
                    List<double> scalesCheck = new List<double>();
                    List<int> countCheck = new List<int>();
                    foreach (ObjectId id in eds.GetObjectIds())
                    {
                        List<Point3d> pts = new List<Point3d>();
                        // Intersection tests this object against every other selected object,
                        // using only their real geometry without extension; points from all pairs
                        // gather in one collection, and an exception leaves pts empty for this
                        // object.
                        if (string.Equals(checkType, "Intersection"))
                        {
                            try
                            {
                                Entity selectedEnt = (Entity)trs.GetObject(id, OpenMode.ForRead);
                                Point3dCollection pcol = new Point3dCollection();
                                ObjectId[] idsAll = eds.GetObjectIds();
                                foreach (ObjectId id2 in idsAll)
                                {
                                    if (!id.Equals(id2))
                                    {
                                        Entity selectedEnt2 = (Entity)trs.GetObject(id2, OpenMode.ForRead);
                                        selectedEnt.IntersectWith(selectedEnt2, Intersect.OnBothOperands, pcol, IntPtr.Zero, IntPtr.Zero);
                                    }
                                }

                                if (pcol.Count > 0)
                                {
                                    foreach (Point3d pitem in pcol)
                                    {
                                        pts.Add(pitem);
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        else if (string.Equals(checkType, "Top Center"))
                        {
                            try
                            {
                                Entity selectedEnt = (Entity)trs.GetObject(id, OpenMode.ForRead);
                                // Top Center is the XY middle of the extents at the highest Z,
                                // e.g. extents (0,0,0) to (10,4,3) give (5,2,3); Bottom Center
                                // below gives (5,2,0). An exception adds no point.
                                Extents3d ExtenPts = selectedEnt.GeometricExtents;
                                Point3d maxPt = ExtenPts.MaxPoint;
                                Point3d minPt = ExtenPts.MinPoint;
                                pts.Add(new Point3d((maxPt.X + minPt.X) / 2, (maxPt.Y + minPt.Y) / 2, maxPt.Z));
                            }
                            catch
                            {
                            }
                        }
                        else if (string.Equals(checkType, "Bottom Center"))
                        {
                            try
                            {
                                Entity selectedEnt = (Entity)trs.GetObject(id, OpenMode.ForRead);
                                Extents3d ExtenPts = selectedEnt.GeometricExtents;
                                Point3d maxPt = ExtenPts.MaxPoint;
                                Point3d minPt = ExtenPts.MinPoint;
                                pts.Add(new Point3d((maxPt.X + minPt.X) / 2, (maxPt.Y + minPt.Y) / 2, minPt.Z));
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            // Other choices go to BlockInserter.GrabPoints by name; if it finds
                            // nothing, the object is exploded and each piece is searched,
                            // appending to the same pts.
                            pts = BlockInserter.GrabPoints(doc, checkType, id);
                            if (pts.Count == 0)
                            {
                                try
                                {
                                    Entity selEnt = (Entity)trs.GetObject(id, OpenMode.ForRead);
                                    DBObjectCollection entitySet = new DBObjectCollection();
                                    selEnt.Explode(entitySet);
                                    foreach (Entity subEnt in entitySet)
                                    {
                                        BlockInserter.GrabPoints(doc, checkType, subEnt, ref pts);
                                    }
                                    // The exploded pieces are not added to the drawing, so they
                                    // are disposed here once their points are read.
                                    foreach (DBObject subEnt in entitySet)
                                    {
                                        subEnt.Dispose();
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }

                        // The filter works per object, on that object's points only.
                        if (getElevation > 0)
                        {
                            if (getElevation == 1)
                            {
                                // Top keeps points up to 0.25 below the highest Z after rounding
                                // it to two decimals: Zs 10.004, 9.9 and 9.5 give 10.0 and a
                                // cutoff of 9.75, so 9.5 goes. Removal runs backwards so RemoveAt
                                // does not shift unvisited items; an empty list is untouched.
                                double elevationMarker = -99999999999;
                                for (int i = 0; i < pts.Count; i++)
                                {
                                    if (pts[i].Z > elevationMarker)
                                    {
                                        elevationMarker = pts[i].Z;
                                    }
                                }
                                elevationMarker = Math.Round(elevationMarker, 2);
                                for (int i = pts.Count - 1; i >= 0; i--)
                                {
                                    if (pts[i].Z < (elevationMarker - .25)) pts.RemoveAt(i);
                                }
                            }
                            else if (getElevation == 2)
                            {
                                // Bottom mirrors Top without rounding: Zs 0.0, 0.2 and 0.3 keep
                                // 0.0 and 0.2 and drop 0.3.
                                double elevationMarker = 99999999999;
                                for (int i = 0; i < pts.Count; i++)
                                {
                                    if (pts[i].Z < elevationMarker)
                                    {
                                        elevationMarker = pts[i].Z;
                                    }
                                }
                                for (int i = pts.Count - 1; i >= 0; i--)
                                {
                                    if (pts[i].Z > elevationMarker + .25) pts.RemoveAt(i);
                                }
                            }
                        }

                        // The description given to each inserted point is the anchor's SystemDesc
                        // unless the object's layer is MAPS_SOLID.
                        string sRCSName = p0.SystemDesc;

                        string MatchHatch = string.Empty;
                        double MatchAngle = 0;
                        if (pts.Count > 0)
                        {
                            try
                            {
                                MatchHatch = Convert.ToString(((Entity)trs.GetObject(id, OpenMode.ForRead)).Layer);
                                // The layer test ignores case and runs only when the object
                                // produced points.
                                if (string.Equals(MatchHatch.ToUpper(), "MAPS_SOLID"))
                                {
                                    DialogResetter.Reset();
                                    // Entries 0, 2, 5 and 11 of the GTPS_GetObjInfo result are
                                    // used, so it needs at least twelve values; a shorter result
                                    // throws into the empty catch, leaving the description at
                                    // SystemDesc and MatchAngle at 0.
                                    ResultBuffer getObjInfo = ObjectInfoQuery.Invoke(new object[] { "GTPS_GetObjInfo", id });
                                    TypedValue[] getObjInfoTv = getObjInfo.AsArray();
                                    string getObjInfoSendResult1 = Convert.ToString(getObjInfoTv[0].Value);
                                    string getObjInfoSendResult2 = Convert.ToString(getObjInfoTv[2].Value);
                                    string getObjInfoSendResult3 = Convert.ToString(getObjInfoTv[5].Value);
                                    string getObjInfoSendResult4 = BlockInserter.UpdateScaleText(Convert.ToString(getObjInfoTv[11].Value), DocumentScaleReader.GetScale(Application.DocumentManager.MdiActiveDocument));
                                    getObjInfo.Dispose();
                                    // The description starts from entry 2; metric units append
                                    // entry 0, MEP state appends entry 5, and non-empty scale text
                                    // from entry 11 goes in front, giving "<scale text> <entry 2>
                                    // <entry 0> <entry 5>" when all apply.
                                    if (SharedInstance053.UsingMetric(Application.DocumentManager.MdiActiveDocument)) getObjInfoSendResult2 = getObjInfoSendResult2 + " " + getObjInfoSendResult1;
                                    if (DocumentStateReader.IsStateMep(Application.DocumentManager.MdiActiveDocument)) getObjInfoSendResult2 = getObjInfoSendResult2 + " " + getObjInfoSendResult3;
                                    if (!string.IsNullOrEmpty(getObjInfoSendResult4)) getObjInfoSendResult2 = getObjInfoSendResult4 + " " + getObjInfoSendResult2;
                                    sRCSName = getObjInfoSendResult2;
                                    // Entry 0 also becomes MatchAngle, which can replace the
                                    // running counter as the point number below.
                                    DoubleParser.TryParse(getObjInfoSendResult1, ref MatchAngle);
                                }
                            }
                            catch
                            {

                            }
                        }
                        // p0 is reused for every point; only Location and PointNumber change here,
                        // and the fields set from the form stay fixed.
                        foreach (Point3d item in pts)
                        {
                            p0.Location = item;
                            // Skips points equal to one already recorded, whether an existing
                            // block or a point placed earlier in this run.
                            if (!markedPoints.Contains(p0.Location))
                            {
                                // Solid-layer points with the feature on and a non-zero MatchAngle
                                // are numbered from that angle: the first gets the angle itself
                                // and later ones add tenths, e.g. 7, 7.1, 7.2; all other points
                                // take the running counter.
                                if (string.Equals(MatchHatch.ToUpper(), "MAPS_SOLID") && FeatureContextChecker.IsEnabled(Application.DocumentManager.MdiActiveDocument) && MatchAngle != 0)
                                {
                                    int countCheckID = scalesCheck.IndexOf(MatchAngle);
                                    if (countCheckID != -1)
                                    {
                                        p0.PointNumber = MatchAngle + (countCheck[countCheckID] / 10.0);
                                        countCheck[countCheckID] = countCheck[countCheckID] + 1;
                                    }
                                    else
                                    {
                                        p0.PointNumber = MatchAngle;
                                        scalesCheck.Add(MatchAngle);
                                        countCheck.Add(1);
                                    }
                                }
                                else p0.PointNumber = ScaleCounter;

                                // Location and scale go in by ref, so insertPoint, used next for
                                // the layer and offsets, holds the position after the call;
                                // p0.Location is not updated from it.
                                Point3d insertPoint = p0.Location;
                                Scale3d insertScale = p0.Scale;
                                // The source object's handle is passed as the last argument; the
                                // offset copies below pass an empty string.
                                if (LocationPointInserter.InsertLocationPoint(path, "LocationPoint", ref insertPoint, ref insertScale, p0.LocationPointName, p0.PointString, p0.PointDesc, sRCSName, p0.Layer, "", p0.Role, id.Handle.ToString()) != ErrorStatus.OK)
                                {
                                    curDoc_.Editor.WriteMessage("\nError inserting LocationPoint block !!!");
                                    // A failed insertion ends the command: returning inside the
                                    // try skips trs.Commit, the finally disposes trs uncommitted,
                                    // and the counter is not saved.
                                    initLockDoc.Dispose();
                                    return;
                                }

                                // Applied per point, only when the custom layer option is on and a
                                // layer name is set.
                                if (sd.useCustomLayer && !string.IsNullOrEmpty(sd.customLayer))
                                {
                                    BlockInserter.ApplyLayer(sd.ActiveDocument, insertPoint, sd.customLayer);
                                }

                                if (ScaleCounterChanges.Count > 0)
                                {
                                    foreach (int currrentiD in ScaleCounterChanges)
                                    {
                                        // Each chosen row adds one more point moved along Z by
                                        // column 1, a double, e.g. Z 100 and 2.5 give 102.5; its
                                        // PointString gains the row index, e.g. ".3", its
                                        // description is the row name, and its status is not
                                        // checked.
                                        string dataAngle = (string)oCFileDataTable.Rows[currrentiD][0];
                                        double dataScale = (double)oCFileDataTable.Rows[currrentiD][1];

                                        Point3d m1 = insertPoint + new Vector3d(0.0, 0.0, 1.0) * dataScale;
                                        LocationPointInserter.InsertLocationPoint(path, "LocationPoint", ref m1, ref insertScale, p0.LocationPointName, p0.PointString + "." + currrentiD.ToString(), p0.PointDesc, dataAngle, p0.Layer, "", p0.Role, "");
                                    }
                                }
                                // Only counter-numbered points move the counter, to one past the
                                // number just used; angle-numbered points leave it as it is.
                                if (!string.Equals(MatchHatch.ToUpper(), "MAPS_SOLID") || !FeatureContextChecker.IsEnabled(Application.DocumentManager.MdiActiveDocument) || MatchAngle == 0)
                                {
                                    ScaleCounter = (int)p0.PointNumber;
                                    ScaleCounter++;
                                }

                                // Recording the location makes later objects in the selection skip
                                // it.
                                markedPoints.Add(p0.Location);
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                trs.Commit();
            }
            finally
            {
                trs.Dispose();
            }

            // The next free number is saved back for the chosen trade.
            switch (s.SystemType)
            {
                case MEPsystem.DUCT:
                    ao.IntValues[BlockDataReader.DuctCountKey] = ScaleCounter;
                    break;
                case MEPsystem.PIPE:
                    ao.IntValues[BlockDataReader.PipeCountKey] = ScaleCounter;
                    break;
                case MEPsystem.SLEEVE:
                    ao.IntValues[BlockDataReader.SleeveCountKey] = ScaleCounter;
                    break;
                // NONE stores under PointCountKey, a key that is not read back into the form
                // above.
                case MEPsystem.NONE:
                    ao.IntValues[BlockDataReader.PointCountKey] = ScaleCounter;
                    break;
                case MEPsystem.WALL:
                    ao.IntValues[BlockDataReader.WallCountKey] = ScaleCounter;
                    break;
                case MEPsystem.ELEC:
                    ao.IntValues[BlockDataReader.ElecCountKey] = ScaleCounter;
                    break;
                case MEPsystem.HANGER:
                    ao.IntValues[BlockDataReader.HangerCountKey] = ScaleCounter;
                    break;
            }

            // Saved after placement so the next run continues from the last number; the earlier
            // returns end the command before this save.
            ao.SaveIntValues();
            initLockDoc.Dispose();
            return;
        }
    }
}
