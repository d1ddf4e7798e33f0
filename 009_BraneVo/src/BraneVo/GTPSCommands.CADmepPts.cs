/*
 * Adds a session-wide AutoCAD command that places location-point blocks at the positions a
 * PositionMarker reports for fabrication items, once the Fabrication modules are confirmed in the
 * process. The command reads saved settings through one BlockDataReader, pre-fills a
 * DuctHangerForm from them, and writes the user's choices back before any insertion. It then asks
 * which items, which point kind and which elevation filter to mark. Positions already held by
 * blocks with a POINTNUMBER attribute are skipped, and new blocks are numbered and inserted in one
 * transaction inside one undo mark. The UCS is set to identity and the document is locked for the
 * run, and both are restored on every exit after that point.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using DRADATOR;
using DRADATOR.Model;
using Hangers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace BraneVo
{
    public partial class GTPSCommands : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        /// <summary>
        /// Returns true only when a module whose name contains FabricationCore is loaded in the
        /// AutoCAD process and FabricationAPI.dll is either loaded already or loads from that
        /// module's folder; otherwise it shows a message box and returns false.
        /// </summary>
        bool VerifyCADmepCanLoad()
        {
            string FabricationCore = "";
            string fabAPI = "";
            // Walks every native module of the running process and keeps the full file path of the
            // first API match and the last core match seen.
            foreach (ProcessModule module in Process.GetCurrentProcess().Modules)
            {
                if (module.ModuleName.Contains("Fabrication") == true)
                {
                    switch (module.ModuleName)
                    {
                        // The exact-name case is tested first, so a module named
                        // FabricationAPI.dll is never taken as the core module.
                        case string _ when module.ModuleName == "FabricationAPI.dll":
                            fabAPI = module.FileName;
                            break;

                        case string _ when module.ModuleName.Contains("FabricationCore"):
                            FabricationCore = module.FileName;
                            break;

                    }
                    // Stops scanning as soon as both paths are known; if either is still missing,
                    // the loop runs through all modules.
                    if (String.IsNullOrEmpty(fabAPI) == false && String.IsNullOrEmpty(FabricationCore) == false)
                    {
                        break;
                    }
                }
            }
            // The core module is required; without it there is no folder to look in for the API,
            // so the method gives up here.
            if (String.IsNullOrEmpty(FabricationCore) == true)
            {
                MessageBox.Show("Fabrication CADmep does not appear to be loaded, this function can only be used when CADmep is loaded.");
                return false;
            }

            // load the API from the location we just found out if it can't be found
            if (String.IsNullOrEmpty(fabAPI) == true)
            {
                // The API is expected beside the core module: the core's folder plus a backslash
                // and FabricationAPI.dll.
                fabAPI = Path.GetDirectoryName(FabricationCore) + "\\FabricationAPI.dll";
                try
                {
                    // The returned assembly is not used; the load is done only so the API types
                    // can resolve later, and any load failure falls into the catch.
                    Assembly asm = Assembly.LoadFrom(fabAPI);
                }
                catch (Exception e)
                {
                    // Shows the attempted path and the exception message, then reports failure so
                    // the command stops.
                    DialogResult dlr = MessageBox.Show("There was a problem loading the Fabrication API:" + Environment.NewLine + fabAPI + Environment.NewLine + e.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds location points at the CADmep point positions in the drawing
        /// </summary>
        /// <remarks></remarks>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_AddCADmepPts", Autodesk.AutoCAD.Runtime.CommandFlags.Modal | Autodesk.AutoCAD.Runtime.CommandFlags.UsePickSet | Autodesk.AutoCAD.Runtime.CommandFlags.Session)]
        public void AddCADmepPts()
        {
            string s = null;
            // The module check runs before the security check, so a missing core module ends the
            // command with its own message before ModuleSecurity is consulted.
            if (VerifyCADmepCanLoad() == false)
            {
                return;
            }
            if (ModuleSecurity.isSecure() == false)
            {
                return;
            }
            // get path to fabrication components
            s = path_.Substring(0, 6);
            // s is built from the first six characters of path_, uppercased, with a backslash
            // appended; it is the first argument of every InsertBlockReference call below. A path_
            // shorter than six characters makes Substring throw before the UCS is changed.
            s = s.ToUpper();
            s = s + "\\";
            // The current UCS is kept so it can be put back on each exit path further down.
            Matrix3d UCStoWCS = curDoc_.Editor.CurrentUserCoordinateSystem;

            Matrix3d NoMatrixNeeded = Matrix3d.Identity;
            // With an identity UCS, points read and written during the command are in world
            // coordinates.
            curDoc_.Editor.CurrentUserCoordinateSystem = NoMatrixNeeded;
            DuctHangerForm frmDlg = new DuctHangerForm();
            frmDlg.Text = "Add Location points to CADmep point positions";

            // Each default stays 0 when no saved value exists, which later lets any positive point
            // number replace it.
            int iMechDefault = 0;
            int iSheetMetalDefault = 0;
            int iSleeveDefault = 0;
            int iPartitionDefault = 0;
            int iElectricalDefault = 0;
            int iHangerDefault = 0;
            BlockDataReader extData = new BlockDataReader(curDoc_);
            Dictionary<string, int> prevData = extData.getLocationDataInts();
            if (prevData.Count > 0)
            {
                // Each saved integer is shown in one form field and kept as that system's default:
                // mech to Spacing, sheet metal to Elevation, sleeve to RodLength, partition to
                // ClampType, electrical to LoadRating, hanger to Notes.
                if (prevData.ContainsKey(BlockDataReader.mechElevationOffsetDimValue))
                {
                    frmDlg.Spacing = prevData[BlockDataReader.mechElevationOffsetDimValue].ToString();
                    iMechDefault = prevData[BlockDataReader.mechElevationOffsetDimValue];

                }
                if (prevData.ContainsKey(BlockDataReader.shtMetalElevationOffsetDimValue))
                {
                    frmDlg.Elevation = prevData[BlockDataReader.shtMetalElevationOffsetDimValue].ToString();
                    iSheetMetalDefault = prevData[BlockDataReader.shtMetalElevationOffsetDimValue];
                }
                if (prevData.ContainsKey(BlockDataReader.sleeveElevationOffsetDimValue))
                {
                    frmDlg.RodLength = prevData[BlockDataReader.sleeveElevationOffsetDimValue].ToString();
                    iSleeveDefault = prevData[BlockDataReader.sleeveElevationOffsetDimValue];
                }
                if (prevData.ContainsKey(BlockDataReader.partitionElevationOffsetDimValue))
                {
                    frmDlg.ClampType = prevData[BlockDataReader.partitionElevationOffsetDimValue].ToString();
                    iPartitionDefault = prevData[BlockDataReader.partitionElevationOffsetDimValue];
                }
                if (prevData.ContainsKey(BlockDataReader.electricalElevationOffsetDimValue))
                {
                    frmDlg.LoadRating = prevData[BlockDataReader.electricalElevationOffsetDimValue].ToString();
                    iElectricalDefault = prevData[BlockDataReader.electricalElevationOffsetDimValue];
                }
                if (prevData.ContainsKey(BlockDataReader.hangerElevationOffsetDimValue))
                {
                    frmDlg.Notes = prevData[BlockDataReader.hangerElevationOffsetDimValue].ToString();
                    iHangerDefault = prevData[BlockDataReader.hangerElevationOffsetDimValue];
                }
            }

            // All six load calls run before the fabrication ids, the lists and the record values
            // below are read from extData.
            extData.loadLayerData();
            extData.loadFabricationData();
            extData.loadLocationData();
            extData.loadHangerData();
            extData.loadListData();
            extData.loadRecordData();
            // Saved fabrication ids per system go into separate form fields: duct to Supplier,
            // pipe to Model, sleeve to Finish, wall to Coating, electrical to Orientation, hanger
            // to Mount.
            Dictionary<string, string> sFabObjs = extData.getFabByType();
            if (sFabObjs.Count > 0)
            {
                if (sFabObjs.ContainsKey(BlockDataReader.ductElementID))
                {
                    frmDlg.Supplier = sFabObjs[BlockDataReader.ductElementID].ToString();
                }
                if (sFabObjs.ContainsKey(BlockDataReader.pipeElementID))
                {
                    frmDlg.Model = sFabObjs[BlockDataReader.pipeElementID].ToString();
                }
                if (sFabObjs.ContainsKey(BlockDataReader.sleeveElementID))
                {
                    frmDlg.Finish = sFabObjs[BlockDataReader.sleeveElementID].ToString();
                }
                if (sFabObjs.ContainsKey(BlockDataReader.wallElementID))
                {
                    frmDlg.Coating = sFabObjs[BlockDataReader.wallElementID].ToString();
                }
                if (sFabObjs.ContainsKey(BlockDataReader.elecElementID))
                {
                    frmDlg.Orientation = sFabObjs[BlockDataReader.elecElementID].ToString();
                }
                if (sFabObjs.ContainsKey(BlockDataReader.hangerElementID))
                {
                    frmDlg.Mount = sFabObjs[BlockDataReader.hangerElementID].ToString();
                }
            }
            // Each form list gets the reader's list first, then any values the document readers
            // return; AddRange keeps a value twice when both sources hold it.
            frmDlg.Services.AddRange(extData.ServiceList);
            if (DocumentAttributeReader.Read(ActiveDocumentProvider.Get()) != null)
            {
                frmDlg.Services.AddRange(ValueConverter.ToStringList(DocumentAttributeReader.Read(ActiveDocumentProvider.Get())));
            }
            frmDlg.Finishes.AddRange(extData.FinishList);
            if (SharedInstance135.Read(ActiveDocumentProvider.Get()) != null)
            {
                frmDlg.Finishes.AddRange(ValueConverter.ToStringList(SharedInstance135.Read(ActiveDocumentProvider.Get())));
            }
            frmDlg.Sizes.AddRange(extData.SizeList);
            if (AlternateResolver.Resolve(ActiveDocumentProvider.Get()) != null)
            {
                frmDlg.Sizes.AddRange(ValueConverter.ToStringList(AlternateResolver.Resolve(ActiveDocumentProvider.Get())));
            }
            frmDlg.Materials.AddRange(extData.MaterialList);
            if (QuaternaryFieldFinder.Find(ActiveDocumentProvider.Get()) != null)
            {
                frmDlg.Materials.AddRange(ValueConverter.ToStringList(QuaternaryFieldFinder.Find(ActiveDocumentProvider.Get())));
            }
            frmDlg.Coatings.AddRange(extData.CoatingList);
            if (SharedInstance015.Read(ActiveDocumentProvider.Get()) != null)
            {
                frmDlg.Coatings.AddRange(ValueConverter.ToStringList(SharedInstance015.Read(ActiveDocumentProvider.Get())));
            }
            frmDlg.Orientations.AddRange(extData.OrientationList);
            // Five lists are sorted after filling; Orientations keeps its load order.
            frmDlg.Materials.Sort();
            frmDlg.Sizes.Sort();
            frmDlg.Services.Sort();
            frmDlg.Finishes.Sort();
            frmDlg.Coatings.Sort();
            // The six saved layer names are read as string records and shown in AnchorType, Zone,
            // Level, Room, Comment and Reference.
            TypedValue layerValue = extData.getRecordValue(BlockDataReader.drawFabDuctLayer, TypeCode.String);
            frmDlg.AnchorType = layerValue.Value.ToString();
            layerValue = extData.getRecordValue(BlockDataReader.drawFabShtMetalLayer, TypeCode.String);
            frmDlg.Zone = layerValue.Value.ToString();
            layerValue = extData.getRecordValue(BlockDataReader.drawFabSleeveLayer, TypeCode.String);
            frmDlg.Level = layerValue.Value.ToString();
            layerValue = extData.getRecordValue(BlockDataReader.drawFabPartitionLayer, TypeCode.String);
            frmDlg.Room = layerValue.Value.ToString();
            layerValue = extData.getRecordValue(BlockDataReader.drawFabHangerLayer, TypeCode.String);
            frmDlg.Comment = layerValue.Value.ToString();
            layerValue = extData.getRecordValue(BlockDataReader.drawFabElectricalLayer, TypeCode.String);
            frmDlg.Reference = layerValue.Value.ToString();
            // The saved X and Y doubles go into the Material and HangerType text fields; they
            // return after the dialog as the block scale and rotation.
            Dictionary<string, double> prevSizes = extData.getLocationDataDoubles();
            if (prevSizes.Count > 0)
            {
                if (prevSizes.ContainsKey(BlockDataReader.drawLocPtNumXSize))
                {
                    frmDlg.Material = prevSizes[BlockDataReader.drawLocPtNumXSize].ToString();
                }
                if (prevSizes.ContainsKey(BlockDataReader.drawLocPtNumYSize))
                {
                    frmDlg.HangerType = prevSizes[BlockDataReader.drawLocPtNumYSize].ToString();
                }
            }
            // The drawing's insertion-units enum value is passed as an integer row index.
            frmDlg.SelectedRow = (int)curDoc_.Database.Insunits;
            frmDlg.Candidate = extData;
            // The lock is taken before the dialog and released by hand on each exit, because the
            // command runs in session context.
            DocumentLock dLock = curDoc_.LockDocument();
            // When the dialog is cancelled, only the lock release and UCS restore at the end run.
            if (frmDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                double dOffset = frmDlg.Size;
                // A size of zero becomes 1, so numbering starts at 1; for example 12.7 gives a
                // first point number of 12 through the int cast below.
                if (dOffset == 0)
                {
                    dOffset = 1;
                }
                // Only the chosen system's id, list and layer record are updated; the other
                // systems keep their saved values.
                MEPsystem enSys = frmDlg.SystemType;
                switch (enSys)
                {
                    case MEPsystem.DUCT:  // Duct
                        if (!String.IsNullOrEmpty(frmDlg.Supplier))
                        {
                            // The chosen id is stored for the system, and a value not yet in the
                            // matching list is appended and the list stored back under its key.
                            extData.FabricationIds[BlockDataReader.ductElementID] = frmDlg.Supplier;
                            if (!extData.MaterialList.Contains(frmDlg.Supplier))
                            {
                                extData.MaterialList.Add(frmDlg.Supplier);
                                extData.LocationLists[BlockDataReader.materialListKey] = extData.MaterialList;
                            }
                        }
                        if (!String.IsNullOrEmpty(frmDlg.Location))
                        {
                            extData.editRecordData(BlockDataReader.drawFabDuctLayer, new TypedValue((int)TypeCode.String, frmDlg.Location.ToString()));
                        }
                        break;
                    case MEPsystem.PIPE: // pipe
                        if (!String.IsNullOrEmpty(frmDlg.Model))
                        {
                            extData.FabricationIds[BlockDataReader.pipeElementID] = frmDlg.Model;
                            if (!extData.SizeList.Contains(frmDlg.Model))
                            {
                                extData.SizeList.Add(frmDlg.Model);
                                extData.LocationLists[BlockDataReader.sizeListKey] = extData.SizeList;
                            }
                        }
                        if (!String.IsNullOrEmpty(frmDlg.Location))
                        {
                            extData.editRecordData(BlockDataReader.drawFabShtMetalLayer, new TypedValue((int)TypeCode.String, frmDlg.Location.ToString()));
                        }
                        break;
                    case MEPsystem.SLEEVE: // sleeves
                        if (!String.IsNullOrEmpty(frmDlg.Finish))
                        {
                            extData.FabricationIds[BlockDataReader.sleeveElementID] = frmDlg.Finish;
                            if (!extData.ServiceList.Contains(frmDlg.Finish))
                            {
                                extData.ServiceList.Add(frmDlg.Finish);
                                extData.LocationLists[BlockDataReader.serviceListKey] = extData.ServiceList;
                            }
                        }
                        if (!String.IsNullOrEmpty(frmDlg.Location))
                        {
                            extData.editRecordData(BlockDataReader.drawFabSleeveLayer, new TypedValue((int)TypeCode.String, frmDlg.Location.ToString()));
                        }
                        break;

                    case MEPsystem.WALL: // partitions
                        if (!String.IsNullOrEmpty(frmDlg.Coating))
                        {
                            extData.FabricationIds[BlockDataReader.wallElementID] = frmDlg.Coating;
                            if (!extData.FinishList.Contains(frmDlg.Coating))
                            {
                                extData.FinishList.Add(frmDlg.Coating);
                                extData.LocationLists[BlockDataReader.finishListKey] = extData.FinishList;
                            }
                        }
                        if (!String.IsNullOrEmpty(frmDlg.Location))
                        {
                            extData.editRecordData(BlockDataReader.drawFabPartitionLayer, new TypedValue((int)TypeCode.String, frmDlg.Location.ToString()));
                        }
                        break;

                    case MEPsystem.ELEC: // electrical
                        if (!String.IsNullOrEmpty(frmDlg.Orientation))
                        {
                            extData.FabricationIds[BlockDataReader.elecElementID] = frmDlg.Orientation;
                            if (!extData.CoatingList.Contains(frmDlg.Orientation))
                            {
                                extData.CoatingList.Add(frmDlg.Orientation);
                                extData.LocationLists[BlockDataReader.coatingListKey] = extData.CoatingList;
                            }
                        }
                        if (!String.IsNullOrEmpty(frmDlg.Location))
                        {
                            extData.editRecordData(BlockDataReader.drawFabElectricalLayer, new TypedValue((int)TypeCode.String, frmDlg.Location.ToString()));
                        }
                        break;
                    case MEPsystem.HANGER: // hangers
                        // The hanger case stores the whole Orientations list and stores Mount even
                        // when it is empty, unlike the other systems.
                        extData.LocationLists[BlockDataReader.orientationListKey] = frmDlg.Orientations;
                        extData.FabricationIds[BlockDataReader.hangerElementID] = frmDlg.Mount;
                        if (!String.IsNullOrEmpty(frmDlg.Location))
                        {
                            extData.editRecordData(BlockDataReader.drawFabHangerLayer, new TypedValue((int)TypeCode.String, frmDlg.Location.ToString()));
                        }
                        break;
                }
                // save the EDs again now that they have been used
                extData.saveEntityExtendedData();
                // These saves happen before any selection prompt, so the dialog choices persist
                // even when a later prompt is cancelled.
                extData.saveEntityExtendedDataInFile();
                // now comes the magic, we need to loop the existing Location points and make a new array
                // with their insertion positions
                SelectionSet set0 = SelectionProvider.Select(curDoc_);

                // Positions of existing location points, used below so a position is never given a
                // second block.
                List<Point3d> existing_points = new List<Point3d>();
                using (Transaction ts = curDoc_.Database.TransactionManager.StartTransaction())
                {
                    if (set0 != null && set0.Count > 0)
                    {
                        foreach (ObjectId id in set0.GetObjectIds())
                        {
                            try
                            {
                                // A selected object that is not a BlockReference makes the cast
                                // throw; the catch writes the message and the loop moves on to the
                                // next id.
                                BlockReference bref = (BlockReference)ts.GetObject(id, OpenMode.ForRead);
                                foreach (ObjectId refId in bref.AttributeCollection)
                                {
                                    // Only the first POINTNUMBER attribute matters: the position
                                    // is added once and the attribute loop ends.
                                    if (((AttributeReference)ts.GetObject(refId, OpenMode.ForRead)).Tag.ToString() == "POINTNUMBER")
                                    {
                                        existing_points.Add(bref.Position);
                                        break;
                                    }
                                }
                            }
                            catch (System.Exception e1)
                            {
                                curDoc_.Editor.WriteMessage("\nError Occured:" + e1.Message);
                            }
                        }
                    }
                    // The transaction only reads, so committing changes nothing in the drawing.
                    ts.Commit();
                }
                LocationPoint InsPt = frmDlg.Anchor;
                // The counter used for sequential numbering when FeatureContextChecker reports the
                // feature as disabled.
                int pointNum = (int)dOffset;

                ObjectId blockId = BlockInserter.ImportBlock(curDoc_, InsPt.BlockName, ActiveSpaceReader.Read(ActiveDocumentProvider.Get()));
                double dXValue = 0.0;
                // A text that fails to parse leaves the value at 0.0, since TryParse sets its out
                // value to zero on failure.
                double.TryParse(frmDlg.Material, out dXValue);
                InsPt.Scale = new Scale3d(dXValue);
                double dYValue = 0.0;
                double.TryParse(frmDlg.HangerType, out dYValue);
                InsPt.Rotation = dYValue;
                // The parsed X and Y are stored and saved right away, before the selection
                // prompts, so they are kept even if the user cancels there.
                extData.LocationDoubles[BlockDataReader.drawLocPtNumXSize] = dXValue;
                extData.LocationDoubles[BlockDataReader.drawLocPtNumYSize] = dYValue;
                extData.timeStampAndSaveLocEDtoFile();

                Editor ed = curDoc_.Editor;
                // A pick-first selection adds a third choice; selOptions indices are 0 All, 1
                // Select, 2 Current Selection.
                PromptSelectionResult psSel = ed.SelectImplied();
                List<string> selOptions = new List<string>();
                if (psSel.Status != PromptStatus.OK)
                {
                    selOptions.Add("All");
                    selOptions.Add("Select");
                }
                else
                {
                    selOptions.Add("All");
                    selOptions.Add("Select");
                    selOptions.Add("Current Selection");
                }
                Document docRef = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                int selType = BlockSelectionDialogRunner.getKeyWordUsingWindowsForms("Would you like to select specific items or mark all?", "Mark selection", selOptions);
                // -1 means the keyword dialog was dismissed; the lock and UCS are restored before
                // returning.
                if (selType == -1)
                {
                    dLock.Dispose();
                    curDoc_.Editor.CurrentUserCoordinateSystem = UCStoWCS;
                    return;
                }
                List<string> markTypes = new List<string>();
                // markChosen is the index into this list: 0 position, 1 hanger, 2 both; it is
                // passed to both PositionMarker calls.
                markTypes.Add("Postion");
                markTypes.Add("Hanger");
                markTypes.Add("Both");
                int markChosen = BlockSelectionDialogRunner.getKeyWordUsingWindowsForms("Mark which type of points, positioning, hanger, or both?", "Marking type", markTypes);
                if (markChosen == -1)
                {
                    dLock.Dispose();
                    curDoc_.Editor.CurrentUserCoordinateSystem = UCStoWCS;
                    return;
                }
                List<string> elevTypes = new List<string>();
                elevTypes.Add("All");
                elevTypes.Add("Top");
                elevTypes.Add("Bottom");
                int markElevation = BlockSelectionDialogRunner.getKeyWordUsingWindowsForms("Would you like to mark only top or bottom points for each selected item?", "Elevation filter", elevTypes);
                // A dismissed elevation dialog counts as index 0, All, instead of ending the
                // command.
                if (markElevation == -1)
                {
                    markElevation = 0;
                }
                // Only the Select choice prompts again; Current Selection keeps the implied result
                // from SelectImplied.
                if (selType == 1)
                {
                    PromptSelectionOptions options = new PromptSelectionOptions();
                    options.AllowDuplicates = false;
                    options.AllowSubSelections = false;
                    options.MessageForAdding = "\nSelect Fabrication Items to add points onto.";
                    psSel = ed.GetSelection(options);
                }
                SelectionSet SelSet = psSel.Value;
                PositionMarker cmd = new PositionMarker();
                List<string> usefulData = null;
                // For All, usefulData stays null; for the other choices it holds each selected
                // object's handle as a hex string, and an empty list when the selection came back
                // null.
                if (selType > 0)
                {
                    usefulData = new List<string>();
                    if (SelSet != null)
                    {
                        foreach (ObjectId id in SelSet.GetObjectIds())
                        {
                            usefulData.Add(id.Handle.Value.ToString("X"));
                        }
                    }
                }
                // The markers are configured first and then filtered by mark type and elevation;
                // locationData is read only after both calls.
                cmd.configureData(usefulData, markChosen);
                cmd.filterByElevationType(markChosen, markElevation);
                // When nothing matches, no undo mark is opened and no block is inserted.
                if (cmd.locationData.Count == 0)
                {
                    MessageBox.Show("No Fabrication positions could be located.");
                }
                else
                {
                    // The COM document object is called by late binding so all insertions below
                    // form one undo step.
                    object undoObject = docRef.GetAcadDocument();
                    Type type = undoObject.GetType();
                    object[] parameters = null;
                    object returnValue = type.InvokeMember("StartUndoMark", BindingFlags.InvokeMethod, null, undoObject, parameters);
                    bool inserted = true;
                    using (Transaction tr = curDoc_.TransactionManager.StartTransaction())
                    {
                        // A copy of the anchor's scale is passed by ref to every insertion.
                        Scale3d referenceScale = InsPt.Scale;

                        foreach (LocationPoint lp in cmd.locationData)
                        {
                            //  don't write out a location if it already exists
                            if (!existing_points.Contains(lp.getInsPt()))
                            {
                                Point3d pt = lp.getInsPt();
                                // When the feature is disabled, each new point takes the next
                                // counter value; when enabled, it keeps the marker's own point
                                // number.
                                if (!FeatureContextChecker.IsEnabled(ActiveDocumentProvider.Get()))
                                {
                                    InsPt.setPointNumber(pointNum++);
                                }
                                else
                                    InsPt.setPointNumber(lp.getPointNumber());
                                // Each block is inserted at the marker's point with the marker's
                                // rotation and the anchor's name, description, class, layer and
                                // linetype.
                                if (LocationPointInserter.InsertBlockReference(s, "LocationPoint", ref pt, ref referenceScale, InsPt.BlockName, InsPt.Description,
                                        InsPt.ClassName, lp.getBlockRotation(), InsPt.LayerName, "", InsPt.Linetype, "") != Autodesk.AutoCAD.Runtime.ErrorStatus.OK)
                                {
                                    // One failed insertion stops the loop and leaves the
                                    // transaction uncommitted, so its dispose discards every block
                                    // added in this run.
                                    inserted = false;
                                    break;
                                }
                                // Adding the new position means a later marker at the same point
                                // in this run is skipped.
                                existing_points.Add(lp.getInsPt());
                            }
                            // The anchor's number grows by one for every marker, inserted or
                            // skipped. Starting at 1 with markers new, existing, new: it is set to
                            // 1 then 2, then 3, then set to 2 then 3; holdNum is 3.
                            InsPt.setPointNumber(InsPt.getPointNumber() + 1);
                        }
                        if (inserted)
                        {
                            tr.Commit();
                        }
                    }
                    if (inserted)
                    {
                        // holdNum is the number after the last increment, that is one past the
                        // last number set on the anchor.
                        int holdNum = (int)InsPt.getPointNumber();
                        switch (enSys)
                        {
                            case MEPsystem.DUCT: // Duct
                                // The stored value only ever grows: with a default of 10, a
                                // holdNum of 15 replaces it and 8 leaves it unchanged.
                                if (iMechDefault < holdNum)
                                {
                                    // Remove then Add replaces the key; Remove on a missing key
                                    // just returns false.
                                    extData.LocationInts.Remove(BlockDataReader.mechElevationOffsetDimValue);
                                    extData.LocationInts.Add(BlockDataReader.mechElevationOffsetDimValue, holdNum);
                                }
                                break;
                            case MEPsystem.PIPE: // pipe
                                if (iSheetMetalDefault < holdNum)
                                {
                                    extData.LocationInts.Remove(BlockDataReader.shtMetalElevationOffsetDimValue);
                                    extData.LocationInts.Add(BlockDataReader.shtMetalElevationOffsetDimValue, holdNum);
                                }
                                break;

                            case MEPsystem.SLEEVE: // sleeves
                                if (iSleeveDefault < holdNum)
                                {
                                    extData.LocationInts.Remove(BlockDataReader.sleeveElevationOffsetDimValue);
                                    extData.LocationInts.Add(BlockDataReader.sleeveElevationOffsetDimValue, holdNum);
                                }
                                break;

                            case MEPsystem.WALL:  // partitions
                                if (iPartitionDefault < holdNum)
                                {
                                    extData.LocationInts.Remove(BlockDataReader.partitionElevationOffsetDimValue);
                                    extData.LocationInts.Add(BlockDataReader.partitionElevationOffsetDimValue, holdNum);
                                }
                                break;

                            case MEPsystem.ELEC: // electrical
                                if (iElectricalDefault < holdNum)
                                {
                                    extData.LocationInts.Remove(BlockDataReader.electricalElevationOffsetDimValue);
                                    extData.LocationInts.Add(BlockDataReader.electricalElevationOffsetDimValue, holdNum);
                                }
                                break;

                            case MEPsystem.HANGER:  // hangers
                                if (iHangerDefault < holdNum)
                                {
                                    extData.LocationInts.Remove(BlockDataReader.hangerElevationOffsetDimValue);
                                    extData.LocationInts.Add(BlockDataReader.hangerElevationOffsetDimValue, holdNum);
                                }
                                break;
                        }
                        // The undo mark is closed here on success, and in the else branch on
                        // failure. On failure nothing is written to the file.
                        extData.updateExtendedDataFile();
                        returnValue = type.InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, undoObject, parameters);

                        ed.UpdateScreen();
                    }
                    else
                    {
                        // On failure the undo mark is still closed so the group started above is
                        // not left open.
                        returnValue = type.InvokeMember("EndUndoMark", BindingFlags.InvokeMethod, null, undoObject, parameters);
                    }
                }
            }
            // Reached after a cancelled dialog or a finished run; the early returns above do the
            // same two steps themselves.
            dLock.Dispose();
            curDoc_.Editor.CurrentUserCoordinateSystem = UCStoWCS;
        }
    }
}
