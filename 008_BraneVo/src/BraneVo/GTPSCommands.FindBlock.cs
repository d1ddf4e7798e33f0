/*
 * Places numbered location-point blocks on matching objects in the active drawing: plain block
 * references, multi-view parts, multi-view blocks and devices, chosen by name. Saved counters,
 * block names and block lists from the project settings fill the options dialog `v`. While the
 * dialog returns Yes, the drawing is scanned and every name found is offered back to it. The
 * chosen names are split by type code into three lists, and each list drives its own selection. A
 * marking mode turns each selected object into one or more points, and a location block is
 * inserted at every point that holds none yet. The advanced counter and last-used names are then
 * written back, and from selection to the end the document stays locked.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Aec.Building.DatabaseServices;
using Autodesk.Aec.Building.Elec.DatabaseServices;
using DRADATOR;
using DRADATOR.Model;
using Holders;
using WinForms = System.Windows.Forms;
using MultiViewBlockReference = Autodesk.Aec.DatabaseServices.MultiViewBlockReference;
using MultiViewBlockDefinition = Autodesk.Aec.DatabaseServices.MultiViewBlockDefinition;

namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        /// <summary>
        /// Session runs the command in the application context, so the drawing has to be locked by
        /// hand before it is changed (see `LockDocument` below). NoBlockEditor keeps the command
        /// out of the block editor.
        /// </summary>
        [CommandMethod("GTPS_FindBlock", CommandFlags.Session | CommandFlags.NoBlockEditor)]
        public void FindBlock()
        {
            // Each scan below builds a (code, name) pair in one of these locals: code 1 for a
            // block name, 2 for a multi-view part style or block definition name, and 3 for a
            // device style name.
            TypedValue tiid, iid, sid, iis;
            ///////////////////////LICENSING/////////////////////////////////////////
            if (!ModuleSecurity.dbw()) { return; }
            //////////////////////////////////////////////////////////////////////////
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Drops the first six characters of `path_` and trims whitespace. The value passed to
            // the block inserters is that folder.
            string filepath = path_.Substring(6);
            filepath = filepath.Trim();
            // Appends a trailing backslash so the value ends like a folder path.
            filepath = filepath + "\\";
            // `v` is the options dialog, and it also carries every choice the rest of the method
            // reads. It is filled from settings before `ShowDialog` is called.
            InsertOptions v = new InsertOptions();
            // `b` is bound to this document, and its counters, names and lists are changed and
            // written back at the end of the command.
            ProjectSettings b = new ProjectSettings(doc);
            // Holds the saved running counters keyed by type. An empty dictionary leaves the
            // dialog's defaults unchanged.
            Dictionary<string, int> AdditionalInts = b.GetAdditionalInts();
            if (AdditionalInts.Count > 0)
            {

                if (AdditionalInts.ContainsKey(ProjectSettings.DuctCount))
                {
                    // The counters are stored as integers, but the dialog takes text. The chosen
                    // one is parsed back to an integer further down; for example a saved 12 shows
                    // as "12".
                    v.DuctNumber = AdditionalInts[ProjectSettings.DuctCount].ToString();
                }
                if (AdditionalInts.ContainsKey(ProjectSettings.PipeCount))
                {
                    v.PipeNumber = AdditionalInts[ProjectSettings.PipeCount].ToString();
                }
                if (AdditionalInts.ContainsKey(ProjectSettings.SleeveCount))
                {
                    v.SleeveNumber = AdditionalInts[ProjectSettings.SleeveCount].ToString();
                }
                if (AdditionalInts.ContainsKey(ProjectSettings.ElecCount))
                {
                    v.ElecNumber = AdditionalInts[ProjectSettings.ElecCount].ToString();
                }
                if (AdditionalInts.ContainsKey(ProjectSettings.PointCount))
                {
                    v.PointNumber = AdditionalInts[ProjectSettings.PointCount].ToString();
                }
            }
            // The integer counters above are read before these four reads, and the string and
            // double values below are read after them.
            b.ReadINIFile();
            b.ReadINI();
            b.ReadBlockNameLists();
            b.ReadPrefixLists();

            // Holds the last-used block name for each type. A key that is absent leaves the
            // dialog's name for that type unchanged.
            Dictionary<string, string> AdditionalStrings = b.GetAdditionalStrings();
            if (AdditionalStrings.Count > 0)
            {
                if (AdditionalStrings.ContainsKey(ProjectSettings.DuctBlockName))
                {
                    v.DuctBlockName = Convert.ToString(AdditionalStrings[ProjectSettings.DuctBlockName]);
                }

                if (AdditionalStrings.ContainsKey(ProjectSettings.PipeBlockName))
                {
                    v.PipeBlockName = Convert.ToString(AdditionalStrings[ProjectSettings.PipeBlockName]);
                }

                if (AdditionalStrings.ContainsKey(ProjectSettings.SleeveBlockName))
                {
                    v.SleeveBlockName = Convert.ToString(AdditionalStrings[ProjectSettings.SleeveBlockName]);
                }

                if (AdditionalStrings.ContainsKey(ProjectSettings.ElecBlockName))
                {
                    v.ElecBlockName = Convert.ToString(AdditionalStrings[ProjectSettings.ElecBlockName]);
                }
            }
            // Sits outside the Count check above, but on an empty dictionary `ContainsKey` returns
            // false, so the result is the same.
            if (AdditionalStrings.ContainsKey(ProjectSettings.PointBlockName))
            {
                v.PointBlockName = Convert.ToString(AdditionalStrings[ProjectSettings.PointBlockName]);
            }

            // Each dropdown list joins the project's names with the user-level names from
            // application settings. `AddRange` keeps repeats, so a name stored in both places
            // appears twice.
            v.SleeveBlockNames.AddRange(b.SleeveBlockNames);
            if (Properties.Settings.Default.SleeveBlockNames != null)
            {
                v.SleeveBlockNames.AddRange(HandleFormatter.ToStringList(Properties.Settings.Default.SleeveBlockNames));
            }
            v.PipeBlockNames.AddRange(b.PipeBlockNames);
            if (Properties.Settings.Default.PipeBlockNames != null)
            {
                v.PipeBlockNames.AddRange(HandleFormatter.ToStringList(Properties.Settings.Default.PipeBlockNames));
            }
            v.DuctBlockNames.AddRange(b.DuctBlockNames);
            if (Properties.Settings.Default.DuctBlockNames != null)
            {
                v.DuctBlockNames.AddRange(HandleFormatter.ToStringList(Properties.Settings.Default.DuctBlockNames));
            }
            v.ElecBlockNames.AddRange(b.ElecBlockNames);
            if (Properties.Settings.Default.ElecBlockNames != null)
            {
                v.ElecBlockNames.AddRange(HandleFormatter.ToStringList(Properties.Settings.Default.ElecBlockNames));
            }
            // The lists are sorted only after both sources are merged, so project and user names
            // are interleaved alphabetically.
            v.DuctBlockNames.Sort();
            v.PipeBlockNames.Sort();
            v.SleeveBlockNames.Sort();
            v.ElecBlockNames.Sort();
            // Hands the settings object to the dialog, so the dialog can read or change the same
            // lists this method saves later.
            v.Settings = b;

            // Holds the saved insertion scale and rotation, which are shown as text and parsed
            // back after the dialog closes.
            Dictionary<string, double> AdditionalDoubles = b.GetAdditionalDoubles();
            if (AdditionalDoubles.Count > 0)
            {
                if (AdditionalDoubles.ContainsKey(ProjectSettings.BlockScale))
                {
                    // The dialog shows the scale as text; for example 2.5 becomes "2.5" under the
                    // current culture.
                    v.BlockScale = AdditionalDoubles[ProjectSettings.BlockScale].ToString();
                }
                if (AdditionalDoubles.ContainsKey(ProjectSettings.BlockRotation))
                {
                    v.BlockRotation = AdditionalDoubles[ProjectSettings.BlockRotation].ToString();
                }
            }

            // first enter the drawing units for the active drawing
            UnitsValue dun = doc.Database.Insunits;

            // If the drawing has no insertion units, the user is asked for one.
            if (dun == UnitsValue.Undefined)
            {
                dun = InsertHelper.GetUnitTypeFromUser();
            }

            // The user declined to pick a unit, so the command ends. Nothing has been locked or
            // written yet.
            if (dun == UnitsValue.Undefined)
            {
                return;
            }

            // The dialog receives the unit as the integer value of the `UnitsValue` enum.
            v.Unit = Convert.ToInt32(dun);
            v.Document = doc;

            //Show the settings form
            WinForms.DialogResult dr = WinForms.DialogResult.None;
            // Starting at Yes makes the loop show the dialog at least once.
            dr = WinForms.DialogResult.Yes;
            Editor edd;
            SelectionFilter filter;
            PromptSelectionResult per;
            SelectionSet ssRefs;
            // Yes means "scan the drawing and show the dialog again", and Cancel ends the command.
            // Any other result leaves the loop and goes on to placing points.
            while (dr == WinForms.DialogResult.Yes)
            {
                // Each pass reopens the same dialog object, so choices made on earlier passes
                // carry over.
                dr = v.ShowDialog();
                if (dr == WinForms.DialogResult.Cancel)
                {
                    return;
                }
                else if (dr == WinForms.DialogResult.Yes)
                {
                    edd = doc.Editor;
                    // Selects every classic block reference and every multi-view part, device and
                    // multi-view block reference in the drawing.
                    filter = new SelectionFilter(new TypedValue[] {
          new TypedValue((int)DxfCode.Start, "INSERT,AECB_MVPART,AECB_DEVICE,AEC_MVBLOCK_REF")
                                               });

                    // `SelectAll` ignores the current user selection. When nothing matches,
                    // `Value` is null and the status is not OK, so the check below skips the scan.
                    per = edd.SelectAll(filter);
                    ssRefs = per.Value;


                    // Only a successful selection with a set gets scanned. Otherwise the dialog
                    // simply reopens with its list unchanged.
                    if (per.Status != PromptStatus.Error && ssRefs != null)
                    {
                        // New (code, name) pairs are appended to this list, and the list is
                        // compared with `v.Custom_Data` after the transaction.
                        var customs = v.Custom_Data;
                        using (Transaction tr = doc.TransactionManager.StartTransaction())
                        {
                            // Each object is tested in a fixed order: device first, then
                            // multi-view part, then multi-view block. Only an object that is none
                            // of these is read as a plain block reference.
                            foreach (ObjectId id in ssRefs.GetObjectIds())
                            {
                                try
                                {
                                    // An object that fails to open or cast, or whose style does
                                    // not resolve, throws. The empty catch below then skips it,
                                    // and the scan moves on to the next id.
                                    var blkEnt = tr.GetObject(id, OpenMode.ForRead) as Entity;

                                    MultiViewPart myPart = blkEnt as MultiViewPart;
                                    Device myDev = blkEnt as Device;
                                    MultiViewBlockReference myMVBlk = blkEnt as MultiViewBlockReference;

                                    // Devices are listed by device style name under code 3. The
                                    // `Contains` check keeps one entry per (code, name) pair.
                                    if (myDev != null)
                                    {
                                        var devStyle = tr.GetObject(myDev.StyleId, OpenMode.ForRead) as DeviceStyle;
                                        tiid = new TypedValue(3, devStyle.Name);
                                        if (!customs.Contains(tiid))
                                        {
                                            customs.Add(tiid);
                                        }

                                    }
                                    else if (myPart != null)
                                    {
                                        var PartStyle = tr.GetObject(myPart.StyleId, OpenMode.ForRead) as MultiViewPartStyle;
                                        // Multi-view parts are listed under code 2 by part style
                                        // name, the same code used for multi-view blocks below.
                                        // Both therefore end up in one name list.
                                        iid = new TypedValue(2, PartStyle.Name);
                                        if (!customs.Contains(iid))
                                        {
                                            customs.Add(iid);
                                        }

                                    }
                                    else if (myMVBlk != null)
                                    {
                                        // A multi-view block is listed under code 2 by the name of
                                        // its definition.
                                        var PartStyle = tr.GetObject(myMVBlk.StyleId, OpenMode.ForRead) as MultiViewBlockDefinition;
                                        sid = new TypedValue(2, PartStyle.Name);
                                        if (!customs.Contains(sid))
                                        {
                                            customs.Add(sid);
                                        }
                                    }
                                    else
                                    {
                                        // Anything left is reopened as a classic block reference.
                                        // An object that is not one gives null and is ignored.
                                        var blkRef = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                                        if (blkRef != null)
                                        {
                                            // A name starting with "*" is an anonymous block, such
                                            // as an instance of a dynamic block. The name shown to
                                            // the user is taken from the dynamic block definition,
                                            // so every instance appears under one name.
                                            if (blkRef.Name.StartsWith("*"))
                                            {
                                                var btr = tr.GetObject(blkRef.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                                                iis = new TypedValue(1, btr.Name);
                                            }
                                            else
                                            {
                                                iis = new TypedValue(1, blkRef.Name);
                                            }

                                            // Adds each (code, name) pair only once, however many
                                            // objects share it.
                                            if (!customs.Contains(iis))
                                            {
                                                customs.Add(iis);
                                            }
                                        }
                                    }



                                }
                                catch (System.Exception)
                                {

                                }
                            }
                            // The scan only reads. Committing ends the transaction without
                            // changing anything in the drawing.
                            tr.Commit();


                        }
                        // The list is stored back only when it now holds more entries than
                        // `v.Custom_Data` reports.
                        if (customs.Count > v.Custom_Data.Count)
                        {
                            v.Custom_Data = customs;
                        }
                    }

                }

            }

            // Needed because the command runs in session context. Every return from here on
            // disposes this lock before leaving.
            DocumentLock docLock = doc.LockDocument();

            // The dialog's final list of (code, name) pairs decides what is searched for. It is
            // split by code into three name lists.
            List<TypedValue> filter_blk_list = v.Custom_Data;
            List<string> fam_names_b = new List<string>();
            List<string> fam_names_s = new List<string>();
            List<string> fam_names_e = new List<string>();

            ObjectIdCollection iDuct = new ObjectIdCollection();
            ObjectIdCollection iSleeve = new ObjectIdCollection();
            ObjectIdCollection iElec = new ObjectIdCollection();

            // Code 1 names go to `fam_names_b`, code 2 names to `fam_names_s` and code 3 names to
            // `fam_names_e`. Any other code is dropped.
            for (int i = 0; i < filter_blk_list.Count; i++)
            {
                TypedValue blkfill = filter_blk_list[i];
                short tCode = blkfill.TypeCode;
                switch (tCode)
                {
                    case 1:
                        fam_names_b.Add(Convert.ToString(blkfill.Value));
                        break;
                    case 2:
                        fam_names_s.Add(Convert.ToString(blkfill.Value));
                        break;
                    case 3:
                        fam_names_e.Add(Convert.ToString(blkfill.Value));
                        break;
                    default:
                        break;
                }

            }

            // One `LocationPoint` object is reused for every insertion. Its position, number and
            // identification text are overwritten per point, and its layer, style and description
            // stay as the dialog set them.
            LocationPoint SPpoint = v.LocationPoint;
            bool idByLayer = v.IdByLayer;
            bool idByName = v.IdByName;
            bool idByAttribute = v.IdByAttribute;
            string attributeTag = v.AttributeTag;
            bool appendLayer = v.AppendLayer;
            bool layerFilter = v.LayerFilter;

            // The starting number comes from the text field picked by `OptionsLocationTypes`. A
            // value that is not a number, or a type not listed here, starts at 0. For example
            // "DuctNumber" with DuctNumber "15" starts at 15.
            int locnum = 0;
            switch (v.OptionsLocationTypes)
            {
                case "DuctNumber":
                    int.TryParse(v.DuctNumber, out locnum);
                    break;
                case "PipeNumber":
                    int.TryParse(v.PipeNumber, out locnum);
                    break;
                case "SleeveNumber":
                    int.TryParse(v.SleeveNumber, out locnum);
                    break;
                case "ElecNumber":
                    int.TryParse(v.ElecNumber, out locnum);
                    break;
                default:
                    break;
            }

            // Makes sure the layer the points will go on exists, using the colour from application
            // settings.
            InsertHelper.CreateLayer(doc, SPpoint.Layer, Properties.Settings.Default.LayerColor);
            double scale = 0d;
            // Text that does not parse leaves `TryParse` returning 0, so the scale becomes 0 and
            // is saved as 0 at the end.
            double.TryParse(v.BlockScale, out scale);
            SPpoint.Scale = new Scale3d(scale);
            double rotation = 0d;
            // Text that does not parse gives rotation 0. The parsed value is assigned as is and
            // saved at the end.
            double.TryParse(v.BlockRotation, out rotation);
            SPpoint.Rotation = rotation;

            // Filled through `ref` by `AddLayerFilter`. The sleeve and device loops check each
            // object's layer against this list when the layer filter is on.
            string[] layers = new string[0];

            //Collect the positions of the location points already in the drawing
            SelectionSet existing = doc.SelectAllBlockReferences();
            // A point is never placed where one of these positions already is. Each insertion adds
            // its own position, so two objects that give the same point get only one block.
            List<Point3d> dups = new List<Point3d>();
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                // With no block references in the drawing, `dups` stays empty and every point
                // found will be inserted.
                if (existing != null)
                {
                    foreach (ObjectId id in existing.GetObjectIds())
                    {
                        try
                        {
                            var blkRef = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
                            foreach (ObjectId attId in blkRef.AttributeCollection)
                            {
                                // Only block references carrying an attribute tagged exactly
                                // "POINTNUMBER" count as existing points. The `break` records each
                                // block once, even when several attributes match.
                                if (Convert.ToString(((AttributeReference)tr.GetObject(attId, OpenMode.ForRead)).Tag) == "POINTNUMBER")
                                {
                                    dups.Add(blkRef.Position);
                                    break;
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            doc.Editor.WriteMessage("\nError Occured:" + ex.Message);
                        }
                    }
                }
                tr.Commit();
            }

            // Classic block references are looked up by name only when at least one code 1 name
            // was chosen.
            if (fam_names_b.Count > 0)
            {
                TypedValue[] filterlist = new TypedValue[2];
                string fam_move;
                // One name needs only a type test and a name test, and the selection filter ANDs
                // them by default. Several names are wrapped in an explicit AND holding an OR
                // group.
                if (fam_names_b.Count > 1)
                {
                    // The array needs the N names plus five fixed entries: "<and", INSERT, "<or",
                    // "or>" and "and>". With three names it has 8 entries, and `fl` ends at 8.
                    filterlist = new TypedValue[fam_names_b.Count + 5];

                    int fl = 0;
                    filterlist[fl++] = new TypedValue((int)DxfCode.Operator, "<and");
                    filterlist[fl++] = new TypedValue((int)DxfCode.Start, "INSERT");
                    filterlist[fl++] = new TypedValue((int)DxfCode.Operator, "<or");

                    foreach (string fam_name in fam_names_b)
                    {
                        // In selection filter patterns "#" matches any digit and "@" any letter. A
                        // leading backquote makes each one match literally, so a name like "A#1"
                        // is not read as a pattern.
                        fam_move = fam_name.Replace("#", "`#");
                        fam_move = fam_move.Replace("@", "`@");
                        filterlist[fl++] = new TypedValue((int)DxfCode.BlockName, fam_move);
                    }

                    filterlist[fl++] = new TypedValue((int)DxfCode.Operator, "or>");
                    filterlist[fl++] = new TypedValue((int)DxfCode.Operator, "and>");

                }
                else
                {
                    // Same escaping for the single-name case, which uses the two-entry array made
                    // above.
                    fam_move = fam_names_b[0].Replace("#", "`#");
                    fam_move = fam_move.Replace("@", "`@");
                    filterlist[0] = new TypedValue((int)DxfCode.Start, "INSERT");
                    filterlist[1] = new TypedValue((int)DxfCode.BlockName, fam_move);
                }

                // The helper returns a new filter with the layer test added. It also fills
                // `layers`, which is reused below.
                if (layerFilter)
                {
                    filterlist = InsertHelper.AddLayerFilter(filterlist, ref layers, false);
                }

                SelectionFilter filter1 = new SelectionFilter(filterlist);

                // Finds only references whose own block name matches. Anonymous dynamic block
                // instances are not caught here, since their names start with "*U".
                SelectionSet found = doc.Editor.SelectAll(filter1).Value;
                if (found != null)
                {
                    iDuct = new ObjectIdCollection(found.GetObjectIds());
                }

                //Anonymous (dynamic) blocks are matched by the name of their dynamic block definition
                filterlist = new TypedValue[2];
                filterlist[0] = new TypedValue((int)DxfCode.Start, "INSERT");
                // The backquote makes the first "*" literal. The pattern therefore matches names
                // that begin with "*U", which is how anonymous block references are named.
                filterlist[1] = new TypedValue((int)DxfCode.BlockName, "`*U*");
                if (layerFilter)
                {
                    filterlist = InsertHelper.AddLayerFilter(filterlist, ref layers, true);
                }

                SelectionFilter filter2 = new SelectionFilter(filterlist);

                // Each anonymous reference is kept only when the name of its dynamic block
                // definition is one of the chosen names. That comparison is exact and
                // case-sensitive.
                found = doc.Editor.SelectAll(filter2).Value;
                if (found != null)
                {
                    using (Transaction tr = doc.TransactionManager.StartTransaction())
                    {
                        foreach (ObjectId id in found.GetObjectIds())
                        {
                            try
                            {
                                var blkRef = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                                if (blkRef != null)
                                {
                                    // A null definition record makes the `.Name` access throw, and
                                    // the empty catch below skips that reference.
                                    string effName = (tr.GetObject(blkRef.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord).Name;
                                    if (!string.IsNullOrEmpty(effName))
                                    {
                                        if (fam_names_b.Contains(effName))
                                        {
                                            iDuct.Add(id);
                                        }
                                    }
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        tr.Commit();
                    }
                }
            }

            // Even with no plain block names, the layer filter's side effect of filling `layers`
            // is still needed, because the sleeve and device loops read it. The returned filter is
            // thrown away.
            if (layerFilter && fam_names_b.Count == 0)
            {
                InsertHelper.AddLayerFilter(new TypedValue[0], ref layers, false);
            }

            // Multi-view parts and then multi-view blocks are collected through the same
            // `ObjectIdCollection`, and every id it holds after each call is copied into
            // `iSleeve`.
            ObjectIdCollection blockrefs = new ObjectIdCollection();
            BlockNameFilter.FindMultiViewParts(fam_names_s, ref blockrefs);

            if (blockrefs.Count > 0)
            {
                foreach (ObjectId item in blockrefs)
                {
                    iSleeve.Add(item);
                }
            }

            BlockNameFilter.FindMultiViewBlocks(fam_names_s, ref blockrefs);

            if (blockrefs.Count > 0)
            {
                foreach (ObjectId item in blockrefs)
                {
                    iSleeve.Add(item);
                }
            }

            // Devices matching the code 3 names are written straight into `iElec`.
            BlockNameFilter.FindDevices(fam_names_e, ref iElec);

            // Nothing is inserted, and no view or prompt appears, unless at least one of the three
            // collections found something. The settings are saved in either case.
            if (iDuct.Count > 0 || iSleeve.Count > 0 || iElec.Count > 0)
            {
                // The current view direction is kept so a view tilted below can be restored
                // afterwards.
                Vector3d vectory = doc.Editor.GetCurrentView().ViewDirection;
                bool view_item = false;

                // The option index picks the placement: 0 is the insertion point, 1 is every point
                // `Find_All_MultiViewParts` returns, 2 is the extents' centre at minimum Z, 3 is
                // the `Bottom_Center_2d` of those points, and 4 is the extents' centre at maximum
                // Z.
                List<string> markOptions = new List<string>();
                markOptions.Add("Insert");
                markOptions.Add("Top Points");
                markOptions.Add("Top Center");
                markOptions.Add("Top Centers");
                markOptions.Add("Bottom Center");
                int marking = PromptService.ChooseOption("Mark Bottom Center, Top Center, All Top Points, All Top Center Points, or Insert Point?", "Mark Selection", markOptions);
                // -1 means the prompt was cancelled. The lock is released before returning, and no
                // settings are saved.
                if (marking == -1)
                {
                    docLock.Dispose();
                    return;
                }

                // For every option except the insertion point, a plan view looking straight down
                // +Z is tilted to (0.5, 0.5, 1). `view_item` records the change so the original
                // direction can be restored after commit.
                if (marking >= 1 && !view_item)
                {
                    if (vectory.IsEqualTo(new Vector3d(0.0d, 0.0d, 1.0d)))
                    {
                        ViewTableRecord view = doc.Editor.GetCurrentView();

                        view.ViewDirection = new Vector3d(0.5d, 0.5d, 1.0d);

                        doc.Editor.SetCurrentView(view);
                        view_item = true;
                    }
                }

                // All three insertion loops share this one transaction. It is committed only if
                // every loop finishes.
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        //iterate through the selection set of blocks
                        foreach (ObjectId id in iDuct)
                        {
                            // A hard cast: an id that is not a block reference throws and ends the
                            // command through the catch at the end.
                            var blkRef = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
                            var ducts = new List<Point3d>();
                            // For example, extents from (0,0,0) to (4,2,3) give (2,1,0) for option
                            // 2 and (2,1,3) for option 4. Option 0 uses the reference's insertion
                            // point.
                            if (marking == 1)
                            {
                                InsertHelper.Find_All_MultiViewParts(blkRef, doc, ref ducts);
                            }
                            else if (marking == 2)
                            {
                                Point3d mm_min = blkRef.GeometricExtents.MinPoint;
                                Point3d mm_max = blkRef.GeometricExtents.MaxPoint;
                                ducts.Add(new Point3d((mm_min.X + mm_max.X) / 2, (mm_min.Y + mm_max.Y) / 2, mm_min.Z));
                            }
                            else if (marking == 3)
                            {
                                // The whole point list is reduced to the single point returned by
                                // `Bottom_Center_2d`.
                                InsertHelper.Find_All_MultiViewParts(blkRef, doc, ref ducts);
                                var gg = ducts.Bottom_Center_2d();
                                ducts.Clear();
                                ducts.Add(gg);
                            }
                            else if (marking == 4)
                            {
                                Point3d mm_min = blkRef.GeometricExtents.MinPoint;
                                Point3d mm_max = blkRef.GeometricExtents.MaxPoint;
                                ducts.Add(new Point3d((mm_min.X + mm_max.X) / 2, (mm_min.Y + mm_max.Y) / 2, mm_max.Z));
                            }
                            else
                            {
                                ducts.Add(blkRef.Position);
                            }

                            // One object can give several points under option 1, and each becomes
                            // its own numbered block unless its position is taken.
                            foreach (Point3d item in ducts)
                            {
                                SPpoint.Position = item;

                                // Skips a point that equals a recorded one, so no number is used
                                // for it and the counter does not move.
                                if (!dups.Contains(SPpoint.Position))
                                {
                                    Point3d insPt = SPpoint.Position;
                                    // The running number is put on the shared point before
                                    // insertion. The value read back afterwards, plus one, becomes
                                    // the next number.
                                    SPpoint.LocateNumber = locnum;
                                    Scale3d insScale = SPpoint.Scale;
                                    ErrorStatus es;
                                    // The identification text is built in one of three ways. If
                                    // none of the flags is set, the text from the previous use of
                                    // `SPpoint` is kept unchanged.
                                    if (idByLayer)
                                    {
                                        SPpoint.IdentificationData = v.Prefix + Convert.ToString(blkRef.Layer);
                                    }
                                    else if (idByName)
                                    {
                                        // Anonymous block references are identified by their
                                        // dynamic block definition's name, not by their "*U" name.
                                        // For example, with prefix "D-" and layer "M1", appending
                                        // the layer gives "D-Fan ; M1".
                                        if (blkRef.Name.StartsWith("*"))
                                        {
                                            var btr = tr.GetObject(blkRef.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                                            SPpoint.IdentificationData = v.Prefix + btr.Name + (appendLayer ? " ; " + Convert.ToString(blkRef.Layer) : "");
                                        }
                                        else
                                        {
                                            SPpoint.IdentificationData = v.Prefix + blkRef.Name + (appendLayer ? " ; " + Convert.ToString(blkRef.Layer) : "");
                                        }
                                    }
                                    else if (idByAttribute)
                                    {
                                        // The text starts as the prefix alone. The rotation or
                                        // attribute text is then appended to it.
                                        SPpoint.IdentificationData = v.Prefix;
                                        // The tag value "Rotation" is a special case that writes
                                        // the reference's rotation in degrees with two decimals,
                                        // separated by " ; ".
                                        if (attributeTag == "Rotation")
                                        {
                                            SPpoint.IdentificationData = SPpoint.IdentificationData + " ; " + Autodesk.AutoCAD.Runtime.Converter.AngleToString(blkRef.Rotation, AngularUnitFormat.Degrees, 2) + (appendLayer ? " ; " + Convert.ToString(blkRef.Layer) : "");
                                        }
                                        else
                                        {
                                            // Every attribute whose tag matches case-insensitively
                                            // is appended with no separator, so two matches "A"
                                            // and "B" give prefix + "AB". When nothing matches,
                                            // only the prefix and the optional layer remain.
                                            foreach (ObjectId attId in blkRef.AttributeCollection)
                                            {
                                                var attRef = tr.GetObject(attId, OpenMode.ForRead) as AttributeReference;
                                                if (attRef != null)
                                                {
                                                    if (attRef.Tag.ToUpper() == attributeTag.ToUpper())
                                                    {
                                                        SPpoint.IdentificationData = SPpoint.IdentificationData + attRef.TextString;
                                                    }
                                                }
                                            }
                                            SPpoint.IdentificationData = SPpoint.IdentificationData + (appendLayer ? " ; " + Convert.ToString(blkRef.Layer) : "");
                                        }
                                    }

                                    // Points with no MEP type get a "BuildingControlPoint" block
                                    // carrying northing, easting and elevation. All others get a
                                    // "LocationPoint" block, which also carries the source
                                    // object's handle.
                                    if (SPpoint.MEPType == MEPsystem.NONE)
                                    {
                                        // Position and scale are passed by ref, so the insertion
                                        // call can change `insPt` and `insScale`. This loop
                                        // records `SPpoint.Position`, not `insPt`, in `dups`.
                                        es = BlockInserter.InsertControlPoint(filepath, "BuildingControlPoint", ref insPt, ref insScale, SPpoint.Layer, SPpoint.TextStyle, SPpoint.Northing.ToString(), SPpoint.Easting.ToString(), SPpoint.Elevation.ToString(), Convert.ToString(SPpoint.IdentificationData), SPpoint.Rotation, SPpoint.Description);
                                    }
                                    else
                                    {
                                        es = Classic_Block_Insert.InsertBlock(filepath, "LocationPoint", ref insPt, ref insScale, SPpoint.Layer, SPpoint.TextStyle, SPpoint.ElevationText, SPpoint.IdentificationData, SPpoint.Rotation, "", SPpoint.Description, id.Handle.ToString());
                                    }

                                    // A failed insertion leaves the using block without `Commit`,
                                    // so the transaction is aborted. The saving of counters and
                                    // names at the end is also skipped.
                                    if (es != ErrorStatus.OK)
                                    {
                                        doc.Editor.WriteMessage("\nError inserting LocationPoint block !!!");
                                        docLock.Dispose();
                                        return;
                                    }

                                    // Reads the number back as an integer and steps it, so the
                                    // next point gets the following number. For example, starting
                                    // at 7, three insertions leave `locnum` at 10.
                                    locnum = Convert.ToInt32(SPpoint.LocateNumber);
                                    locnum++;
                                    // Later loops then skip this position, across ducts, sleeves
                                    // and devices alike.
                                    dups.Add(SPpoint.Position);
                                }
                            }

                        }

                        // Holds the layers gathered by `AddLayerFilter`. With the layer filter on,
                        // only sleeves and devices on one of these layers are marked.
                        List<string> layerList = new List<string>(layers);

                        // Sleeves cover both multi-view parts and multi-view blocks. They were
                        // selected by style name only, so the layer test is applied here.
                        foreach (ObjectId id in iSleeve)
                        {
                            var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;

                            if (layerFilter)
                            {
                                if (!layerList.Contains(ent.Layer)) { continue; }
                            }

                            var ducts = new List<Point3d>();

                            // Stays null for parts. The naming and rotation code below chooses
                            // between `myPart` and `myMVBlk` by testing which one is non-null.
                            MultiViewBlockReference myMVBlk = null;
                            MultiViewPart myPart = ent as MultiViewPart;

                            // Same five placement options as for block references. Option 0 here
                            // uses the part's location instead of a block insertion point.
                            if (myPart != null)
                            {
                                if (marking == 1)
                                {
                                    InsertHelper.Find_All_MultiViewParts(ent, doc, ref ducts);
                                }

                                else if (marking == 2)
                                {
                                    Point3d mm_min = myPart.GeometricExtents.MinPoint;
                                    Point3d mm_max = myPart.GeometricExtents.MaxPoint;
                                    ducts.Add(new Point3d((mm_min.X + mm_max.X) / 2,
                                                          (mm_min.Y + mm_max.Y) / 2,
                                                          mm_min.Z));
                                }

                                else if (marking == 3)
                                {
                                    InsertHelper.Find_All_MultiViewParts(ent, doc, ref ducts);
                                    var adv = ducts.Bottom_Center_2d();
                                    ducts.Clear();
                                    ducts.Add(adv);

                                }

                                else if (marking == 4)
                                {
                                    Point3d mm_min = myPart.GeometricExtents.MinPoint;
                                    Point3d mm_max = myPart.GeometricExtents.MaxPoint;
                                    ducts.Add(new Point3d((mm_min.X + mm_max.X) / 2,
                                                          (mm_min.Y + mm_max.Y) / 2,
                                                          mm_max.Z));
                                }

                                else
                                {
                                    ducts.Add(myPart.Location);
                                }

                            }
                            else
                            {
                                // An entity that is neither a part nor a multi-view block gets no
                                // points, so nothing is inserted for it.
                                myMVBlk = ent as MultiViewBlockReference;

                                if (myMVBlk != null)
                                {
                                    if (marking == 1)
                                    {
                                        InsertHelper.Find_All_MultiViewParts(ent, doc, ref ducts);
                                    }

                                    else if (marking == 2)
                                    {
                                        Point3d mm_min = myMVBlk.GeometricExtents.MinPoint;
                                        Point3d mm_max = myMVBlk.GeometricExtents.MaxPoint;
                                        ducts.Add(new Point3d((mm_min.X + mm_max.X) / 2,
                                                              (mm_min.Y + mm_max.Y) / 2,
                                                              mm_min.Z));
                                    }

                                    else if (marking == 3)
                                    {
                                        InsertHelper.Find_All_MultiViewParts(ent, doc, ref ducts);
                                        var adv = ducts.Bottom_Center_2d();
                                        ducts.Clear();
                                        ducts.Add(adv);

                                    }

                                    else if (marking == 4)
                                    {
                                        Point3d mm_min = myMVBlk.GeometricExtents.MinPoint;
                                        Point3d mm_max = myMVBlk.GeometricExtents.MaxPoint;
                                        ducts.Add(new Point3d((mm_min.X + mm_max.X) / 2,
                                                              (mm_min.Y + mm_max.Y) / 2,
                                                              mm_max.Z));
                                    }

                                    else
                                    {
                                        ducts.Add(myMVBlk.Location);
                                    }
                                }
                            }

                            // Unlike the block loop, the recorded position here is `insPt` after
                            // the call, which the by-ref insertion may have changed.
                            foreach (Point3d item in ducts)
                            {
                                SPpoint.Position = item;
                                Point3d insPt = SPpoint.Position;

                                if (!dups.Contains(insPt))
                                {
                                    SPpoint.LocateNumber = locnum;
                                    Scale3d insScale = SPpoint.Scale;
                                    if (idByLayer)
                                    {
                                        SPpoint.IdentificationData = v.Prefix + Convert.ToString(ent.Layer);
                                    }
                                    else if (idByName)
                                    {
                                        // Parts are named by their part style and multi-view
                                        // blocks by their definition. Otherwise the name stays
                                        // empty and only the prefix and optional layer are
                                        // written.
                                        string styleName = "";
                                        if (myPart != null)
                                        {
                                            styleName = (tr.GetObject(myPart.StyleId, OpenMode.ForRead) as MultiViewPartStyle).Name;
                                        }
                                        else if (myMVBlk != null)
                                        {
                                            styleName = (tr.GetObject(myMVBlk.StyleId, OpenMode.ForRead) as MultiViewBlockDefinition).Name;
                                        }
                                        SPpoint.IdentificationData = v.Prefix + styleName + (appendLayer ? " ; " + Convert.ToString(ent.Layer) : "");
                                    }
                                    else if (idByAttribute)
                                    {
                                        SPpoint.IdentificationData = v.Prefix;
                                        // Only the "Rotation" tag is supported here. Any other tag
                                        // gives the prefix plus the optional layer, because
                                        // sleeves have no attributes read.
                                        if (attributeTag == "Rotation")
                                        {
                                            double entRotation = myPart != null ? myPart.Rotation : myMVBlk.Rotation;
                                            SPpoint.IdentificationData = SPpoint.IdentificationData + " ; " + Autodesk.AutoCAD.Runtime.Converter.AngleToString(entRotation, AngularUnitFormat.Degrees, 2) + (appendLayer ? " ; " + Convert.ToString(ent.Layer) : "");
                                        }
                                        else
                                        {
                                            SPpoint.IdentificationData = v.Prefix + (appendLayer ? " ; " + Convert.ToString(ent.Layer) : "");
                                        }
                                    }

                                    if (Classic_Block_Insert.InsertBlock(filepath, "LocationPoint", ref insPt, ref insScale, SPpoint.Layer, SPpoint.TextStyle, SPpoint.ElevationText, SPpoint.IdentificationData, SPpoint.Rotation, "", SPpoint.Description, ent.Handle.ToString()) != ErrorStatus.OK)
                                    {
                                        doc.Editor.WriteMessage("\nError inserting LocationPoint block !!!");
                                        docLock.Dispose();
                                        return;
                                    }

                                    locnum = Convert.ToInt32(SPpoint.LocateNumber);
                                    locnum++;
                                    dups.Add(insPt);
                                }
                            }

                        }

                        // Devices always use the device's own location. The marking option chosen
                        // above does not apply to them.
                        foreach (ObjectId id in iElec)
                        {
                            var ent = tr.GetObject(id, OpenMode.ForRead) as Entity;

                            // With the layer filter off every device is marked. With it on, only
                            // devices on one of the gathered layers are marked.
                            if (!layerFilter || layerList.Contains(ent.Layer))
                            {
                                Device myDev = ent as Device;

                                // The device is not null-checked, so a non-device id throws and
                                // ends the command through the catch below.
                                SPpoint.Position = myDev.Location;
                                Point3d insPt = SPpoint.Position;

                                if (!dups.Contains(insPt))
                                {
                                    SPpoint.LocateNumber = locnum;
                                    Scale3d insScale = SPpoint.Scale;

                                    if (idByLayer)
                                    {
                                        SPpoint.IdentificationData = v.Prefix + Convert.ToString(myDev.Layer);
                                    }
                                    else if (idByName)
                                    {
                                        DeviceStyle obj_name = tr.GetObject(myDev.StyleId, OpenMode.ForRead) as DeviceStyle;
                                        SPpoint.IdentificationData = v.Prefix + obj_name.Name + (appendLayer ? " ; " + Convert.ToString(myDev.Layer) : "");
                                    }
                                    else if (idByAttribute)
                                    {
                                        SPpoint.IdentificationData = v.Prefix;
                                        if (attributeTag == "Rotation")
                                        {
                                            SPpoint.IdentificationData = SPpoint.IdentificationData + " ; " + Autodesk.AutoCAD.Runtime.Converter.AngleToString(myDev.Rotation, AngularUnitFormat.Degrees, 2) + (appendLayer ? " ; " + Convert.ToString(myDev.Layer) : "");
                                        }
                                        else
                                        {
                                            // As with sleeves, any tag other than "Rotation"
                                            // writes only the prefix and the optional layer.
                                            SPpoint.IdentificationData = v.Prefix + (appendLayer ? " ; " + Convert.ToString(myDev.Layer) : "");
                                        }
                                    }

                                    // The handle of the device is passed to the inserted block, as
                                    // for the other types.
                                    if (Classic_Block_Insert.InsertBlock(filepath, "LocationPoint", ref insPt, ref insScale, SPpoint.Layer, SPpoint.TextStyle, SPpoint.ElevationText, SPpoint.IdentificationData, SPpoint.Rotation, "", SPpoint.Description, ent.ObjectId.Handle.ToString()) != ErrorStatus.OK)
                                    {
                                        doc.Editor.WriteMessage("\nError inserting LocationPoint block !!!");
                                        docLock.Dispose();
                                        return;
                                    }

                                    locnum = Convert.ToInt32(SPpoint.LocateNumber);
                                    locnum++;
                                    dups.Add(insPt);
                                }
                            }

                        }
                    }
                    catch (System.Exception ex)
                    {
                        // As on a failed insert, an exception in the loops above ends the command:
                        // it is reported, the transaction is aborted and the counters are not saved.
                        doc.Editor.WriteMessage("\nError Occured:" + ex.Message);
                        tr.Abort();
                        docLock.Dispose();
                        return;
                    }

                    // Reached only when every loop finished without a failed insertion or an
                    // exception.
                    tr.Commit();

                    // Puts back the direction saved before the tilt, and only if this command
                    // changed the view.
                    if (view_item)
                    {
                        ViewTableRecord view = doc.Editor.GetCurrentView();

                        view.ViewDirection = vectory;

                        doc.Editor.SetCurrentView(view);
                    }

                }


            }
            else
            {

                // No matches still continues to the save below, where the starting number is
                // stored back unchanged.
                doc.Editor.WriteMessage("\nCould not find any matching objects in ModelSpace.");
            }
            // Only the counter and names for the dialog's `FlType` are saved. The number in
            // `locnum` is the one chosen by `OptionsLocationTypes` above.
            switch (v.FlType)
            {
                case MEPsystem.DUCT:
                    // The next run of the command continues from this number.
                    b.AdditionalInts[ProjectSettings.DuctCount] = locnum;
                    if (!string.IsNullOrEmpty(v.DuctBlockName))
                    {
                        b.AdditionalStrings[ProjectSettings.DuctBlockName] = v.DuctBlockName;
                        if (!b.DuctBlockNames.Contains(v.DuctBlockName))
                        {
                            b.DuctBlockNames.Add(v.DuctBlockName);
                            b.BlockNameLists[ProjectSettings.DuctBlockList] = b.DuctBlockNames;
                        }
                    }
                    // A prefix is remembered only when the identification text was prefix-only,
                    // which means none of the layer, name or attribute options was used.
                    if (!string.IsNullOrEmpty(v.Prefix) && !idByLayer && !idByName && !idByAttribute)
                    {
                        if (!b.DuctPrefixes.Contains(v.Prefix))
                        {
                            b.DuctPrefixes.Add(v.Prefix);
                            b.PrefixLists[ProjectSettings.DuctPrefixList] = b.DuctPrefixes;
                        }
                    }
                    break;
                case MEPsystem.PIPE:
                    b.AdditionalInts[ProjectSettings.PipeCount] = locnum;
                    if (!string.IsNullOrEmpty(v.PipeBlockName))
                    {
                        b.AdditionalStrings[ProjectSettings.PipeBlockName] = v.PipeBlockName;
                        if (!b.PipeBlockNames.Contains(v.PipeBlockName))
                        {
                            b.PipeBlockNames.Add(v.PipeBlockName);
                            b.BlockNameLists[ProjectSettings.PipeBlockList] = b.PipeBlockNames;
                        }
                    }
                    if (!string.IsNullOrEmpty(v.Prefix) && !idByLayer && !idByName && !idByAttribute)
                    {
                        if (!b.PipePrefixes.Contains(v.Prefix))
                        {
                            b.PipePrefixes.Add(v.Prefix);
                            b.PrefixLists[ProjectSettings.PipePrefixList] = b.PipePrefixes;
                        }
                    }
                    break;
                case MEPsystem.SLEEVE:
                    b.AdditionalInts[ProjectSettings.SleeveCount] = locnum;
                    if (!string.IsNullOrEmpty(v.SleeveBlockName))
                    {
                        b.AdditionalStrings[ProjectSettings.SleeveBlockName] = v.SleeveBlockName;
                        if (!b.SleeveBlockNames.Contains(v.SleeveBlockName))
                        {
                            b.SleeveBlockNames.Add(v.SleeveBlockName);
                            b.BlockNameLists[ProjectSettings.SleeveBlockList] = b.SleeveBlockNames;
                        }
                    }
                    // The same rule as the other types, with all the conditions folded into a
                    // single test.
                    if (!string.IsNullOrEmpty(v.Prefix) && !idByLayer && !idByName && !idByAttribute && !b.SleevePrefixes.Contains(v.Prefix))
                    {
                        b.SleevePrefixes.Add(v.Prefix);
                        b.PrefixLists[ProjectSettings.SleevePrefixList] = b.SleevePrefixes;
                    }
                    break;
                // Plain points have a counter and a last-used block name, but no block name list.
                case MEPsystem.NONE:
                    b.AdditionalInts[ProjectSettings.PointCount] = locnum;
                    if (!string.IsNullOrEmpty(v.PointBlockName))
                    {
                        b.AdditionalStrings[ProjectSettings.PointBlockName] = v.PointBlockName;
                    }
                    if (!string.IsNullOrEmpty(v.Prefix) && !idByLayer && !idByName && !idByAttribute)
                    {
                        if (!b.PointPrefixes.Contains(v.Prefix))
                        {
                            b.PointPrefixes.Add(v.Prefix);
                            b.PrefixLists[ProjectSettings.PointPrefixList] = b.PointPrefixes;
                        }
                    }
                    break;
                case MEPsystem.ELEC:
                    b.AdditionalInts[ProjectSettings.ElecCount] = locnum;
                    if (!string.IsNullOrEmpty(v.ElecBlockName))
                    {
                        b.AdditionalStrings[ProjectSettings.ElecBlockName] = v.ElecBlockName;
                        if (!b.ElecBlockNames.Contains(v.ElecBlockName))
                        {
                            b.ElecBlockNames.Add(v.ElecBlockName);
                            b.BlockNameLists[ProjectSettings.ElecBlockList] = b.ElecBlockNames;
                        }
                    }
                    if (!string.IsNullOrEmpty(v.Prefix) && !idByLayer && !idByName && !idByAttribute)
                    {
                        if (!b.ElecPrefixes.Contains(v.Prefix))
                        {
                            b.ElecPrefixes.Add(v.Prefix);
                            b.PrefixLists[ProjectSettings.ElecPrefixList] = b.ElecPrefixes;
                        }
                    }
                    break;
                // Chase types save nothing, and neither does any unlisted type. Scale and rotation
                // are still saved below.
                case MEPsystem.CHASE:
                    break;
                default:
                    break;
            }

            // Persists the changes made to `b` above, along with the name and prefix lists.
            b.WriteINIFile();
            b.WriteINI();
            b.WriteNameLists();
            // Scale and rotation are stored as the parsed numbers, so text that failed to parse is
            // saved as 0.
            b.AdditionalDoubles[ProjectSettings.BlockScale] = scale;
            b.AdditionalDoubles[ProjectSettings.BlockRotation] = rotation;
            b.WriteAdditionalDoubles();
            // Releases the lock taken before the selections. This is the normal end of the
            // command.
            docLock.Dispose();
        }

    }
}
