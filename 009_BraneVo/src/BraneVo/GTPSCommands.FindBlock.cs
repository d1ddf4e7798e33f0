/*
 * Implements the GTPS_FindBlock command, which places a numbered marker block at points taken from
 * every matching block reference in the drawing. It first fills a settings dialog from stored
 * values read through BlockDataReader and several document lookups. While the user answers Yes, it
 * lets them pick sample blocks whose names are added to the dialog's block-name filter. It then
 * selects every INSERT with those names, including anonymous dynamic copies matched by their
 * dynamic block name, derives mark points per reference from a chosen keyword, and inserts a
 * marker at each point not already marked, numbered upward with a description built from handle,
 * block name or attribute. Finally it writes the next point number, system name, size list, scale
 * and rotation back to settings so the next run starts where this one stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Point = Autodesk.AutoCAD.Geometry.Point3d;

#region Namespaces

using DRADATOR;
using DRADATOR.Model;
using Hangers;

#endregion

namespace BraneVo
{
    public partial class GTPSCommands : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        /// <summary>
        /// Session makes the command run in the application context rather than the document's,
        /// which is why the drawing is locked explicitly with LockDocument before anything is
        /// inserted; NoBlockEditor keeps the command unavailable while the block editor is open.
        /// </summary>
        [Autodesk.AutoCAD.Runtime.CommandMethod("GTPS_FindBlock", Autodesk.AutoCAD.Runtime.CommandFlags.Session
                                                                  | Autodesk.AutoCAD.Runtime.CommandFlags.NoBlockEditor)]
        public void FindBlock()
        {
            // When the license check fails the command ends quietly, with no message, no dialog
            // and no settings touched.
            if (!ModuleSecurity.IsLicensed())
            {
                return;
            }

            var currentDoc = Application.DocumentManager.MdiActiveDocument;
            // The first six characters of path_ are dropped, only the directory part is kept, and
            // a trailing backslash is added; this folder is what both marker insert calls receive
            // as their source location.
            var path = path_.Substring(6);
            path = Path.GetDirectoryName(path);
            path = path + @"\";

            // The dialog object also carries every value the rest of the command reads after it
            // closes. The stored point numbers go into Material, Insulation, Spacing, Clearance
            // and LabelText, and the Description switch after the dialog parses one of those
            // strings back as the starting counter.
            var _prjData = new MepSystemForm();
            var dataFlds = new BlockDataReader(currentDoc);

            // Stored next point numbers, one per MEP system; a key that is absent leaves the
            // matching dialog field at its default.
            var mepMenuItems = dataFlds.GetMEPSelections();
            if (mepMenuItems.Count > 0)
            {
                if (mepMenuItems.ContainsKey(BlockDataReader.DuctPtNumberKey))
                {
                    _prjData.Material = mepMenuItems[BlockDataReader.DuctPtNumberKey].ToString();
                }

                if (mepMenuItems.ContainsKey(BlockDataReader.PipePtNumberKey))
                {
                    _prjData.Insulation = mepMenuItems[BlockDataReader.PipePtNumberKey].ToString();
                }

                if (mepMenuItems.ContainsKey(BlockDataReader.SleevePtNumberKey))
                {
                    _prjData.Spacing = mepMenuItems[BlockDataReader.SleevePtNumberKey].ToString();
                }

                if (mepMenuItems.ContainsKey(BlockDataReader.ElecPtNumberKey))
                {
                    _prjData.Clearance = mepMenuItems[BlockDataReader.ElecPtNumberKey].ToString();
                }

                if (mepMenuItems.ContainsKey(BlockDataReader.NonePtNumberKey))
                {
                    _prjData.LabelText = mepMenuItems[BlockDataReader.NonePtNumberKey].ToString();
                }
            }

            // The four Load calls run before GetSystems and before the SleeveSystems, PipeSystems,
            // DuctSystems and ElecSystems lists are read below.
            dataFlds.LoadPointNumbers();
            dataFlds.LoadSystemNames();
            dataFlds.LoadSystemLists();
            dataFlds.LoadSizeLists();
            // Stored system names go into LayerName for duct, StyleName for pipe, PrefixText for
            // sleeve, SuffixText for electrical and UnitText for none; the settings switch at the
            // end writes these same fields back under the same keys.
            var systems = dataFlds.GetSystems();
            if (systems.Count > 0)
            {
                if (systems.ContainsKey(BlockDataReader.SystemNameKey))
                {
                    _prjData.LayerName = systems[BlockDataReader.SystemNameKey].ToString();
                }

                if (systems.ContainsKey(BlockDataReader.PipeSystemNameKey))
                {
                    _prjData.StyleName = systems[BlockDataReader.PipeSystemNameKey].ToString();
                }

                if (systems.ContainsKey(BlockDataReader.SleeveSystemNameKey))
                {
                    _prjData.PrefixText = systems[BlockDataReader.SleeveSystemNameKey].ToString();
                }

                if (systems.ContainsKey(BlockDataReader.ElecSystemNameKey))
                {
                    _prjData.SuffixText = systems[BlockDataReader.ElecSystemNameKey].ToString();
                }
            }

            // The NONE system name is looked up whether or not the dictionary is empty;
            // ContainsKey on an empty dictionary simply returns false.
            if (systems.ContainsKey(BlockDataReader.NoneSystemNameKey))
            {
                _prjData.UnitText = systems[BlockDataReader.NoneSystemNameKey].ToString();
            }

            // Each choice list is the stored list for its system, followed by whatever a document
            // lookup returns when it returns anything; the Sort calls below then reorder each
            // whole list with the default string comparer.
            _prjData.SpacingNames.AddRange(dataFlds.SleeveSystems);
            if (DocumentAttributeReader.Read(currentDoc) != null)
            {
                _prjData.SpacingNames.AddRange(ValueConverter.ToStringList(DocumentAttributeReader.Read(currentDoc)));
            }

            _prjData.InsulationNames.AddRange(dataFlds.PipeSystems);
            if (AlternateResolver.Resolve(currentDoc) != null)
            {
                _prjData.InsulationNames.AddRange(ValueConverter.ToStringList(AlternateResolver.Resolve(currentDoc)));
            }

            _prjData.MaterialNames.AddRange(dataFlds.DuctSystems);
            if (QuaternaryFieldFinder.Find(currentDoc) != null)
            {
                _prjData.MaterialNames.AddRange(ValueConverter.ToStringList(QuaternaryFieldFinder.Find(currentDoc)));
            }

            _prjData.ClearanceNames.AddRange(dataFlds.ElecSystems);
            if (SharedInstance015.Read(currentDoc) != null)
            {
                _prjData.ClearanceNames.AddRange(ValueConverter.ToStringList(SharedInstance015.Read(currentDoc)));
            }

            _prjData.MaterialNames.Sort();
            _prjData.InsulationNames.Sort();
            _prjData.SpacingNames.Sort();
            _prjData.ClearanceNames.Sort();
            // Handing the reader to the dialog gives it the loaded size and system data while it
            // is open; the same object is saved back at the end.
            _prjData.ProjectData = dataFlds;

            // Stored match-property values: MPDSFKey fills ServiceName with the starting scale and
            // MPRotKey fills SystemName with the starting rotation; both strings are parsed as
            // doubles once the dialog closes and saved back under the same keys at the end.
            var scales = dataFlds.GetScales();
            if (scales.Count > 0)
            {
                if (scales.ContainsKey(BlockDataReader.MPDSFKey))
                {
                    _prjData.ServiceName = scales[BlockDataReader.MPDSFKey].ToString();
                }

                if (scales.ContainsKey(BlockDataReader.MPRotKey))
                {
                    _prjData.SystemName = scales[BlockDataReader.MPRotKey].ToString();
                }
            }

            // Insunits is the drawing's unit setting; when it is undefined the user is asked, and
            // if the answer is still undefined the command stops before any dialog is shown and
            // nothing is saved.
            var units = currentDoc.Database.Insunits;
            if (units == UnitsValue.Undefined)
            {
                units = BlockInserter.ShowUnitsDialog();
            }

            if (units == UnitsValue.Undefined)
            {
                return;
            }

            // The unit is passed to the dialog as its integer enum value.
            _prjData.SelectedMode = (int)units;
            _prjData.Document = currentDoc;
            // Starting at Yes makes the loop show the dialog at least once.
            var dlgReturn = DialogResult.Yes;

            // Each pass shows the dialog. Cancel ends the command, Yes asks the user to pick
            // sample objects whose block names join the filter and then shows the dialog again,
            // and any other result leaves the loop and starts the search with the filter as it
            // stands.
            while (dlgReturn == DialogResult.Yes)
            {
                dlgReturn = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(_prjData);
                if (dlgReturn == DialogResult.Cancel)
                {
                    return;
                }

                if (dlgReturn == DialogResult.Yes)
                {
                    var ed = currentDoc.Editor;
                    // Code 0 is the entity type; the comma list lets one pick accept plain block
                    // inserts and the listed AEC object types together.
                    var selectionTypedValues =
                        new TypedValue[]
                        {
                            new TypedValue(0,
                                "INSERT,AECB_MVPART,AECB_DEVICE,AEC_MVBLOCK_REF")
                        };
                    var filter =
                        new SelectionFilter(selectionTypedValues);
                    var ssPrompt = ed.GetSelection(filter);

                    // Value is null when the prompt returned no selection, which the check below
                    // handles together with a cancel.
                    var selSet = ssPrompt.Value;

                    // A cancelled or empty pick returns to the dialog instead of ending the
                    // command, so the user can still go on or cancel there.
                    if (ssPrompt.Status == PromptStatus.Cancel || selSet == null)
                    {
                        continue;
                    }

                    // Picked names are collected into the dialog's current filter list, each as a
                    // TypedValue with code 1; the split after the dialog files code 1 entries as
                    // the block names to search for.
                    var selectedTypedValues = _prjData.SelectionFilter;

                    using (var myT = currentDoc.TransactionManager.StartTransaction())
                    {
                        foreach (var objectId in selSet.GetObjectIds())
                        {
                            try
                            {
                                // Objects that aren't a BlockReference are skipped, and an object
                                // that throws while being read is passed over by the empty catch,
                                // so one bad pick doesn't lose the rest.
                                var br = myT.GetObject(objectId, OpenMode.ForRead) as BlockReference;

                                if (br == null)
                                {
                                    continue;
                                }

                                TypedValue dxfName;
                                // An anonymous reference reports a *-prefixed name, so the name of
                                // its dynamic block table record is stored in the filter instead. This
                                // keeps the stored filter the same for every copy of the block.
                                if (br.Name.StartsWith("*"))
                                {
                                    var bt = myT.GetObject(br.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord;

                                    dxfName = new TypedValue(1, bt.Name);
                                }
                                else
                                {
                                    dxfName = new TypedValue(1, br.Name);
                                }

                                // A name already in the filter is not added again, so picking
                                // several copies of one block adds its name only once.
                                if (!selectedTypedValues.Contains(dxfName))
                                {
                                    selectedTypedValues.Add(dxfName);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // Nothing is changed in this transaction; committing ends the read without
                        // the rollback work an abort would do.
                        myT.Commit();
                    }

                    if (selectedTypedValues.Count > _prjData.SelectionFilter.Count) //was count increased?
                    {
                        _prjData.SelectionFilter = selectedTypedValues;
                    }
                }
            }

            // The lock is held from here to the end of the command; each later return disposes it
            // first, and the last line disposes it on the normal path.
            var docLock = currentDoc.LockDocument();
            var sFilterTypes = _prjData.SelectionFilter;
            var systemNamePre = new List<string>();
            var systemNameBody = new List<string>();
            var systemNamePost = new List<string>();
            var blockIds = new ObjectIdCollection();
            var denyBlkIds = new ObjectIdCollection();
            var placedBlkIds = new ObjectIdCollection();

            // Filter entries are sorted by type code: code 1 values, the kind the pick loop adds,
            // go to systemNamePre, codes 2 and 3 to the body and post lists, and any other code is
            // ignored.
            foreach (var selectionTypedValue in sFilterTypes)
            {
                switch (selectionTypedValue.TypeCode)
                {
                    case 1:
                        systemNamePre.Add(selectionTypedValue.Value.ToString());
                        break;
                    case 2:
                        systemNameBody.Add(selectionTypedValue.Value.ToString());
                        break;
                    case 3:
                        systemNamePost.Add(selectionTypedValue.Value.ToString());
                        break;
                }
            }

            // These dialog flags decide how each marker's description is built: useHandle,
            // useBlockName and useAttribute are tested in that order so the first one set wins,
            // attributeTag names the attribute to read, and appendHandle adds the source handle
            // after the block name or attribute text.
            var locationPoint = _prjData.Location;
            var useHandle = _prjData.IsSelected;
            var useBlockName = _prjData.IsValid;
            var useAttribute = _prjData.IsLocked;
            var attributeTag = _prjData.Title;
            var appendHandle = _prjData.IsVisible;
            // When set, both block searches below pass their filter through
            // SelectionFilterDictionary before selecting.
            var readMarkSelectionAttr = _prjData.IsCancelled;
            var currBlockIndex = 0;
            // Description picks which stored per-system number starts the counter. int.TryParse
            // sets the value to 0 when the text isn't a whole number, and a Description matching
            // no case also leaves 0; for example DuctNumber with Material "25" makes the first
            // marker number 25.
            var Type = _prjData.Description;
            switch (Type)
            {
                case "DuctNumber":
                    int.TryParse(_prjData.Material, out currBlockIndex);
                    break;
                case "PipeNumber":
                    int.TryParse(_prjData.Insulation, out currBlockIndex);
                    break;
                case "SleeveNumber":
                    int.TryParse(_prjData.Spacing, out currBlockIndex);
                    break;
                case "ElecNumber":
                    int.TryParse(_prjData.Clearance, out currBlockIndex);
                    break;
            }

            // The marker block definition is imported into the current space of the working
            // database before any marker is inserted.
            BlockInserter.ImportBlock(currentDoc, locationPoint.LocationPointName, HostApplicationServices.WorkingDatabase.CurrentSpaceId);
            var scaleVal = 0.0;
            // A value that doesn't parse leaves 0.0, and the scale is applied uniformly on all
            // three axes; the scale and rotation parsed here are also the values saved back at the
            // end.
            double.TryParse(_prjData.ServiceName, out scaleVal); //starting scaling value
            locationPoint.Scale = new Scale3d(scaleVal);
            var rotVal = 0.0;
            double.TryParse(_prjData.SystemName, out rotVal); //starting rotation value
            locationPoint.RotValue = rotVal;
            var paramDel = new string[] { }; //delimiter or delimiters 

            // Positions of markers already in the drawing are gathered so a point that has a
            // marker doesn't get a second one.
            var existingPoints = SelectionProvider.SelectLocationPoints(currentDoc);
            var ptList = new List<Point>();

            // Read-only transaction over the existing markers, committed at the end for the same
            // reason as in the pick loop.
            using (var trans1 = currentDoc.Database.TransactionManager.StartTransaction())
            {
                if (existingPoints != null)
                {
                    foreach (var objId in existingPoints.GetObjectIds())
                    {
                        try
                        {
                            var existingBr = (BlockReference)trans1.GetObject(objId, OpenMode.ForRead);
                            // Only references carrying a POINTNUMBER attribute count as markers,
                            // and the break after the first match adds each marker's position
                            // once.
                            foreach (ObjectId attId in existingBr.AttributeCollection)
                            {
                                if (((AttributeReference)trans1.GetObject(attId, OpenMode.ForRead)).Tag.ToString() == "POINTNUMBER")
                                {
                                    ptList.Add(existingBr.Position);
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed cast or read is reported and the loop moves on to the next
                            // object.
                            currentDoc.Editor.WriteMessage("\nError Occured:" + ex.ToString());
                        }
                    }
                }

                trans1.Commit();
            }

            // With no code 1 names there is nothing to search for, so blockIds stays empty and the
            // command reports that nothing matched.
            if (systemNamePre.Count > 0)
            {
                var tvs1 = new TypedValue[2];
                // Several names are joined as INSERT AND (name1 OR name2 ...). The array holds
                // five fixed entries plus one per name: three names need and, INSERT, or, the
                // three names, or>, and> for 8 slots. A single name needs only INSERT and the
                // name, which is the two-slot array created above.
                if (systemNamePre.Count > 1)
                {
                    tvs1 = new TypedValue[systemNamePre.Count + 5];
                    var i = 0;
                    tvs1.SetValue(new TypedValue((int)DxfCode.Operator, "<and"), i++);
                    tvs1.SetValue(new TypedValue((int)DxfCode.Start, "INSERT"), i++);
                    tvs1.SetValue(new TypedValue((int)DxfCode.Operator, "<or"), i++);
                    foreach (var str in systemNamePre)
                    {
                        // # and @ are wildcard characters in AutoCAD filter patterns, so each is
                        // escaped with a backquote to match literally; a block named PUMP#1 is
                        // searched as PUMP`#1.
                        var str2 = str.Replace(@"#", @"`#");
                        str2 = str2.Replace(@"@", @"`@");
                        tvs1.SetValue(new TypedValue((int)DxfCode.BlockName, str2), i++);
                    }

                    tvs1.SetValue(new TypedValue((int)DxfCode.Operator, "or>"), i++);
                    tvs1.SetValue(new TypedValue((int)DxfCode.Operator, "and>"), i++);
                }
                else
                {
                    var str2 = systemNamePre[0].Replace(@"#", @"`#");
                    str2 = str2.Replace(@"@", @"`@");
                    tvs1.SetValue(new TypedValue((int)DxfCode.Start, "INSERT"), 0);
                    tvs1.SetValue(new TypedValue((int)DxfCode.BlockName, str2), 1);
                }

                if (readMarkSelectionAttr)
                {
                    tvs1 = BlockInserter.SelectionFilterDictionary(tvs1, ref paramDel, false);
                }

                var filter1 = new SelectionFilter(tvs1); //available blocks 

                // SelectAll searches the whole drawing without prompting; Value is null when
                // nothing matches, which leaves blockIds empty.
                var ss = currentDoc.Editor.SelectAll(filter1).Value;

                if (ss != null)
                {
                    blockIds = new ObjectIdCollection(ss.GetObjectIds()); //available blocks
                }

                // Dynamic and anonymous block references have names starting with *U, so a
                // block-name filter on the effective name misses them. The filter below fetches
                // every anonymous insert, and the loop keeps only those whose dynamic block table
                // record name is one of the chosen names.
                tvs1 = new TypedValue[2];
                tvs1.SetValue(new TypedValue((int)DxfCode.Start, "INSERT"), 0);
                // The backquote escapes the leading asterisk so it is matched literally, and the
                // trailing * matches the rest of the name, so names such as *U2 or *U15 are
                // returned.
                tvs1.SetValue(new TypedValue((int)DxfCode.BlockName, "`*U*"), 1);
                if (readMarkSelectionAttr)
                {
                    tvs1 = BlockInserter.SelectionFilterDictionary(tvs1, ref paramDel, true);
                }
                var filter2 = new SelectionFilter(tvs1);

                ss = currentDoc.Editor.SelectAll(filter2).Value;

                if (ss != null)
                {
                    using (var myTrans = currentDoc.TransactionManager.StartTransaction())
                    {
                        foreach (var objectId in ss.GetObjectIds())
                        {
                            try
                            {
                                if (myTrans.GetObject(objectId, OpenMode.ForRead) is not BlockReference br)
                                {
                                    continue;
                                }

                                // The dynamic block table record is the definition the anonymous
                                // copy was made from, so its name is the one the pick loop stored;
                                // a reference that throws here is skipped by the catch below.
                                var name = (myTrans.GetObject(br.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord).Name;

                                if (String.IsNullOrEmpty(name))
                                {
                                    continue;
                                }

                                // List.Contains compares names exactly, including case.
                                if (systemNamePre.Contains(name))
                                {
                                    blockIds.Add(objectId);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // Read-only transaction, committed for the same reason as the earlier
                        // ones.
                        myTrans.Commit();
                    }
                }
            }

            // With no matching reference the keyword prompt is skipped and only a message is
            // written; the settings below are still saved.
            if (blockIds.Count > 0 || denyBlkIds.Count > 0 || placedBlkIds.Count > 0)
            {
                // The starting view direction is kept so it can be restored after the markers are
                // committed.
                var origViewVec = currentDoc.Editor.GetCurrentView().ViewDirection;

                var rotateView = false;

                var viewDirectionString = "Mark Bottom Center, Top Center, All Top Points, All Top Center Points, or Insert Point?";
                var viewCaption = "Mark Selection";

                var viewDirections = new List<string> { "Insert", "Top Points", "Top Center", "Top Centers", "Bottom Center" };
                // The returned index follows the list order: 0 Insert, 1 Top Points, 2 Top Center,
                // 3 Top Centers, 4 Bottom Center. -1 means the prompt was cancelled, which ends
                // the command with nothing inserted and nothing saved.
                var viewDir = BlockSelectionDialogRunner.getKeyWordUsingWindowsForms(viewDirectionString, viewCaption, viewDirections);

                if (viewDir == -1)
                {
                    docLock.Dispose();
                    return;
                }

                // For any choice other than Insert, a plan view looking straight down (0,0,1) is
                // turned to the (0.5,0.5,1) direction for the insert loop, and rotateView records
                // this so the original direction is put back after the commit; views that aren't
                // plan are left as they are.
                if (viewDir >= 1 && !rotateView && origViewVec.IsEqualTo(new Vector3d(0.0, 0.0, 1.0)))
                {
                    var curView = currentDoc.Editor.GetCurrentView();
                    curView.ViewDirection = new Vector3d(0.5, 0.5, 1.0);
                    currentDoc.Editor.SetCurrentView(curView);
                    rotateView = true;
                }

                // All source references are read inside this one transaction, and any exception in
                // the loop aborts it as a whole.
                using (var t2 = currentDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        foreach (ObjectId objectId in blockIds)
                        {
                            var br = (BlockReference)t2.GetObject(objectId, OpenMode.ForRead);

                            var markPts = new List<Point>();

                            // Each case fills markPts with the points to mark on this reference;
                            // Insert, and any index without its own case, uses the insertion
                            // point.
                            switch (viewDir)
                            {
                                default:
                                    markPts.Add(br.Position);
                                    break;
                                case 1:
                                    BlockInserter.CalcMarkPts(br, currentDoc, ref markPts);
                                    break;
                                case 2:
                                {
                                    // Top Center takes the middle of the extents in X and Y at the
                                    // top Z: extents from (0,0,0) to (4,2,10) give (2,1,10).
                                    // Bottom Center below uses the same X and Y with the bottom Z,
                                    // giving (2,1,0).
                                    var maxPt = br.GeometricExtents.MaxPoint;
                                    var minPt = br.GeometricExtents.MinPoint;

                                    markPts.Add(new Point(
                                        (maxPt.X + minPt.X) / 2.0,
                                        (maxPt.Y + minPt.Y) / 2.0,
                                        maxPt.Z));
                                    break;
                                }
                                // Top Centers gets the same points as Top Points, then replaces
                                // the list with the points reordered by SortByElevations, so
                                // markers are numbered in that order.
                                case 3:
                                    BlockInserter.CalcMarkPts(br, currentDoc, ref markPts);

                                    var newList = markPts.SortByElevations();
                                    markPts.Clear();
                                    markPts.AddRange(newList);

                                    break;
                                case 4:
                                {
                                    var maxPt = br.GeometricExtents.MaxPoint;
                                    var minPt = br.GeometricExtents.MinPoint;

                                    markPts.Add(new Point(
                                        (maxPt.X + minPt.X) / 2.0,
                                        (maxPt.Y + minPt.Y) / 2.0,
                                        minPt.Z));
                                    break;
                                }
                            }

                            // Each point takes the next number; a point already in ptList, from an
                            // existing marker or one placed earlier in this run, is skipped
                            // without using up a number.
                            foreach (var pt in markPts)
                            {
                                locationPoint.Location = pt;

                                if (ptList.Contains(locationPoint.Location))
                                {
                                    continue;
                                }

                                // Point3d is a struct, so insPoint is a copy handed to the insert
                                // calls by ref, while locationPoint.Location keeps the point that
                                // is recorded in ptList below.
                                var insPoint = locationPoint.Location;
                                locationPoint.PointNumber = currBlockIndex;
                                var size = locationPoint.Scale;
                                Autodesk.AutoCAD.Runtime.ErrorStatus status;

                                // Every description starts with SizeName; when none of the three
                                // flags is set, PointDesc keeps whatever value it already had.
                                if (useHandle)
                                {
                                    // Handle mode puts the hex handle directly after SizeName with
                                    // no separator and ignores appendHandle.
                                    locationPoint.PointDesc = _prjData.SizeName + br.Handle.ToString();
                                }
                                else if (useBlockName)
                                {
                                    // An anonymous copy reports a *-prefixed name, so the dynamic
                                    // block's name is used instead, as in the pick loop.
                                    if (br.Name.StartsWith("*"))
                                    {
                                        var btr = t2.GetObject(br.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                                        locationPoint.PointDesc = _prjData.SizeName + btr.Name +
                                                                    (appendHandle ? " ; " + br.Handle.ToString() : "");
                                    }
                                    else
                                    {
                                        locationPoint.PointDesc = _prjData.SizeName + br.Name +
                                                                    (appendHandle ? " ; " + br.Handle.ToString() : "");
                                    }
                                }
                                else if (useAttribute)
                                {
                                    locationPoint.PointDesc = _prjData.SizeName;
                                    // The special tag Rotation writes the reference's rotation,
                                    // stored in radians, as degrees with precision 2 instead of
                                    // reading an attribute.
                                    if (attributeTag == "Rotation")
                                    {
                                        locationPoint.PointDesc = locationPoint.PointDesc + " ; " +
                                                                    Autodesk.AutoCAD.Runtime.Converter.AngleToString(br.Rotation,
                                                                        Autodesk.AutoCAD.Runtime.AngularUnitFormat.Degrees, 2) +
                                                                    (appendHandle ? " ; " + br.Handle.ToString() : "");
                                    }
                                    else
                                    {
                                        // Tag comparison ignores case; when several attributes
                                        // share the tag their text is appended one after another,
                                        // with no separator after SizeName.
                                        foreach (ObjectId attId in br.AttributeCollection)
                                        {
                                            var att = t2.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                                            if (att != null && att.Tag.ToUpper() == attributeTag.ToUpper())
                                            {
                                                locationPoint.PointDesc = locationPoint.PointDesc + att.TextString;
                                            }
                                        }

                                        locationPoint.PointDesc = locationPoint.PointDesc +
                                                                    (appendHandle ? " ; " + br.Handle.ToString() : "");
                                    }
                                }

                                // Markers for the NONE system use the BuildingControlPoint block
                                // with northing, easting and elevation text; every other system
                                // uses LocationPoint, which also receives the source reference's
                                // handle. Both take the folder built at the start and receive
                                // insPoint and size by ref.
                                if (locationPoint.MepSys == MEPsystem.NONE)
                                {
                                    status = BlockCreator.InsertControlPoint(path, "BuildingControlPoint", ref insPoint, ref size,
                                        locationPoint.LocationPointName, locationPoint.PointString, locationPoint.Northing.ToString(),
                                        locationPoint.Easting.ToString(), locationPoint.Elevation.ToString(),
                                        locationPoint.PointDesc.ToString(), locationPoint.Layer, locationPoint.Linetype);
                                }
                                else
                                {
                                    status = LocationPointInserter.InsertLocationPoint(path, "LocationPoint", ref insPoint, ref size,
                                        locationPoint.LocationPointName, locationPoint.PointString, locationPoint.ElevationText,
                                        locationPoint.PointDesc, locationPoint.Layer, "", locationPoint.Linetype,
                                        objectId.Handle.ToString());
                                }

                                // A failed insert stops the whole run: the message is written, the
                                // lock is released, and the return skips the settings save, so the
                                // stored next number is not advanced. t2 is left uncommitted and
                                // is disposed by its using block.
                                if (status != Autodesk.AutoCAD.Runtime.ErrorStatus.OK)
                                {
                                    currentDoc.Editor.WriteMessage("\nError inserting LocationPoint block !!!");
                                    docLock.Dispose();
                                    return;
                                }

                                // The counter continues from the marker's PointNumber plus one;
                                // starting at 25, three placed points get 25, 26 and 27, and 28 is
                                // saved as the next number. The placed location joins ptList so
                                // another reference sharing the point gets no second marker.
                                currBlockIndex = (int)locationPoint.PointNumber;
                                currBlockIndex++;
                                ptList.Add(locationPoint.Location);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // As on a failed insert, the run is reported and dropped whole: the
                        // transaction is aborted and the settings are not saved.
                        currentDoc.Editor.WriteMessage("\nError Occured:" + ex.ToString());
                        t2.Abort();
                        docLock.Dispose();
                        return;
                    }

                    // Reached only after every point of every matched reference has been handled
                    // without an exception.
                    t2.Commit();

                    if (rotateView)
                    {
                        var curView = currentDoc.Editor.GetCurrentView();
                        curView.ViewDirection = origViewVec;
                        currentDoc.Editor.SetCurrentView(curView);
                    }
                }
            }
            else
            {
                currentDoc.Editor.WriteMessage("\nCould not find any matching objects in ModelSpace.");
            }

            // Settings are written for the system chosen in the dialog: the next point number, the
            // system name with the system list extended when the name is new, and the size name
            // added to its list only when the description was not built from handle, block name or
            // attribute. CHASE, and any value without a case, writes none of these.
            switch (_prjData.MepSystem)
            {
                case MEPsystem.DUCT:
                    HangerTablesLib.HangerSettings.SetInt(dataFlds.PtNumberSettingKey,
                        BlockDataReader.DuctPtNumberKey, currBlockIndex);
                    if (!String.IsNullOrEmpty(_prjData.LayerName))
                    {
                        HangerTablesLib.HangerSettings.SetString(dataFlds.SystemNameSettingKey, BlockDataReader.SystemNameKey,
                            _prjData.LayerName);
                        if (!dataFlds.DuctSystems.Contains(_prjData.LayerName))
                        {
                            dataFlds.DuctSystems.Add(_prjData.LayerName);
                            HangerTablesLib.HangerSettings.StringListSetting(dataFlds.HangerSettingsKey,
                                BlockDataReader.DuctSystemsSettingKey, dataFlds.DuctSystems);
                        }
                    }

                    if (!String.IsNullOrEmpty(_prjData.SizeName) && !useHandle && !useBlockName && !useAttribute)
                    {
                        if (!dataFlds.DuctSizes.Contains(_prjData.SizeName))
                        {
                            dataFlds.DuctSizes.Add(_prjData.SizeName);
                            HangerTablesLib.HangerSettings.StringListSetting(dataFlds.SizeSettingsKey,
                                BlockDataReader.DuctSizesSettingKey, dataFlds.DuctSizes);
                        }
                    }

                    break;
                case MEPsystem.PIPE:
                    HangerTablesLib.HangerSettings.SetInt(dataFlds.PtNumberSettingKey,
                        BlockDataReader.PipePtNumberKey, currBlockIndex);
                    if (!String.IsNullOrEmpty(_prjData.StyleName))
                    {
                        HangerTablesLib.HangerSettings.SetString(dataFlds.SystemNameSettingKey, BlockDataReader.PipeSystemNameKey,
                            _prjData.StyleName);
                        if (!dataFlds.PipeSystems.Contains(_prjData.StyleName))
                        {
                            dataFlds.PipeSystems.Add(_prjData.StyleName);
                            HangerTablesLib.HangerSettings.StringListSetting(dataFlds.HangerSettingsKey,
                                BlockDataReader.PipeSystemsSettingKey, dataFlds.PipeSystems);
                        }
                    }

                    if (!String.IsNullOrEmpty(_prjData.SizeName) && !useHandle && !useBlockName && !useAttribute)
                    {
                        if (!dataFlds.PipeSizes.Contains(_prjData.SizeName))
                        {
                            dataFlds.PipeSizes.Add(_prjData.SizeName);
                            HangerTablesLib.HangerSettings.StringListSetting(dataFlds.SizeSettingsKey,
                                BlockDataReader.PipeSizesSettingKey, dataFlds.PipeSizes);
                        }
                    }

                    break;
                case MEPsystem.SLEEVE:
                    HangerTablesLib.HangerSettings.SetInt(dataFlds.PtNumberSettingKey,
                        BlockDataReader.SleevePtNumberKey, currBlockIndex);
                    if (!String.IsNullOrEmpty(_prjData.PrefixText))
                    {
                        HangerTablesLib.HangerSettings.SetString(dataFlds.SystemNameSettingKey, BlockDataReader.SleeveSystemNameKey,
                            _prjData.PrefixText);
                        if (!dataFlds.SleeveSystems.Contains(_prjData.PrefixText))
                        {
                            dataFlds.SleeveSystems.Add(_prjData.PrefixText);
                            HangerTablesLib.HangerSettings.StringListSetting(dataFlds.HangerSettingsKey,
                                BlockDataReader.SleeveSystemsSettingKey, dataFlds.SleeveSystems);
                        }
                    }

                    if (!String.IsNullOrEmpty(_prjData.SizeName) && !useHandle && !useBlockName && !useAttribute)
                    {
                        if (!dataFlds.SleeveSizes.Contains(_prjData.SizeName))
                        {
                            dataFlds.SleeveSizes.Add(_prjData.SizeName);
                            HangerTablesLib.HangerSettings.StringListSetting(dataFlds.SizeSettingsKey,
                                BlockDataReader.SleeveSizesSettingKey, dataFlds.SleeveSizes);
                        }
                    }

                    break;
                // The NONE system stores its name but keeps no system list.
                case MEPsystem.NONE:
                    HangerTablesLib.HangerSettings.SetInt(dataFlds.PtNumberSettingKey,
                        BlockDataReader.NonePtNumberKey, currBlockIndex);
                    if (!String.IsNullOrEmpty(_prjData.UnitText))
                    {
                        HangerTablesLib.HangerSettings.SetString(dataFlds.SystemNameSettingKey,
                            BlockDataReader.NoneSystemNameKey, _prjData.UnitText);
                    }

                    if (!String.IsNullOrEmpty(_prjData.SizeName) && !useHandle && !useBlockName && !useAttribute)
                    {
                        if (!dataFlds.NoneSizes.Contains(_prjData.SizeName))
                        {
                            dataFlds.NoneSizes.Add(_prjData.SizeName);
                            HangerTablesLib.HangerSettings.StringListSetting(dataFlds.SizeSettingsKey,
                                BlockDataReader.NoneSizesSettingKey, dataFlds.NoneSizes);
                        }
                    }

                    break;
                case MEPsystem.ELEC:
                    HangerTablesLib.HangerSettings.SetInt(dataFlds.PtNumberSettingKey,
                        BlockDataReader.ElecPtNumberKey, currBlockIndex);
                    if (!String.IsNullOrEmpty(_prjData.SuffixText))
                    {
                        HangerTablesLib.HangerSettings.SetString(dataFlds.SystemNameSettingKey, BlockDataReader.ElecSystemNameKey,
                            _prjData.SuffixText);
                        if (!dataFlds.ElecSystems.Contains(_prjData.SuffixText))
                        {
                            dataFlds.ElecSystems.Add(_prjData.SuffixText);
                            HangerTablesLib.HangerSettings.StringListSetting(dataFlds.HangerSettingsKey,
                                BlockDataReader.ElecSystemsSettingKey, dataFlds.ElecSystems);
                        }
                    }

                    if (!String.IsNullOrEmpty(_prjData.SizeName) && !useHandle && !useBlockName && !useAttribute)
                    {
                        if (!dataFlds.ElecSizes.Contains(_prjData.SizeName))
                        {
                            dataFlds.ElecSizes.Add(_prjData.SizeName);
                            HangerTablesLib.HangerSettings.StringListSetting(dataFlds.SizeSettingsKey,
                                BlockDataReader.ElecSizesSettingKey, dataFlds.ElecSizes);
                        }
                    }

                    break;
                case MEPsystem.CHASE:
                    break;
            }

            // The Save calls persist what the switch above and the Load calls put in the reader;
            // the scale and rotation parsed before the search come back as the dialog defaults
            // next run through GetScales.
            dataFlds.SavePointNumbers();
            dataFlds.SaveSystemNames();
            dataFlds.SaveLists();
            HangerExtensions.AddDoubleSetting(dataFlds.MatchPropSettingKey, BlockDataReader.MPDSFKey, scaleVal);
            HangerExtensions.AddDoubleSetting(dataFlds.MatchPropSettingKey, BlockDataReader.MPRotKey, rotVal);
            dataFlds.SaveMatchProperties();

            // Releases the lock taken before the search on the normal path.
            docLock.Dispose();
        }
    }
}
