/*
 * Places location-point blocks along lines, arcs, circles, ellipses, splines, polylines and
 * feature lines that the user selects, numbering the points as it goes. The command first prefills
 * a DuctHangerForm from settings read through a BlockDataReader. After the dialog it writes back
 * the chosen system's layer, layer list and location. It can also let the user pick rows of a data
 * table, and each picked row adds a copy of every placed point raised along Z. Positions of
 * existing blocks that have a POINTNUMBER attribute are collected so that no new point is placed
 * on them. In repeated selection rounds the curves are optionally offset, chained into groups by
 * shared end points, and marked at vertices, at midpoints or at a fixed spacing, and the highest
 * whole point number is saved per system.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using DRADATOR;
using DRADATOR.Model;
using Hangers;
using SWF = System.Windows.Forms;

namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        /// <summary>
        /// Registered with CommandFlags.Session, so it runs in the application context and must
        /// take its own document lock before it changes the drawing. The lock is taken just before
        /// the dialog. Every return, break or exception after that point releases the lock and sets
        /// the saved user UCS back. The one return before the UCS change is the
        /// ModuleSecurity.dbe() check.
        /// </summary>
        [CommandMethod("GTPS_CurvePts", CommandFlags.Session)]
        public void AddCurvePts()
        {
            // When ModuleSecurity.dbe() is false the command ends here, before the UCS is changed
            // or the document is locked, so there is nothing to restore.
            if (ModuleSecurity.dbe() == false) { return; }
            string ddn = curDoc_.Name;
            // The first six characters of path_ are dropped before its directory is taken. The
            // resulting folder, with a trailing backslash added, is the filePath argument of every
            // LocationPointInserter.InsertLocationPoint call below.
            string filePath = path_.Substring(6);
            filePath = Path.GetDirectoryName(filePath).ToString();
            filePath = filePath + @"\";
            ProgressLogger logger = new ProgressLogger(ddn);
            logger.Log("Getting Current UCS settings");
            // The user's UCS is kept in userUcs, and the identity matrix is made current for the
            // rest of the command. userUcs is written back on each exit taken after the document
            // lock.
            Matrix3d userUcs = curDoc_.Editor.CurrentUserCoordinateSystem;
            logger.Log("Setting UCS to world");
            Matrix3d worldUcs = Matrix3d.Identity;
            curDoc_.Editor.CurrentUserCoordinateSystem = worldUcs;
            DuctHangerForm form = new DuctHangerForm();
            form.Text = "Add Location points to Lines, Arcs, Polylines, Ellipses, Splines";
            // These six values start at 0 and stay 0 when their count key is missing. They are
            // compared twice with the running point number: before placing, against the start
            // number, and after each round, against the final whole number. A count is written
            // only when it is larger than the value read here. These variables are never updated
            // later, so every round compares against the value read at the start.
            int ductMaxLength = 0;
            int pipeMaxLength = 0;
            int sleeveMaxLength = 0;
            int wallMaxLength = 0;
            int elecMaxLength = 0;
            int hangerMaxLength = 0;
            BlockDataReader gd = new BlockDataReader(curDoc_);
            // Each count key that is present is shown in one form field as text and kept as the
            // matching max length. For example, a stored DuctCountKey of 12 sets form.Spacing to
            // "12" and ductMaxLength to 12. A missing key leaves both the field and the max length
            // untouched.
            Dictionary<string, int> intSettingsDict = gd.ReadIntValues();
            if (intSettingsDict.Count > 0)
            {
                if (intSettingsDict.ContainsKey(BlockDataReader.DuctCountKey))
                {
                    form.Spacing = intSettingsDict[BlockDataReader.DuctCountKey].ToString();
                    ductMaxLength = intSettingsDict[BlockDataReader.DuctCountKey];
                }
                if (intSettingsDict.ContainsKey(BlockDataReader.PipeCountKey))
                {
                    form.Elevation = intSettingsDict[BlockDataReader.PipeCountKey].ToString();
                    pipeMaxLength = intSettingsDict[BlockDataReader.PipeCountKey];
                }
                if (intSettingsDict.ContainsKey(BlockDataReader.SleeveCountKey))
                {
                    form.RodLength = intSettingsDict[BlockDataReader.SleeveCountKey].ToString();
                    sleeveMaxLength = intSettingsDict[BlockDataReader.SleeveCountKey];
                }
                if (intSettingsDict.ContainsKey(BlockDataReader.WallCountKey))
                {
                    form.ClampType = intSettingsDict[BlockDataReader.WallCountKey].ToString();
                    wallMaxLength = intSettingsDict[BlockDataReader.WallCountKey];
                }
                if (intSettingsDict.ContainsKey(BlockDataReader.ElecCountKey))
                {
                    form.LoadRating = intSettingsDict[BlockDataReader.ElecCountKey].ToString();
                    elecMaxLength = intSettingsDict[BlockDataReader.ElecCountKey];
                }
                if (intSettingsDict.ContainsKey(BlockDataReader.HangerCountKey))
                {
                    form.Notes = intSettingsDict[BlockDataReader.HangerCountKey].ToString();
                    hangerMaxLength = intSettingsDict[BlockDataReader.HangerCountKey];
                }
            }
            // The trade lists must be loaded before gd.SleeveLayers, gd.WallLayers and the others are
            // copied into the form below.
            gd.LoadDuctLayers();
            gd.LoadPipeLayers();
            gd.LoadSleeveLayers();
            gd.LoadWallLayers();
            gd.LoadElecLayers();
            // LoadHangerSizes fills gd.HangerSizes, which is copied into form.Orientations below
            // without being sorted.
            gd.LoadHangerSizes();
            // The last-used layer per system is put into one form field each: duct into Supplier,
            // pipe into Model, sleeve into Finish, wall into Coating, elec into Orientation and
            // hanger into Mount. The same fields are read back after the dialog to decide what to
            // store for the chosen system.
            Dictionary<string, string> stringSettingsDict = gd.ReadStringValues();
            if (stringSettingsDict.Count > 0)
            {
                if (stringSettingsDict.ContainsKey(BlockDataReader.DuctLayerKey))
                {
                    form.Supplier = stringSettingsDict[BlockDataReader.DuctLayerKey].ToString();
                }
                if (stringSettingsDict.ContainsKey(BlockDataReader.PipeLayerKey))
                {
                    form.Model = stringSettingsDict[BlockDataReader.PipeLayerKey].ToString();
                }
                if (stringSettingsDict.ContainsKey(BlockDataReader.SleeveLayerKey))
                {
                    form.Finish = stringSettingsDict[BlockDataReader.SleeveLayerKey].ToString();
                }
                if (stringSettingsDict.ContainsKey(BlockDataReader.WallLayerKey))
                {
                    form.Coating = stringSettingsDict[BlockDataReader.WallLayerKey].ToString();
                }
                if (stringSettingsDict.ContainsKey(BlockDataReader.ElecLayerKey))
                {
                    form.Orientation = stringSettingsDict[BlockDataReader.ElecLayerKey].ToString();
                }
                if (stringSettingsDict.ContainsKey(BlockDataReader.HangerLayerKey))
                {
                    form.Mount = stringSettingsDict[BlockDataReader.HangerLayerKey].ToString();
                }
            }
            // Each list in the form starts from one stored layer list. It is extended by a
            // document reader only when that reader returns non-null, and each reader is called
            // twice, once to test and once to add. The pairs are Services from SleeveLayers,
            // Finishes from WallLayers, Sizes from PipeLayers, Materials from DuctLayers, Coatings
            // from ElecLayers and Orientations from HangerSizes. No duplicates are removed when
            // the two sources overlap.
            form.Services.AddRange(gd.SleeveLayers);
            if (DocumentAttributeReader.Read(Application.DocumentManager.MdiActiveDocument) != null)
            {
                form.Services.AddRange(ValueConverter.ToStringList(DocumentAttributeReader.Read(Application.DocumentManager.MdiActiveDocument)));
            }
            form.Finishes.AddRange(gd.WallLayers);
            if (SharedInstance135.Read(Application.DocumentManager.MdiActiveDocument) != null)
            {
                form.Finishes.AddRange(ValueConverter.ToStringList(SharedInstance135.Read(Application.DocumentManager.MdiActiveDocument)));
            }
            form.Sizes.AddRange(gd.PipeLayers);
            if (AlternateResolver.Resolve(Application.DocumentManager.MdiActiveDocument) != null)
            {
                form.Sizes.AddRange(ValueConverter.ToStringList(AlternateResolver.Resolve(Application.DocumentManager.MdiActiveDocument)));
            }
            form.Materials.AddRange(gd.DuctLayers);
            if (QuaternaryFieldFinder.Find(Application.DocumentManager.MdiActiveDocument) != null)
            {
                form.Materials.AddRange(ValueConverter.ToStringList(QuaternaryFieldFinder.Find(Application.DocumentManager.MdiActiveDocument)));
            }
            form.Coatings.AddRange(gd.ElecLayers);
            if (SharedInstance015.Read(Application.DocumentManager.MdiActiveDocument) != null)
            {
                form.Coatings.AddRange(ValueConverter.ToStringList(SharedInstance015.Read(Application.DocumentManager.MdiActiveDocument)));
            }
            form.Orientations.AddRange(gd.HangerSizes);
            // Five of the lists are sorted with the default string comparer. Orientations is left
            // out, so hanger sizes keep the order in which they are stored and written back.
            form.Materials.Sort();
            form.Sizes.Sort();
            form.Services.Sort();
            form.Finishes.Sort();
            form.Coatings.Sort();
            // The last-used location string of each system fills one form field: duct into
            // AnchorType, pipe into Zone, sleeve into Level, wall into Room, hanger into Comment
            // and elec into Reference. key.Value.ToString() is called on each value read, so every
            // one of these reads must return a value. After the dialog a single form.Location is
            // written back, for the chosen system only.
            TypedValue key = gd.ReadValue(BlockDataReader.DuctLocationKey, TypeCode.String);
            form.AnchorType = key.Value.ToString();
            key = gd.ReadValue(BlockDataReader.PipeLocationKey, TypeCode.String);
            form.Zone = key.Value.ToString();
            key = gd.ReadValue(BlockDataReader.SleeveLocationKey, TypeCode.String);
            form.Level = key.Value.ToString();
            key = gd.ReadValue(BlockDataReader.WallLocationKey, TypeCode.String);
            form.Room = key.Value.ToString();
            key = gd.ReadValue(BlockDataReader.HangerLocationKey, TypeCode.String);
            form.Comment = key.Value.ToString();
            key = gd.ReadValue(BlockDataReader.ElecLocationKey, TypeCode.String);
            form.Reference = key.Value.ToString();
            // Two stored doubles prefill text fields: SizeKey goes to form.Material and LengthKey
            // to form.HangerType. After the dialog these two fields are parsed into the block
            // scale and the elevation, and then saved again under the same keys.
            Dictionary<string, double> doubleSettingsDict = gd.ReadDoubleValues();
            if (doubleSettingsDict.Count > 0)
            {
                if (doubleSettingsDict.ContainsKey(BlockDataReader.SizeKey))
                {
                    form.Material = doubleSettingsDict[BlockDataReader.SizeKey].ToString();
                }
                if (doubleSettingsDict.ContainsKey(BlockDataReader.LengthKey))
                {
                    form.HangerType = doubleSettingsDict[BlockDataReader.LengthKey].ToString();
                }
            }
            // The drawing's Insunits value is handed to the form as an integer row index. The
            // reader gd is handed over as form.Candidate, so the form works on the same instance
            // whose lists are saved below.
            form.SelectedRow = (int)curDoc_.Database.Insunits;
            form.Candidate = gd;
            // db is the document lock. Besides the normal and early exits, it is released and
            // taken again around the queued "_Undo 1" inside the selection loop.
            DocumentLock db = curDoc_.LockDocument();
            try
            {
            // Closing the dialog with anything other than OK ends the command before any setting
            // is written.
            if (form.ShowDialog() != SWF.DialogResult.OK)
            {
                db.Dispose();
                curDoc_.Editor.CurrentUserCoordinateSystem = userUcs;
                return;
            }
            // The start number comes from form.Size. A value of 0 becomes 1, while a negative
            // value is kept as entered. This double is also what seeds lp.PointNumber further
            // down.
            double startNumber = form.Size;
            if (startNumber == 0)
            {
                startNumber = 1;
            }
            // Only the system chosen in the form is updated. For duct, pipe, sleeve, wall and
            // elec, a non-empty layer is stored as the last-used string. It is also appended to
            // that system's layer list, and the list is rewritten, only when the list does not
            // already hold it. For example, PIPE with Model "P1" missing from PipeLayers adds "P1"
            // and rewrites PipeLayersKey. An empty layer leaves both unchanged. A non-empty
            // form.Location is stored as that system's location.
            switch (form.SystemType)
            {
                case MEPsystem.DUCT:
                    if (!string.IsNullOrEmpty(form.Supplier))
                    {
                        VALRELIO_Settings_Utils.writeKeyValueString(gd.StringValues, BlockDataReader.DuctLayerKey, form.Supplier);
                        if (!gd.DuctLayers.Contains(form.Supplier))
                        {
                            gd.DuctLayers.Add(form.Supplier);
                            VALRELIO_Settings_Utils.writeKeyValueList(gd.LayerLists, BlockDataReader.DuctLayersKey, gd.DuctLayers);
                        }
                    }
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        gd.WriteValue(BlockDataReader.DuctLocationKey, new TypedValue((int)TypeCode.String, form.Location.ToString()));
                    }
                    break;
                case MEPsystem.PIPE:
                    if (!string.IsNullOrEmpty(form.Model))
                    {
                        VALRELIO_Settings_Utils.writeKeyValueString(gd.StringValues, BlockDataReader.PipeLayerKey, form.Model);
                        if (!gd.PipeLayers.Contains(form.Model))
                        {
                            gd.PipeLayers.Add(form.Model);
                            VALRELIO_Settings_Utils.writeKeyValueList(gd.LayerLists, BlockDataReader.PipeLayersKey, gd.PipeLayers);
                        }
                    }
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        gd.WriteValue(BlockDataReader.PipeLocationKey, new TypedValue((int)TypeCode.String, form.Location.ToString()));
                    }
                    break;
                case MEPsystem.SLEEVE:
                    if (!string.IsNullOrEmpty(form.Finish))
                    {
                        VALRELIO_Settings_Utils.writeKeyValueString(gd.StringValues, BlockDataReader.SleeveLayerKey, form.Finish);
                        if (!gd.SleeveLayers.Contains(form.Finish))
                        {
                            gd.SleeveLayers.Add(form.Finish);
                            VALRELIO_Settings_Utils.writeKeyValueList(gd.LayerLists, BlockDataReader.SleeveLayersKey, gd.SleeveLayers);
                        }
                    }
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        gd.WriteValue(BlockDataReader.SleeveLocationKey, new TypedValue((int)TypeCode.String, form.Location.ToString()));
                    }
                    break;
                case MEPsystem.WALL:
                    if (!string.IsNullOrEmpty(form.Coating))
                    {
                        VALRELIO_Settings_Utils.writeKeyValueString(gd.StringValues, BlockDataReader.WallLayerKey, form.Coating);
                        if (!gd.WallLayers.Contains(form.Coating))
                        {
                            gd.WallLayers.Add(form.Coating);
                            VALRELIO_Settings_Utils.writeKeyValueList(gd.LayerLists, BlockDataReader.WallLayersKey, gd.WallLayers);
                        }
                    }
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        gd.WriteValue(BlockDataReader.WallLocationKey, new TypedValue((int)TypeCode.String, form.Location.ToString()));
                    }
                    break;
                case MEPsystem.ELEC:
                    if (!string.IsNullOrEmpty(form.Orientation))
                    {
                        VALRELIO_Settings_Utils.writeKeyValueString(gd.StringValues, BlockDataReader.ElecLayerKey, form.Orientation);
                        if (!gd.ElecLayers.Contains(form.Orientation))
                        {
                            gd.ElecLayers.Add(form.Orientation);
                            VALRELIO_Settings_Utils.writeKeyValueList(gd.LayerLists, BlockDataReader.ElecLayersKey, gd.ElecLayers);
                        }
                    }
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        gd.WriteValue(BlockDataReader.ElecLocationKey, new TypedValue((int)TypeCode.String, form.Location.ToString()));
                    }
                    break;
                // HANGER works differently: the whole form.Orientations list replaces the hanger
                // sizes, and form.Mount is stored even when it is empty.
                case MEPsystem.HANGER:
                    VALRELIO_Settings_Utils.writeKeyValueList(gd.LayerLists, BlockDataReader.HangerSizesKey, form.Orientations);
                    VALRELIO_Settings_Utils.writeKeyValueString(gd.StringValues, BlockDataReader.HangerLayerKey, form.Mount);
                    if (!string.IsNullOrEmpty(form.Location))
                    {
                        gd.WriteValue(BlockDataReader.HangerLocationKey, new TypedValue((int)TypeCode.String, form.Location.ToString()));
                    }
                    break;
            }
            // These calls persist the string values and layer lists changed in the switch above.
            // The location writes go through gd.WriteValue instead.
            gd.SaveStringValues();
            gd.SaveLayerLists();
            // includeOffsets is taken from form.IsCancelled. When it is true, the user can pick
            // names from the table returned by ActiveDataTableReader. declined collects MEPS_ row
            // indexes, and each placed point later gets one extra point per index.
            bool includeOffsets = form.IsCancelled;
            List<int> declined = new List<int>();
            DataTable MEPS_ = new DataTable();
            if (includeOffsets)
            {
                MEPS_ = ActiveDataTableReader.Read(Application.DocumentManager.MdiActiveDocument);
                if (MEPS_ != null)
                {
                    if (MEPS_.Rows.Count > 0)
                    {
                        // Column 0 of each row is cast to string, and its distinct values are
                        // collected in first-seen order. firstRows holds the row where each value
                        // first appears. For example, column 0 values A, B, A, C give names A, B,
                        // C and firstRows 0, 1, 3.
                        List<string> peripheralTables = new List<string>();
                        List<int> firstRows = new List<int>();
                        for (int i = 0; i < MEPS_.Rows.Count; i++)
                        {
                            var tabs = (string)MEPS_.Rows[i].ItemArray.GetValue(0);

                            if (!peripheralTables.Contains(tabs))
                            {
                                peripheralTables.Add(tabs);
                                firstRows.Add(i);
                            }
                        }
                        // tableNames is copied before peripheralTables is sorted, so its positions
                        // still line up with firstRows. Sorting changes only the order shown in
                        // the dialog. The copied names are passed through
                        // ExtensionXmlChecker.Apply so that they can be compared with the picked
                        // items.
                        List<string> tableNames = peripheralTables.ToList();
                        for (int i = 0; i < tableNames.Count; i++)
                        {
                            tableNames[i] = ExtensionXmlChecker.Apply(tableNames[i]);
                        }
                        peripheralTables.Sort();
                        // The dialog is set to Mode 2, filled with the sorted names and shown
                        // modally. Only its SelectedItems are read afterwards.
                        OffsetPointsDialog OFS = new OffsetPointsDialog(curDoc_);
                        OFS.Text = "Included Vertical Offset Pts";
                        OFS.Mode = 2;
                        OFS.Items.AddRange(peripheralTables);
                        OFS.ShowDialog();
                        // Each name picked in the dialog is normalized the same way and looked up in
                        // tableNames; firstRows turns its position into the first MEPS_ row with
                        // that name.
                        foreach (string item in OFS.SelectedItems)
                        {
                            var index = tableNames.IndexOf(ExtensionXmlChecker.Apply(item));
                            if (index > -1)
                            {
                                // Only the first row that carries a picked name is recorded.
                                // Continuing the A, B, A, C example, picking A adds row 0 to
                                // declined, and row 2 is never used.
                                declined.Add(firstRows[index]);
                            }
                        }
                    }
                }
            }
            // Blocks that carry a POINTNUMBER attribute contribute their insertion positions to
            // doneSpots. Every insert below is skipped when its point is already in that list. A
            // selected object that is not a BlockReference makes the cast throw; this is reported
            // per object, and the loop moves on.
            SelectionSet locationPoints = SelectionProvider.GetSelectionSet(curDoc_);
            List<Point3d> doneSpots = new List<Point3d>();
            using (Transaction trans = curDoc_.Database.TransactionManager.StartTransaction())
            {
                if (locationPoints != null)
                {
                    ObjectId[] objIdArr = locationPoints.GetObjectIds();
                    for (int i = 0; i < objIdArr.Length; i++)
                    {
                        try
                        {
                            ObjectId objId = objIdArr[i];
                            BlockReference dbo = (BlockReference)trans.GetObject(objId, OpenMode.ForRead);
                            foreach (ObjectId atRefObjId in dbo.AttributeCollection)
                            {
                                if (((AttributeReference)trans.GetObject(atRefObjId, OpenMode.ForRead)).Tag.ToString() == "POINTNUMBER")
                                {
                                    doneSpots.Add(dbo.Position);
                                    break;
                                }
                            }
                        }
                        catch (System.Exception e)
                        {
                            curDoc_.Editor.WriteMessage("\nError Occured:" + e.Message);
                        }
                    }
                }
                // The transaction only opened objects for read, so the commit writes nothing new.
                trans.Commit();
            }

            // When Insunits is Undefined, BlockInserter.GetDefaultUnits is used instead. If that
            // is Undefined too, the command ends before any point is placed. Otherwise the unit
            // name is spelled out in the distance prompts with Enum.GetName.
            UnitsValue curUnits = curDoc_.Database.Insunits;
            if (curUnits == UnitsValue.Undefined)
            {
                curUnits = BlockInserter.GetDefaultUnits();
            }
            if (curUnits == UnitsValue.Undefined)
            {
                db.Dispose();
                curDoc_.Editor.CurrentUserCoordinateSystem = userUcs;
                return;
            }
            // lp, taken from form.Anchor, supplies the block name, name, descriptions, layer, role
            // and scale for every insert below. Its Name can be changed later by the Revit option.
            LocationPoint lp = form.Anchor;
            BlockInserter.getCurLTIdbyName(curDoc_, lp.LocationPointName, Application.DocumentManager.MdiActiveDocument.Database);
            double textScale = 0;
            // Text scale and elevation that fail to parse become 0. That 0 is then applied and
            // saved to the drawing as the new last-used value.
            Double.TryParse(form.Material, out textScale);
            // textScale becomes a uniform Scale3d. This copy is what every LocationPointInserter
            // call receives by reference through lp_scale.
            lp.Scale = new Scale3d(textScale);
            double Xscl = 0;
            Double.TryParse(form.HangerType, out Xscl);
            lp.Elevation = Xscl;
            // Writing both parsed values and saving the doubles makes this run's scale and
            // elevation the prefill for form.Material and form.HangerType next time.
            UpdateDataXrecord.UpdateXrecordData(gd.DoubleValues, BlockDataReader.SizeKey, textScale);
            UpdateDataXrecord.UpdateXrecordData(gd.DoubleValues, BlockDataReader.LengthKey, Xscl);
            gd.SaveDoubleValues();
            // 36 is the default offered by the offset prompt and by the first spacing prompt. Each
            // spacing the user enters becomes the default for the next round's prompt.
            double pointSpacing = 36;
            Editor curEditor = curDoc_.Editor;
            PromptSelectionResult PSR = null;
            bool useRevitIds = false;
            // The filter matches by DXF start name, so only lines, arcs, circles, ellipses,
            // splines, old-style and lightweight polylines and feature lines can be picked. The
            // same PSO and CurveFilter are reused for every later selection.
            TypedValue[] filTyps = new TypedValue[] { new TypedValue((int)DxfCode.Start, "LINE,ARC,CIRCLE,ELLIPSE,SPLINE,POLYLINE,LWPOLYLINE,AECC_FEATURE_LINE") };
            SelectionFilter CurveFilter = new SelectionFilter(filTyps);
            PromptSelectionOptions PSO = new PromptSelectionOptions();
            PSO.AllowDuplicates = false;
            PSO.AllowSubSelections = false;
            PSO.MessageForAdding = "\nSelect objects(Lines\\Arcs\\Polylines\\Feature Lines\\etc) to add points to";
            PSR = curEditor.GetSelection(PSO, CurveFilter);
            // A cancelled or empty first selection ends the command before any point is placed or
            // any count is saved.
            if (PSR.Status == PromptStatus.Cancel || PSR.Value == null)
            {
                db.Dispose();
                curEditor.CurrentUserCoordinateSystem = userUcs;
                return;
            }
            SelectionSet SS = PSR.Value;
            // undoFirst stays true until one round has placed points. Only after that does a
            // Keyword result release the lock, queue "_Undo 1" and lock again.
            bool undoFirst = true;
            // acadDoc is the COM document. StartUndoMark and EndUndoMark are called on it by
            // reflection so that each round's inserts form one undo group.
            object acadDoc = Application.DocumentManager.MdiActiveDocument.GetAcadDocument();
            // Before anything is placed, the start number is written as the chosen system's count
            // if it is larger than the stored one. The cast to int truncates, so 5.7 is written as
            // 5. The int values reach the drawing only through gd.SaveIntValues, which runs after
            // a round finishes.
            switch (form.SystemType)
            {
                case MEPsystem.DUCT:
                    if (ductMaxLength < startNumber)
                    {
                        IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.DuctCountKey, (int)startNumber);
                    }
                    break;
                case MEPsystem.PIPE:
                    if (pipeMaxLength < startNumber)
                    {
                        IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.PipeCountKey, (int)startNumber);
                    }
                    break;
                case MEPsystem.SLEEVE:
                    if (sleeveMaxLength < startNumber)
                    {
                        IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.SleeveCountKey, (int)startNumber);
                    }
                    break;
                case MEPsystem.WALL:
                    if (wallMaxLength < startNumber)
                    {
                        IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.WallCountKey, (int)startNumber);
                    }
                    break;
                case MEPsystem.ELEC:
                    if (elecMaxLength < startNumber)
                    {
                        IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.ElecCountKey, (int)startNumber);
                    }
                    break;
                case MEPsystem.HANGER:
                    if (hangerMaxLength < startNumber)
                    {
                        IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.HangerCountKey, (int)startNumber);
                    }
                    break;
            }
            Point3d point = new Point3d();
            Scale3d lp_scale = lp.Scale;
            // lp.PointNumber starts at the start number and is never reset between rounds, so
            // numbering continues across selections.
            lp.PointNumber = startNumber;
            double offset = 0;
            // forceEndMarks is changed only in spacing mode. There, answer index 0 ("Yes") keeps
            // the end-of-curve marks, and index 1 ("No") skips them, because the test below is
            // forceEndMarks != 1.
            int forceEndMarks = 0;
            string usrQ_promptDist = "Mark only vertices or midpoints?";
            string usrQ_promptDist_title = "Vertex/midpoint marks";
            List<string> usrQ_promptDist_options = new List<string>();
            usrQ_promptDist_options.Add("Vertices");
            usrQ_promptDist_options.Add("Midpoints");
            usrQ_promptDist_options.Add("No");
            // The answer index picks the placement mode for the whole command: 0 marks vertices, 1
            // marks midpoints, and 2 ("No") uses fixed spacing, which also triggers the end-mark
            // question.
            int usrQ_promptDist_result = BlockSelectionDialogRunner.ChooseOption(usrQ_promptDist, usrQ_promptDist_title, usrQ_promptDist_options);
            if (usrQ_promptDist_result == 2)
            {
                string usrQ_promptEnd = "Always mark end points regardless of spacing style?";
                string usrQ_promptEnd_title = "End marks";
                List<string> usrQ_promptEnd_options = new List<string>();
                usrQ_promptEnd_options.Add("Yes");
                usrQ_promptEnd_options.Add("No");
                forceEndMarks = BlockSelectionDialogRunner.ChooseOption(usrQ_promptEnd, usrQ_promptEnd_title, usrQ_promptEnd_options);
            }
            string usrQ_promptSpot = "Offset points from Lines/Curves?";
            string usrQ_promptSpot_title = "Offset";
            List<string> usrQ_promptSpot_options = new List<string>();
            usrQ_promptSpot_options.Add("No");
            usrQ_promptSpot_options.Add("Right of Start");
            usrQ_promptSpot_options.Add("Left of Start");
            usrQ_promptSpot_options.Add("Both sides");
            // Offset answers are 0 for none, 1 for a positive distance, 2 for a negative distance
            // and 3 for both. The distance is asked once for the whole command and may be
            // negative, which swaps the sides.
            int usrQ_promptSpot_result = BlockSelectionDialogRunner.ChooseOption(usrQ_promptSpot, usrQ_promptSpot_title, usrQ_promptSpot_options);
            if (usrQ_promptSpot_result != 0)
            {
                PromptDoubleOptions pdo = new PromptDoubleOptions("Enter Offset Distance in " + Enum.GetName(typeof(UnitsValue), curUnits) + ":");
                pdo.AllowNegative = true;
                pdo.DefaultValue = pointSpacing;
                PromptDoubleResult curvePts = curEditor.GetDouble(pdo);
                if (curvePts.Status == PromptStatus.None || curvePts.Status == PromptStatus.Cancel)
                {
                    db.Dispose();
                    curEditor.CurrentUserCoordinateSystem = userUcs;
                    return;
                }
                offset = curvePts.Value;
            }
            bool revitChecked = false;
            double minLength = 0;
            // The minimum length is asked only when the first selection holds more than one
            // object. For a single object it stays 0, and later rounds keep whatever was entered
            // here.
            if (SS.Count > 1)
            {
                PromptDoubleOptions idp = new PromptDoubleOptions("Ignore objects shorter than a certain length(0 to include all) in " + Enum.GetName(typeof(UnitsValue), curUnits) + ":");
                idp.AllowNegative = true;
                idp.DefaultValue = 0;
                PromptDoubleResult ignPts = curEditor.GetDouble(idp);
                if (ignPts.Status == PromptStatus.None || ignPts.Status == PromptStatus.Cancel)
                {
                    db.Dispose();
                    curEditor.CurrentUserCoordinateSystem = userUcs;
                    return;
                }
                minLength = ignPts.Value;
            }
            // Each pass of this loop handles one selection. It ends when the spacing prompt or a
            // re-selection returns None or Cancel, and the code after the loop then releases the
            // lock and restores the UCS.
            while (SS != null && (PSR.Status == PromptStatus.OK || PSR.Status == PromptStatus.Keyword))
            {
                if (PSR.Status == PromptStatus.Keyword)
                {
                    if (!undoFirst)
                    {
                        db.Dispose();
                        curDoc_.SendStringToExecute("_Undo 1", true, false, false);
                        db = curDoc_.LockDocument();
                    }
                }
                else
                {
                    // In spacing mode the spacing is asked again each round. Zero is refused and
                    // negative values are accepted.
                    if (usrQ_promptDist_result == 2)
                    {
                        PromptDoubleOptions pdo = new PromptDoubleOptions("Enter Point Spacing in " + Enum.GetName(typeof(UnitsValue), curUnits) + ":");
                        pdo.AllowNegative = true;
                        pdo.AllowZero = false;
                        pdo.DefaultValue = pointSpacing;
                        PromptDoubleResult curvePts = curEditor.GetDouble(pdo);
                        if (curvePts.Status == PromptStatus.None || curvePts.Status == PromptStatus.Cancel) { break; }
                        pointSpacing = curvePts.Value;
                    }
                    // Polylines are added as the new curves returned by GetOffsetCurves(0). Other
                    // curves are added as the objects opened in this transaction. Both kinds are
                    // only read from here on.
                    List<Curve> curvesList = new List<Curve>();
                    using (Transaction trans = curDoc_.TransactionManager.StartTransaction())
                    {
                        foreach (ObjectId id in SS.GetObjectIds())
                        {
                            try
                            {
                                DBObject dbo = trans.GetObject(id, OpenMode.ForRead);
                                // Only the first object read in the whole command is checked for
                                // REVIT xdata. The answer sets useRevitIds for all later rounds,
                                // and it is used only at the start mark of the spacing mode.
                                if (!revitChecked)
                                {
                                    revitChecked = true;
                                    if (dbo.GetXDataForApplication("REVIT") != null)
                                    {
                                        if (SWF.MessageBox.Show("Revit objects have been detected, would you like their RevitID used for the point description?", "Revit Objects", SWF.MessageBoxButtons.YesNo) == SWF.DialogResult.Yes)
                                        {
                                            useRevitIds = true;
                                        }
                                    }
                                }
                                Polyline pline1 = dbo as Polyline;
                                if (pline1 != null)
                                {
                                    // Polylines are filtered by their Length, even when minLength
                                    // is zero or negative. Other curves are measured as the
                                    // distance between their start and end parameters, and only
                                    // when minLength is above 0.
                                    if (pline1.Length >= minLength)
                                    {
                                        foreach (DBObject obj1 in pline1.GetOffsetCurves(0))
                                        {
                                            Curve c1 = obj1 as Curve;
                                            if (c1 != null)
                                            {
                                                curvesList.Add(c1);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    Curve c2 = dbo as Curve;
                                    //filters out curves less than the minLength
                                    if (minLength > 0)
                                    {
                                        if ((c2.GetDistanceAtParameter(c2.EndParam) - c2.GetDistanceAtParameter(c2.StartParam)) < minLength)
                                        {
                                            c2 = null;
                                        }
                                    }
                                    if (c2 != null)
                                    {
                                        curvesList.Add(c2);
                                    }
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        // When no usable curve remains, the user is asked again and the loop
                        // restarts without placing points. The continue skips the re-selection at
                        // the end of the loop and leaves this read-only transaction without a
                        // commit.
                        if (curvesList.Count == 0)
                        {
                            PSR = curEditor.GetSelection(PSO, CurveFilter);
                            if (PSR.Status == PromptStatus.None || PSR.Status == PromptStatus.Cancel) { break; }
                            SS = PSR.Value;
                            continue;
                        }
                        // Each curve is replaced by its offset results, and mode 3 gathers both
                        // sides into one collection. The distance is rounded to a whole number
                        // with Math.Round's default to-even rule, so 2.5 becomes 2, 3.5 becomes 4
                        // and 0.4 becomes 0. Only results that are Curves are kept.
                        List<Curve> newCurvesList = curvesList.ToList();
                        curvesList.Clear();
                        foreach (Curve c in newCurvesList)
                        {
                            DBObjectCollection dbocollection = null;
                            switch (usrQ_promptSpot_result)
                            {
                                case 1:
                                    dbocollection = c.GetOffsetCurves(Math.Round(offset));
                                    break;
                                case 2:
                                    dbocollection = c.GetOffsetCurves(-Math.Round(offset));
                                    break;
                                case 3:
                                    dbocollection = c.GetOffsetCurves(Math.Round(offset));
                                    DBObjectCollection dbocollection2 = c.GetOffsetCurves(-Math.Round(offset));
                                    for (int i2 = 0; i2 < dbocollection2.Count; i2++)
                                    {
                                        dbocollection.Add(dbocollection2[i2]);
                                    }
                                    break;
                                default:
                                    dbocollection = new DBObjectCollection();
                                    dbocollection.Add(c);
                                    break;
                            }
                            foreach (DBObject dbo_1 in dbocollection)
                            {
                                Curve curVal = dbo_1 as Curve;
                                if (null != curVal)
                                {
                                    curvesList.Add(curVal);
                                }
                            }
                        }
                        // The remaining curves are split into chains that share end points,
                        // compared with IsEqualTo. Each chain starts from the last remaining
                        // curve. Passes attach any curve whose start or end equals the start or
                        // end of a chain member, scanning both lists from the back. Passes repeat
                        // until one adds nothing or the list empties. For example, A (0→1), B
                        // (1→2) and C (2→3) seed with C, insert B before it, then A before B,
                        // giving A, B, C.
                        List<List<Curve>> curvesList3 = new List<List<Curve>>();
                        while (curvesList.Count > 0)
                        {
                            List<Curve> curvesList4 = new List<Curve>();
                            curvesList4.Add(curvesList[curvesList.Count - 1]);
                            curvesList.RemoveAt(curvesList.Count - 1);
                            int countBefore;
                            do
                            {
                                countBefore = curvesList.Count;
                                for (int i = curvesList.Count - 1; i >= 0; i--)
                                {
                                    for (int j = curvesList4.Count - 1; j >= 0; j--)
                                    {
                                        bool touchesPrevious = j > 0 && (curvesList4[j].StartPoint.IsEqualTo(curvesList4[j - 1].StartPoint) || curvesList4[j].StartPoint.IsEqualTo(curvesList4[j - 1].EndPoint) || curvesList4[j].EndPoint.IsEqualTo(curvesList4[j - 1].StartPoint) || curvesList4[j].EndPoint.IsEqualTo(curvesList4[j - 1].EndPoint));
                                        if (curvesList[i].StartPoint.IsEqualTo(curvesList4[j].StartPoint) || curvesList[i].EndPoint.IsEqualTo(curvesList4[j].StartPoint))
                                        {
                                            curvesList4.Insert(touchesPrevious ? j + 1 : j, curvesList[i]);
                                            curvesList.RemoveAt(i);
                                            break;
                                        }
                                        if (curvesList[i].StartPoint.IsEqualTo(curvesList4[j].EndPoint) || curvesList[i].EndPoint.IsEqualTo(curvesList4[j].EndPoint))
                                        {
                                            curvesList4.Insert((j > 0 && !touchesPrevious) ? j : j + 1, curvesList[i]);
                                            curvesList.RemoveAt(i);
                                            break;
                                        }
                                    }
                                }
                                if (curvesList.Count <= 0)
                                {
                                    break;
                                }
                            }
                            while (curvesList.Count < countBefore);
                            curvesList3.Add(curvesList4);
                        }
                        // The undo group is opened only once a round has curves to mark. It is
                        // closed at the end of the round, or just before returning when an insert
                        // fails.
                        acadDoc.GetType().InvokeMember("StartUndoMark", System.Reflection.BindingFlags.InvokeMethod, null, acadDoc, null);
                        // pt3ds holds the start and end marks of the spacing mode for this round,
                        // across all groups. A junction shared by two groups therefore gets such a
                        // mark once per round.
                        List<Point3d> pt3ds = new List<Point3d>();
                        foreach (List<Curve> curveGroup in curvesList3)
                        {
                            // Vertex mode. A feature line is exploded, and replaced when that
                            // gives exactly one piece. Lightweight polylines give all their
                            // vertices, 2D and 3D polylines give each vertex opened through the
                            // transaction, and other curves give their start and end. These points
                            // are not rounded before the doneSpots check.
                            if (usrQ_promptDist_result == 0)
                            {
                                List<Point3d> endPoints = new List<Point3d>();
                                for (int i3 = 0; i3 < curveGroup.Count; i3++)
                                {
                                    Curve c = curveGroup[i3];
                                    if (c.GetRXClass().DxfName == "AeccDbFeatureLine")
                                    {
                                        DBObjectCollection colm = new DBObjectCollection();
                                        c.Explode(colm);
                                        if (colm.Count == 1)
                                        {
                                            c = (Curve)colm[0];
                                        }
                                    }
                                    Polyline cPoly = c as Polyline;
                                    if (cPoly != null)
                                    {
                                        int numberOfVertices = cPoly.NumberOfVertices;
                                        for (int nov = 0; nov < numberOfVertices; nov++)
                                        {
                                            endPoints.Add(cPoly.GetPoint3dAt(nov));
                                        }
                                    }
                                    else
                                    {
                                        Polyline2d cPoly2d = c as Polyline2d;
                                        if (cPoly2d != null)
                                        {
                                            foreach (ObjectId id in cPoly2d)
                                            {
                                                Vertex2d V = (Vertex2d)trans.GetObject(id, OpenMode.ForRead);
                                                endPoints.Add(V.Position);
                                            }
                                        }
                                        else
                                        {
                                            Polyline3d cPoly3d = c as Polyline3d;
                                            if (cPoly3d != null)
                                            {
                                                foreach (ObjectId id in cPoly3d)
                                                {
                                                    PolylineVertex3d V = (PolylineVertex3d)trans.GetObject(id, OpenMode.ForRead);
                                                    endPoints.Add(V.Position);
                                                }
                                            }
                                            else
                                            {
                                                endPoints.Add(c.StartPoint);
                                                endPoints.Add(c.EndPoint);
                                            }
                                        }
                                    }
                                }
                                for (int i3 = 0; i3 < endPoints.Count; i3++)
                                {
                                    point = endPoints[i3];
                                    if (!doneSpots.Contains(point))
                                    {
                                        // When an insert does not return ErrorStatus.OK, a message
                                        // is written, the lock released, the UCS restored and the
                                        // undo group closed before returning. Points placed
                                        // earlier in the round stay in the drawing.
                                        if (LocationPointInserter.InsertLocationPoint(filePath, "LocationPoint", ref point, ref lp_scale, lp.LocationPointName, lp.Name, lp.PointDesc, lp.SystemDesc, lp.Layer, "", lp.Role, "") != ErrorStatus.OK)
                                        {
                                            curEditor.WriteMessage("\nError placing LocationPoint block !!!");
                                            db.Dispose();
                                            curDoc_.Editor.CurrentUserCoordinateSystem = userUcs;
                                            acadDoc.GetType().InvokeMember("EndUndoMark", System.Reflection.BindingFlags.InvokeMethod, null, acadDoc, null);
                                            return;
                                        }
                                        doneSpots.Add(point);
                                        // Each picked row adds a point at the same X and Y, raised
                                        // along Z by the row's column 1, which is cast to double.
                                        // Its name is the row index and a hyphen before lp.Name,
                                        // and column 0 is passed as the description. For example,
                                        // row 3 with 10 at (5,5,0) gives (5,5,10) named "3-" plus
                                        // lp.Name. These inserts are not checked for errors.
                                        if (declined.Count > 0)
                                        {
                                            foreach (int valIndex in declined)
                                            {
                                                string offsetVal = (string)MEPS_.Rows[valIndex].ItemArray.GetValue(0);
                                                double offsetVal2 = (double)MEPS_.Rows[valIndex].ItemArray.GetValue(1);
                                                Point3d endPoint3 = point + new Vector3d(0, 0, 1) * offsetVal2;
                                                LocationPointInserter.InsertLocationPoint(filePath, "LocationPoint", ref endPoint3, ref lp_scale, lp.LocationPointName, valIndex.ToString() + "-" + lp.Name, lp.PointDesc, offsetVal, lp.Layer, "", lp.Role, "");
                                                doneSpots.Add(endPoint3);
                                            }
                                        }
                                    }
                                    // In vertex mode the number grows by 1 for every vertex entry,
                                    // including ones skipped as already placed. Two lines sharing
                                    // a point give four entries and three inserts, but still
                                    // advance the number by 4.
                                    lp.PointNumber = lp.PointNumber + 1;
                                }
                            }
                            else if (usrQ_promptDist_result == 1)
                            {
                                // Midpoint mode. Each curve's midpoint is found at half its
                                // measured length and rounded to 5 decimals before the doneSpots
                                // check. The number grows by 1 only when a midpoint is actually
                                // placed.
                                int beforeCount = doneSpots.Count;
                                for (int i3 = 0; i3 < curveGroup.Count; i3++)
                                {
                                    Curve c = curveGroup[i3];
                                    double perc = 1;
                                    double length = c.GetDistanceAtParameter(c.EndParam) - c.GetDistanceAtParameter(c.StartParam);
                                    point = c.GetPointAtDist(length / 2);
                                    point = new Point3d(Math.Round(point.X, 5), Math.Round(point.Y, 5), Math.Round(point.Z, 5));
                                    if (!doneSpots.Contains(point))
                                    {
                                        if (LocationPointInserter.InsertLocationPoint(filePath, "LocationPoint", ref point, ref lp_scale, lp.LocationPointName, lp.Name, lp.PointDesc, lp.SystemDesc, lp.Layer, "", lp.Role, "") != ErrorStatus.OK)
                                        {
                                            curEditor.WriteMessage("\nError placing LocationPoint block !!!");
                                            db.Dispose();
                                            curDoc_.Editor.CurrentUserCoordinateSystem = userUcs;
                                            acadDoc.GetType().InvokeMember("EndUndoMark", System.Reflection.BindingFlags.InvokeMethod, null, acadDoc, null);
                                            return;
                                        }
                                        doneSpots.Add(point);
                                        if (declined.Count > 0)
                                        {
                                            foreach (int valIndex in declined)
                                            {
                                                string offsetVal = (string)MEPS_.Rows[valIndex].ItemArray.GetValue(0);
                                                double offsetVal2 = (double)MEPS_.Rows[valIndex].ItemArray.GetValue(1);
                                                Point3d endPoint3 = point + new Vector3d(0, 0, 1) * offsetVal2;
                                                LocationPointInserter.InsertLocationPoint(filePath, "LocationPoint", ref endPoint3, ref lp_scale, lp.LocationPointName, valIndex.ToString() + "-" + lp.Name, lp.PointDesc, offsetVal, lp.Layer, "", lp.Role, "");
                                                doneSpots.Add(endPoint3);
                                            }
                                        }
                                        lp.PointNumber = Math.Round(lp.PointNumber + perc, 6);
                                    }
                                }
                                // Draw is called on every curve of the group once its points are
                                // placed. The spacing mode does the same below.
                                for (int i4 = 0; i4 < curveGroup.Count; i4++)
                                {
                                    curveGroup[i4].Draw();
                                }
                                //reset the number so that is doesnt keep incrimenting
                                if (doneSpots.Count > beforeCount)
                                {
                                    // Continuing from start 5 with two midpoints placed, the
                                    // number is 7 here and becomes 8. A group that placed nothing
                                    // only has its fraction cut off.
                                    lp.PointNumber = (int)lp.PointNumber + 1;
                                }
                                else
                                {
                                    lp.PointNumber = (int)lp.PointNumber;
                                }
                            }
                            else
                            {
                                // Spacing mode. currentRemainder is the distance still owed before
                                // the next spaced point, and it starts at one full spacing. pt3ds
                                // and doneSpots keep start and end marks from repeating, and
                                // beforeCount shows whether the group placed anything.
                                bool startOfAlign = true;
                                double currentRemainder = pointSpacing;
                                int beforeCount = doneSpots.Count;

                                for (int i3 = 0; i3 < curveGroup.Count; i3++)
                                {
                                    Curve c = curveGroup[i3];
                                    int isStart = 0;
                                    double length = c.GetDistanceAtParameter(c.EndParam) - c.GetDistanceAtParameter(c.StartParam);
                                    double perc;
                                    // In metric drawings each spaced point adds 1 to the number.
                                    // Otherwise the step depends on how many whole spacings fit in
                                    // the curve. For example, length 500 with spacing 36 gives 13,
                                    // so points are numbered 5.01, 5.02 and so on. A negative
                                    // spacing gives a negative count and therefore the 0.1 step.
                                    if (SharedInstance053.UsingMetric(Application.DocumentManager.MdiActiveDocument))
                                    {
                                        perc = 1;
                                    }
                                    else
                                    {
                                        int lenWhole = (int)(length / pointSpacing);
                                        if (lenWhole < 10)
                                        {
                                            perc = 0.1;
                                        }
                                        else if (lenWhole < 100)
                                        {
                                            perc = 0.01;
                                        }
                                        else if (lenWhole < 1000)
                                        {
                                            perc = 0.001;
                                        }
                                        else if (lenWhole < 10000)
                                        {
                                            perc = 0.0001;
                                        }
                                        else if (lenWhole < 100000)
                                        {
                                            perc = 0.00001;
                                        }
                                        else
                                        {
                                            perc = 0.000001;
                                        }
                                    }
                                    if (startOfAlign)
                                    {
                                        // The first curve is walked from its StartPoint when it is
                                        // alone, or when its end touches the second curve.
                                        // Otherwise its end is the free end, so the mark goes
                                        // there and the walk runs backward (isStart 1). The mark
                                        // is rounded, placed at most once per round, and advances
                                        // the number even when doneSpots already holds it.
                                        if ((curveGroup.Count == 1) || c.EndPoint.IsEqualTo(curveGroup[1].EndPoint) || c.EndPoint.IsEqualTo(curveGroup[1].StartPoint))
                                        {
                                            point = c.StartPoint;
                                        }
                                        else
                                        {
                                            point = c.EndPoint;
                                            isStart = 1;
                                        }
                                        point = new Point3d(Math.Round(point.X, 5), Math.Round(point.Y, 5), Math.Round(point.Z, 5));
                                        if (!pt3ds.Contains(point))
                                        {
                                            if (useRevitIds)
                                            {
                                                // The xdata is scanned for a 1070 item equal to "1",
                                                // and the next 1000 string after it becomes lp.Name.
                                                // Without one, the name is "Line Point". That name
                                                // then stays on lp for all following points until it
                                                // is set again.
                                                ResultBuffer RB = c.GetXDataForApplication("REVIT");
                                                bool revitRes = false;
                                                if (RB != null)
                                                {
                                                    ResultBufferEnumerator iter = RB.GetEnumerator();
                                                    bool foundKey = false;
                                                    while (iter.MoveNext())
                                                    {
                                                        TypedValue item = iter.Current;
                                                        string xdataItem = item.Value.ToString();
                                                        if (item.TypeCode == 1070 && xdataItem == "1")
                                                        {
                                                            foundKey = true;
                                                        }
                                                        else if (item.TypeCode == 1000 && foundKey)
                                                        {
                                                            lp.Name = xdataItem;
                                                            revitRes = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                                if (!revitRes)
                                                {
                                                    lp.Name = "Line Point";
                                                }
                                            }
                                            pt3ds.Add(point);
                                            if (!doneSpots.Contains(point))
                                            {
                                                if (LocationPointInserter.InsertLocationPoint(filePath, "LocationPoint", ref point, ref lp_scale, lp.LocationPointName, lp.Name, lp.PointDesc, lp.SystemDesc, lp.Layer, "", lp.Role, "") != ErrorStatus.OK)
                                                {
                                                    curEditor.WriteMessage("\nError placing LocationPoint block !!!");
                                                    db.Dispose();
                                                    curDoc_.Editor.CurrentUserCoordinateSystem = userUcs;
                                                    acadDoc.GetType().InvokeMember("EndUndoMark", System.Reflection.BindingFlags.InvokeMethod, null, acadDoc, null);
                                                    return;
                                                }
                                                doneSpots.Add(point);
                                                if (declined.Count > 0)
                                                {
                                                    foreach (int valIndex in declined)
                                                    {
                                                        string offsetVal = (string)MEPS_.Rows[valIndex].ItemArray.GetValue(0);
                                                        double offsetVal2 = (double)MEPS_.Rows[valIndex].ItemArray.GetValue(1);
                                                        Point3d endPoint3 = point + new Vector3d(0, 0, 1) * offsetVal2;
                                                        LocationPointInserter.InsertLocationPoint(filePath, "LocationPoint", ref endPoint3, ref lp_scale, lp.LocationPointName, valIndex.ToString() + "-" + lp.Name, lp.PointDesc, offsetVal, lp.Layer, "", lp.Role, "");
                                                        doneSpots.Add(endPoint3);
                                                    }
                                                }
                                            }
                                            lp.PointNumber = Math.Round(lp.PointNumber + perc, 6);
                                        }
                                        startOfAlign = false;
                                    }
                                    else if (c.EndPoint.IsEqualTo(curveGroup[i3 - 1].EndPoint) || c.EndPoint.IsEqualTo(curveGroup[i3 - 1].StartPoint))
                                    {
                                        isStart = 1;
                                    }
                                    // Distances are measured from the curve's start. Walking
                                    // forward begins currentRemainder in; walking backward begins
                                    // at length minus currentRemainder. For example, spacing 36 on
                                    // a forward curve of length 100 with 36 owed places points at
                                    // 36 and 72, then stops at 108.
                                    double currentModLen = currentRemainder;
                                    double remainder2 = length - currentRemainder;
                                    double start = isStart == 0 ? currentModLen : remainder2;
                                    int count3 = 0;
                                    // The loop also ends on negative spacing, since start then
                                    // moves out of range one way or the other. A spacing of 0
                                    // is refused at the spacing prompt.
                                    while (start >= 0 && start <= length)
                                    {
                                        currentRemainder = 0;
                                        point = c.GetPointAtDist(start);
                                        point = new Point3d(Math.Round(point.X, 5), Math.Round(point.Y, 5), Math.Round(point.Z, 5));
                                        if (!doneSpots.Contains(point))
                                        {
                                            if (LocationPointInserter.InsertLocationPoint(filePath, "LocationPoint", ref point, ref lp_scale, lp.LocationPointName, lp.Name, lp.PointDesc, lp.SystemDesc, lp.Layer, "", lp.Role, "") != ErrorStatus.OK)
                                            {
                                                curEditor.WriteMessage("\nError placing LocationPoint block !!!");
                                                db.Dispose();
                                                curDoc_.Editor.CurrentUserCoordinateSystem = userUcs;
                                                acadDoc.GetType().InvokeMember("EndUndoMark", System.Reflection.BindingFlags.InvokeMethod, null, acadDoc, null);
                                                return;
                                            }
                                            doneSpots.Add(point);
                                            if (declined.Count > 0)
                                            {
                                                foreach (int valIndex in declined)
                                                {
                                                    string offsetVal = (string)MEPS_.Rows[valIndex].ItemArray.GetValue(0);
                                                    double offsetVal2 = (double)MEPS_.Rows[valIndex].ItemArray.GetValue(1);
                                                    Point3d endPoint3 = point + new Vector3d(0, 0, 1) * offsetVal2;
                                                    LocationPointInserter.InsertLocationPoint(filePath, "LocationPoint", ref endPoint3, ref lp_scale, lp.LocationPointName, valIndex.ToString() + "-" + lp.Name, lp.PointDesc, offsetVal, lp.Layer, "", lp.Role, "");
                                                    doneSpots.Add(endPoint3);
                                                }
                                            }
                                        }
                                        lp.PointNumber = Math.Round(lp.PointNumber + perc, 6);
                                        start = isStart == 0 ? start + pointSpacing : start - pointSpacing;
                                        count3++;
                                    }
                                    // If no point fell on the curve, the owed distance shrinks by
                                    // its length, so 36 owed on a 10-long curve leaves 26.
                                    // Otherwise the overshoot is carried on: 108 − 100 = 8
                                    // forward, and −start, for example 8 when start reaches −8,
                                    // backward.
                                    if (currentRemainder > 0)
                                    {
                                        currentRemainder -= length;
                                    }
                                    else
                                    {
                                        currentRemainder += isStart == 0 ? start - length : -start;
                                    }
                                    //place on end of alignment
                                    if (forceEndMarks != 1)
                                    {
                                        // Unless the end-mark answer was "No", the far end of the
                                        // walk is marked and the owed distance reset to 0, so
                                        // spacing restarts at each junction. A curve that placed
                                        // spaced points first adds 0.000001, and the ceiling is
                                        // then taken just before the insert. For example, 5.02
                                        // becomes 6, and a number sitting at 5.0 also becomes 6
                                        // rather than reusing 5.
                                        if (count3 > 0)
                                        {
                                            lp.PointNumber = Math.Round(lp.PointNumber + 0.000001, 6);
                                        }
                                        currentRemainder = 0;
                                        point = isStart == 1 ? c.StartPoint : c.EndPoint;
                                        point = new Point3d(Math.Round(point.X, 5), Math.Round(point.Y, 5), Math.Round(point.Z, 5));
                                        if (!pt3ds.Contains(point))
                                        {
                                            pt3ds.Add(point);
                                            if (!doneSpots.Contains(point))
                                            {
                                                lp.PointNumber = Math.Ceiling(lp.PointNumber);
                                                if (LocationPointInserter.InsertLocationPoint(filePath, "LocationPoint", ref point, ref lp_scale, lp.LocationPointName, lp.Name, lp.PointDesc, lp.SystemDesc, lp.Layer, "", lp.Role, "") != ErrorStatus.OK)
                                                {
                                                    curEditor.WriteMessage("\nError placing LocationPoint block !!!");
                                                    db.Dispose();
                                                    curDoc_.Editor.CurrentUserCoordinateSystem = userUcs;
                                                    acadDoc.GetType().InvokeMember("EndUndoMark", System.Reflection.BindingFlags.InvokeMethod, null, acadDoc, null);
                                                    return;
                                                }
                                                doneSpots.Add(point);
                                                if (declined.Count > 0)
                                                {
                                                    foreach (int valIndex in declined)
                                                    {
                                                        string offsetVal = (string)MEPS_.Rows[valIndex].ItemArray.GetValue(0);
                                                        double offsetVal2 = (double)MEPS_.Rows[valIndex].ItemArray.GetValue(1);
                                                        Point3d endPoint3 = point + new Vector3d(0, 0, 1) * offsetVal2;
                                                        LocationPointInserter.InsertLocationPoint(filePath, "LocationPoint", ref endPoint3, ref lp_scale, lp.LocationPointName, valIndex.ToString() + "-" + lp.Name, lp.PointDesc, offsetVal, lp.Layer, "", lp.Role, "");
                                                        doneSpots.Add(endPoint3);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                for (int i3 = 0; i3 < curveGroup.Count; i3++)
                                {
                                    curveGroup[i3].Draw();
                                }
                                //reset the number so that is doesnt keep incrimenting
                                if (doneSpots.Count > beforeCount)
                                {
                                    // For example, a group that ended at 6 after its end mark
                                    // makes the next group start at 7. A group that placed nothing
                                    // only has its fraction cut off.
                                    lp.PointNumber = (int)lp.PointNumber + 1;
                                }
                                else
                                {
                                    lp.PointNumber = (int)lp.PointNumber;
                                }
                            }
                        }
                        // Within this transaction objects were only opened for read. All new
                        // blocks were placed through LocationPointInserter.
                        trans.Commit();
                    }
                    undoFirst = false;
                    // The final number is truncated, so 20.4 becomes 20. It is stored for the
                    // chosen system only when it is larger than the count read at the start, and
                    // checkSetting runs on the key before the write. SaveIntValues then persists
                    // the int values once per finished round.
                    int finPointID = (int)lp.PointNumber;
                    switch (form.SystemType)
                    {
                        case MEPsystem.DUCT:
                            if (ductMaxLength < finPointID)
                            {
                                IntVALRELIO_Settings_Utils.checkSetting(gd.IntValues, BlockDataReader.DuctCountKey);
                                IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.DuctCountKey, finPointID);
                            }
                            break;
                        case MEPsystem.PIPE:
                            if (pipeMaxLength < finPointID)
                            {
                                IntVALRELIO_Settings_Utils.checkSetting(gd.IntValues, BlockDataReader.PipeCountKey);
                                IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.PipeCountKey, finPointID);
                            }
                            break;
                        case MEPsystem.SLEEVE:
                            if (sleeveMaxLength < finPointID)
                            {
                                IntVALRELIO_Settings_Utils.checkSetting(gd.IntValues, BlockDataReader.SleeveCountKey);
                                IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.SleeveCountKey, finPointID);
                            }
                            break;
                        case MEPsystem.WALL:
                            if (wallMaxLength < finPointID)
                            {
                                IntVALRELIO_Settings_Utils.checkSetting(gd.IntValues, BlockDataReader.WallCountKey);
                                IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.WallCountKey, finPointID);
                            }
                            break;
                        case MEPsystem.ELEC:
                            if (elecMaxLength < finPointID)
                            {
                                IntVALRELIO_Settings_Utils.checkSetting(gd.IntValues, BlockDataReader.ElecCountKey);
                                IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.ElecCountKey, finPointID);
                            }
                            break;
                        case MEPsystem.HANGER:
                            if (hangerMaxLength < finPointID)
                            {
                                IntVALRELIO_Settings_Utils.checkSetting(gd.IntValues, BlockDataReader.HangerCountKey);
                                IntVALRELIO_Settings_Utils.writeKeyValueInt(gd.IntValues, BlockDataReader.HangerCountKey, finPointID);
                            }
                            break;
                    }
                    gd.SaveIntValues();
                    // This closes the round's undo group opened before the first insert. The
                    // screen is then refreshed before the next selection prompt.
                    acadDoc.GetType().InvokeMember("EndUndoMark", System.Reflection.BindingFlags.InvokeMethod, null, acadDoc, null);
                    curEditor.UpdateScreen();
                }
                // After each round the user is asked for another selection. OK starts a new round,
                // Keyword goes to the undo branch at the top of the loop, and None or Cancel
                // leaves the loop.
                PSR = curEditor.GetSelection(PSO, CurveFilter);
                if (PSR.Status == PromptStatus.None || PSR.Status == PromptStatus.Cancel) { break; }
                SS = PSR.Value;
            }
            }
            catch
            {
                db.Dispose();
                curDoc_.Editor.CurrentUserCoordinateSystem = userUcs;
                // throw rethrows the same exception after the lock is released and the UCS
                // restored, so callers still see the original error.
                throw;
            }
            // The lock is released and the user's UCS restored here on normal exit; an exception
            // releases and restores both in the catch above.
            db.Dispose();
            curDoc_.Editor.CurrentUserCoordinateSystem = userUcs;
            // This last log entry is written after the UCS has already been set back to userUcs.
            logger.Log("Return UCs to users settings");
        }
    }
}
