/*
 * Implements an AutoCAD command that places "LocationPoint" blocks along the pieces nested inside
 * selected objects. It first fills a settings dialog from values stored in the drawing through
 * BlockDataReader and several document readers, and writes the user's choices back as new
 * defaults. It then asks how points are placed: at vertices, at curve midpoints, or at a fixed
 * spacing, optionally offset to one or both sides. After that it loops over selections. Each
 * object is exploded, its line, arc, spline and polyline pieces are kept and filtered by layer,
 * and connected pieces are chained into groups before points are placed. A running PointNumber on
 * the LocationPoint settings numbers each block across groups and passes, while testList stops two
 * blocks landing on the same position. The document lock and a World UCS are held for the whole
 * run, and each return path restores the user's UCS.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using DRADATOR;
using DRADATOR.Model;
using Hangers;

namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {

        /// <summary>
        /// CommandFlags.Session makes the command run in the application context rather than a
        /// document context, so the code locks the document itself before it edits the drawing.
        /// </summary>
        [CommandMethod("GTPS_NestedCurvePts", CommandFlags.Session)]
        public void AddNestedCurvePts()
        {
            // An unauthorized call returns here, before the UCS or any lock has been touched, so
            // there is nothing to undo.
            if (!ModuleSecurity.IsAuthorized())
            {
                return;
            }

            // The drawing's name is only handed to the progress logger created below.
            string db_path = curDoc_.Name;

            // The first six characters of path_ are dropped and the rest is normalised to a full
            // path. A backslash is then appended so that mepents works as a folder prefix, which
            // every InsertLocationPoint call receives. A path_ shorter than six characters makes
            // Substring throw.
            string mepents = path_.Substring(6);
            mepents = System.IO.Path.GetFullPath(mepents).ToString();
            mepents = mepents + @"\";
            ProgressLogger locationPtsLogFile = new ProgressLogger(db_path);

            // Set UCS to World before doing anything
            locationPtsLogFile.Log("Getting Current UCS settings");
            // The user's UCS is kept in p. Every exit from here on, whether cancel, error or
            // normal end, sets it back, so this saved value must not be overwritten.
            Matrix3d p = curDoc_.Editor.CurrentUserCoordinateSystem;
            locationPtsLogFile.Log("Setting UCS to world");
            // The identity matrix stands for the World coordinate system. Curve points are read in
            // world coordinates, and this setting keeps the prompts and the inserts in that same
            // frame.
            Matrix3d noUCS = Matrix3d.Identity;
            curDoc_.Editor.CurrentUserCoordinateSystem = noUCS;

            // The dialog's properties carry the stored defaults under names that do not match the
            // data. The six counts go to Spacing, Elevation, RodLength, ClampType, LoadRating and
            // Notes. The six layers go to Supplier, Model, Finish, Coating, Orientation and Mount.
            // The locations go to AnchorType, Zone, Level, Room, Comment and Reference.
            DuctHangerForm pubSettings = new DuctHangerForm();
            pubSettings.Text = "Add Location points to Lines, Arcs, Polylines, Ellipses, Splines";

            // The six maxima keep the counts read from the drawing at start. Both after the dialog
            // and after each placement pass, a count is written back only when the new value is
            // higher than the one kept here.
            int ductMax = 0;
            int pipeMax = 0;
            int slvMax = 0;
            int wallMax = 0;
            int elecMax = 0;
            int hangMax = 0;

            BlockDataReader dataset = new BlockDataReader(curDoc_);
            // A key that is missing leaves both the dialog property and the matching maximum at
            // their defaults, with the maximum at 0.
            Dictionary<string, int> systemLineWeights = dataset.ReadIntValues();

            if (systemLineWeights.Count > 0)
            {
                if (systemLineWeights.ContainsKey(BlockDataReader.DuctCountKey))
                {
                    pubSettings.Spacing = systemLineWeights[BlockDataReader.DuctCountKey].ToString();
                    ductMax = systemLineWeights[BlockDataReader.DuctCountKey];
                }

                if (systemLineWeights.ContainsKey(BlockDataReader.PipeCountKey))
                {
                    pubSettings.Elevation = systemLineWeights[BlockDataReader.PipeCountKey].ToString();
                    pipeMax = systemLineWeights[BlockDataReader.PipeCountKey];
                }

                if (systemLineWeights.ContainsKey(BlockDataReader.SleeveCountKey))
                {
                    pubSettings.RodLength = systemLineWeights[BlockDataReader.SleeveCountKey].ToString();
                    slvMax = systemLineWeights[BlockDataReader.SleeveCountKey];
                }

                if (systemLineWeights.ContainsKey(BlockDataReader.WallCountKey))
                {
                    pubSettings.ClampType = systemLineWeights[BlockDataReader.WallCountKey].ToString();
                    wallMax = systemLineWeights[BlockDataReader.WallCountKey];
                }

                if (systemLineWeights.ContainsKey(BlockDataReader.ElecCountKey))
                {
                    pubSettings.LoadRating = systemLineWeights[BlockDataReader.ElecCountKey].ToString();
                    elecMax = systemLineWeights[BlockDataReader.ElecCountKey];
                }

                if (systemLineWeights.ContainsKey(BlockDataReader.HangerCountKey))
                {
                    pubSettings.Notes = systemLineWeights[BlockDataReader.HangerCountKey].ToString();
                    hangMax = systemLineWeights[BlockDataReader.HangerCountKey];
                }
            }

            // These calls fill the dataset's per-system lists: DuctLayers, PipeLayers,
            // SleeveLayers, WallLayers, ElecLayers and HangerSizes. The dialog's choice lists
            // below are built from them, and the defaults switch appends to them.
            dataset.LoadDuctLayers();
            dataset.LoadPipeLayers();
            dataset.LoadSleeveLayers();
            dataset.LoadWallLayers();
            dataset.LoadElecLayers();
            dataset.LoadHangerSizes();

            // Each string key holds the layer chosen last time for one system, and it becomes the
            // dialog's current value for that system.
            Dictionary<string, string> layerMappings = dataset.ReadStringValues();

            if (layerMappings.Count > 0)
            {
                if (layerMappings.ContainsKey(BlockDataReader.DuctLayerKey))
                {
                    pubSettings.Supplier = layerMappings[BlockDataReader.DuctLayerKey].ToString();
                }

                if (layerMappings.ContainsKey(BlockDataReader.PipeLayerKey))
                {
                    pubSettings.Model = layerMappings[BlockDataReader.PipeLayerKey].ToString();
                }

                if (layerMappings.ContainsKey(BlockDataReader.SleeveLayerKey))
                {
                    pubSettings.Finish = layerMappings[BlockDataReader.SleeveLayerKey].ToString();
                }

                if (layerMappings.ContainsKey(BlockDataReader.WallLayerKey))
                {
                    pubSettings.Coating = layerMappings[BlockDataReader.WallLayerKey].ToString();
                }

                if (layerMappings.ContainsKey(BlockDataReader.ElecLayerKey))
                {
                    pubSettings.Orientation = layerMappings[BlockDataReader.ElecLayerKey].ToString();
                }

                if (layerMappings.ContainsKey(BlockDataReader.HangerLayerKey))
                {
                    pubSettings.Mount = layerMappings[BlockDataReader.HangerLayerKey].ToString();
                }
            }

            // Each choice list starts with the dataset's stored list for one system. Then, when
            // the matching document reader returns non-null, it gets that reader's values
            // converted by ValueConverter.ToStringList. Each reader is called twice, once for the
            // null test and once for the values.
            pubSettings.Services.AddRange(dataset.SleeveLayers);
            if (DocumentAttributeReader.Read(Application.DocumentManager.MdiActiveDocument) != null)
            {
                pubSettings.Services.AddRange(ValueConverter.ToStringList(DocumentAttributeReader.Read(Application.DocumentManager.MdiActiveDocument)));
            }
            pubSettings.Finishes.AddRange(dataset.WallLayers);
            if (SharedInstance135.Read(Application.DocumentManager.MdiActiveDocument) != null)
            {
                pubSettings.Finishes.AddRange(ValueConverter.ToStringList(SharedInstance135.Read(Application.DocumentManager.MdiActiveDocument)));
            }
            pubSettings.Sizes.AddRange(dataset.PipeLayers);
            if (AlternateResolver.Resolve(Application.DocumentManager.MdiActiveDocument) != null)
            {
                pubSettings.Sizes.AddRange(ValueConverter.ToStringList(AlternateResolver.Resolve(Application.DocumentManager.MdiActiveDocument)));
            }
            pubSettings.Materials.AddRange(dataset.DuctLayers);
            if (QuaternaryFieldFinder.Find(Application.DocumentManager.MdiActiveDocument) != null)
            {
                pubSettings.Materials.AddRange(ValueConverter.ToStringList(QuaternaryFieldFinder.Find(Application.DocumentManager.MdiActiveDocument)));
            }
            pubSettings.Coatings.AddRange(dataset.ElecLayers);
            if (SharedInstance015.Read(Application.DocumentManager.MdiActiveDocument) != null)
            {
                pubSettings.Coatings.AddRange(ValueConverter.ToStringList(SharedInstance015.Read(Application.DocumentManager.MdiActiveDocument)));
            }
            // Orientations only receives the stored hanger sizes. It is left out of the sorting
            // below, so it keeps its stored order.
            pubSettings.Orientations.AddRange(dataset.HangerSizes);

            // Sorting uses the default string comparer, so the five lists appear to the user in
            // culture-aware alphabetical order.
            pubSettings.Materials.Sort();
            pubSettings.Sizes.Sort();
            pubSettings.Services.Sort();
            pubSettings.Finishes.Sort();
            pubSettings.Coatings.Sort();

            // The colorSetting variable is reused for all six stored location strings. Each one is
            // read as a string value and copied into one dialog property.
            TypedValue colorSetting = dataset.ReadValue(BlockDataReader.DuctLocationKey, System.TypeCode.String);
            pubSettings.AnchorType = colorSetting.Value.ToString();
            colorSetting = dataset.ReadValue(BlockDataReader.PipeLocationKey, System.TypeCode.String);
            pubSettings.Zone = colorSetting.Value.ToString();
            colorSetting = dataset.ReadValue(BlockDataReader.SleeveLocationKey, System.TypeCode.String);
            pubSettings.Level = colorSetting.Value.ToString();
            colorSetting = dataset.ReadValue(BlockDataReader.WallLocationKey, System.TypeCode.String);
            pubSettings.Room = colorSetting.Value.ToString();
            colorSetting = dataset.ReadValue(BlockDataReader.HangerLocationKey, System.TypeCode.String);
            pubSettings.Comment = colorSetting.Value.ToString();
            colorSetting = dataset.ReadValue(BlockDataReader.ElecLocationKey, System.TypeCode.String);
            pubSettings.Reference = colorSetting.Value.ToString();

            // The two stored doubles reach the dialog as text: SizeKey goes to Material and
            // LengthKey goes to HangerType. After the dialog they are parsed back into the block
            // scale and the elevation.
            Dictionary<string, double> annoScaleDefaults = dataset.ReadDoubleValues();

            if (annoScaleDefaults.Count > 0)
            {
                if (annoScaleDefaults.ContainsKey(BlockDataReader.SizeKey))
                {
                    pubSettings.Material = annoScaleDefaults[BlockDataReader.SizeKey].ToString();
                }
                if (annoScaleDefaults.ContainsKey(BlockDataReader.LengthKey))
                {
                    pubSettings.HangerType = annoScaleDefaults[BlockDataReader.LengthKey].ToString();
                }
            }

            // SelectedRow receives the integer value of the drawing's INSUNITS enum. Candidate
            // gives the dialog the dataset itself, so it can read the stored values.
            pubSettings.SelectedRow = (int)curDoc_.Database.Insunits;
            pubSettings.Candidate = dataset;

            //Lock current document while form is open
            DocumentLock doc_locker = curDoc_.LockDocument();

            // The document lock taken just above stays held through the dialog and the rest of the
            // command. It is released only at exits and briefly around the undo string in the
            // selection loop.
            System.Windows.Forms.DialogResult res = Application.ShowModalDialog(pubSettings);

            // If cancelled, close and leave.
            if (res != System.Windows.Forms.DialogResult.OK)
            {
                // On cancel nothing has been written yet, so releasing the lock and restoring the
                // UCS is all the cleanup needed.
                doc_locker.Dispose();
                curDoc_.Editor.CurrentUserCoordinateSystem = p;
                return;
            }

            // A Size of 0 becomes 1, so numbering starts at 1 at the lowest. This value is the
            // first PointNumber, and it is also compared with the stored maximum for the chosen
            // system.
            double markerDia = pubSettings.Size;
            if (markerDia == 0)
            {
                markerDia = 1.0;
            }

            // For the chosen system, a non-empty layer choice becomes the stored default and is
            // appended to that system's layer list if it is new. A non-empty Location is written
            // to the drawing at once through WriteValue, while the layer changes wait for the two
            // Save calls below. For HANGER, the list is replaced by the dialog's Orientations, and
            // Mount is stored even when it is empty.
            MEPsystem systemType = pubSettings.SystemType;
            // Write default for entire system
            switch (systemType)
            {
                case MEPsystem.DUCT:
                    if (!string.IsNullOrEmpty(pubSettings.Supplier))
                    {
                        dataset.StringValues[BlockDataReader.DuctLayerKey] = pubSettings.Supplier;
                        if (!dataset.DuctLayers.Contains(pubSettings.Supplier))
                        {
                            dataset.DuctLayers.Add(pubSettings.Supplier);
                            // The updated list is put back into LayerLists under its key, and that
                            // is the copy SaveLayerLists persists.
                            dataset.LayerLists[BlockDataReader.DuctLayersKey] = dataset.DuctLayers;
                        }
                    }
                    if (!string.IsNullOrEmpty(pubSettings.Location))
                    {
                        dataset.WriteValue(BlockDataReader.DuctLocationKey, new TypedValue(18, pubSettings.Location.ToString()));
                    }
                    break;
                case MEPsystem.PIPE:
                    if (!string.IsNullOrEmpty(pubSettings.Model))
                    {
                        dataset.StringValues[BlockDataReader.PipeLayerKey] = pubSettings.Model;
                        if (!dataset.PipeLayers.Contains(pubSettings.Model))
                        {
                            dataset.PipeLayers.Add(pubSettings.Model);
                            dataset.LayerLists[BlockDataReader.PipeLayersKey] = dataset.PipeLayers;
                        }
                    }
                    if (!string.IsNullOrEmpty(pubSettings.Location))
                    {
                        dataset.WriteValue(BlockDataReader.PipeLocationKey, new TypedValue(18, pubSettings.Location.ToString()));
                    }
                    break;
                case MEPsystem.SLEEVE:
                    if (!string.IsNullOrEmpty(pubSettings.Finish))
                    {
                        dataset.StringValues[BlockDataReader.SleeveLayerKey] = pubSettings.Finish;
                        if (!dataset.SleeveLayers.Contains(pubSettings.Finish))
                        {
                            dataset.SleeveLayers.Add(pubSettings.Finish);
                            dataset.LayerLists[BlockDataReader.SleeveLayersKey] = dataset.SleeveLayers;
                        }
                    }
                    if (!string.IsNullOrEmpty(pubSettings.Location))
                    {
                        dataset.WriteValue(BlockDataReader.SleeveLocationKey, new TypedValue(18, pubSettings.Location.ToString()));
                    }
                    break;
                case MEPsystem.WALL:
                    if (!string.IsNullOrEmpty(pubSettings.Coating))
                    {
                        dataset.StringValues[BlockDataReader.WallLayerKey] = pubSettings.Coating;
                        if (!dataset.WallLayers.Contains(pubSettings.Coating))
                        {
                            dataset.WallLayers.Add(pubSettings.Coating);
                            dataset.LayerLists[BlockDataReader.WallLayersKey] = dataset.WallLayers;
                        }
                    }
                    if (!string.IsNullOrEmpty(pubSettings.Location))
                    {
                        dataset.WriteValue(BlockDataReader.WallLocationKey, new TypedValue(18, pubSettings.Location.ToString()));
                    }
                    break;
                case MEPsystem.ELEC:
                    if (!string.IsNullOrEmpty(pubSettings.Orientation))
                    {
                        dataset.StringValues[BlockDataReader.ElecLayerKey] = pubSettings.Orientation;
                        if (!dataset.ElecLayers.Contains(pubSettings.Orientation))
                        {
                            dataset.ElecLayers.Add(pubSettings.Orientation);
                            dataset.LayerLists[BlockDataReader.ElecLayersKey] = dataset.ElecLayers;
                        }
                    }
                    if (!string.IsNullOrEmpty(pubSettings.Location))
                    {
                        dataset.WriteValue(BlockDataReader.ElecLocationKey, new TypedValue(18, pubSettings.Location.ToString()));
                    }
                    break;
                case MEPsystem.HANGER:
                    dataset.LayerLists[BlockDataReader.HangerSizesKey] = pubSettings.Orientations;
                    dataset.StringValues[BlockDataReader.HangerLayerKey] = pubSettings.Mount;
                    if (!string.IsNullOrEmpty(pubSettings.Location))
                    {
                        dataset.WriteValue(BlockDataReader.HangerLocationKey, new TypedValue(18, pubSettings.Location.ToString()));
                    }
                    break;
            }

            // Set Defaults to Database.
            dataset.SaveStringValues();
            // The StringValues and LayerLists changes made in the switch reach the drawing only
            // through these Save calls, so they must run after the switch.
            dataset.SaveLayerLists();

            // When IsCancelled is true, the user picks rows from a table. Each point placed later
            // then gets one extra block per chosen row, raised in Z by that row's value.
            bool excVertOffsets = pubSettings.IsCancelled;

            // vertIndicies holds row numbers into vertTable, and vertTable must stay unchanged
            // while points are placed. Each row is read as column 0, a string abbreviation, and
            // column 1, a double elevation.
            List<int> vertIndicies = new List<int>();

            DataTable vertTable = new DataTable();

            if (excVertOffsets)
            {
                vertTable = ActiveDataTableReader.Read(Application.DocumentManager.MdiActiveDocument);
                if (vertTable != null)
                {
                    if (vertTable.Rows.Count > 0)
                    {
                        // The list shown to the user holds each distinct abbreviation once,
                        // compared by exact case, so "SA" and "sa" both appear. Both of those rows
                        // then match the same upper-cased entry below.
                        List<string> colors = new List<string>();
                        for (int i = 0; i < vertTable.Rows.Count; i++)
                        {
                            string colorAbv = (string)vertTable.Rows[i].ItemArray[0];
                            if (!colors.Contains(colorAbv))
                            {
                                colors.Add(colorAbv);
                            }
                        }

                        // orderedColors is upper-cased and holds every row's abbreviation in table
                        // order, so a position is a row number. Selected items are upper-cased
                        // before they are matched against it.
                        List<string> orderedColors = vertTable.Rows.Cast<DataRow>().Select(r => (string)r.ItemArray[0]).ToList();
                        for (int i = 0; i < orderedColors.Count; i++)
                        {
                            orderedColors[i] = orderedColors[i].ToUpper();
                        }
                        // Only the display list is sorted. orderedColors must keep table order,
                        // because its positions are used as row numbers.
                        colors.Sort();

                        OffsetPointsDialog vertOffsOpts = new OffsetPointsDialog(curDoc_);
                        vertOffsOpts.Text = "Included Vertical Offset Pts";
                        vertOffsOpts.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
                        vertOffsOpts.Items.AddRange(colors);
                        // The dialog's return value is not checked, so whatever SelectedItems
                        // holds afterwards is used. An empty selection leaves vertIndicies empty,
                        // and then no raised copies are made.
                        Application.ShowModalDialog(vertOffsOpts);
                        foreach (string val in vertOffsOpts.SelectedItems)
                        {
                            // IndexOf returns the first row whose upper-cased abbreviation
                            // matches. For example, with rows "SA", "DUCT" and "sa", selecting
                            // either "SA" or "sa" adds index 0, and row 2 is never used.
                            int selIndx = orderedColors.IndexOf(val.ToUpper());
                            if (selIndx > -1)
                            {
                                vertIndicies.Add(selIndx);
                            }
                        }
                    }
                }
            }

            // The pickfirst set, meaning objects selected before the command started, is scanned
            // for block references that have a POINTNUMBER attribute. Their insertion points go
            // into testList, and every placement mode below skips any position already in that
            // list.
            ObjectId[] polyIds = null;
            SelectionSet ss = SelectionProvider.GetPickFirstSet(curDoc_);
            List<Point3d> testList = new List<Point3d>();
            using (Transaction tr = curDoc_.Database.TransactionManager.StartTransaction())
            {
                if (ss != null)
                {
                    polyIds = ss.GetObjectIds();
                    for (int i = 0; i < polyIds.Length; i++)
                    {
                        ObjectId id = polyIds[i];
                        // An id that is not a block reference fails the cast and lands in the
                        // catch. A message is printed for it and the scan moves on to the next id.
                        try
                        {
                            BlockReference blockpt = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
                            IEnumerator enumAtts = blockpt.AttributeCollection.GetEnumerator();
                            while (enumAtts.MoveNext())
                            {
                                ObjectId subId = (ObjectId)enumAtts.Current;
                                // The break after the first POINTNUMBER match means each block
                                // adds its position once, however many attributes it has.
                                if (((AttributeReference)tr.GetObject(subId, OpenMode.ForRead)).Tag.ToString() == "POINTNUMBER")
                                {
                                    testList.Add(blockpt.Position);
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
                // The transaction is committed even though it only read objects, and ending it
                // this way is cheaper than aborting.
                tr.Commit();
            }

            // Units are taken from the drawing, or from BlockInserter's default when the drawing
            // has none. The unit name appears in every distance prompt, and the command stops
            // quietly if the units are still undefined.
            UnitsValue curUnits = curDoc_.Database.Insunits;
            if (curUnits == UnitsValue.Undefined)
            {
                curUnits = BlockInserter.GetDefaultUnits();
            }

            if (curUnits == UnitsValue.Undefined)
            {
                doc_locker.Dispose();
                curDoc_.Editor.CurrentUserCoordinateSystem = p;
                return;
            }

            LocationPoint theLocationPtSetts = pubSettings.Anchor;
            // The block definition named by LocationPointName is imported into the space returned
            // by ActiveSpaceReader, so that the inserts further down have a definition to use.
            BlockInserter.ImportBlock(curDoc_, theLocationPtSetts.LocationPointName, ActiveSpaceReader.Read(Application.DocumentManager.MdiActiveDocument));
            double annoScaleVal = 0.0d;
            // TryParse sets its output to 0 when the text is not a number. A non-numeric Material
            // therefore gives a uniform block scale of 0, and a non-numeric HangerType gives an
            // elevation of 0.
            double.TryParse(pubSettings.Material, out annoScaleVal);

            theLocationPtSetts.Scale = new Scale3d(annoScaleVal);
            double elevScaleVal = 0;
            double.TryParse(pubSettings.HangerType, out elevScaleVal);
            theLocationPtSetts.Elevation = elevScaleVal;

            // The parsed numbers, not the dialog's text, are stored back as the defaults for the
            // next run.
            dataset.DoubleValues[BlockDataReader.SizeKey] = annoScaleVal;
            dataset.DoubleValues[BlockDataReader.LengthKey] = elevScaleVal;

            dataset.SaveDoubleValues();

            // A gap of 36 drawing units is the default for the offset prompt. It is also the first
            // default for the spacing prompt, which overwrites it on every pass, so each later
            // pass offers the previous spacing as its default.
            double defaultPtGap = 36;

            Editor ed = curDoc_.Editor;
            PromptSelectionResult selResult = null;
            bool bNothingPlaced = true;

            // An empty filter list lets any object be selected. Objects without any usable nested
            // curve are simply left out later.
            TypedValue[] filterlist = new TypedValue[] { };
            SelectionFilter filter = new SelectionFilter(filterlist);
            PromptSelectionOptions opts = new PromptSelectionOptions();
            opts.SingleOnly = false;
            opts.AllowDuplicates = false;
            opts.MessageForAdding = "\nSelect objects with nested (Lines\\Arcs\\Polylines\\Feature Lines\\etc) to add points to";
            // Only Cancel returns at once. Any other status that is neither OK nor Keyword skips
            // the loop, and the command ends through the normal cleanup.
            selResult = ed.GetSelection(opts, filter);
            // Return if the user presses cancel
            if (selResult.Status == PromptStatus.Cancel)
            {
                doc_locker.Dispose();
                ed.CurrentUserCoordinateSystem = p;
                return;
            }

            SelectionSet curSelSet = selResult.Value;
            // The COM document object is used late-bound through reflection. StartUndoMark and
            // EndUndoMark are called on it by name, so that each pass can be undone as one step.
            object dlg = DocumentExtension.GetAcadDocument(Application.DocumentManager.MdiActiveDocument);

            // If the starting number from the dialog is above the stored maximum for the system,
            // it is staged as the new count. SaveIntValues writes it later, inside the loop.
            switch (systemType)
            {
                case MEPsystem.DUCT:
                    if (ductMax < markerDia)
                    {
                        dataset.IntValues[BlockDataReader.DuctCountKey] = (int)markerDia;
                    }
                    break;
                case MEPsystem.PIPE:
                    if (pipeMax < markerDia)
                    {
                        dataset.IntValues[BlockDataReader.PipeCountKey] = (int)markerDia;
                    }
                    break;
                case MEPsystem.SLEEVE:
                    if (slvMax < markerDia)
                    {
                        dataset.IntValues[BlockDataReader.SleeveCountKey] = (int)markerDia;
                    }
                    break;
                case MEPsystem.WALL:
                    if (wallMax < markerDia)
                    {
                        dataset.IntValues[BlockDataReader.WallCountKey] = (int)markerDia;
                    }
                    break;
                case MEPsystem.ELEC:
                    if (elecMax < markerDia)
                    {
                        dataset.IntValues[BlockDataReader.ElecCountKey] = (int)markerDia;
                    }
                    break;
                case MEPsystem.HANGER:
                    if (hangMax < markerDia)
                    {
                        dataset.IntValues[BlockDataReader.HangerCountKey] = (int)markerDia;
                    }
                    break;
            }

            Point3d lastPt = new Point3d();

            Scale3d curDynBlockScale = theLocationPtSetts.Scale;
            // PointNumber is the running label number for the whole command. Vertex mode adds 1
            // per vertex. Centers mode adds 1 per placed midpoint. Spacing mode adds fractional
            // steps and rounds up at end marks and between groups.
            theLocationPtSetts.PointNumber = markerDia;

            double offset = 0;
            // endMarks stays 0 unless the spacing mode asks, and 0 means end points are marked.
            // Only the spacing branch reads it.
            int endMarks = 0;

            string typeIndexProonompt = "Mark all vertices or line centers?";
            string typeIndexTitle = "Vertex/center marks";
            List<string> typeIndexButts = new List<string>();
            typeIndexButts.Add("Vertices");
            typeIndexButts.Add("Centers");
            typeIndexButts.Add("No");
            // ChooseOption returns the index of the chosen button. 0 means vertices, 1 means curve
            // centers, and 2 ("No") selects placement at a fixed spacing, which is the only mode
            // that prompts for a spacing.
            int typeIndex = BlockSelectionDialogRunner.ChooseOption(typeIndexProonompt, typeIndexTitle, typeIndexButts);

            if (typeIndex == 2)
            {
                string endMarksProonompt = "Always mark end points regardless of spacing style?";
                string endMarksTitle = "End marks";
                List<string> endMarksButts = new List<string>();
                endMarksButts.Add("Yes");
                endMarksButts.Add("No");
                // A result of 0 ("Yes") marks end points. A result of 1 ("No") turns end marks
                // off, which is the value the spacing branch tests for.
                endMarks = BlockSelectionDialogRunner.ChooseOption(endMarksProonompt, endMarksTitle, endMarksButts);
            }
            string offsIndexProonompt = "Offset points from Lines/Curves?";
            string offsIndexTitle = "Offset";
            List<string> offsIndexButts = new List<string>();
            offsIndexButts.Add("No");
            offsIndexButts.Add("Right of Start");
            offsIndexButts.Add("Left of Start");
            offsIndexButts.Add("Both sides");
            // The offset choice is 0 for none, 1 for a positive offset distance, 2 for a negative
            // one, and 3 for both. The side a sign gives depends on the curve's direction.
            int offsIndex = BlockSelectionDialogRunner.ChooseOption(offsIndexProonompt, offsIndexTitle, offsIndexButts);
            if (offsIndex != 0)
            {
                PromptDoubleOptions offsetDistOpts = new PromptDoubleOptions("Enter Offset Distance in " + Enum.GetName(typeof(UnitsValue), curUnits) + ":");
                offsetDistOpts.UseDefaultValue = true;
                offsetDistOpts.DefaultValue = defaultPtGap;
                PromptDoubleResult offsetDistRes = ed.GetDouble(offsetDistOpts);
                // Pressing Enter without a value (None) or cancelling ends the command here,
                // before anything has been placed.
                if (offsetDistRes.Status == PromptStatus.None || offsetDistRes.Status == PromptStatus.Cancel)
                {
                    doc_locker.Dispose();
                    ed.CurrentUserCoordinateSystem = p;
                    return;
                }

                offset = offsetDistRes.Value;
            }
            double ignoreLineUnderLength = 0;
            // The minimum-length filter is only asked for when more than one object is selected.
            // With a single object it stays 0, which keeps every piece.
            if (curSelSet != null && curSelSet.Count > 1)
            {
                PromptDoubleOptions ignoreLineOpts = new PromptDoubleOptions("Ignore objects shorter than a certain length(0 to include all) in " + Enum.GetName(typeof(UnitsValue), curUnits) + ":");
                ignoreLineOpts.UseDefaultValue = true;
                ignoreLineOpts.DefaultValue = 0;
                PromptDoubleResult ignoreLineRes = ed.GetDouble(ignoreLineOpts);
                if (ignoreLineRes.Status == PromptStatus.None || ignoreLineRes.Status == PromptStatus.Cancel)
                {
                    doc_locker.Dispose();
                    ed.CurrentUserCoordinateSystem = p;
                    return;
                }

                ignoreLineUnderLength = ignoreLineRes.Value;
            }

            // Each pass handles one selection set, and the next selection is asked for at the
            // bottom. A Keyword result does not place anything; if an earlier pass placed points,
            // it queues an undo of one step instead.
            while (curSelSet != null && (selResult.Status == PromptStatus.OK || selResult.Status == PromptStatus.Keyword))
            {
                if (selResult.Status == PromptStatus.Keyword)
                {
                    if (!bNothingPlaced)
                    {
                        // The lock is released before the undo string is queued and taken again
                        // straight after, so the document is locked again for the rest of the
                        // loop.
                        doc_locker.Dispose();
                        curDoc_.SendStringToExecute("_Undo 1", true, false, false);
                        doc_locker = curDoc_.LockDocument();
                    }
                }
                else
                {
                    // AllowZero is false, so the spacing is never 0. The spacing loop further down
                    // depends on this to move forward on every step. Pressing Enter without a
                    // value or cancelling leaves the selection loop and goes to the final cleanup.
                    if (typeIndex == 2)
                    {
                        PromptDoubleOptions pubPtPtGapOpts = new PromptDoubleOptions("Enter Point Spacing in " + Enum.GetName(typeof(UnitsValue), curUnits) + ":");
                        pubPtPtGapOpts.UseDefaultValue = true;
                        pubPtPtGapOpts.DefaultValue = defaultPtGap;
                        pubPtPtGapOpts.AllowZero = false;

                        PromptDoubleResult pubPtPtGapRes = ed.GetDouble(pubPtPtGapOpts);

                        if (pubPtPtGapRes.Status == PromptStatus.None || pubPtPtGapRes.Status == PromptStatus.Cancel)
                        {
                            break;
                        }
                        else
                        {
                            defaultPtGap = pubPtPtGapRes.Value;
                        }
                    }

                    // All qualifying curves from every object in this selection are gathered into
                    // one list first, so that pieces from different objects can be chained
                    // together.
                    List<Curve> polylineCurves = new List<Curve>();
                    using (Transaction tr = curDoc_.TransactionManager.StartTransaction())
                    {
                        foreach (ObjectId id in curSelSet.GetObjectIds())
                        {
                            DBObjectCollection curveColl = new DBObjectCollection();
                            List<string> layers;

                            try
                            {
                                // Each selected object is exploded one level. Only pieces whose
                                // DXF name is LINE, ARC, SPLINE, POLYLINE or LWPOLYLINE are kept.
                                // An object that cannot be opened or exploded throws, the empty
                                // catch swallows the error, and that object adds no curves.
                                Entity selEnt = (Entity)tr.GetObject(id, OpenMode.ForRead);
                                DBObjectCollection col = new DBObjectCollection();
                                selEnt.Explode(col);
                                IEnumerator ien = col.GetEnumerator();
                                while (ien.MoveNext())
                                {
                                    Entity enObj = (Entity)ien.Current;
                                    string objType = enObj.GetRXClass().DxfName;
                                    // Each test reads as (objType == name) == false, so a piece is
                                    // skipped only when it matches none of the five names.
                                    if ((objType == "LINE" == false) &&
                                        (objType == "ARC" == false) &&
                                        (objType == "SPLINE" == false) &&
                                        (objType == "POLYLINE" == false) &&
                                        (objType == "LWPOLYLINE" == false))
                                        continue;
                                    curveColl.Add(enObj);
                                }
                            }
                            catch { }
                            // Layer names are compared upper-cased. The filter dialog appears once
                            // for each selected object whose pieces lie on more than one layer. If
                            // the user selects no layer there, nothing is removed.
                            layers = new List<string>();
                            foreach (Entity en in curveColl)
                            {
                                if (!layers.Contains(en.Layer.ToUpper()))
                                {
                                    layers.Add(en.Layer.ToUpper());
                                }
                            }
                            if (layers.Count > 1)
                            {
                                OffsetPointsDialog layfilterOpts = new OffsetPointsDialog(curDoc_);
                                layfilterOpts.Text = "Filter by layers";
                                layfilterOpts.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
                                layfilterOpts.Items.AddRange(layers);
                                Application.ShowModalDialog(layfilterOpts);
                                if (layfilterOpts.SelectedItems.Count > 0)
                                {
                                    // The loop runs from the end of the collection so that
                                    // RemoveAt does not shift the pieces still to be checked.
                                    for (int i = curveColl.Count - 1; i >= 0; i--)
                                    {
                                        Entity en = (Entity)curveColl[i];
                                        if (!layfilterOpts.SelectedItems.Contains(en.Layer.ToUpper()))
                                        {
                                            curveColl.RemoveAt(i);
                                        }
                                    }
                                }
                            }
                            foreach (var item in curveColl)
                            {
                                // Lightweight polylines are checked against their whole Length and
                                // added through GetOffsetCurves(0). Every other piece is a Curve
                                // whose length is measured between its start and end parameters. A
                                // piece shorter than the limit is dropped, but the check only
                                // applies when the limit is above 0.
                                Polyline pline = item as Polyline;
                                if (pline != null)
                                {
                                    if (pline.Length >= ignoreLineUnderLength)
                                    {
                                        foreach (var seg in pline.GetOffsetCurves(0d))
                                        {
                                            Curve segCurve = seg as Curve;
                                            if (segCurve != null)
                                            {
                                                polylineCurves.Add(segCurve);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    Curve crv = item as Curve;
                                    if (ignoreLineUnderLength > 0)
                                    {
                                        if ((crv.GetDistanceAtParameter(crv.EndParam) - crv.GetDistanceAtParameter(crv.StartParam)) < ignoreLineUnderLength)
                                            crv = null;
                                    }
                                    if (crv != null)
                                    {
                                        polylineCurves.Add(crv);
                                    }
                                }
                            }
                        }
                        if (polylineCurves.Count > 0)
                        {
                            // Each curve is replaced by its offset curves, offset by the absolute
                            // distance to one side, the other side, or both. Option 0 keeps the
                            // curve itself. With "both", one curve gives two or more, and each
                            // result is chained separately below.
                            List<Curve> tmpList = polylineCurves.ToList();
                            polylineCurves.Clear();
                            foreach (Curve c in tmpList)
                            {
                                DBObjectCollection offCystCol = null;

                                switch (offsIndex)
                                {
                                    case 1:
                                        offCystCol = c.GetOffsetCurves(Math.Abs(offset));
                                        break;
                                    case 2:
                                        offCystCol = c.GetOffsetCurves(-Math.Abs(offset));
                                        break;
                                    case 3:
                                        {
                                            offCystCol = c.GetOffsetCurves(Math.Abs(offset));
                                            DBObjectCollection offCurvesNeg = c.GetOffsetCurves(-Math.Abs(offset));
                                            for (int j = 0; j < offCurvesNeg.Count; j++)
                                            {
                                                offCystCol.Add(offCurvesNeg[j]);
                                            }
                                        }
                                        break;
                                    default:
                                        offCystCol = new DBObjectCollection();
                                        offCystCol.Add(c);
                                        break;
                                }

                                foreach (var item in offCystCol)
                                {
                                    Curve crv = item as Curve;
                                    if (crv != null)
                                    {
                                        polylineCurves.Add(crv);
                                    }
                                }
                            }

                            // Curves are grouped into chains whose end points touch. Each chain
                            // starts from the last remaining curve, and passes over the rest
                            // repeat until a pass adds nothing. For example, with A from (0,0) to
                            // (10,0) and B from (10,0) to (20,0), B is the seed. A's end meets B's
                            // start, so A is inserted before B, giving [A, B].
                            List<List<Curve>> cleanedLineGroups = new List<List<Curve>>();
                            while (polylineCurves.Count > 0)
                            {
                                List<Curve> connectedLine = new List<Curve>();
                                connectedLine.Add(polylineCurves[polylineCurves.Count - 1]);
                                polylineCurves.RemoveAt(polylineCurves.Count - 1);
                                int curLength;
                                do
                                {
                                    curLength = polylineCurves.Count;
                                    for (int i = polylineCurves.Count - 1; i >= 0; i--)
                                    {
                                        for (int j = connectedLine.Count - 1; j >= 0; j--)
                                        {
                                            Curve candidate = polylineCurves[i];
                                            Curve current = connectedLine[j];
                                            // linkedToPrev says whether the current curve already
                                            // touches the one before it in the chain. The insert
                                            // position uses it so that a new piece is not placed
                                            // between two curves that are already linked.
                                            bool linkedToPrev = (j > 0) && (current.StartPoint.IsEqualTo(connectedLine[j - 1].StartPoint) ||
                                                current.StartPoint.IsEqualTo(connectedLine[j - 1].EndPoint) ||
                                                current.EndPoint.IsEqualTo(connectedLine[j - 1].StartPoint) ||
                                                current.EndPoint.IsEqualTo(connectedLine[j - 1].EndPoint));

                                            if (candidate.StartPoint.IsEqualTo(current.StartPoint) || candidate.EndPoint.IsEqualTo(current.StartPoint))
                                            {
                                                // If the candidate meets the current curve's start
                                                // point, it goes before that curve. If the current
                                                // curve is already linked to its predecessor, it
                                                // goes after it instead.
                                                connectedLine.Insert(linkedToPrev ? j + 1 : j, candidate);
                                                polylineCurves.RemoveAt(i);
                                                break;
                                            }

                                            if (candidate.StartPoint.IsEqualTo(current.EndPoint) || candidate.EndPoint.IsEqualTo(current.EndPoint))
                                            {
                                                // If the candidate meets the current curve's end
                                                // point, it goes after that curve. The exception is
                                                // when the current curve is not first and not linked
                                                // back, and then it goes before it.
                                                connectedLine.Insert((j > 0 && !linkedToPrev) ? j : j + 1, candidate);
                                                polylineCurves.RemoveAt(i);
                                                break;
                                            }
                                        }
                                    }
                                    // The do-while stops once a whole pass removes nothing or the
                                    // pool is empty. The chain is then complete, and the next
                                    // outer loop starts a new chain.
                                    if (polylineCurves.Count <= 0) break;
                                } while (polylineCurves.Count < curLength);
                                cleanedLineGroups.Add(connectedLine);
                            }
                            // The undo mark opens only when there are curves to mark, and it wraps
                            // every block inserted for this selection.
                            dlg.GetType().InvokeMember("StartUndoMark", BindingFlags.InvokeMethod, null, dlg, null);

                            // markedEndPts keeps the rounded end points that spacing mode has
                            // already handled in this pass. A joint shared by two chains is
                            // therefore numbered and marked only once.
                            List<Point3d> markedEndPts = new List<Point3d>();

                            foreach (var curveList in cleanedLineGroups)
                            {
                                if (typeIndex == 0)
                                {
                                    List<Point3d> tmpVertPts = new List<Point3d>();
                                    for (int i = 0; i < curveList.Count; i++)
                                    {
                                        Curve curCurve = curveList[i];

                                        // A curve whose RX class name is AeccDbFeatureLine is
                                        // exploded. It is replaced only when it breaks into
                                        // exactly one piece; otherwise it is kept and marked at
                                        // its start and end.
                                        if (curCurve.GetRXClass().Name == "AeccDbFeatureLine")
                                        {
                                            DBObjectCollection testColl = new DBObjectCollection();
                                            curCurve.Explode(testColl);
                                            if (testColl.Count == 1)
                                            {
                                                curCurve = (Curve)testColl[0];
                                            }
                                        }
                                        // Polylines give every vertex. 2D and 3D polylines give
                                        // each vertex record, opened through the transaction. Any
                                        // other curve gives its start and end. Vertex points are
                                        // not rounded, unlike the other two modes.
                                        if (curCurve is Polyline)
                                        {
                                            Polyline polyLine = curCurve as Polyline;
                                            int vertCount = polyLine.NumberOfVertices;
                                            for (int j = 0; j < vertCount; j++)
                                            {
                                                tmpVertPts.Add(polyLine.GetPoint3dAt(j));
                                            }
                                        }
                                        else if (curCurve is Polyline2d)
                                        {
                                            Polyline2d plyLine2d = curCurve as Polyline2d;
                                            foreach (ObjectId vertId in plyLine2d)
                                            {
                                                Vertex2d poly2dVert = (Vertex2d)tr.GetObject(vertId, OpenMode.ForRead);
                                                tmpVertPts.Add(poly2dVert.Position);
                                            }
                                        }
                                        else if (curCurve is Polyline3d)
                                        {
                                            Polyline3d plyLine3d = curCurve as Polyline3d;
                                            foreach (ObjectId vertId in plyLine3d)
                                            {
                                                PolylineVertex3d poly3dVert = (PolylineVertex3d)tr.GetObject(vertId, OpenMode.ForRead);
                                                tmpVertPts.Add(poly3dVert.Position);
                                            }
                                        }
                                        else
                                        {
                                            tmpVertPts.Add(curCurve.StartPoint);
                                            tmpVertPts.Add(curCurve.EndPoint);
                                        }
                                    }

                                    // Points shared by neighbouring curves, or found among the
                                    // pre-existing blocks, are skipped through testList. The
                                    // number still goes up by 1 for every vertex visited, so
                                    // skipped vertices leave gaps in the numbering.
                                    for (int i = 0; i < tmpVertPts.Count; i++)
                                    {
                                        lastPt = tmpVertPts[i];
                                        if (!testList.Contains(lastPt))
                                        {
                                            ErrorStatus es = LocationPointInserter.InsertLocationPoint(mepents, "LocationPoint", ref lastPt, ref curDynBlockScale, theLocationPtSetts.LocationPointName, theLocationPtSetts.PointString, theLocationPtSetts.PointDesc, theLocationPtSetts.SystemDesc, theLocationPtSetts.Layer, string.Empty, theLocationPtSetts.Role, string.Empty);
                                            // A failed insert prints a message, releases the lock,
                                            // restores the UCS, closes the undo mark and returns.
                                            // The using block then disposes the transaction
                                            // without committing it.
                                            if (es != ErrorStatus.OK)
                                            {
                                                ed.WriteMessage("\nError placing LocationPoint block !!!");
                                                doc_locker.Dispose();
                                                ed.CurrentUserCoordinateSystem = p; // Return to users desired UCS setting
                                                dlg.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, dlg, null);
                                                return;
                                            }

                                            testList.Add(lastPt);
                                            // For each chosen table row, one more block is placed
                                            // straight above or below the point by that row's
                                            // elevation. Its point string is prefixed with the row
                                            // index and a hyphen, and the abbreviation replaces
                                            // the system description. The status of these extra
                                            // inserts is not checked.
                                            if (vertIndicies.Count > 0)
                                            {
                                                foreach (int index in vertIndicies)
                                                {
                                                    string abbv = (string)vertTable.Rows[index].ItemArray[0];
                                                    double zElev = (double)vertTable.Rows[index].ItemArray[1];
                                                    Point3d offsetpt = lastPt + new Vector3d(0, 0, 1) * zElev;
                                                    LocationPointInserter.InsertLocationPoint(mepents, "LocationPoint",
                                                        ref offsetpt, ref curDynBlockScale, theLocationPtSetts.LocationPointName,
                                                        index.ToString() + "-" + theLocationPtSetts.PointString,
                                                        theLocationPtSetts.PointDesc,
                                                        abbv, theLocationPtSetts.Layer, string.Empty,
                                                        theLocationPtSetts.Role, string.Empty);

                                                    testList.Add(offsetpt);
                                                }
                                            }
                                        }
                                        theLocationPtSetts.PointNumber = theLocationPtSetts.PointNumber + 1;
                                    }
                                }
                                else if (typeIndex == 1)
                                {
                                    // In centers mode, each curve's midpoint is found at half its
                                    // length and rounded to five decimals. The number goes up by 1
                                    // only when a block is actually placed there.
                                    int initialListCount = testList.Count;
                                    for (int i = 0; i < curveList.Count; i++)
                                    {
                                        Curve curCurve = curveList[i];

                                        double locStep = 1;
                                        double curveLength = curCurve.GetDistanceAtParameter(curCurve.EndParam) - curCurve.GetDistanceAtParameter(curCurve.StartParam);
                                        Point3d tst = curCurve.GetPointAtDist(curveLength / 2);
                                        tst = new Point3d(Math.Round(tst.X, 5), Math.Round(tst.Y, 5), Math.Round(tst.Z, 5));

                                        if (!testList.Contains(tst))
                                        {
                                            ErrorStatus es = LocationPointInserter.InsertLocationPoint(mepents, "LocationPoint", ref tst, ref curDynBlockScale, theLocationPtSetts.LocationPointName, theLocationPtSetts.PointString, theLocationPtSetts.PointDesc, theLocationPtSetts.SystemDesc, theLocationPtSetts.Layer, string.Empty, theLocationPtSetts.Role, string.Empty);
                                            if (es != ErrorStatus.OK)
                                            {
                                                ed.WriteMessage("\nError placing LocationPoint block !!!");
                                                doc_locker.Dispose();
                                                ed.CurrentUserCoordinateSystem = p; // Return to users desired UCS setting
                                                dlg.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, dlg, null);
                                                return;
                                            }
                                            testList.Add(tst);

                                            if (vertIndicies.Count > 0)
                                            {
                                                foreach (int index in vertIndicies)
                                                {
                                                    string abbv = (string)vertTable.Rows[index].ItemArray[0];
                                                    double zElev = (double)vertTable.Rows[index].ItemArray[1];
                                                    Point3d offsetpt = tst + new Vector3d(0, 0, 1) * zElev;
                                                    LocationPointInserter.InsertLocationPoint(mepents, "LocationPoint",
                                                        ref offsetpt, ref curDynBlockScale, theLocationPtSetts.LocationPointName,
                                                        index.ToString() + "-" + theLocationPtSetts.PointString,
                                                        theLocationPtSetts.PointDesc,
                                                        abbv, theLocationPtSetts.Layer, string.Empty,
                                                        theLocationPtSetts.Role, string.Empty);

                                                    testList.Add(offsetpt);
                                                }
                                            }
                                            theLocationPtSetts.PointNumber = Math.Round(theLocationPtSetts.PointNumber + locStep, 6);
                                        }
                                    }
                                    foreach (var crv in curveList)
                                    {
                                        crv.Draw();
                                    }

                                    // After each chain, the number is truncated and raised by 1 if
                                    // anything was placed. For example, starting at 5 with three
                                    // midpoints placed, the number reaches 8 and the next chain
                                    // starts at 9.
                                    if (testList.Count > initialListCount)
                                    {
                                        theLocationPtSetts.PointNumber = (int)theLocationPtSetts.PointNumber + 1;
                                    }
                                    else
                                    {
                                        theLocationPtSetts.PointNumber = (int)theLocationPtSetts.PointNumber;
                                    }
                                }
                                else
                                {
                                    // In spacing mode, prevBoxOffset carries the distance still
                                    // owed to the next mark across curve joints. It starts at one
                                    // full spacing because the chain's first end point gets its
                                    // own mark.
                                    bool isFirst = true;
                                    double prevBoxOffset = defaultPtGap;
                                    int initialListCount = testList.Count;
                                    for (int i = 0; i < curveList.Count; i++)
                                    {
                                        Curve curCurve = curveList[i];
                                        int firtstPointPlace = 0;

                                        double curveLength = curCurve.GetDistanceAtParameter(curCurve.EndParam) - curCurve.GetDistanceAtParameter(curCurve.StartParam);

                                        // Imperial drawings step the number by 1 per mark. Metric
                                        // drawings use a decimal step sized to how many spacings
                                        // fit on the curve. For example, a length of 250 with a
                                        // spacing of 10 gives 25, so the step is 0.01 and numbers
                                        // run 3.01, 3.02 and so on.
                                        double locStep;
                                        if (SharedInstance232.IsImperial(Application.DocumentManager.MdiActiveDocument))
                                        {
                                            locStep = 1;
                                        }
                                        else
                                        {
                                            int hiCount = (int)(curveLength / defaultPtGap);
                                            if (hiCount < 10) locStep = 0.1;
                                            else if (hiCount < 100) locStep = 0.01;
                                            else if (hiCount < 1000) locStep = 0.001;
                                            else if (hiCount < 10000) locStep = 0.0001;
                                            else if (hiCount < 100000) locStep = 0.00001;
                                            else locStep = 0.000001;
                                        }

                                        if (isFirst)
                                        {
                                            // The first curve is walked from its start when it is
                                            // the only curve or its end touches the second curve.
                                            // Otherwise it is walked from its end, with
                                            // firtstPointPlace set to 1. The starting end point is
                                            // rounded and marked once.
                                            if ((curveList.Count == 1) || curCurve.EndPoint.IsEqualTo(curveList[1].EndPoint) || curCurve.EndPoint.IsEqualTo(curveList[1].StartPoint))
                                            {
                                                lastPt = curCurve.StartPoint;
                                            }
                                            else
                                            {
                                                lastPt = curCurve.EndPoint;
                                                firtstPointPlace = 1;
                                            }

                                            lastPt = new Point3d(Math.Round(lastPt.X, 5), Math.Round(lastPt.Y, 5), Math.Round(lastPt.Z, 5));

                                            if (!markedEndPts.Contains(lastPt))
                                            {
                                                markedEndPts.Add(lastPt);
                                                if (!testList.Contains(lastPt))
                                                {
                                                    ErrorStatus es = LocationPointInserter.InsertLocationPoint(mepents, "LocationPoint", ref lastPt, ref curDynBlockScale, theLocationPtSetts.LocationPointName, theLocationPtSetts.PointString, theLocationPtSetts.PointDesc, theLocationPtSetts.SystemDesc, theLocationPtSetts.Layer, string.Empty, theLocationPtSetts.Role, string.Empty);
                                                    if (es != ErrorStatus.OK)
                                                    {
                                                        ed.WriteMessage("\nError placing LocationPoint block !!!");
                                                        doc_locker.Dispose();
                                                        ed.CurrentUserCoordinateSystem = p; // Return to users desired UCS setting
                                                        dlg.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, dlg, null);
                                                        return;
                                                    }
                                                    testList.Add(lastPt);

                                                    if (vertIndicies.Count > 0)
                                                    {
                                                        foreach (int index in vertIndicies)
                                                        {
                                                            string abbv = (string)vertTable.Rows[index].ItemArray[0];
                                                            double zElev = (double)vertTable.Rows[index].ItemArray[1];
                                                            Point3d offsetpt = lastPt + new Vector3d(0, 0, 1) * zElev;
                                                            LocationPointInserter.InsertLocationPoint(mepents, "LocationPoint",
                                                                ref offsetpt, ref curDynBlockScale, theLocationPtSetts.LocationPointName,
                                                                index.ToString() + "-" + theLocationPtSetts.PointString,
                                                                theLocationPtSetts.PointDesc,
                                                                abbv, theLocationPtSetts.Layer, string.Empty,
                                                                theLocationPtSetts.Role, string.Empty);

                                                            testList.Add(offsetpt);
                                                        }
                                                    }
                                                }
                                                // The number only advances when this end point was
                                                // not already in markedEndPts, even if an existing
                                                // block at that position stopped the insert.
                                                theLocationPtSetts.PointNumber = Math.Round(theLocationPtSetts.PointNumber + locStep, 6);
                                            }
                                            isFirst = false;
                                        }
                                        else if (curCurve.EndPoint.IsEqualTo(curveList[i - 1].EndPoint) || curCurve.EndPoint.IsEqualTo(curveList[i - 1].StartPoint))
                                        {
                                            firtstPointPlace = 1;
                                        }

                                        double prevBoxOffset2 = prevBoxOffset;
                                        double boxOffset2 = curveLength - prevBoxOffset;
                                        // Walking forward, the first mark falls at the carried
                                        // distance from the start. Walking backward, it falls at
                                        // the length minus that distance. For example, a length of
                                        // 100 with a spacing of 36 and 36 carried over puts marks
                                        // at 36 and 72; 108 fails the check and the loop ends with
                                        // two points.
                                        double placingDist = firtstPointPlace == 0 ? prevBoxOffset2 : boxOffset2;
                                        int numPt = 0;
                                        // Points are placed from the start distance in steps of
                                        // one spacing until the distance leaves the range 0 to
                                        // length. The spacing prompt refuses 0.
                                        while ((placingDist >= 0) && (placingDist <= curveLength))
                                        {
                                            // Setting prevBoxOffset to 0 on the first iteration
                                            // records that this curve got at least one mark. The
                                            // carry-over step below tests this.
                                            prevBoxOffset = 0;
                                            Point3d testPt = curCurve.GetPointAtDist(placingDist);
                                            testPt = new Point3d(Math.Round(testPt.X, 5), Math.Round(testPt.Y, 5), Math.Round(testPt.Z, 5));
                                            if (!testList.Contains(testPt))
                                            {
                                                ErrorStatus es = LocationPointInserter.InsertLocationPoint(mepents, "LocationPoint", ref testPt, ref curDynBlockScale, theLocationPtSetts.LocationPointName, theLocationPtSetts.PointString, theLocationPtSetts.PointDesc, theLocationPtSetts.SystemDesc, theLocationPtSetts.Layer, string.Empty, theLocationPtSetts.Role, string.Empty);
                                                if (es != ErrorStatus.OK)
                                                {
                                                    ed.WriteMessage("\nError placing LocationPoint block !!!");
                                                    doc_locker.Dispose();
                                                    ed.CurrentUserCoordinateSystem = p; // Return to users desired UCS setting
                                                    dlg.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, dlg, null);
                                                    return;
                                                }
                                                testList.Add(testPt);
                                                if (vertIndicies.Count > 0)
                                                {
                                                    foreach (int index in vertIndicies)
                                                    {
                                                        string abbv = (string)vertTable.Rows[index].ItemArray[0];
                                                        double zElev = (double)vertTable.Rows[index].ItemArray[1];
                                                        Point3d offsetpt = testPt + new Vector3d(0, 0, 1) * zElev;
                                                        LocationPointInserter.InsertLocationPoint(mepents, "LocationPoint",
                                                            ref offsetpt, ref curDynBlockScale, theLocationPtSetts.LocationPointName,
                                                            index.ToString() + "-" + theLocationPtSetts.PointString,
                                                            theLocationPtSetts.PointDesc,
                                                            abbv, theLocationPtSetts.Layer, string.Empty,
                                                            theLocationPtSetts.Role, string.Empty);

                                                        testList.Add(offsetpt);
                                                    }
                                                }
                                            }
                                            // The number advances even when the position was
                                            // already taken. Numbering therefore counts every
                                            // spacing step, not only the blocks actually placed.
                                            theLocationPtSetts.PointNumber = Math.Round(theLocationPtSetts.PointNumber + locStep, 6);

                                            placingDist = firtstPointPlace == 0 ? placingDist + defaultPtGap : placingDist - defaultPtGap;
                                            numPt++;
                                        } // End while placing dist < length

                                        // If no mark fit on the curve, its length is taken off the
                                        // distance still owed. For example, 36 owed on a curve of
                                        // 20 leaves 16. Otherwise the overshoot past the end is
                                        // carried: a last attempt at 108 on a length of 100 leaves
                                        // 8, and going backwards a final -8 also leaves 8.
                                        if (prevBoxOffset > 0)
                                        {
                                            prevBoxOffset -= curveLength;
                                        }
                                        else
                                        {
                                            prevBoxOffset += (firtstPointPlace == 0 ? (placingDist - curveLength) : (-placingDist));
                                        }

                                        // Unless end marks are turned off, the far end of the
                                        // curve gets a mark, and the spacing restarts from 0 at
                                        // the next curve. The 0.000001 bump makes Ceiling move to
                                        // the next whole number. For example, 3.02 becomes
                                        // 3.020001 and then 4, while an untouched 3 stays 3.
                                        if (endMarks != 1)
                                        {
                                            if (numPt > 0)
                                            {
                                                theLocationPtSetts.PointNumber = Math.Round(theLocationPtSetts.PointNumber + 0.000001, 6);
                                            }
                                            prevBoxOffset = 0;
                                            Point3d testPt = firtstPointPlace == 1 ? curCurve.StartPoint : curCurve.EndPoint;
                                            testPt = new Point3d(Math.Round(testPt.X, 5), Math.Round(testPt.Y, 5), Math.Round(testPt.Z, 5));
                                            if (!markedEndPts.Contains(testPt))
                                            {
                                                markedEndPts.Add(testPt);
                                                if (!testList.Contains(testPt))
                                                {
                                                    theLocationPtSetts.PointNumber = Math.Ceiling(theLocationPtSetts.PointNumber);
                                                    ErrorStatus es = LocationPointInserter.InsertLocationPoint(mepents, "LocationPoint", ref testPt, ref curDynBlockScale, theLocationPtSetts.LocationPointName, theLocationPtSetts.PointString, theLocationPtSetts.PointDesc, theLocationPtSetts.SystemDesc, theLocationPtSetts.Layer, string.Empty, theLocationPtSetts.Role, string.Empty);
                                                    if (es != ErrorStatus.OK)
                                                    {
                                                        ed.WriteMessage("\nError placing LocationPoint block !!!");
                                                        doc_locker.Dispose();
                                                        ed.CurrentUserCoordinateSystem = p; // Return to users desired UCS setting
                                                        dlg.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, dlg, null);
                                                        return;
                                                    }
                                                    testList.Add(testPt);

                                                    if (vertIndicies.Count > 0)
                                                    {
                                                        foreach (int index in vertIndicies)
                                                        {
                                                            string abbv = (string)vertTable.Rows[index].ItemArray[0];
                                                            double zElev = (double)vertTable.Rows[index].ItemArray[1];
                                                            Point3d offsetpt = testPt + new Vector3d(0, 0, 1) * zElev;
                                                            LocationPointInserter.InsertLocationPoint(mepents, "LocationPoint",
                                                                ref offsetpt, ref curDynBlockScale, theLocationPtSetts.LocationPointName,
                                                                index.ToString() + "-" + theLocationPtSetts.PointString,
                                                                theLocationPtSetts.PointDesc,
                                                                abbv, theLocationPtSetts.Layer, string.Empty,
                                                                theLocationPtSetts.Role, string.Empty);

                                                            testList.Add(offsetpt);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // After the chain, each of its curves has Draw called. The
                                    // number is then truncated and raised by 1 when anything was
                                    // placed, so the next chain starts on a fresh whole number.
                                    for (int i = 0; i < curveList.Count; i++)
                                    {
                                        curveList[i].Draw();
                                    }

                                    if (testList.Count > initialListCount)
                                    {
                                        theLocationPtSetts.PointNumber = (int)theLocationPtSetts.PointNumber + 1;
                                    }
                                    else
                                    {
                                        theLocationPtSetts.PointNumber = (int)theLocationPtSetts.PointNumber;
                                    }
                                }
                            }
                        }

                        // Committing here keeps everything this pass added, before the counts are
                        // updated.
                        tr.Commit();
                    }

                    // bNothingPlaced turns false after any pass that reaches this point, even one
                    // that placed nothing. A later Keyword result then always queues the undo.
                    bNothingPlaced = false;
                    // The truncated running number is compared with the maximum read when the
                    // command started, not with values staged by earlier passes.
                    int numBlocksPlaced = (int)theLocationPtSetts.PointNumber;

                    switch (systemType)
                    {
                        case MEPsystem.DUCT:
                            if (ductMax < numBlocksPlaced)
                            {
                                dataset.IntValues[BlockDataReader.DuctCountKey] = numBlocksPlaced;
                            }
                            break;
                        case MEPsystem.PIPE:
                            if (pipeMax < numBlocksPlaced)
                            {
                                dataset.IntValues[BlockDataReader.PipeCountKey] = numBlocksPlaced;
                            }
                            break;
                        case MEPsystem.SLEEVE:
                            if (slvMax < numBlocksPlaced)
                            {
                                dataset.IntValues[BlockDataReader.SleeveCountKey] = numBlocksPlaced;
                            }
                            break;
                        case MEPsystem.WALL:
                            if (wallMax < numBlocksPlaced)
                            {
                                dataset.IntValues[BlockDataReader.WallCountKey] = numBlocksPlaced;
                            }
                            break;
                        case MEPsystem.ELEC:
                            if (elecMax < numBlocksPlaced)
                            {
                                dataset.IntValues[BlockDataReader.ElecCountKey] = numBlocksPlaced;
                            }
                            break;
                        case MEPsystem.HANGER:
                            if (hangMax < numBlocksPlaced)
                            {
                                dataset.IntValues[BlockDataReader.HangerCountKey] = numBlocksPlaced;
                            }
                            break;
                    }

                    // Counts are saved after every pass, so a later error return still leaves the
                    // counts from completed passes stored.
                    dataset.SaveIntValues();

                    // Closing the undo mark here makes this pass's inserts a single undo step,
                    // which the Keyword branch relies on when it sends its undo.
                    dlg.GetType().InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, dlg, null);

                    ed.UpdateScreen();
                }

                // Pressing Enter without a selection or cancelling ends the loop. Any other result
                // goes back to the loop condition with the new set.
                selResult = ed.GetSelection(opts, filter);
                if (selResult.Status == PromptStatus.None || selResult.Status == PromptStatus.Cancel)
                    break;
                curSelSet = selResult.Value;
            }

            // Normal exit, also reached when the spacing prompt is cancelled: the lock is released
            // and the user's UCS is restored before the final log entry.
            doc_locker.Dispose();
            ed.CurrentUserCoordinateSystem = p; // Return to users desired UCS setting
            locationPtsLogFile.Log("Return UCs to users settings");
        }
    }
}
