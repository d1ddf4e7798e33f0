/*
 * Runs an interactive marker-placement command in AutoCAD. It loads remembered counts, layer
 * lists, locations and sizes from the drawing through a BlockDataReader, prefills a DuctHangerForm
 * with them, and after the user confirms it writes the chosen values back and imports the needed
 * block. It then prompts repeatedly for insertion points and inserts a LocationPoint block at each
 * pick, with optional custom-layer and Z-offset copies, each pick wrapped in its own undo mark and
 * numbered from a counter that steps by 0.1. A block-editor mode fills the form from the edited
 * block's name and stores nothing back; normal mode persists settings and counters. The UCS is
 * switched to World for the command, and the saved matrix and the document lock taken before the
 * dialog are restored or released on each exit path.
 */
#pragma warning disable IDE0051 // Remove unused private members

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Data;

using DRADATOR;
using DRADATOR.Model;
using Hangers;

namespace BraneVo
{
    public partial class GTPSCommands : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {

        /// <summary>
        /// Shows the placement dialog, then loops on point prompts until the user ends them.
        /// FakeBlockEditMode forces the block-editor path even when the BLOCKEDITOR system variable
        /// is not 1.
        /// </summary>
        public void AddManualPts(bool FakeBlockEditMode)
        {

            // Only assigned and used in the block-editor branch of the insert loop, where it is
            // reset to a unit scale before each insert.
            Scale3d ptScale = new Scale3d();

            // Chooses between the two modes for the whole method. In block-editor mode no
            // remembered values are written back and a different block is inserted.
            bool is_APL_BlockEdit = false;
            if (FakeBlockEditMode || (short)Application.GetSystemVariable("BLOCKEDITOR") == 1)
            {
                is_APL_BlockEdit = true;
            }



            // The document name only labels the progress log here.
            string recent_enviro = DocumentHelper.GetName(curDoc_);
            // refScheme is built from path_ and later passed unchanged to every
            // LocationPointInserter call, so it must end with the appended backslash.
            string refScheme = PathTruncator.Truncate(path_, 6);
            refScheme = TextNormalizer.Normalize(PathNormalizer.Normalize(refScheme));
            refScheme = SharedInstance030.Combine(refScheme, "\\");


            ProgressLogger L = new ProgressLogger(recent_enviro);
            L.Log("Getting Current UCS settings");
            // The user's UCS is kept here so that it can be put back on cancel, on insert error
            // and at the normal end.
            Matrix3d tData = curDoc_.Editor.CurrentUserCoordinateSystem;

            //set UCS to world

            L.Log("Setting UCS to world");
            // Points picked later are taken in World coordinates, because GetPoint results are
            // interpreted in the current UCS.
            curDoc_.Editor.CurrentUserCoordinateSystem = Matrix3d.Identity;



            // The form is filled field by field below before it is shown. Fields not found in the
            // stored data keep whatever defaults the form has.
            DuctHangerForm PS_Last = new DuctHangerForm();
            // These six hold the counter values read from the drawing, one per system, in the
            // order DUCT, PIPE, SLEEVE, WALL, ELEC, HANGER. They stay 0 when a key is missing and
            // are compared later to decide whether the stored counter needs raising.
            int LocationPoint_PrimaryPlacement_Tag1 = 0;
            int LocationPoint_PrimaryPlacement_Tag2 = 0;
            int LocationPoint_PrimaryPlacement_Tag3 = 0;
            int LocationPoint_PrimaryPlacement_Tag4 = 0;
            int LocationPoint_PrimaryPlacement_Tag5 = 0;
            int LocationPoint_PrimaryPlacement_Tag6 = 0;


            BlockDataReader dataReader = new BlockDataReader(curDoc_);
            Dictionary<string, int> varModeIntData = dataReader.ReadIntValues();


            // Each stored integer is copied twice: as text into the form and as the remembered
            // start value for its system.
            if (varModeIntData.Count() > 0)
            {
                if (varModeIntData.ContainsKey(BlockDataReader.DuctCountKey))
                {
                    PS_Last.Spacing = varModeIntData[BlockDataReader.DuctCountKey].ToString();
                    LocationPoint_PrimaryPlacement_Tag1 = varModeIntData[BlockDataReader.DuctCountKey];
                }

                if (varModeIntData.ContainsKey(BlockDataReader.PipeCountKey))
                {
                    PS_Last.Elevation = varModeIntData[BlockDataReader.PipeCountKey].ToString();
                    LocationPoint_PrimaryPlacement_Tag2 = varModeIntData[BlockDataReader.PipeCountKey];
                }

                if (varModeIntData.ContainsKey(BlockDataReader.SleeveCountKey))
                {
                    PS_Last.RodLength = varModeIntData[BlockDataReader.SleeveCountKey].ToString();
                    LocationPoint_PrimaryPlacement_Tag3 = varModeIntData[BlockDataReader.SleeveCountKey];
                }

                if (varModeIntData.ContainsKey(BlockDataReader.WallCountKey))
                {
                    PS_Last.ClampType = varModeIntData[BlockDataReader.WallCountKey].ToString();
                    LocationPoint_PrimaryPlacement_Tag4 = varModeIntData[BlockDataReader.WallCountKey];
                }

                if (varModeIntData.ContainsKey(BlockDataReader.ElecCountKey))
                {
                    PS_Last.LoadRating = varModeIntData[BlockDataReader.ElecCountKey].ToString();
                    LocationPoint_PrimaryPlacement_Tag5 = varModeIntData[BlockDataReader.ElecCountKey];
                }

                if (varModeIntData.ContainsKey(BlockDataReader.HangerCountKey))
                {
                    PS_Last.Notes = varModeIntData[BlockDataReader.HangerCountKey].ToString();
                    LocationPoint_PrimaryPlacement_Tag6 = varModeIntData[BlockDataReader.HangerCountKey];
                }
            }

            // The layer lists must be loaded before the else branch below copies
            // dataReader.DuctLayers and the other lists into the form.
            dataReader.LoadDuctLayers();
            dataReader.LoadPipeLayers();
            dataReader.LoadSleeveLayers();
            dataReader.LoadWallLayers();
            dataReader.LoadElecLayers();
            dataReader.LoadHangerSizes();
            Dictionary<string, string> varModeStringData = dataReader.ReadStringValues();

            // In block-editor mode every single-value field and every list starts with the edited
            // block's name. The lists are then extended from the document sources and sorted, as
            // in normal mode.
            if (is_APL_BlockEdit)
            {
                PS_Last.Supplier = EditedBlockNameReader.Read(ActiveDocumentProvider.Get());
                PS_Last.Model = EditedBlockNameReader.Read(ActiveDocumentProvider.Get());
                PS_Last.Finish = EditedBlockNameReader.Read(ActiveDocumentProvider.Get());
                PS_Last.Coating = EditedBlockNameReader.Read(ActiveDocumentProvider.Get());
                PS_Last.Orientation = EditedBlockNameReader.Read(ActiveDocumentProvider.Get());
                PS_Last.Mount = EditedBlockNameReader.Read(ActiveDocumentProvider.Get());
                PS_Last.Services.Add(EditedBlockNameReader.Read(ActiveDocumentProvider.Get()));
                PS_Last.Finishes.Add(EditedBlockNameReader.Read(ActiveDocumentProvider.Get()));
                PS_Last.Sizes.Add(EditedBlockNameReader.Read(ActiveDocumentProvider.Get()));
                PS_Last.Materials.Add(EditedBlockNameReader.Read(ActiveDocumentProvider.Get()));
                PS_Last.Coatings.Add(EditedBlockNameReader.Read(ActiveDocumentProvider.Get()));
                PS_Last.Orientations.Add(EditedBlockNameReader.Read(ActiveDocumentProvider.Get()));
                // Each extra source is added only when it returns non-null, and its value is
                // converted to a list of strings first.
                if (DocumentAttributeReader.Read(ActiveDocumentProvider.Get()) != null)
                {
                    PS_Last.Services.AddRange(ValueConverter.ToStringList(DocumentAttributeReader.Read(ActiveDocumentProvider.Get())));
                }
                if (SharedInstance135.Read(ActiveDocumentProvider.Get()) != null)
                {
                    PS_Last.Finishes.AddRange(ValueConverter.ToStringList(SharedInstance135.Read(ActiveDocumentProvider.Get())));
                }
                if (AlternateResolver.Resolve(ActiveDocumentProvider.Get()) != null)
                {
                    PS_Last.Sizes.AddRange(ValueConverter.ToStringList(AlternateResolver.Resolve(ActiveDocumentProvider.Get())));
                }
                if (QuaternaryFieldFinder.Find(ActiveDocumentProvider.Get()) != null)
                {
                    PS_Last.Materials.AddRange(ValueConverter.ToStringList(QuaternaryFieldFinder.Find(ActiveDocumentProvider.Get())));
                }
                if (SharedInstance015.Read(ActiveDocumentProvider.Get()) != null)
                {
                    PS_Last.Coatings.AddRange(ValueConverter.ToStringList(SharedInstance015.Read(ActiveDocumentProvider.Get())));
                }
                // Orientations is left unsorted in both branches, so its order is the order in
                // which entries were added.
                PS_Last.Materials.Sort();
                PS_Last.Sizes.Sort();
                PS_Last.Services.Sort();
                PS_Last.Finishes.Sort();
                PS_Last.Coatings.Sort();

            }
            else
            {
                // Stored layer names are normalized before they go into the form. A key that is
                // missing leaves that field untouched.
                if (varModeStringData.Count > 0)
                {
                    if (varModeStringData.ContainsKey(BlockDataReader.DuctLayerKey))
                    {
                        PS_Last.Supplier = TextNormalizer.Normalize(varModeStringData[BlockDataReader.DuctLayerKey]);
                    }
                    if (varModeStringData.ContainsKey(BlockDataReader.PipeLayerKey))
                    {
                        PS_Last.Model = TextNormalizer.Normalize(varModeStringData[BlockDataReader.PipeLayerKey]);
                    }
                    if (varModeStringData.ContainsKey(BlockDataReader.SleeveLayerKey))
                    {
                        PS_Last.Finish = TextNormalizer.Normalize(varModeStringData[BlockDataReader.SleeveLayerKey]);
                    }
                    if (varModeStringData.ContainsKey(BlockDataReader.WallLayerKey))
                    {
                        PS_Last.Coating = TextNormalizer.Normalize(varModeStringData[BlockDataReader.WallLayerKey]);
                    }
                    if (varModeStringData.ContainsKey(BlockDataReader.ElecLayerKey))
                    {
                        PS_Last.Orientation = TextNormalizer.Normalize(varModeStringData[BlockDataReader.ElecLayerKey]);
                    }
                    if (varModeStringData.ContainsKey(BlockDataReader.HangerLayerKey))
                    {
                        PS_Last.Mount = TextNormalizer.Normalize(varModeStringData[BlockDataReader.HangerLayerKey]);
                    }
                }
                // Each list starts with the remembered layers from the drawing and then gets the
                // extra document values appended. Services takes sleeve layers, Finishes wall
                // layers, Sizes pipe layers, Materials duct layers, Coatings elec layers and
                // Orientations hanger sizes.
                PS_Last.Services.AddRange(dataReader.SleeveLayers);
                if (DocumentAttributeReader.Read(ActiveDocumentProvider.Get()) != null)
                {
                    PS_Last.Services.AddRange(ValueConverter.ToStringList(DocumentAttributeReader.Read(ActiveDocumentProvider.Get())));
                }
                PS_Last.Finishes.AddRange(dataReader.WallLayers);
                if (SharedInstance135.Read(ActiveDocumentProvider.Get()) != null)
                {
                    PS_Last.Finishes.AddRange(ValueConverter.ToStringList(SharedInstance135.Read(ActiveDocumentProvider.Get())));
                }
                PS_Last.Sizes.AddRange(dataReader.PipeLayers);
                if (AlternateResolver.Resolve(ActiveDocumentProvider.Get()) != null)
                {
                    PS_Last.Sizes.AddRange(ValueConverter.ToStringList(AlternateResolver.Resolve(ActiveDocumentProvider.Get())));
                }
                PS_Last.Materials.AddRange(dataReader.DuctLayers);
                if (QuaternaryFieldFinder.Find(ActiveDocumentProvider.Get()) != null)
                {
                    PS_Last.Materials.AddRange(ValueConverter.ToStringList(QuaternaryFieldFinder.Find(ActiveDocumentProvider.Get())));
                }
                PS_Last.Coatings.AddRange(dataReader.ElecLayers);
                if (SharedInstance015.Read(ActiveDocumentProvider.Get()) != null)
                {
                    PS_Last.Coatings.AddRange(ValueConverter.ToStringList(SharedInstance015.Read(ActiveDocumentProvider.Get())));
                }
                PS_Last.Orientations.AddRange(dataReader.HangerSizes);
                PS_Last.Materials.Sort();
                PS_Last.Sizes.Sort();
                PS_Last.Services.Sort();
                PS_Last.Finishes.Sort();
                PS_Last.Coatings.Sort();

            }

            // The six location strings are read in both modes, whether or not stored data exists,
            // and each is normalized before it reaches the form.
            TypedValue storedValue = dataReader.ReadValue(BlockDataReader.DuctLocationKey, TypeCode.String);
            PS_Last.AnchorType = TextNormalizer.Normalize(storedValue.Value);
            storedValue = dataReader.ReadValue(BlockDataReader.PipeLocationKey, TypeCode.String);
            PS_Last.Zone = TextNormalizer.Normalize(storedValue.Value);
            storedValue = dataReader.ReadValue(BlockDataReader.SleeveLocationKey, TypeCode.String);
            PS_Last.Level = TextNormalizer.Normalize(storedValue.Value);
            storedValue = dataReader.ReadValue(BlockDataReader.WallLocationKey, TypeCode.String);
            PS_Last.Room = TextNormalizer.Normalize(storedValue.Value);
            storedValue = dataReader.ReadValue(BlockDataReader.HangerLocationKey, TypeCode.String);
            PS_Last.Comment = TextNormalizer.Normalize(storedValue.Value);
            storedValue = dataReader.ReadValue(BlockDataReader.ElecLocationKey, TypeCode.String);
            PS_Last.Reference = TextNormalizer.Normalize(storedValue.Value);

            Dictionary<string, double> pts_PartFloat = dataReader.ReadDoubleValues();
           

            // The size and length doubles go to the form as text. They are parsed back to numbers
            // after the dialog closes.
            if (pts_PartFloat.Count() > 0)
            {

                if (pts_PartFloat.ContainsKey(BlockDataReader.SizeKey))
                {
                    PS_Last.Material = pts_PartFloat[BlockDataReader.SizeKey].ToString();
                }

                if (pts_PartFloat.ContainsKey(BlockDataReader.LengthKey))
                {
                    PS_Last.HangerType = pts_PartFloat[BlockDataReader.LengthKey].ToString();
                }
            }


            // The drawing's INSUNITS value goes to the form as an integer.
            PS_Last.SelectedRow = (int)curDoc_.Database.Insunits;
            PS_Last.Candidate = dataReader;
            PS_Last.Settings.ActiveDocument = curDoc_;

            // The lock is taken before the modal dialog and held through the whole insert loop.
            // Every return path below disposes it.
            DocumentLock documentLocked = curDoc_.LockDocument();


            // On cancel nothing has been written yet, so releasing the lock and restoring the UCS
            // is enough.
            if (Application.ShowModalDialog(PS_Last) != System.Windows.Forms.DialogResult.OK)
            {
                documentLocked.Dispose();
                curDoc_.Editor.CurrentUserCoordinateSystem = tData;
                return;
            }


            PlacementOptions placementOptions = PS_Last.Settings;
            MEPsystem mepmode = PS_Last.SystemType;
            // The dialog's Size is the starting point number. Zero becomes 1, so numbering starts
            // at 1 rather than 0.
            double iAllowOffset = PS_Last.Size;
            if (iAllowOffset == 0)
            {
                iAllowOffset = 1;


            }

            // This LocationPoint object is changed in place later (scale, length, location and
            // number) and reused for every insert in the loop.
            LocationPoint mypoint = PS_Last.Anchor;


            // In normal mode the chosen layer and location for the selected system are remembered.
            // A new layer or floor is appended to its list, and that list is then put back into
            // LayerLists or FloorLists so the save calls below persist it.
            if (!is_APL_BlockEdit)
            {
                switch (mepmode)
                {
                    case MEPsystem.DUCT:
                        {
                            if (!string.IsNullOrEmpty(PS_Last.Supplier))
                            {
                                // An empty selection leaves the stored layer and its list
                                // unchanged.
                                dataReader.StringValues[BlockDataReader.DuctLayerKey] = PS_Last.Supplier;
                                if (!dataReader.DuctLayers.Contains(PS_Last.Supplier))
                                {
                                    dataReader.DuctLayers.Add(PS_Last.Supplier);
                                    dataReader.LayerLists[BlockDataReader.DuctLayersKey] = dataReader.DuctLayers;
                                }
                            }
                            if (!string.IsNullOrEmpty(PS_Last.Location))
                            {
                                // The location is written right away through WriteValue, while
                                // layer names wait for SaveStringValues after the switch.
                                dataReader.WriteValue(BlockDataReader.DuctLocationKey, new TypedValue(18, TextNormalizer.Normalize(PS_Last.Location)));
                                if (!dataReader.DuctFloors.Contains(PS_Last.Location))
                                {
                                    dataReader.DuctFloors.Add(PS_Last.Location);
                                    dataReader.FloorLists[BlockDataReader.DuctFloorsKey] = dataReader.DuctFloors;
                                }
                            }
                        }

                        break;
                    case MEPsystem.PIPE:
                        {
                            if (!string.IsNullOrEmpty(PS_Last.Model))
                            {
                                dataReader.StringValues[BlockDataReader.PipeLayerKey] = PS_Last.Model;
                                if (!dataReader.PipeLayers.Contains(PS_Last.Model))
                                {
                                    dataReader.PipeLayers.Add(PS_Last.Model);
                                    dataReader.LayerLists[BlockDataReader.PipeLayersKey] = dataReader.PipeLayers;
                                }
                            }
                            if (!string.IsNullOrEmpty(PS_Last.Location))
                            {
                                dataReader.WriteValue(BlockDataReader.PipeLocationKey, new TypedValue(18, TextNormalizer.Normalize(PS_Last.Location)));
                                if (!dataReader.PipeFloors.Contains(PS_Last.Location))
                                {
                                    dataReader.PipeFloors.Add(PS_Last.Location);
                                    dataReader.FloorLists[BlockDataReader.PipeFloorsKey] = dataReader.PipeFloors;
                                }
                            }
                        }

                        break;
                    case MEPsystem.SLEEVE:
                        {
                            if (!string.IsNullOrEmpty(PS_Last.Finish))
                            {
                                dataReader.StringValues[BlockDataReader.SleeveLayerKey] = PS_Last.Finish;
                                if (!dataReader.SleeveLayers.Contains(PS_Last.Finish))
                                {
                                    dataReader.SleeveLayers.Add(PS_Last.Finish);
                                    dataReader.LayerLists[BlockDataReader.SleeveLayersKey] = dataReader.SleeveLayers;
                                }
                            }
                            if (!string.IsNullOrEmpty(PS_Last.Location))
                            {
                                dataReader.WriteValue(BlockDataReader.SleeveLocationKey, new TypedValue(18, TextNormalizer.Normalize(PS_Last.Location)));
                                if (!dataReader.SleeveFloors.Contains(PS_Last.Location))
                                {
                                    dataReader.SleeveFloors.Add(PS_Last.Location);
                                    dataReader.FloorLists[BlockDataReader.SleeveFloorsKey] = dataReader.SleeveFloors;
                                }
                            }
                        }

                        break;
                    case MEPsystem.WALL:
                        {
                            if (!string.IsNullOrEmpty(PS_Last.Coating))
                            {
                                dataReader.StringValues[BlockDataReader.WallLayerKey] = PS_Last.Coating;
                                if (!dataReader.WallLayers.Contains(PS_Last.Coating))
                                {
                                    dataReader.WallLayers.Add(PS_Last.Coating);
                                    dataReader.LayerLists[BlockDataReader.WallLayersKey] = dataReader.WallLayers;
                                }
                            }
                            if (!string.IsNullOrEmpty(PS_Last.Location))
                            {
                                dataReader.WriteValue(BlockDataReader.WallLocationKey, new TypedValue(18, TextNormalizer.Normalize(PS_Last.Location)));
                                if (!dataReader.WallFloors.Contains(PS_Last.Location))
                                {
                                    dataReader.WallFloors.Add(PS_Last.Location);
                                    dataReader.FloorLists[BlockDataReader.WallFloorsKey] = dataReader.WallFloors;
                                }
                            }
                        }

                        break;
                    case MEPsystem.ELEC:
                        {
                            if (!string.IsNullOrEmpty(PS_Last.Orientation))
                            {
                                dataReader.StringValues[BlockDataReader.ElecLayerKey] = PS_Last.Orientation;
                                if (!dataReader.ElecLayers.Contains(PS_Last.Orientation))
                                {
                                    dataReader.ElecLayers.Add(PS_Last.Orientation);
                                    dataReader.LayerLists[BlockDataReader.ElecLayersKey] = dataReader.ElecLayers;
                                }
                            }
                            if (!string.IsNullOrEmpty(PS_Last.Location))
                            {
                                dataReader.WriteValue(BlockDataReader.ElecLocationKey, new TypedValue(18, TextNormalizer.Normalize(PS_Last.Location)));
                                if (!dataReader.ElecFloors.Contains(PS_Last.Location))
                                {
                                    dataReader.ElecFloors.Add(PS_Last.Location);
                                    dataReader.FloorLists[BlockDataReader.ElecFloorsKey] = dataReader.ElecFloors;
                                }
                            }
                        }

                        break;
                    case MEPsystem.HANGER:
                        {
                            // For HANGER the whole hanger-size list is replaced by the form's
                            // Orientations, and the Mount value is stored even when it is empty.
                            dataReader.LayerLists[BlockDataReader.HangerSizesKey] = PS_Last.Orientations;
                            dataReader.StringValues[BlockDataReader.HangerLayerKey] = PS_Last.Mount;
                            if (!string.IsNullOrEmpty(PS_Last.Location))
                            {
                                dataReader.WriteValue(BlockDataReader.HangerLocationKey, new TypedValue(18, TextNormalizer.Normalize(PS_Last.Location)));
                            }
                        }
                        break;
                }
                // Saving happens after the switch so that whichever system was edited gets
                // persisted in one pass.
                dataReader.SaveStringValues();
                dataReader.SaveLayerLists();
                dataReader.SaveFloorLists();
                // Brings the block named by the anchor's LocationPointName into the active space,
                // so the inserts in the loop can reference it.
                ObjectId manualPlaced_location = BlockInserter.ImportBlock(curDoc_, mypoint.LocationPointName,
                                ActiveSpaceReader.Read(ActiveDocumentProvider.Get()));
            }
            else
            {
                // In block-editor mode only the attach name of the edited block is set, from the
                // field that belongs to the chosen system.
                switch (mepmode)
                {
                    case MEPsystem.DUCT:
                        BlockAttachNameSetter.Set(ActiveDocumentProvider.Get(), PS_Last.Supplier);
                        break;
                    case MEPsystem.PIPE:
                        BlockAttachNameSetter.Set(ActiveDocumentProvider.Get(), PS_Last.Model);
                        break;
                    case MEPsystem.SLEEVE:
                        BlockAttachNameSetter.Set(ActiveDocumentProvider.Get(), PS_Last.Finish);
                        break;
                    case MEPsystem.WALL:
                        BlockAttachNameSetter.Set(ActiveDocumentProvider.Get(), PS_Last.Coating);
                        break;
                    case MEPsystem.ELEC:
                        BlockAttachNameSetter.Set(ActiveDocumentProvider.Get(), PS_Last.Orientation);
                        break;
                    case MEPsystem.HANGER:
                        BlockAttachNameSetter.Set(ActiveDocumentProvider.Get(), PS_Last.Mount);
                        break;
                }

                BlockInsertPreparer.Prepare(ActiveDocumentProvider.Get());
                // Block-editor inserts use the "APL Block Inserts" block instead of the anchor's
                // own block.
                ObjectId manualPlaced_locationblock = BlockInserter.ImportBlock(curDoc_, "APL Block Inserts", true);
            }



            double ptPartSizes = 0.0;
            // If the text does not parse, TryParse leaves 0, so the scale becomes 0 in all three
            // axes.
            bool ptoutPartSizes = double.TryParse(PS_Last.Material, out ptPartSizes);
            mypoint.Scale = new Scale3d(ptPartSizes);

            double ptPartLengths = 0.0;
            bool ptoutPartLengths = double.TryParse(PS_Last.HangerType, out ptPartLengths);
            mypoint.LocationLength = ptPartLengths;

            // The parsed size and length are remembered only in normal mode, under the same keys
            // they were read from.
            if (!is_APL_BlockEdit)
            {
                dataReader.DoubleValues[BlockDataReader.SizeKey] = ptPartSizes;
                dataReader.DoubleValues[BlockDataReader.LengthKey] = ptPartLengths;
                dataReader.SaveDoubleValues();
            }


            // In normal mode a true value here opens the offset-points picker.
            bool plantLayersChecked = PS_Last.IsCancelled;

            List<int> floorsList_ids = new List<int>();

            DataTable LP_FloorPlan = new DataTable();

            if (!is_APL_BlockEdit & plantLayersChecked)
            {
                // Column 0 of the table is read as a string name and column 1 as a double offset.
                // The casts below throw if a row holds other types.
                LP_FloorPlan = ActiveDataTableReader.Read(ActiveDocumentProvider.Get());

                if (LP_FloorPlan != null)
                {
                    if (LP_FloorPlan.Rows.Count > 0)
                    {
                        List<string> allLocationPointNames = new List<string>();

                        // Collects each name once, so the picker shows no duplicates even when
                        // several rows share a name.
                        for (int ptPlan = 0; ptPlan < LP_FloorPlan.Rows.Count; ptPlan++)
                        {
                            string pts_LocationPlantNames_Item1 = (string)LP_FloorPlan.Rows[ptPlan][0];

                            if (!allLocationPointNames.Contains(pts_LocationPlantNames_Item1))
                            {
                                allLocationPointNames.Add(pts_LocationPlantNames_Item1);
                            }
                        }

                        // This copy holds every row's name in table order, so its indexes line up
                        // with table rows.
                        List<string> layoutSettingsTargets = LP_FloorPlan.Rows.Cast<DataRow>().Select(r => (string)r[0]).ToList();


                        for (int ptLocTarget = 0; ptLocTarget < layoutSettingsTargets.Count; ptLocTarget++)
                        {
                            layoutSettingsTargets[ptLocTarget] = ExtensionXmlChecker.Apply(layoutSettingsTargets[ptLocTarget]);
                        }

                        // Only the display list is sorted. layoutSettingsTargets keeps table order
                        // so that its indexes stay row numbers.
                        allLocationPointNames.Sort();

                        OffsetPointsDialog pointsForCAD = new OffsetPointsDialog(curDoc_);
                        pointsForCAD.Text = "Included Offset Pts";
                        // Mode and the title are set before the items are added and the dialog is
                        // shown.
                        pointsForCAD.Mode = 2;
                        pointsForCAD.Items.AddRange(allLocationPointNames);

                        System.Windows.Forms.DialogResult getDRes = Application.ShowModalDialog(pointsForCAD);

                        // Each selected name that matches a row records that row's index. A name
                        // with no match is skipped, so floorsList_ids may be shorter than the
                        // selection.
                        foreach (string item in pointsForCAD.SelectedItems)
                        {
                            // The selected name is transformed the same way before it is looked up
                            // in the list of transformed names, giving the first matching table row.
                            int getIndex = layoutSettingsTargets.IndexOf(ExtensionXmlChecker.Apply(item));

                            if (getIndex > -1)
                            {
                                floorsList_ids.Add(getIndex);
                            }
                        }
                    }
                }
            }

            Editor MyEditor_ = curDoc_.Editor;
            PromptPointOptions MyOptions;

            MyOptions = new PromptPointOptions("\nEnter insertion point for Marker placement (hold Ctrl for #.#)");

            // AllowNone lets Enter return a None status, which ends the loop below.
            MyOptions.AllowNone = true;
            MyOptions.AllowArbitraryInput = true;
            PromptPointResult result;


            result = MyEditor_.GetPoint(MyOptions);


            bool autoOptions_1 = true;

            // The COM document object is used through late-bound InvokeMember calls to group each
            // pick's inserts into one undo mark.
            object doc = Application.DocumentManager.MdiActiveDocument.GetAcadDocument();

            // Before the first pick, the stored counter for the chosen system is raised to the
            // starting number when the remembered value is lower. For example, with a stored 2 and
            // a start of 5, the entry becomes 5. In this method, SaveIntValues runs only inside
            // the loop after an insert.
            if (!is_APL_BlockEdit)
            {
                switch (mepmode)
                {
                    case MEPsystem.DUCT:
                        if (LocationPoint_PrimaryPlacement_Tag1 < iAllowOffset)
                        {
                            dataReader.IntValues[BlockDataReader.DuctCountKey] = (int)iAllowOffset;
                        }
                        break;
                    case MEPsystem.PIPE:
                        if (LocationPoint_PrimaryPlacement_Tag2 < iAllowOffset)
                        {
                            dataReader.IntValues[BlockDataReader.PipeCountKey] = (int)iAllowOffset;
                        }
                        break;
                    case MEPsystem.SLEEVE:
                        if (LocationPoint_PrimaryPlacement_Tag3 < iAllowOffset)
                        {
                            dataReader.IntValues[BlockDataReader.SleeveCountKey] = (int)iAllowOffset;
                        }
                        break;
                    case MEPsystem.WALL:
                        if (LocationPoint_PrimaryPlacement_Tag4 < iAllowOffset)
                        {
                            dataReader.IntValues[BlockDataReader.WallCountKey] = (int)iAllowOffset;
                        }
                        break;
                    case MEPsystem.ELEC:
                        if (LocationPoint_PrimaryPlacement_Tag5 < iAllowOffset)
                        {
                            dataReader.IntValues[BlockDataReader.ElecCountKey] = (int)iAllowOffset;
                        }
                        break;
                    case MEPsystem.HANGER:
                        if (LocationPoint_PrimaryPlacement_Tag6 < iAllowOffset)
                        {
                            dataReader.IntValues[BlockDataReader.HangerCountKey] = (int)iAllowOffset;
                        }
                        break;
                }
            }


            // The loop ends on any status other than OK or Keyword, such as Enter (None) or Esc
            // (Cancel).
            while (result.Status == PromptStatus.OK || result.Status == PromptStatus.Keyword)
            {
                if (result.Status == PromptStatus.Keyword)
                {
                    // A keyword before any insert does nothing. After an insert, it undoes the
                    // last undo-mark group and steps the number back by 0.1. For example, after
                    // inserting 3.0 the counter is 3.1, and the undo brings it back to 3.0.
                    if (!autoOptions_1)
                    {
                        // The document lock is released before running UNDO 1 and taken back
                        // afterwards, so the command runs against an unlocked document and
                        // the loop keeps holding a lock for the next insert.
                        documentLocked.Dispose();
                        MyEditor_.Command("_.UNDO", "1");
                        documentLocked = curDoc_.LockDocument();
                        iAllowOffset -= 0.1;
                    }
                }
                else
                {
                    // Everything inserted for this pick falls between this mark and EndUndoMark,
                    // so one UNDO 1 removes the marker together with its offset copies.
                    doc.GetType().InvokeMember("StartUndoMark",
                                  BindingFlags.InvokeMethod,
                                  null,
                                  doc,
                                  null);

                    // The picked point is stored on the shared LocationPoint and copied to a
                    // local, because InsertLocationPoint takes the point by ref.
                    mypoint.Location = result.Value;

                    Point3d mypointPts = mypoint.Location;

                    if (is_APL_BlockEdit)
                    {
                        ptScale = new Scale3d(1d, 1d, 1d);

                        // The block-editor insert passes the point name in a different argument
                        // slot than the normal insert does, and it has no point string.
                        if (LocationPointInserter.InsertLocationPoint(refScheme, "VALRELIO_BlockInsert", ref mypointPts, ref ptScale, "APL Block Inserts", "", mypoint.GetWallSizeSummary(), mypoint.GetServiceType(), mypoint.GetWallSize(), mypoint.LocationPointName, mypoint.GetRefScheme(), "") != ErrorStatus.OK)
                        {
                            // On failure the lock, the UCS and the open undo mark are all closed
                            // before returning, the same cleanup as the normal end of the loop.
                            MyEditor_.WriteMessage("\nError finding LocationPoint block !!!");
                            documentLocked.Dispose();
                            curDoc_.Editor.CurrentUserCoordinateSystem = tData;
                            doc.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, doc, null);
                            return;
                        }


                    }
                    else
                    {

                        // The scale set from the parsed size is copied, because
                        // InsertLocationPoint takes it by ref.
                        Scale3d MyInsertScale = mypoint.Scale;

                        // When the value read is not 131072, the number passes through
                        // DrawingSizeConverter before it becomes the point number. The converted
                        // value stays in iAllowOffset for the following picks.
                        if ((int)SharedInstance083.Read() != 131072)
                        {
                            iAllowOffset = DrawingSizeConverter.Convert(iAllowOffset);
                        }

                        mypoint.PointNumber = iAllowOffset;


                        if (LocationPointInserter.InsertLocationPoint(refScheme, "LocationPoint", ref mypointPts, ref MyInsertScale, mypoint.LocationPointName, mypoint.PointString, mypoint.GetWallSizeSummary(), mypoint.GetServiceType(), mypoint.GetWallSize(), "", mypoint.GetRefScheme(), "") != ErrorStatus.OK)
                        {
                            MyEditor_.WriteMessage("\nError finding LocationPoint block !!!");
                            documentLocked.Dispose();
                            curDoc_.Editor.CurrentUserCoordinateSystem = tData;
                            doc.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, doc, null);
                            return;
                        }

                        // An extra block reference is inserted at the same point only when the
                        // custom layer is enabled and named.
                        if (placementOptions.useCustomLayer)
                        {
                            if (!string.IsNullOrEmpty(placementOptions.customLayer))
                            {
                                BlockReference mtdm = BlockInserter.InsertBlockReference(placementOptions.ActiveDocument, mypointPts, placementOptions.customLayer);
                            }
                        }

                        // Each selected table row adds a copy raised along Z by that row's offset.
                        // For example, a pick at (10,5,0) with an offset of 3 gives (10,5,3). The
                        // copy's point string gets "." and the row index appended, and the row
                        // name goes in the service-type slot.
                        if (floorsList_ids.Count > 0)
                        {
                            foreach (int pt in floorsList_ids)
                            {
                                string location_Item1 = (string)LP_FloorPlan.Rows[pt][0];

                                double location_Item2 = (double)LP_FloorPlan.Rows[pt][1];


                                Point3d offsetP = mypointPts + new Vector3d(0d, 0d, 1d) * location_Item2;

                                // The result of the offset inserts is not checked, so a failure
                                // here does not stop the loop.
                                LocationPointInserter.InsertLocationPoint(refScheme, "LocationPoint", ref offsetP, ref MyInsertScale,
                                                mypoint.LocationPointName, mypoint.PointString + "." + pt.ToString(),
                                                mypoint.GetWallSizeSummary(), location_Item1, mypoint.GetWallSize(), "",
                                                mypoint.GetRefScheme(), "");
                            }
                        }
                    }

                    // After each normal-mode insert the number steps by 0.1, and the first keyword
                    // after it becomes an undo.
                    if (!is_APL_BlockEdit)
                    {
                        iAllowOffset += 0.1;
                        autoOptions_1 = false;

                        // The stored counter is moved to the next whole number above the current
                        // value. For example, 3.1 gives 4, and the stored entry becomes 4 when the
                        // value remembered at the start was below 4.
                        int maxIAllow = (int)iAllowOffset + 1;

                        switch (mepmode)
                        {
                            case MEPsystem.DUCT:
                                if (LocationPoint_PrimaryPlacement_Tag1 < maxIAllow)
                                {
                                    dataReader.IntValues.Remove(BlockDataReader.DuctCountKey);
                                    dataReader.IntValues[BlockDataReader.DuctCountKey] = maxIAllow;
                                }
                                break;
                            case MEPsystem.PIPE:
                                if (LocationPoint_PrimaryPlacement_Tag2 < maxIAllow)
                                {
                                    dataReader.IntValues.Remove(BlockDataReader.PipeCountKey);
                                    dataReader.IntValues[BlockDataReader.PipeCountKey] = maxIAllow;
                                }
                                break;
                            case MEPsystem.SLEEVE:
                                if (LocationPoint_PrimaryPlacement_Tag3 < maxIAllow)
                                {
                                    bool putRes1 = dataReader.IntValues.Remove(BlockDataReader.SleeveCountKey);
                                    dataReader.IntValues[BlockDataReader.SleeveCountKey] = maxIAllow;
                                }
                                break;
                            case MEPsystem.WALL:
                                if (LocationPoint_PrimaryPlacement_Tag4 < maxIAllow)
                                {
                                    bool putRes2 = dataReader.IntValues.Remove(BlockDataReader.WallCountKey);
                                    dataReader.IntValues[BlockDataReader.WallCountKey] = maxIAllow;
                                }
                                break;
                            case MEPsystem.ELEC:
                                if (LocationPoint_PrimaryPlacement_Tag5 < maxIAllow)
                                {
                                    dataReader.IntValues.Remove(BlockDataReader.ElecCountKey);
                                    dataReader.IntValues[BlockDataReader.ElecCountKey] = maxIAllow;
                                }
                                break;
                            case MEPsystem.HANGER:
                                if (LocationPoint_PrimaryPlacement_Tag6 < maxIAllow)
                                {
                                    bool putRes4 = dataReader.IntValues.Remove(BlockDataReader.HangerCountKey);
                                    dataReader.IntValues[BlockDataReader.HangerCountKey] = maxIAllow;
                                }
                                break;

                        }
                        // The counter is saved after every insert, so it stays updated even if a
                        // later pick fails or is cancelled.
                        dataReader.SaveIntValues();
                    }
                    doc.GetType().InvokeMember("EndUndoMark",
                                  BindingFlags.InvokeMethod,
                                  null,
                                  doc,
                                  null);
                }

                // The same prompt options are reused for each new point.
                result = MyEditor_.GetPoint(MyOptions);
            }


            // Normal end of the command: the lock is released and the user's UCS put back, the
            // same state as before the command ran.
            documentLocked.Dispose();

            curDoc_.Editor.CurrentUserCoordinateSystem = tData;
            L.Log("Return UCs to users settings");
            string end_log_enviro = ProjectNameProvider.Get(curDoc_.Database);
        }

    }
}
