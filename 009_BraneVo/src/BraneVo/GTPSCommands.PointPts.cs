/*
 * Defines the GTPS_PointPts command, which places LocationPoint blocks on selected AutoCAD POINT
 * entities in the active drawing. It first switches the UCS to world. A BlockDataReader supplies
 * the next number, current layer, block list and point-layer value for each category, and all of
 * these are shown in a DuctHangerForm. After OK, the choices are written back for the one category
 * the form reports. The command then collects the positions of existing location point blocks and
 * optionally lets the user pick offset rows and registered-app filters. It loops over point
 * selections, placing one block per new point plus offset copies inside one undo mark per batch,
 * and saves the category counter after each batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

using Autodesk.AutoCAD.Colors;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;

using DRADATOR;
using DRADATOR.Model;
using Hangers;

using WinForm = System.Windows.Forms;

namespace BraneVo
{
    public partial class GTPSCommands : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        /// <summary>
        /// Registered with CommandFlags.Session, so the command runs in application context; for
        /// that reason the document is locked explicitly before any change and unlocked around the
        /// queued undo.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_PointPts", Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void AddPointPts()
        {
            // Nothing happens, not even the UCS switch, when ModuleSecurity.dbe() returns false.
            if (!ModuleSecurity.dbe()) { return; }

            string _tempID = curDoc_.Name;
            // Drops the first six characters of path_, resolves the rest to a full path and ends
            // it with a backslash; this folder is the first argument of every Constants.PlaceBlock
            // call below.
            string tempHdrVarFolder = path_.Substring(6);
            tempHdrVarFolder = System.IO.Path.GetFullPath(tempHdrVarFolder).ToString();
            tempHdrVarFolder = tempHdrVarFolder + @"\";


            // The logger is keyed by the document name read just above.
            ProgressLogger logger = new ProgressLogger(_tempID);
            logger.Log("Getting Current UCS settings");
            // The user's UCS is kept here and put back on each return path below: the dialog
            // closed without OK, a failed placement, and the normal end.
            Matrix3d userUCS = curDoc_.Editor.CurrentUserCoordinateSystem;
            logger.Log("Setting UCS to world");
            Matrix3d wUCS = Matrix3d.Identity;
            // The identity matrix makes the world system current until one of those return paths
            // restores the saved UCS.
            curDoc_.Editor.CurrentUserCoordinateSystem = wUCS;


            DuctHangerForm form = new DuctHangerForm();
            form.Text = "Add Location points to AutoCAD points";

            // Next numbers read from the drawing per category. Each stays 0 when the drawing has
            // no stored value, and each is later compared with the start number and with the final
            // counter to decide whether a new value is stored.
            int plumbingMax = 0;
            int ductMax = 0;
            int sleeveMax = 0;
            int wallMax = 0;
            int elecMax = 0;
            int hangerMax = 0;


            BlockDataReader _gpSelections = new BlockDataReader(curDoc_);
            // Keys are BlockDataReader handle constants. A missing key leaves the matching form
            // field at its default and the category max at 0.
            Dictionary<string, int> gpHandles = _gpSelections.GetNextNumberByLayer();

            if (gpHandles.Count() > 0)
            {
                // Each category number is shown in a form field whose name differs from its
                // content: plumbing in Elevation, ductwork in Spacing, sleeving in RodLength, wall
                // in ClampType, electrical in LoadRating, hanger in Notes.
                if (gpHandles.ContainsKey(BlockDataReader.PlumbingPtsHandle))
                {
                    form.Elevation = gpHandles[BlockDataReader.PlumbingPtsHandle].ToString();
                    plumbingMax = gpHandles[BlockDataReader.PlumbingPtsHandle];
                }
                if (gpHandles.ContainsKey(BlockDataReader.DuctworkPtsHandle))
                {
                    form.Spacing = gpHandles[BlockDataReader.DuctworkPtsHandle].ToString();
                    ductMax = gpHandles[BlockDataReader.DuctworkPtsHandle];
                }
                if (gpHandles.ContainsKey(BlockDataReader.SleevingPtsHandle))
                {
                    form.RodLength = gpHandles[BlockDataReader.SleevingPtsHandle].ToString();
                    sleeveMax = gpHandles[BlockDataReader.SleevingPtsHandle];
                }
                if (gpHandles.ContainsKey(BlockDataReader.WallPtsHandle))
                {
                    form.ClampType = gpHandles[BlockDataReader.WallPtsHandle].ToString();
                    wallMax = gpHandles[BlockDataReader.WallPtsHandle];
                }
                if (gpHandles.ContainsKey(BlockDataReader.ElecPtsHandle))
                {
                    form.LoadRating = gpHandles[BlockDataReader.ElecPtsHandle].ToString();
                    elecMax = gpHandles[BlockDataReader.ElecPtsHandle];
                }
                if (gpHandles.ContainsKey(BlockDataReader.HangerPtsHandle))
                {
                    form.Notes = gpHandles[BlockDataReader.HangerPtsHandle].ToString();
                    hangerMax = gpHandles[BlockDataReader.HangerPtsHandle];
                }
            }


            // Display limits for all six category layers are applied before the current layer
            // choices are read.
            _gpSelections.SetHngCPtLayerDisplayLimit();
            _gpSelections.SetWallCPtLayerDisplayLimit();
            _gpSelections.SetPlumbCPtLayerDisplayLimit();
            _gpSelections.SetDuctCPtLayerDisplayLimit();
            _gpSelections.SetSleeveCPtLayerDisplayLimit();
            _gpSelections.SetElecCPtLayerDisplayLimit();

            // Current layer per category, again shown through form fields named Model, Supplier,
            // Finish, Coating, Orientation and Mount; the switch after the dialog reads these same
            // fields back.
            Dictionary<string, string> gpPtLayers = _gpSelections.GetPtsLayersByLayer();
            if (gpPtLayers.Count() > 0)
            {
                if (gpPtLayers.ContainsKey(BlockDataReader.PlumbingLayerKey))
                {
                    form.Model = gpPtLayers[BlockDataReader.PlumbingLayerKey].ToString();
                }
                if (gpPtLayers.ContainsKey(BlockDataReader.DuctworkLayerKey))
                {
                    form.Supplier = gpPtLayers[BlockDataReader.DuctworkLayerKey].ToString();
                }
                if (gpPtLayers.ContainsKey(BlockDataReader.SleevingLayerKey))
                {
                    form.Finish = gpPtLayers[BlockDataReader.SleevingLayerKey].ToString();
                }
                if (gpPtLayers.ContainsKey(BlockDataReader.WallLayerKey))
                {
                    form.Coating = gpPtLayers[BlockDataReader.WallLayerKey].ToString();
                }
                if (gpPtLayers.ContainsKey(BlockDataReader.ElecLayerKey))
                {
                    form.Orientation = gpPtLayers[BlockDataReader.ElecLayerKey].ToString();
                }
                if (gpPtLayers.ContainsKey(BlockDataReader.HangerLayerKey))
                {
                    form.Mount = gpPtLayers[BlockDataReader.HangerLayerKey].ToString();
                }
            }


            // Each choice list starts with the block names kept by the reader. Values from a
            // document lookup are added when that lookup returns non-null; each lookup is called
            // twice, once for the test and once for the data.
            form.Services.AddRange(_gpSelections.SleevingBlocks);
            if (DocumentAttributeReader.Read(acApp.DocumentManager.MdiActiveDocument) != null)
            {
                form.Services.AddRange(ValueConverter.ToStringList(DocumentAttributeReader.Read(acApp.DocumentManager.MdiActiveDocument)));
            }

            form.Finishes.AddRange(_gpSelections.WallBlocks);
            if (SharedInstance135.Read(acApp.DocumentManager.MdiActiveDocument) != null)
            {
                form.Finishes.AddRange(ValueConverter.ToStringList(SharedInstance135.Read(acApp.DocumentManager.MdiActiveDocument)));
            }

            form.Sizes.AddRange(_gpSelections.PlumbingBlocks);
            if (AlternateResolver.Resolve(acApp.DocumentManager.MdiActiveDocument) != null)
            {
                form.Sizes.AddRange(ValueConverter.ToStringList(AlternateResolver.Resolve(acApp.DocumentManager.MdiActiveDocument)));
            }

            form.Materials.AddRange(_gpSelections.DuctworkBlocks);
            if (QuaternaryFieldFinder.Find(acApp.DocumentManager.MdiActiveDocument) != null)
            {
                form.Materials.AddRange(ValueConverter.ToStringList(QuaternaryFieldFinder.Find(acApp.DocumentManager.MdiActiveDocument)));
            }

            form.Coatings.AddRange(_gpSelections.ElecBlocks);
            if (SharedInstance015.Read(acApp.DocumentManager.MdiActiveDocument) != null)
            {
                form.Coatings.AddRange(ValueConverter.ToStringList(SharedInstance015.Read(acApp.DocumentManager.MdiActiveDocument)));
            }

            // Hanger blocks get no extra lookup, and Orientations is the one list left unsorted
            // below.
            form.Orientations.AddRange(_gpSelections.HangerBlocks);

            form.Materials.Sort();
            form.Sizes.Sort();
            form.Services.Sort();
            form.Finishes.Sort();
            form.Coatings.Sort();

            // Stored point-layer strings go into more form fields: ductwork in AnchorType,
            // plumbing in Zone, sleeving in Level, wall in Room, hanger in Comment, electrical in
            // Reference. The one TypedValue variable holds each read in turn.
            TypedValue ptLayerValue = _gpSelections.ReadValue(BlockDataReader.DuctworkPtLayerKey, TypeCode.String);
            form.AnchorType = ptLayerValue.Value.ToString();
            ptLayerValue = _gpSelections.ReadValue(BlockDataReader.PlumbingPtLayerKey, TypeCode.String);
            form.Zone = ptLayerValue.Value.ToString();
            ptLayerValue = _gpSelections.ReadValue(BlockDataReader.SleevingPtLayerKey, TypeCode.String);
            form.Level = ptLayerValue.Value.ToString();
            ptLayerValue = _gpSelections.ReadValue(BlockDataReader.WallPtLayerKey, TypeCode.String);
            form.Room = ptLayerValue.Value.ToString();
            ptLayerValue = _gpSelections.ReadValue(BlockDataReader.HangerPtLayerKey, TypeCode.String);
            form.Comment = ptLayerValue.Value.ToString();
            ptLayerValue = _gpSelections.ReadValue(BlockDataReader.ElecPtLayerKey, TypeCode.String);
            form.Reference = ptLayerValue.Value.ToString();

            // Saved scale and elevation for location points. Their text goes into Material and
            // HangerType, which are parsed back after the dialog.
            Dictionary<string, double> listValues = _gpSelections.GetListValues();
            double _scale;
            double _elevation;

            if (listValues.Count() > 0)
            {
                if (listValues.ContainsKey(BlockDataReader.LocPtScaleKey))
                {
                    _scale = listValues[BlockDataReader.LocPtScaleKey];
                    form.Material = _scale.ToString();
                }
                if (listValues.ContainsKey(BlockDataReader.LocPtElevationKey))
                {
                    _elevation = listValues[BlockDataReader.LocPtElevationKey];
                    form.HangerType = _elevation.ToString();
                }
            }

            // The drawing's text size is cast to int, so a value of 2.5 becomes 2.
            form.SelectedRow = (int)curDoc_.Database.Textsize;
            form.Candidate = _gpSelections;

            // This lock is held through the dialogs and the placement loop, and released on every
            // return path.
            DocumentLock dLock = curDoc_.LockDocument();

            // Any result other than OK ends the command with nothing written, after the lock is
            // released and the UCS is restored.
            if (acApp.ShowModalDialog(form) != WinForm.DialogResult.OK)
            {
                dLock.Dispose();
                curDoc_.Editor.CurrentUserCoordinateSystem = userUCS;
                return;
            }

            // Size is the first point number for this run; a 0 is replaced by 1, so numbering then
            // begins at 1.
            double ptScale = form.Size;
            if (ptScale == 0) { ptScale = 1; }

            // Only the category chosen in the form gets its layer, block list and point-layer
            // value written back.
            MEPsystem _system = form.SystemType;
            switch (_system)
            {
                case MEPsystem.DUCT:
                    // The same pattern repeats for each category except hanger. An empty layer
                    // name writes nothing. A new name is appended to the category block list and
                    // the whole list is stored again, while a name already in the list only
                    // updates the stored layer value.
                    if (!string.IsNullOrEmpty(form.Supplier))
                    {
                        _gpSelections.LayerBlock.StoreAttributeValue(BlockDataReader.DuctworkLayerKey, form.Supplier);
                        if (!_gpSelections.DuctworkBlocks.Contains(form.Supplier))
                        {
                            _gpSelections.DuctworkBlocks.Add(form.Supplier);
                            _gpSelections.BlockListBlock.StoreAttributeList(BlockDataReader.DuctworkBlocksKey, _gpSelections.DuctworkBlocks);
                        }
                    }
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        // The Location text is written as xdata under the category's point-layer
                        // key; an empty Location leaves the stored value unchanged.
                        _gpSelections.ModifyXdata(BlockDataReader.DuctworkPtLayerKey, new TypedValue(18, form.Location.ToString()));
                    }
                    break;
                case MEPsystem.PIPE:
                    if (!string.IsNullOrEmpty(form.Model))
                    {
                        _gpSelections.LayerBlock.StoreAttributeValue(BlockDataReader.PlumbingLayerKey, form.Model);
                        if (!_gpSelections.PlumbingBlocks.Contains(form.Model))
                        {
                            _gpSelections.PlumbingBlocks.Add(form.Model);
                            _gpSelections.BlockListBlock.StoreAttributeList(BlockDataReader.PlumbingBlocksKey, _gpSelections.PlumbingBlocks);
                        }
                    }
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        _gpSelections.ModifyXdata(BlockDataReader.PlumbingPtLayerKey, new TypedValue(18, form.Location.ToString()));
                    }
                    break;
                case MEPsystem.SLEEVE:
                    if (!string.IsNullOrEmpty(form.Finish))
                    {
                        _gpSelections.LayerBlock.StoreAttributeValue(BlockDataReader.SleevingLayerKey, form.Finish);
                        if (!_gpSelections.SleevingBlocks.Contains(form.Finish))
                        {
                            _gpSelections.SleevingBlocks.Add(form.Finish);
                            _gpSelections.BlockListBlock.StoreAttributeList(BlockDataReader.SleevingBlocksKey, _gpSelections.SleevingBlocks);
                        }
                    }
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        _gpSelections.ModifyXdata(BlockDataReader.SleevingPtLayerKey, new TypedValue(18, form.Location.ToString()));
                    }
                    break;
                case MEPsystem.WALL:
                    if (!string.IsNullOrEmpty(form.Coating))
                    {
                        _gpSelections.LayerBlock.StoreAttributeValue(BlockDataReader.WallLayerKey, form.Coating);
                        if (!_gpSelections.WallBlocks.Contains(form.Coating))
                        {
                            _gpSelections.WallBlocks.Add(form.Coating);
                            _gpSelections.BlockListBlock.StoreAttributeList(BlockDataReader.WallBlocksKey, _gpSelections.WallBlocks);
                        }
                    }
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        _gpSelections.ModifyXdata(BlockDataReader.WallPtLayerKey, new TypedValue(18, form.Location.ToString()));
                    }
                    break;
                case MEPsystem.ELEC:
                    if (!string.IsNullOrEmpty(form.Orientation))
                    {
                        _gpSelections.LayerBlock.StoreAttributeValue(BlockDataReader.ElecLayerKey, form.Orientation);
                        if (!_gpSelections.ElecBlocks.Contains(form.Orientation))
                        {
                            _gpSelections.ElecBlocks.Add(form.Orientation);
                            _gpSelections.BlockListBlock.StoreAttributeList(BlockDataReader.ElecBlocksKey, _gpSelections.ElecBlocks);
                        }
                    }
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        _gpSelections.ModifyXdata(BlockDataReader.ElecPtLayerKey, new TypedValue(18, form.Location.ToString()));
                    }
                    break;
                case MEPsystem.HANGER:
                    // Hanger differs: the whole Orientations list and Mount are stored without the
                    // empty checks, so an empty Mount is stored as is.
                    _gpSelections.BlockListBlock.StoreAttributeList(BlockDataReader.HangerBlocksKey, form.Orientations);
                    _gpSelections.LayerBlock.StoreAttributeValue(BlockDataReader.HangerLayerKey, form.Mount);
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        _gpSelections.ModifyXdata(BlockDataReader.HangerPtLayerKey, new TypedValue(18, form.Location.ToString()));
                    }
                    break;
            }
            _gpSelections.DisplayLayerSelectionChanged();
            _gpSelections.DisplayPtsLayersSelectionChanged();


            // When the form's IsCancelled flag is true, the user picks offset rows from the active
            // data table, and their row indexes end up in includeOffsetIndex. When it is false,
            // the list stays empty and no offset copies are placed.
            bool defaultLP = form.IsCancelled;
            List<int> includeOffsetIndex = new List<int>();
            System.Data.DataTable dtable = new System.Data.DataTable();

            if (defaultLP == true)
            {
                // Column 0 holds a description and column 1 a Z offset read later as a double. A
                // null or empty table skips the offset dialog.
                dtable = ActiveDataTableReader.Read(acApp.DocumentManager.MdiActiveDocument);
                if (dtable != null)
                {
                    if (dtable.Rows.Count > 0)
                    {
                        List<string> _checkBoxListItems = new List<string>();

                        // Descriptions are collected once each, in table order.
                        for (int i = 0; i < dtable.Rows.Count; i++)
                        {
                            string _desc = (string)dtable.Rows[i][0];
                            if (!_checkBoxListItems.Contains(_desc))
                            {
                                _checkBoxListItems.Add(_desc);
                            }
                        }

                        // Trimmed copy used for matching. Sorting happens after the copy, so
                        // clbItems2 keeps table order while the dialog shows the sorted, untrimmed
                        // list.
                        List<string> clbItems2 = _checkBoxListItems.ToList();
                        for (int i = 0; i < clbItems2.Count(); i++)
                        {
                            clbItems2[i] = (string)clbItems2[i].Trim();
                        }
                        _checkBoxListItems.Sort();

                        OffsetPointsDialog form2 = new OffsetPointsDialog(curDoc_);
                        form2.Text = "Included Offset Pts";
                        form2.Mode = 2;
                        form2.Items.AddRange(_checkBoxListItems);

                        // The dialog result is not checked; whatever SelectedItems holds
                        // afterwards is used.
                        var batchOffsets = acApp.ShowModalDialog(form2);

                        List<string>.Enumerator batchSelected = form2.SelectedItems.GetEnumerator();
                        try
                        {
                            while (batchSelected.MoveNext())
                            {
                                string _item = batchSelected.Current;
                                // The selected text is trimmed and looked up in the trimmed copy.
                                // The table is then scanned for the first row whose trimmed
                                // description matches, so when descriptions repeat only the first
                                // such row is included.
                                int idx = clbItems2.IndexOf(_item.Trim());
                                if (idx > -1)
                                {
                                    for (int r = 0; r < dtable.Rows.Count; r++)
                                    {
                                        if (((string)dtable.Rows[r][0]).Trim() == clbItems2[idx])
                                        {
                                            includeOffsetIndex.Add(r);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            batchSelected.Dispose();
                        }
                    }
                }
            }

            // Positions of existing location point blocks. A selected block counts only when it
            // has an attribute tagged POINTNUMBER, and POINT entities at these positions are
            // skipped later.
            SelectionSet locationPts = SelectionProvider.SelectLocationPoints(curDoc_);
            List<Point3d> _gePts = new List<Point3d>();
            Transaction lTr = curDoc_.Database.TransactionManager.StartTransaction();
            try
            {
                if (locationPts != null)
                {
                    foreach (ObjectId lID in locationPts.GetObjectIds())
                    {
                        // An object that is not a BlockReference fails the cast; its message is
                        // printed and the loop goes on to the next ID.
                        try
                        {
                            BlockReference bRef = (BlockReference)lTr.GetObject(lID, OpenMode.ForRead);
                            foreach (ObjectId attID in bRef.AttributeCollection)
                            {
                                AttributeReference attRef = (AttributeReference)lTr.GetObject(attID, OpenMode.ForRead);
                                if (attRef.Tag.ToString() == "POINTNUMBER")
                                {
                                    _gePts.Add(bRef.Position);
                                    break;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            curDoc_.Editor.WriteMessage("\nError Occured:" + ex.Message);
                        }
                    }
                }
                // The commit after read-only access ends the transaction normally before disposal.
                lTr.Commit();
            }
            finally
            {
                if (lTr != null) { lTr.Dispose(); }
            }

            // Anchor supplies the layer, text, text height and linetype for every placed block.
            // Its layer is ensured in the active space first.
            LocationPoint locPt = form.Anchor;
            BlockInserter.EnsureLayer(curDoc_, locPt.Layer, ActiveSpaceReader.Read(acApp.DocumentManager.MdiActiveDocument));
            double locPtScale = 0;
            // TryParse leaves 0 when the text does not parse. For example, "1.5" gives a uniform
            // scale of 1.5 while "abc" gives 0, and both results are saved as settings.
            double.TryParse(form.Material, out locPtScale);
            locPt.Scale = new Scale3d(locPtScale);
            double locPtElevation = 0;
            double.TryParse(form.HangerType, out locPtElevation);
            locPt.Elevation = locPtElevation;
            _gpSelections.SettingsBlock.StoreAttributeDouble(BlockDataReader.LocPtScaleKey, locPtScale);
            _gpSelections.SettingsBlock.StoreAttributeDouble(BlockDataReader.LocPtElevationKey, locPtElevation);
            _gpSelections.SaveListValues();

            bool filterByApp = false;
            // The filter question is asked only when GetRegisteredApps(true) returns at least one
            // name.
            List<string> regApps = BlockInserter.GetRegisteredApps(true);
            List<string> selectedApps = new List<string>();
            if (regApps.Count() > 0)
            {
                filterByApp = WinForm.MessageBox.Show("Filter point placement by Registered App?", "Filter by App?", WinForm.MessageBoxButtons.YesNo) == WinForm.DialogResult.Yes;
                if (filterByApp)
                {
                    regApps.Sort();
                    OffsetPointsDialog appForm = new OffsetPointsDialog(curDoc_);
                    appForm.Text = "Registered Applications";
                    appForm.Mode = 2;
                    appForm.Items.AddRange(regApps);

                    var appResult = acApp.ShowModalDialog(appForm);

                    // regApps is sorted before this copy is made, so indexes in the trimmed
                    // appItems line up with regApps, and the original name is what goes into
                    // selectedApps.
                    List<string> appItems = regApps.ToList();
                    for (int i = 0; i < appItems.Count(); i++)
                    {
                        appItems[i] = appItems[i].Trim();
                    }

                    List<string>.Enumerator appSelected = appForm.SelectedItems.GetEnumerator();
                    try
                    {
                        while (appSelected.MoveNext())
                        {
                            string _app = appSelected.Current;
                            int idx = appItems.IndexOf(_app);
                            if (idx > -1)
                            {
                                selectedApps.Add(regApps[idx]);
                            }
                        }
                    }
                    finally
                    {
                        appSelected.Dispose();
                    }
                    appForm.Dispose();
                }
            }

            Editor ed = curDoc_.Editor;
            PromptSelectionResult psr = null; // Do pointSelection for Points that does not have Locationpoint
            // Only POINT entities can be picked; duplicates and subentity picks are refused.
            SelectionFilter pointFilter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "POINT") });
            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.AllowDuplicates = false; pso.AllowSubSelections = false;
            pso.MessageForAdding = "\nSelect Points to add Location points to";
            psr = ed.GetSelection(pso, pointFilter);

            // When this set is null the loop below does not run, and the command only releases the
            // lock and restores the UCS.
            SelectionSet points = psr.Value;
            int placedCount = 0;

            // COM document object, used through late-bound InvokeMember to open and close an undo
            // mark around each batch.
            object acadDoc = acApp.DocumentManager.MdiActiveDocument.GetAcadDocument();

            // Setting for Verifing maximum # for the session, If already set no need to repeat.    
            switch (_system)
            {
                // Stores the start number as the category counter when it exceeds the value read
                // at the start. For example, ductMax 10 with start 15 stores 15, while start 8
                // stores nothing. The int cast drops any fraction.
                case MEPsystem.DUCT:
                    if (ductMax < ptScale)
                    {
                        _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.DuctworkPtsHandle, (int)ptScale);
                        break;
                    }
                    break;
                case MEPsystem.PIPE:
                    if (plumbingMax < ptScale)
                    {
                        _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.PlumbingPtsHandle, (int)ptScale);
                        break;
                    }
                    break;
                case MEPsystem.SLEEVE:
                    if (sleeveMax < ptScale)
                    {
                        _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.SleevingPtsHandle, (int)ptScale);
                        break;
                    }
                    break;
                case MEPsystem.WALL:
                    if (wallMax < ptScale)
                    {
                        _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.WallPtsHandle, (int)ptScale);
                        break;
                    }
                    break;
                case MEPsystem.ELEC:
                    if (elecMax < ptScale)
                    {
                        _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.ElecPtsHandle, (int)ptScale);
                        break;
                    }
                    break;
                case MEPsystem.HANGER:
                    if (hangerMax < ptScale)
                    {
                        _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.HangerPtsHandle, (int)ptScale);
                        break;
                    }
                    break;
            }
            Point3d ptMin = new Point3d();
            // The scale stays fixed for the whole run. PointNumber begins at the start number and
            // rises by one for each main point placed.
            Scale3d bScale = locPt.Scale;
            locPt.PointNumber = ptScale;
            // A Cancel at the prompt does not end the command. It queues "_Undo 1" to roll back
            // the last batch of this run, at most once per batch placed, then prompts again. A
            // Cancel with no batch left is ignored.
            while (points != null && (psr.Status == PromptStatus.OK || psr.Status == PromptStatus.Cancel))
            {
                if (psr.Status == PromptStatus.Cancel)
                {
                    if (placedCount > 0)
                    {
                        placedCount--;
                        // The lock is dropped before the undo is queued and taken again right
                        // after, so the next prompt runs with the document locked.
                        dLock.Dispose();
                        curDoc_.SendStringToExecute("_Undo 1 ", true, false, false);
                        dLock = curDoc_.LockDocument();
                    }
                }
                else
                {
                    // One transaction and one undo mark per batch, so a single "_Undo 1" removes
                    // the whole batch.
                    Transaction pTr = curDoc_.TransactionManager.StartTransaction();
                    object undoMarks = acadDoc.GetType()
                                    .InvokeMember("StartUndoMark", BindingFlags.InvokeMethod
                                                    , null, acadDoc, null);
                    try
                    {
                        foreach (ObjectId pID in points.GetObjectIds())
                        {
                            // An exception while one point is handled drops that point, and the
                            // batch goes on with the next ID.
                            try
                            {
                                DBPoint mp = pTr.GetObject(pID, OpenMode.ForRead)
                                        as DBPoint;
                                if (mp != null)
                                {
                                    // With the filter on and at least one app chosen, points that
                                    // carry none of the chosen apps are skipped. With no app
                                    // chosen, every point passes.
                                    if (filterByApp)
                                    {
                                        if (selectedApps.Count() > 0 && BlockInserter.FindRegisteredApp(mp, selectedApps) == -1)
                                        {
                                            continue;
                                        }
                                    }
                                    // Points that already hold a location point are skipped, and
                                    // so are points placed earlier in this run, because each
                                    // placed position is added to _gePts.
                                    ptMin = mp.Position;

                                    if (_gePts.Contains(ptMin))
                                    {
                                        continue;
                                    }

                                    // The source POINT's handle is passed as the last argument,
                                    // together with the Anchor's layer, text, height, description
                                    // and linetype.
                                    if (Constants.PlaceBlock(tempHdrVarFolder, "LocationPoint", ref ptMin,
                                                            ref bScale, locPt.Layer,
                                                            locPt.PointString, locPt.TextHeight,
                                                            locPt.PointDesc, locPt.Layer,
                                                            "", locPt.Linetype,
                                                         pID.Handle.ToString()) != ErrorStatus.OK)
                                    {
                                        // A failed placement ends the whole command at once. The
                                        // UCS is restored, the lock released and the end undo mark
                                        // issued, but this batch's transaction is disposed without
                                        // commit.
                                        ed.WriteMessage("\nError placing LocationPoint block !!!");
                                        dLock.Dispose();
                                        curDoc_.Editor.CurrentUserCoordinateSystem = userUCS;
                                        acadDoc.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, acadDoc, null);
                                        return;
                                    }
                                    _gePts.Add(ptMin);

                                    // For each chosen row, a copy is placed straight above the
                                    // point by that row's Z offset and labelled with PointString
                                    // plus a dot and the row index. For example, row 2 with offset
                                    // 3.0 gives a block 3.0 higher with the suffix ".2" and that
                                    // row's description. Its position also goes into _gePts.
                                    if (includeOffsetIndex.Count() > 0)
                                    {
                                        List<int>.Enumerator offsetPts = includeOffsetIndex.GetEnumerator();
                                        try
                                        {
                                            while (offsetPts.MoveNext())
                                            {
                                                int idx = offsetPts.Current;
                                                string _desc = (string)dtable.Rows[idx][0];
                                                double _zOffset = (double)dtable.Rows[idx][1];
                                                Point3d _offsetPt = ptMin + new Vector3d(0, 0, 1) * _zOffset;
                                                ErrorStatus es = Constants.PlaceBlock(tempHdrVarFolder, "LocationPoint", ref _offsetPt,
                                                                                    ref bScale, locPt.Layer,
                                                                                    locPt.PointString + "." + idx.ToString(), locPt.TextHeight, _desc,
                                                                                    locPt.Layer, "", locPt.Linetype,
                                                                                 pID.Handle.ToString());
                                                _gePts.Add(_offsetPt);
                                            }
                                        }
                                        finally
                                        {
                                            offsetPts.Dispose();
                                        }
                                    }
                                    // Offset copies share the main point's number; only the main
                                    // point advances the counter.
                                    locPt.PointNumber = locPt.PointNumber + 1;
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        // The commit keeps all blocks placed in this batch.
                        pTr.Commit();
                    }
                    finally
                    {
                        if (pTr != null) { pTr.Dispose(); }
                    }

                    // Counts batches, not points; each Cancel at the prompt undoes one batch and
                    // lowers this count by one.
                    placedCount++;
                    // After a batch, PointNumber is one past the last number used. For example,
                    // start 15 with three new points gives 18, which is stored when it exceeds the
                    // category value read at the start. The comparison always uses that first
                    // value, not one stored earlier in this run.
                    int locPtHandleNum = (int)locPt.PointNumber;
                    switch (_system)
                    {
                        case MEPsystem.DUCT:
                            if (ductMax < locPtHandleNum)
                            {
                                bool drawingVALResult = _gpSelections.NumberBlock.DrawingBlockHasAttribute(BlockDataReader.DuctworkPtsHandle);
                                _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.DuctworkPtsHandle, locPtHandleNum);
                                break;
                            }
                            break;
                        case MEPsystem.PIPE:
                            if (plumbingMax < locPtHandleNum)
                            {
                                bool drawingVALResult = _gpSelections.NumberBlock.DrawingBlockHasAttribute(BlockDataReader.PlumbingPtsHandle);
                                _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.PlumbingPtsHandle, locPtHandleNum);
                                break;
                            }
                            break;
                        case MEPsystem.SLEEVE:
                            if (sleeveMax < locPtHandleNum)
                            {
                                bool drawingVALResult = _gpSelections.NumberBlock.DrawingBlockHasAttribute(BlockDataReader.SleevingPtsHandle);
                                _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.SleevingPtsHandle, locPtHandleNum);
                                break;
                            }
                            break;
                        case MEPsystem.WALL:
                            if (wallMax < locPtHandleNum)
                            {
                                _gpSelections.NumberBlock.DrawingBlockHasAttribute(BlockDataReader.WallPtsHandle);
                                _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.WallPtsHandle, locPtHandleNum);
                                break;
                            }
                            break;
                        case MEPsystem.ELEC:
                            if (elecMax < locPtHandleNum)
                            {
                                bool drawingVALResult = _gpSelections.NumberBlock.DrawingBlockHasAttribute(BlockDataReader.ElecPtsHandle);
                                _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.ElecPtsHandle, locPtHandleNum);
                                break;
                            }
                            break;
                        case MEPsystem.HANGER:
                            if (hangerMax < locPtHandleNum)
                            {
                                bool drawingVALResult = _gpSelections.NumberBlock.DrawingBlockHasAttribute(BlockDataReader.HangerPtsHandle);
                                _gpSelections.NumberBlock.DrawingBlockHasAttributeValueStore(BlockDataReader.HangerPtsHandle, locPtHandleNum);
                                break;
                            }
                            break;
                    }
                    _gpSelections.CheckforUnusedBlockRefs();

                    // Closes this batch's undo mark, and Regen then redraws the new blocks.
                    acadDoc.GetType()
                            .InvokeMember("EndUndoMark", BindingFlags.InvokeMethod
                                            , null, acadDoc, null);
                    ed.Regen();
                }

                // Prompts for the next batch, and Error or None ends the loop. After a Cancel,
                // points keeps the previous set, so the loop condition stays true and the Cancel
                // is handled in the next pass.
                psr = ed.GetSelection(pso, pointFilter);
                if (psr.Status == PromptStatus.Error || psr.Status == PromptStatus.None)
                {
                    break;
                }
                if (psr.Status == PromptStatus.OK)
                {
                    points = psr.Value;
                }
            }
            // Normal end: the lock is released and the user's UCS is restored.
            dLock.Dispose();
            curDoc_.Editor.CurrentUserCoordinateSystem = userUCS;

            logger.Log("Return UCs to users settings");
        }

    }

}
