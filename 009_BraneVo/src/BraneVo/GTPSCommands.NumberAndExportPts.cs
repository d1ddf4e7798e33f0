/*
 * Implements three AutoCAD commands: two that number points and one that exports them.
 * GTPS_NumberPts and GTPS_NumberPts2 check ModuleSecurity.GTPS_Verify, lock the document and
 * collect options from a NumberingDialog, which the second command first presets from a typed
 * command string. They then pass those options to a PointEntry that does the numbering.
 * GTPS_Export switches the editor to the world UCS and fills an ExportDialog from values stored in
 * the drawing: the last-used ranges, the last UCS and the default export path. After OK it
 * rebuilds the location and control point lists, may transform them by the chosen UCS matrix and
 * runs the export. It then opens optional writers for DXF, text points and job images. All
 * commands rely on curDoc_ and related members from the rest of the partial class.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Schema;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Configuration;

using SharedUtils;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;

using DRADATOR.Model;
using Hangers;

namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        #region AutoCAD Commands
        [CommandMethod("GTPS_NumberPts", CommandFlags.Session
                            | CommandFlags.NoBlockEditor)]
        public void NumbPts()
        {
            // The check runs before the lock is taken, so a failed check has nothing to release.
            if (!ModuleSecurity.GTPS_Verify()) return;

            // The lock is released by explicit Dispose calls on the cancel path and after
            // numbering, not by a using block, so any new return path must dispose it as well.
            DocumentLock DocLock = curDoc_.LockDocument();
            // Drops the first six characters of path_; a shorter path_ would make Substring throw.
            string path_root = path_.Substring(6);
            // The root is normalized and stripped of accents, then given a trailing backslash so
            // it can be used directly as a folder prefix for the template name.
            path_root = GTPSupportMethods.JMF_RemoveAccent(PathNormalizer.Normalize(path_root));
            path_root = path_root + @"\";
            NumberingDialog NumbDlg = new NumberingDialog(curDoc_);
            DialogResult dialogResult = NumbDlg.ShowDialog();
            if (dialogResult != DialogResult.OK)
            {
                DocLock.Dispose();
                return;
            }
            // The dialog's working options are reused as they are; the document and template root
            // are filled in only after OK, since the dialog does not set them.
            PlacementOptions ui_parameters = NumbDlg.mWorkingVariables;
            ui_parameters.ActiveDocument = curDoc_;
            ui_parameters.TemplateName = path_root;
            // Selection and hidden flags come from the dialog separately from the options object
            // and must be set before NumbPointsHDandEP runs.
            PointEntry WorkingObject = new PointEntry(ui_parameters, NumbDlg._dInfo_);
            WorkingObject.isSelected = NumbDlg.IsSelected;
            WorkingObject.isHidden = NumbDlg.IsHidden;
            WorkingObject.NumbPointsHDandEP();
            DocLock.Dispose();
        }

        /// <summary>
        /// Works like GTPS_NumberPts, but presets the dialog from a typed string and sets neither
        /// TemplateName nor isHidden.
        /// </summary>
        [CommandMethod("GTPS_NumberPts2", CommandFlags.Session
                            | CommandFlags.NoBlockEditor)]
        public void NumbPts2()
        {
            if (!ModuleSecurity.GTPS_Verify()) return;
            
            DocumentLock DocLock = curDoc_.LockDocument();
            NumberingDialog NumbDlg = new NumberingDialog(curDoc_);
            bool prstat = true;
            // The prompt expects four comma-separated fields, which are passed unchanged to
            // SetPresetOptions.
            PromptStringOptions pStrOpt = new PromptStringOptions("\nEnter command string (Sel,types,Loc1,Loc2):");
            pStrOpt.DefaultValue = "2,222222,1,4";
            PromptResult pStrRes = curDoc_.Editor.GetString(pStrOpt);
            // The string is split on commas and must give exactly four parts; for example
            // "2,222222,1" gives three, so the command releases the lock and exits without showing
            // the dialog.
            string[] cmd_args = pStrRes.StringResult.Split(',');
            if (cmd_args.Length != 4)
            {
                DocLock.Dispose();
                return;
            }
            prstat = NumbDlg.SetPresetOptions(cmd_args);
            DialogResult dialogResult = NumbDlg.ShowDialog();
            if (dialogResult != DialogResult.OK)
            {
                DocLock.Dispose();
                return;
            }
            PlacementOptions ui_parameters = NumbDlg.mWorkingVariables;
            ui_parameters.ActiveDocument = curDoc_;
            PointEntry WorkingObject = new PointEntry(ui_parameters, NumbDlg._dInfo_);
            WorkingObject.isSelected = NumbDlg.IsSelected;
            WorkingObject.NumbPointsHDandEP();
            DocLock.Dispose();
        }
        #endregion

        #region AutoCAD Commands
        [CommandMethod("GTPS_Export", CommandFlags.Session
                            | CommandFlags.NoBlockEditor)]
        public void ExportPts()
        { 
            // The context is created before the security check and later holds the dialog, the
            // image writer and the image callbacks.
            ExportContext context = new ExportContext();

            if (!ModuleSecurity.GTPS_Verify()) return;

            string curDocName = curDoc_.Name;
            ProgressLogger RegenDrawing = new ProgressLogger(curDocName);
            RegenDrawing.Log("Getting Current UCS settings");
            // The user's UCS is saved here and restored on cancel, on declining the duplicate
            // warning, and after the export.
            Matrix3d MyCoord = curDoc_.Editor.CurrentUserCoordinateSystem;
            RegenDrawing.Log("Setting UCS to world");
            Matrix3d matWCS = Matrix3d.Identity;
            // Setting the identity matrix makes the editor work in world coordinates while points
            // are gathered and exported.
            curDoc_.Editor.CurrentUserCoordinateSystem = matWCS;

            context.dlg = new ExportDialog(curDoc_);
            RegenDrawing.Log("Searching for last point numbers");
            BlockDataReader _cnxTool = new BlockDataReader(curDoc_);
            // Each known key found in the stored export items turns on the matching option in the
            // dialog; keys that are absent leave the dialog defaults unchanged.
            var _getLastItems = _cnxTool.GetExportItems();
            if (_getLastItems.Count > 0)
            {
                if (_getLastItems.ContainsKey(BlockDataReader.LastTableExportRange))
                {
                    context.dlg.StartLocation = true;

                }
                if (_getLastItems.ContainsKey(BlockDataReader.LastTableViewRange))
                {
                    context.dlg.CurrentLocation = true;
                }
                if (_getLastItems.ContainsKey(BlockDataReader.LastTableSelRange))
                {
                    context.dlg.Selection = true;
                }
                if (_getLastItems.ContainsKey(BlockDataReader.LastTableNameSearchRange))
                {
                    context.dlg.NumberSearch = true;
                }
                if (_getLastItems.ContainsKey(BlockDataReader.LastTableNameSearchRange2))
                {
                    context.dlg.NumberSearch2 = true;
                }
                if (_getLastItems.ContainsKey(BlockDataReader.LastTableMinMaxRange))
                {
                    context.dlg.NumberRange = true;
                }
                if (_getLastItems.ContainsKey(BlockDataReader.LastTableNameVsRange))
                {
                    context.dlg.VessNumbersCompare = true;
                }
            }
            
            // retrieve the last used UCS name
            string sLastUcs = GTPSupportMethods.JMF_RemoveAccent(_cnxTool.GetLastUcsName());
            if (!string.IsNullOrEmpty(sLastUcs))
            {
                bool ucsFound = false;
                // The stored UCS name is used only if GetUcsMatrix reports it still exists. The
                // matrix is kept as an object and later cast back to Matrix3d.
                object ucsMatrix = BlockInserter.GetUcsMatrix(curDoc_, sLastUcs, ref ucsFound);
                if (ucsFound)
                {
                    context.dlg.UCS2Export = sLastUcs;
                    context.dlg.MyCoords = ucsMatrix;
                }
            }

            // The job name is the text after the last backslash with its last four characters
            // removed. For example, "Site1.dwg" becomes "Site1". A file name shorter than four
            // characters would make Substring throw.
            string jobLocation = curDocName.Substring(curDocName.LastIndexOf(@"\") + 1);
            context.dlg.pVariables.NoteText = GTPSupportMethods.JMF_RemoveAccent(jobLocation.Substring(0, jobLocation.Length - 4));

            // retrieve the users default export path stored in the drawing
            TypedValue defPathValue = _cnxTool.ReadValue("DefExportPath", System.TypeCode.String);
            // Convert.ToString turns a missing stored value into an empty string, which triggers
            // the fallback below.
            string sDefDocPath = GTPSupportMethods.JMF_RemoveAccent(Convert.ToString(defPathValue.Value));
            // ensure a default path is available for the export file(s)
            if (sDefDocPath == "")
            {
                // The fallback is the folder that holds the active drawing.
                sDefDocPath = Path.GetDirectoryName(Path.GetFullPath(ActiveDocumentProvider.Get().Name));
            }

            // set export location
            if (sDefDocPath != "")
            {
                // A stored path that no longer exists is ignored, so the dialog keeps its own
                // location.
                if (Directory.Exists(sDefDocPath))
                {
                    context.dlg.pVariables.SystemCode = sDefDocPath;
                    context.dlg.DefDwgWorkingDir = sDefDocPath;
                }
            }
            // Insunits values up to 3 (Undefined, Inches, Feet, Miles) give scale 1; any other
            // unit, such as Millimeters, gives 3.
            context.dlg.pVariables.Scale = (int)curDoc_.Database.Insunits <= 3 ? 1 : 3;

            // The dialog is seeded with the current point entities before it is shown, so its
            // lists are populated when it opens.
            SelectionSet ObjIds = context.dlg.pVariables.GetEntPoints();
            context.dlg.pVariables.SetEntPoints(ObjIds);

            System.Windows.Forms.DialogResult dr = context.dlg.ShowDialog();
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                if (context.dlg.ContinueExport == true)
                {
                    // When the dialog asks to continue, events are subscribed first. If
                    // DupesResolved is still false, answering No restores the UCS and ends the
                    // command.
                    EventSubscriber.Subscribe(this);
                    if (!DupesResolved)
                    {
                        if (System.Windows.Forms.MessageBox.Show("You did not resolve all duplicate points, would you still like to continue with Export of points?",
                            "Continue Export?", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                        {
                            curDoc_.Editor.CurrentUserCoordinateSystem = MyCoord;
                            RegenDrawing.Log("Return UCs to users settings");
                            return;
                        }
                    }
                }
                ProjectData ui_parameters = context.dlg.pVariables;
                bool crossFiltered = false;
                if (context.dlg.CrossFilter != null)
                {
                    int allcontrolpoints = context.dlg.CrossFilter.pCrossListSelection.Count;
                    if (allcontrolpoints > 0) // only include selected cross points in filter
                    {
                        crossFiltered = true;
                        // The loop walks backwards so that RemoveAt does not shift entries still
                        // to be visited. With five points, removing index 3 leaves indexes 2 to 0
                        // in place.
                        for (int p = ui_parameters.LocationPoints.Count - 1; p >= 0; p--)
                        {
                            if (!context.dlg.CrossFilter.pCrossListSelection.Contains(ui_parameters.LocationPoints[p]))
                                ui_parameters.LocationPoints.RemoveAt(p);
                        }
                        // A modified project re-prompts for INSERT entities. A locked project adds
                        // regex block-name criteria, and the filtered result replaces the point
                        // set.
                        if (ui_parameters.IsModified)
                        {
                            TypedValue[] acTypValLP = new TypedValue[] { new TypedValue((int)DxfCode.Start, "INSERT") };
                            if (ui_parameters.IsLocked)
                            { 
                                string[] blockNamesinc = { };
                                acTypValLP = BlockInserter.GetRegExSelectionSetCriteria(acTypValLP,ref blockNamesinc,false);
                            }
                            SelectionFilter cp_filter = new SelectionFilter(acTypValLP);
                            // Value is null when the selection prompt does not succeed; ss_export
                            // is checked for null further down before its ids are read.
                            ObjIds = curDoc_.Editor.GetSelection(cp_filter).Value;
                            ui_parameters.SetFilteredEntPoints(ObjIds);
                        }
                    }
                }
                // Without a cross filter, a modified project discards its location points and
                // rebuilds them from a fresh selection.
                if (!crossFiltered && ui_parameters.IsModified)
                {
                    ui_parameters.LocationPoints.Clear();
                    TypedValue[] acTypValLP = new TypedValue[] { new TypedValue((int)DxfCode.Start, "INSERT") };
                    if (ui_parameters.IsLocked)
                    {
                        string[] blockNamesinc = { };
                        acTypValLP = BlockInserter.GetRegExSelectionSetCriteria(acTypValLP,ref blockNamesinc,false);
                    }
                    SelectionFilter cp_filter = new SelectionFilter(acTypValLP);
                    ObjIds = curDoc_.Editor.GetSelection(cp_filter).Value;
                    ui_parameters.SetEntPoints(ObjIds);
                }
                
                bool crossRead = context.dlg.ShowFile;
                // A changed export folder is saved to the drawing unless it is the block folder.
                // Writing needs a document lock because the command runs in session context.
                if (ui_parameters.SystemCode != sDefDocPath)
                {
                    if (ui_parameters.SystemCode != BlockInserter.BlockFolder)
                    {
                        DocumentLock DocLock = curDoc_.LockDocument();
                        _cnxTool.WriteValue("DefExportPath", new TypedValue(18, ui_parameters.SystemCode));
                        DocLock.Dispose();
                    }
                }
                // The chosen UCS is saved only when it differs from the one read at start, so the
                // next export can preselect it.
                if (context.dlg.UCS2Export != sLastUcs)
                {
                    DocumentLock DocLock = curDoc_.LockDocument();
                    _cnxTool.WriteValue(BlockDataReader.LastUcsKey, new TypedValue(18, context.dlg.UCS2Export));
                    DocLock.Dispose();
                }
                RegenDrawing.Log("Writing points out to file");
                // Control points come from the provider's selection when the project is
                // unmodified, and from the re-prompted set otherwise. Only blocks that
                // CreateBuildingControlPointFromBlk accepts are added.
                if (ui_parameters.IsReady == true)
                {
                    SelectionSet ss_export;
                    if (!ui_parameters.IsModified)
                        ss_export = SelectionProvider.GetSelectionSet(curDoc_);
                    else
                        ss_export = ObjIds;
                    if (ss_export != null)
                    {
                        ObjectId[] cpIds = ss_export.GetObjectIds();
                        for (int cp = 0; cp < cpIds.Length; cp ++)
                        {
                            ObjectId cpd = cpIds[cp];
                            BuildingControlPoint hdCP = new BuildingControlPoint();
                            if (hdCP.CreateBuildingControlPointFromBlk(cpd,curDoc_,true))
                                ui_parameters.ControlPoints.Add(hdCP);
                        }
                    }
                }
                if (context.dlg.MyCoords != null)
                {
                    // The transform applies only when the chosen UCS is "World" and a matrix was
                    // resolved. It changes the Location of each location point and control point
                    // in place before export.
                    if (context.dlg.UCS2Export == "World") // scale the points back to world for output!
                    {
                        Matrix3d scaleback = (Matrix3d)context.dlg.MyCoords;

                        foreach (LocationPoint pt in ui_parameters.LocationPoints)
                        {
                            Point3d ptP = pt.Location;
                            pt.Location = ptP.TransformBy(scaleback);

                        }
                        foreach (BuildingControlPoint cp in ui_parameters.ControlPoints)
                        {
                            Point3d ptP = cp.Location;
                            cp.Location = ptP.TransformBy(scaleback);
                        }
                    }
                }

                // The export runs only when at least one location or control point is left after
                // filtering.
                if (ui_parameters.LocationPoints.Count > 0 || ui_parameters.ControlPoints.Count > 0)
                {
                    if (ui_parameters.RunExportProcess())
                    {
                        // The summary appears only when no follow-on writer will open, and it
                        // lists only the point kinds with a nonzero count.
                        if (!context.dlg.ExportJobImage && !context.dlg.ExportDxfPoints && !context.dlg.ExportTextPoints)
                        {
                            string finishtips = "Export finished!\n";
                            if (ui_parameters.ControlPoints.Count > 0)
                                finishtips = finishtips
                                    + "Control Points: " + Convert.ToString(ui_parameters.ControlPoints.Count) + "\n";
                            if (ui_parameters.LocationPoints.Count > 0)
                                finishtips = finishtips
                                    + "Location Points: " + Convert.ToString(ui_parameters.LocationPoints.Count);
                            var finishdialog = System.Windows.Forms.MessageBox.Show(finishtips);
                        }
                    }
                }
                else if (ui_parameters.Systems.Count > 0 || ui_parameters.IsReady)
                {
                    var notsel = System.Windows.Forms.MessageBox.Show("No Location Points/Control Points matching the selected filters were found.");
                }

                // The UCS is restored before the DXF, text and image dialogs open, so those
                // dialogs see the user's settings.
                curDoc_.Editor.CurrentUserCoordinateSystem = MyCoord; //restore the users UCS settings
                RegenDrawing.Log("Return UCs to users settings");
                if (crossRead)
                {
                    RegenDrawing.Log("Creating DXF file");
                    // Only export format 2 writes a small .lmp file in the export folder whose
                    // [CNX] and [DXF] sections name the project's .cnx and .dxf files. Any failure
                    // while writing it is swallowed, so the DXF dialog still opens.
                    if (RegistryReader.GetExportFormat(ActiveDocumentProvider.Get()) == 2)
                    {
                        try
                        {
                            using (StreamWriter crsStream = File.CreateText(ui_parameters.SystemCode
                                + (ui_parameters.SystemCode.EndsWith(@"\") ? "" : @"\") + ui_parameters.NoteText + ".lmp"))
                            {
                                crsStream.WriteLine("[CNX]");
                                crsStream.WriteLine("ProjectName=" + ui_parameters.NoteText + ".cnx");
                                crsStream.WriteLine("[DXF]");
                                crsStream.WriteLine("PathName=" + ui_parameters.NoteText + ".dxf");
                            }
                        }
                        catch (System.Exception) { }
                    }
                    // Dialog state is reset before DxfExportOptions is shown with the document and
                    // the chosen UCS name.
                    DialogResetter.Reset();
                    DxfExportOptions dxfCmd1 = new DxfExportOptions 
                    { dxfwrkng = curDoc_, dxfUcsName = context.dlg.UCS2Export }; 
                    dxfCmd1.ShowDialog(AppWinIntPtr);
                }
                if (context.dlg.ExportTextPoints && (ui_parameters.LocationPoints.Count > 0 || ui_parameters.ControlPoints.Count > 0))
                {
                    TextPointWriter pointWriter = new TextPointWriter();
                    pointWriter.SetProjectName(ui_parameters.NoteText);
                    // The path is the export folder, a backslash only if one is missing, the job
                    // name, and an extension. Format 3 forces "pnt"; for example, folder "Out",
                    // job "Site1" and format 3 give "Out\Site1.pnt". Other formats use the
                    // provider's extension.
                    string outputFile = ui_parameters.SystemCode
                        + (ui_parameters.SystemCode.EndsWith(@"\") ? "" : @"\") + ui_parameters.NoteText + "."
                        + (RegistryReader.GetExportFormat(ActiveDocumentProvider.Get()) != 3 ?
                            ExtensionProvider.GetExtension(ActiveDocumentProvider.Get()) : "pnt");
                    if (File.Exists(outputFile))
                    {
                        // If the file already exists, it is loaded with the project scale so the
                        // writer shows the existing content.
                        pointWriter.LoadFile(outputFile, context.dlg.pVariables.Scale);
                    }
                    pointWriter.ShowDialog(AppWinIntPtr);
                }
                if (context.dlg.ExportDxfPoints && (ui_parameters.LocationPoints.Count > 0 || ui_parameters.ControlPoints.Count > 0))
                {
                    DxfPointWriter dxfWriter = new DxfPointWriter();
                    dxfWriter.SetProjectName(ui_parameters.NoteText);
                    // The name is built the same way, except that a "hexml" extension, in any
                    // letter case, is written as "xml".
                    string dxfFile = ui_parameters.SystemCode
                        + (ui_parameters.SystemCode.EndsWith(@"\") ? "" : @"\") + ui_parameters.NoteText + "."
                        + (RegistryReader.GetExportFormat(ActiveDocumentProvider.Get()) != 3 ?
                            (ExtensionProvider.GetExtension(ActiveDocumentProvider.Get()).ToLower() == "hexml" ?
                                "xml" : ExtensionProvider.GetExtension(ActiveDocumentProvider.Get())) : "pnt");
                    if (File.Exists(dxfFile))
                    {
                        dxfWriter.LoadFile(dxfFile);
                    }
                    dxfWriter.ShowDialog(AppWinIntPtr);
                }
                if (context.dlg.ExportJobImage && (ui_parameters.LocationPoints.Count > 0 || ui_parameters.ControlPoints.Count > 0))
                {
                    // The image writer gets its file-resolution callbacks from the context, so
                    // image and thumbnail paths are settled by ExportContext and not by the
                    // writer.
                    context.imageWriter = new JobImageWriter();
                    context.createJobThumbnailImageFn = new Func<string, uint, uint, bool>(context.CreateJobThumbnailImage);
                    context.imageWriter.ImageFileHandler = new Func<string, Maybe<FileInfo>, FileInfo, Union2<Maybe<FileInfo>, System.Exception>>(context.ResolveImageFile);
                    context.imageWriter.ThumbnailFileHandler = new Func<string, Maybe<FileInfo>, FileInfo, Union2<Maybe<FileInfo>, System.Exception>>(context.ResolveThumbnailFile);
                    context.imageWriter.SetJobName(context.dlg.pVariables.NoteText);
                    context.imageWriter.ShowDialog(AppWinIntPtr);
                }
            }
            else
            {
                // Cancelling the dialog only restores the user's UCS; nothing is written back to
                // the drawing.
                curDoc_.Editor.CurrentUserCoordinateSystem = MyCoord;
            }
        }
        #endregion
    }
}
