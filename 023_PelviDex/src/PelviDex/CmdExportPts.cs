/*
 * Runs a licensed Revit command that opens a point-export setup dialog, prefilled from settings
 * stored in the project and from application defaults. It then filters and transforms the chosen
 * points and control points, and hands the result to one or more follow-up forms. Execute stores
 * the command data in m_revit before calling ExportPts. ExportPts and the callbacks it attaches to
 * the Hilti job form all read the active document through that field. The job form's callbacks
 * outlive the command. They route UI work through the form's thread and queue exports through the
 * application's external event.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using JalreTec;
using SharedUtils;
using Support;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using DRADATOR.ModelRev;

namespace PelviDex
{
    /// <summary>
    /// Manual transaction mode means Revit opens no transaction for this command, so Execute opens
    /// and ends its own.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CmdExportPts : IExternalCommand
    {
        /// <summary>
        /// Set at the start of Execute and read later by ExportPts and by the job-form lambdas,
        /// which can run after Execute has returned.
        /// </summary>
        private ExternalCommandData m_revit;
        private string m_errorMessage = " ";
        public CmdExportPts()
        {
            
        }
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // The license is checked before any transaction opens, so an unlicensed run fails
            // without touching the document.
            bool isAccessGranted = RevitMainApp.ModuleSecurity.IsLicensed();

            if (!isAccessGranted)
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            m_revit = cmdData;
            Result exportPtsResult = Result.Succeeded;

            // The whole export, including the project-parameter saves in ExportPts, runs inside
            // this transaction, so a rollback also discards any export path or location name
            // stored during the run.
            using (Transaction trans = new Transaction(m_revit.Application.ActiveUIDocument.Document))
            {
                trans.Start("Export Points");

                try
                {
                    if (!ExportPts())
                    {
                        msg = m_errorMessage;
                        exportPtsResult = Result.Failed;
                    }

                    exportPtsResult = Result.Succeeded;
                }
                catch (Exception ex)
                {
                    // Any exception thrown inside ExportPts lands here, for example Revit's
                    // cancellation exception when the user aborts PickObjects. The result becomes
                    // Failed and the transaction is rolled back.
                    msg = ex.Message;
                    exportPtsResult = Result.Failed;
                }

                // Commit or rollback depends only on the final value of exportPtsResult.
                if (exportPtsResult == Result.Succeeded)
                {
                    trans.Commit();
                }
                else
                {
                    TransactionStatus status = trans.RollBack();
                }
            }

            return exportPtsResult;
        }
        public bool ExportPts()
        {
            Document doc = m_revit.Application.ActiveUIDocument.Document;

            if (RevitConstants.IsModelInCloud(doc))
            {
                doc.Save();
            }

            FrmExportSetup form = new FrmExportSetup(doc);
            ProjectParameterWriter bldCoordSetup = new ProjectParameterWriter(doc);
            // Only the presence of each key matters here. The integer values in the dictionary are
            // not read, and each key found switches the matching form option on.
            Dictionary<string, int> setVals = bldCoordSetup.GetSettings();

            if (setVals.Count > 0)
            {
                if (setVals.ContainsKey(ProjectParameterWriter.chkSurvPtKey))
                {
                    form.useSurveyPoint = true;
                }
                if (setVals.ContainsKey(ProjectParameterWriter.chkProjPtKey))
                {
                    form.useProjectPoint = true;
                }
                if (setVals.ContainsKey(ProjectParameterWriter.chkProjNorthKey))
                {
                    form.useProjNorth = true;
                }
                if (setVals.ContainsKey(ProjectParameterWriter.swSurvPtKey))
                {
                    form.swSurvPt = true;
                }
                if (setVals.ContainsKey(ProjectParameterWriter.rdSharedKey))
                {
                    form.selectRelSharedOption = true;
                }
                if (setVals.ContainsKey(ProjectParameterWriter.rdInternalKey))
                {
                    form.selectRelInternalOption = true;
                }
                if (setVals.ContainsKey(ProjectParameterWriter.rdGridKey))
                {
                    form.selectRelGridOption = true;
                }
            }

            // Takes the text after the last backslash. If PathName has none, LastIndexOf gives -1,
            // the start index becomes 0 and the whole string is kept. An unsaved document yields
            // an empty name.
            string docName = doc.PathName.Substring(doc.PathName.LastIndexOf("\\") + 1);

            if (!docName.IsNullOrEmpty() && docName.Length > 4)
            {
                // Drops the last four characters as the extension, so "Tower.rvt" becomes "Tower".
                // Names of four characters or fewer fall back to "UnNamed".
                form.exportPts.fileName = docName.Substring(0, docName.Length - 4).Trim();
            }
            else
            {
                form.exportPts.fileName = "UnNamed";
            }

            // An export path stored in the project takes priority. The application-wide default is
            // used only when the stored value is an empty string.
            string relProjectPath = (string)bldCoordSetup.GetValue("DefExportPath", TypeCode.String);

            if (relProjectPath == "")
            {
                relProjectPath = Properties.Settings.Default.DefaultExportPath;
            }

            if (relProjectPath != "")
            {
                // A stored or default path is applied only if the folder still exists. Otherwise
                // the form keeps its own location.
                if (Directory.Exists(relProjectPath))
                {
                    form.exportPts.fileLocation = relProjectPath;
                    form.fileLocation = relProjectPath;
                }
            }
            string exportLoc = (string)bldCoordSetup.GetValue(ProjectParameterWriter.ExportLocationKey, TypeCode.String);

            if (!exportLoc.IsNullOrEmpty())
            {
                // A stored location name is resolved against the document. If no location of that
                // name is found, the form's location is left unset.
                object currLocation = RevitConstants.GetLocationOfName(doc, exportLoc);

                if (currLocation != null)
                {
                    form.locationName = exportLoc;
                    form.location = currLocation;
                }
            }
            else
            {
                ProjectLocation activeLocation = doc.ActiveProjectLocation;

                if (activeLocation != null)
                {
                    // With no stored location, the active project location is wrapped as a
                    // SiteTransform so the form and the transform step below can treat it like any
                    // other site location.
                    object loc = new SiteTransform(activeLocation);

                    form.locationName = activeLocation.Name;
                    form.location = loc;
                }
            }
            form.exportPts.GetSettingsValues();
            // Point type is forced to 1 for the dialog, after GetSettingsValues has loaded the
            // other exporter settings.
            form.exportPts.pntType = 1;
            DialogResult result = form.ShowDialog();

            if (result != DialogResult.OK)
            {
                // Cancelling returns true, so Execute commits a transaction in which nothing has
                // been saved yet.
                return true;
            }

            PointExporter exportPts = form.exportPts;

            if (form.cpFilters != null)
            {
                if (form.cpFilters.selectedPntFilter.Count > 0)
                {
                    // Iterating backwards keeps indices valid while RemoveAt shifts later items
                    // down. Filtering applies only when at least one point filter was selected.
                    for (int cp = exportPts.CPList.Count - 1; cp >= 0; cp--)
                    {
                        if (!form.cpFilters.selectedPntFilter.Contains(exportPts.CPList[cp]))
                        {
                            exportPts.CPList.RemoveAt(cp);
                        }
                    }
                }
            }

            if (form.dupPntSPPP)
            {
                // The duplicate count is taken before the unresolved-duplicates prompt. A count
                // above -1 later triggers a refresh of every point's string from its element.
                int countDupPoints = PointConversion.GetCountPointsFromListOfCentroids(m_revit.Application.ActiveUIDocument); 

                if (!Globals.DupPntIDsChecked)
                {
                    DialogResult dialogResult = MessageBox.Show("You did not resolve all duplicate points, would you still like to continue with Export of points?", "Continue Export?", MessageBoxButtons.YesNo);

                    // Choosing No ends the export early with true, before any settings are saved
                    // or files written.
                    if (dialogResult != DialogResult.Yes)
                    {
                        return true;
                    }
                }

                if (countDupPoints > -1)
                {
                    for (int row = 0; row < exportPts.CPList.Count(); row++)
                    {
                        exportPts.CPList[row].UpdatePointStringFromElement(doc);
                    }
                }
            }

            bool relToProjInt = form.relToProjInt;

            exportPts.pntType = form.exportPts.pntType;
            // The export type comes from application settings, not from the dialog.
            exportPts.exportType = Properties.Settings.Default.ExportType;

            // The export path is written back to the project only when it differs from the value
            // read earlier. Each change saves the parameters immediately, so two changes cause two
            // saves.
            if (exportPts.fileLocation != relProjectPath)
            {
                //saving settings
                bldCoordSetup.Set("DefExportPath", TypeCode.String, exportPts.fileLocation);
                bldCoordSetup.Save(doc);
            }

            if (form.locationName != exportLoc)
            {
                //saving settings
                bldCoordSetup.Set(ProjectParameterWriter.ExportLocationKey, TypeCode.String, form.locationName);
                bldCoordSetup.Save(doc);
            }

            List<Element> elemToExportList = new List<Element>();

            if (exportPts.limitToSelected)
            {
                // The filter is built over the current point list, so picking is limited to
                // elements that passed the dialog's filters. UpdateForselectedAndCheckAllFilters
                // then narrows the exporter to the picked elements.
                ISelectionFilter selFilter2025 = new PointSelectionFilter(doc, true, exportPts.CPList);
                IList<Reference> refPoints = m_revit.Application.ActiveUIDocument.Selection
                    .PickObjects(ObjectType.Element, selFilter2025, 
                    "Select Points to be included in export (Note that fencing will select the parent family of nested points, if you want individual points in a family they must be clicked on):");
                RevitConstants.AddElementsFromReferences(refPoints, doc, ref elemToExportList);
                
                exportPts.UpdateForselectedAndCheckAllFilters(elemToExportList, exportPts.CPList.GetVisibilityFilters());
            }

            if (exportPts.incControl) { 
                List<Element> listControlPoints = new();

                if (exportPts.limitToSelected) 
                { 
                    // When export is limited to the selection, the picked elements themselves are
                    // tried as control-point blocks. Otherwise all control-point blocks in the
                    // document are collected.
                    listControlPoints = elemToExportList;
                }
                else
                {
                    listControlPoints = BuildingControlPoint.GetBlocks(doc, true);
                }
                if (listControlPoints != null) { 
                    foreach (Element elemController in listControlPoints)
                    {
                        BuildingControlPoint ctrlPoint = new();
                        // Elements that cannot be turned into a control point return false and are
                        // skipped, so the picked list may hold ordinary points without effect
                        // here.
                        bool exists = ctrlPoint.CreateBuildingControlPointFromBlk(elemController, doc, true);

                        if (exists)
                        {
                            exportPts.bldControlPts.Add(ctrlPoint);
                        }
                    }
                }
            }

            if (form.location != null)
            {
                // The project-internal option leaves coordinates untouched. Every other location
                // converts each point through the chosen transform.
                if (form.locationName != "Relative(Project Internal)")
                {
                    SiteTransform siteTransform = form.location as SiteTransform;
                    Autodesk.Revit.DB.Transform transformToInternal = form.location as Autodesk.Revit.DB.Transform;
                    // form.location holds either a SiteTransform or a Revit Transform. The `as`
                    // casts tell them apart, and a non-SiteTransform is treated as the internal
                    // transform.
                    bool isInternal = siteTransform == null;

                    foreach (var pt in exportPts.CPList)
                    {
                        Point3D pt3d;

                        if (isInternal) { 
                            pt3d = RevitConstants.TransformPoint(transformToInternal, new Point3D(
                                pt.Location.X, 
                                pt.Location.Y, 
                                pt.Location.Z), false);
                        }
                        else
                        {
                            pt3d = RevitConstants.TransformPoint(siteTransform, new Point3D(
                                pt.Location.X,
                                pt.Location.Y,
                                pt.Location.Z), false);
                        }

                        // Locations are overwritten in place, so every later step, including
                        // record generation for the Hilti callbacks, sees the transformed
                        // coordinates.
                        pt.Location = new XYZ(pt3d.X, pt3d.Y, pt3d.Z);
                    }

                    // Control points get the same transform as location points so both sets share
                    // one coordinate system.
                    foreach (var pt in exportPts.bldControlPts)
                    {
                        Point3D pt3d;

                        if (isInternal)
                        {
                            pt3d = RevitConstants.TransformPoint(transformToInternal, new Point3D(
                            pt.Location.X, 
                            pt.Location.Y, 
                            pt.Location.Z), false);
                        }
                        else
                        {
                            pt3d = RevitConstants.TransformPoint(siteTransform, 
                                new Point3D(pt.Location.X,
                                pt.Location.Y, 
                                pt.Location.Z), false);
                        }

                        pt.Location = new XYZ(pt3d.X, pt3d.Y, pt3d.Z);
                    }
                }
            }

            if (exportPts.CPList.Count() > 0 || exportPts.bldControlPts.Count() > 0) { 
                // The summary box appears only when SettingsSuccess returns true and no follow-up
                // form will open. For example, 2 control points and 0 location points shows only
                // the "Control Points: 2" line.
                if (exportPts.SettingsSuccess() 
                    && (!form.outputHiltiJob) 
                    && (!form.xmlToHp600Folder) 
                    && (!form.outputHXML))
                {
                    var messageResult = MessageBox.Show("Export finished!\n" 
                            + ((exportPts.bldControlPts.Count() > 0) ? "Control Points: " + exportPts.bldControlPts.Count() + "\n" : string.Empty) 
                            + ((exportPts.CPList.Count() > 0) ? "Location Points: " + exportPts.CPList.Count() : string.Empty));

                }
            }
            else
            {
                MessageBox.Show("No Location Points/Control Points matching the selected filters were found.");
            }

            // Stays empty unless the relative-to-project-internal option is on. Each follow-up
            // form attaches the log only if this path names an existing file.
            string LogHXML = string.Empty;

            if (relToProjInt)
            {
                LogHXML = RevitConstants.CallRelativeToProjectInternal(doc, exportPts, form.locationName);
            }
            if (form.outputHXML && (exportPts.CPList.Count() > 0 || exportPts.bldControlPts.Count() > 0))
            {
                HDLPoint tz = new HDLPoint();

                tz.CreatePoints(exportPts.fileName);

                if (relToProjInt && File.Exists(LogHXML))
                {
                    tz.AdditionalLog(LogHXML);
                }

                // For example, a location "C:\Out" and name "Tower" give "C:\Out\Tower.pnt" when
                // ExportFormat is 3, and "C:\Out\Tower." plus the configured extension otherwise.
                // A trailing backslash on the folder is not doubled.
                string filePath = exportPts.fileLocation + (exportPts.fileLocation.EndsWith("\\") ? "" : "\\") + exportPts.fileName + "." 
                    + ((Properties.Settings.Default.ExportFormat != 3L) ? Properties.Settings.Default.ExportExtension : "pnt");

                if (File.Exists(filePath))
                {
                    // The point viewer loads the file only if the exporter actually wrote it. It
                    // is shown modally, so the command waits here until it closes.
                    tz.LoadPoints(filePath, exportPts.pntType);
                }

                IWin32Window owner = NativeWindow.FromHandle(Process.GetCurrentProcess().MainWindowHandle);
                tz.ShowDialog(owner);
            }

            if (form.xmlToHp600Folder && (exportPts.CPList.Count() > 0 || exportPts.bldControlPts.Count() > 0))
            {
                Hp600XML xmlForm = new Hp600XML();

                xmlForm.CreatePoints(exportPts.fileName);

                if (relToProjInt)
                {
                    if (File.Exists(LogHXML))
                    {
                        xmlForm.AdditionalLog(LogHXML);
                    }
                }

                // The same path rule as above, except that a configured "hexml" extension is
                // looked up as ".xml" for this form.
                string xmlLocation = exportPts.fileLocation + (exportPts.fileLocation.EndsWith("\\") ? "" : "\\") + exportPts.fileName + "." 
                    + ((Properties.Settings.Default.ExportFormat != 3L) 
                        ? ((Properties.Settings.Default.ExportExtension.ToLower() == "hexml") ? "xml" : Properties.Settings.Default.ExportExtension) 
                        : "pnt");

                if (File.Exists(xmlLocation))
                {
                    xmlForm.ImportXML(xmlLocation);
                }

                IWin32Window owner = NativeWindow.FromHandle(Process.GetCurrentProcess().MainWindowHandle);
                // Shown modeless, so the command continues and returns while this form stays open.
                xmlForm.Show(owner);
            }

            if (form.outputHiltiJob && (exportPts.CPList.Count() > 0 || exportPts.bldControlPts.Count() > 0))
            {
                HiltiJobForm jobForm = new HiltiJobForm();

                // The thumbnail callback may be called off the form's thread. BeginInvoke runs the
                // image export on the form's thread and EndInvoke blocks until that export has
                // finished, so the file exists before true is returned.
                Func<string, uint, uint, bool> createJobThumbnailImageFn = (filename, width, height) =>
                {
                    IAsyncResult thumbnailResult = jobForm.BeginInvoke(new Action(() =>
                    {
                        ImageExportOptions imageOptions = new ImageExportOptions
                        {
                            ExportRange = ExportRange.CurrentView,
                            FilePath = filename,
                            FitDirection = FitDirectionType.Horizontal,
                            ImageResolution = ImageResolution.DPI_150,
                            PixelSize = (int)width,
                            ShouldCreateWebSite = false,
                            ViewName = m_revit.Application.ActiveUIDocument.Document.ActiveView.Name,
                            HLRandWFViewsFileType = ImageFileType.PNG,
                            ShadowViewsFileType = ImageFileType.PNG,
                            ZoomType = ZoomFitType.FitToPage
                        };

                        m_revit.Application.ActiveUIDocument.Document.ExportImage(imageOptions);
                    }));
                    jobForm.EndInvoke(thumbnailResult);

                    return true;
                };

                jobForm.ExportHiltiFileFn = (jobName, drawingFile, outputFile) =>
                {
                    if (!outputFile.Exists)
                    {
                        // An empty Maybe tells the job form that nothing was exported when the
                        // output file is absent.
                        return default(Maybe<FileInfo>);
                    }

                    // Records are built with point type 3, and the previous type is restored right
                    // after. The exporter's own setting therefore survives for later calls from
                    // the same form.
                    int prevPntType = exportPts.pntType;
                    exportPts.pntType = 3;
                    List<JalreTec.HeXMLSupp.PointRec> pointRecs = exportPts.GetPointRecords();
                    exportPts.pntType = prevPntType;

                    Func<string, Maybe<string>> promptJobName = defaultValue =>
                    {
                        Maybe<string> whichJob = default(Maybe<string>);

                        // The name prompt is marshalled onto the form's thread and awaited.
                        // whichJob is captured by the lambda and read only after EndInvoke
                        // returns.
                        IAsyncResult promptResult = jobForm.BeginInvoke(new Action(() =>
                        {
                            string enteredName = UserPrompt.CustomInput("Enter Job Name.", "Job Name", defaultValue ?? "");

                            // A blank or whitespace-only entry yields an empty Maybe rather than
                            // an empty job name.
                            if (!string.IsNullOrWhiteSpace(enteredName))
                            {
                                whichJob = new Maybe<string>(enteredName);
                            }
                            else
                            {
                                whichJob = default(Maybe<string>);
                            }
                        }));
                        jobForm.EndInvoke(promptResult);

                        return whichJob;
                    };

                    // The options file is expected beside the executing assembly, resolved to a
                    // full path first.
                    string optionsXmlFile = Path.Combine(Path.GetDirectoryName(new FileInfo(Path.GetFullPath(Assembly.GetExecutingAssembly().Location)).FullName), "HiltiOptions.xml");

                    return HiltiUtils.WriteHpl30(outputFile.FullName, pointRecs, drawingFile, promptJobName, optionsXmlFile, createJobThumbnailImageFn);
                };

                IntPtr mainHandle = Process.GetCurrentProcess().MainWindowHandle;
                IWin32Window iWin = NativeWindow.FromHandle(mainHandle);

                jobForm.ExportPointFileFn = (jobName, drawingFile, outputFile) =>
                {
                    int prevPntType = exportPts.pntType;
                    exportPts.pntType = 3;
                    List<JalreTec.HeXMLSupp.PointRec> pointRecs = exportPts.GetPointRecords();
                    exportPts.pntType = prevPntType;

                    Func<List<string>, Maybe<string>> selectJob = listOfJobs =>
                    {
                        Maybe<string> whichJob = default(Maybe<string>);

                        IAsyncResult selectResult = jobForm.BeginInvoke(new Action(() =>
                        {
                            ListSelectionOptions jobSelector = new ListSelectionOptions();
                            jobSelector.visibleItemCount = 20;
                            // "Create new job" is always the first entry. The existing jobs passed
                            // in by UpdateHpl30 follow it.
                            jobSelector.items.Add("Create new job");
                            jobSelector.items.AddRange(listOfJobs);
                            jobSelector.Text = "Select Job:";

                            DialogResult selectorResult = jobSelector.ShowDialog(iWin);

                            // If the user closes the selector without picking anything, whichJob
                            // stays empty. Picking "Create new job" instead asks for a name, and a
                            // blank answer also gives an empty result.
                            if (jobSelector.selectedItems.Count > 0)
                            {
                                string selectedJob = jobSelector.selectedItems[0];

                                if (selectedJob == "Create new job")
                                {
                                    selectedJob = UserPrompt.CustomInput("Enter Job Name.", "Job Name", "");
                                }

                                if (!string.IsNullOrWhiteSpace(selectedJob))
                                {
                                    whichJob = new Maybe<string>(selectedJob);
                                }
                                else
                                {
                                    whichJob = default(Maybe<string>);
                                }
                            }
                        }));
                        jobForm.EndInvoke(selectResult);

                        return whichJob;
                    };

                    string optionsXmlFile = Path.Combine(Path.GetDirectoryName(new FileInfo(Path.GetFullPath(Assembly.GetExecutingAssembly().Location)).FullName), "HiltiOptions.xml");

                    // Unlike the write callback, this one does not check that the output file
                    // exists before handing it to UpdateHpl30.
                    return HiltiUtils.UpdateHpl30(outputFile.FullName, pointRecs, drawingFile, selectJob, optionsXmlFile, createJobThumbnailImageFn);
                };

                // The job form stays open after the command has returned, so each export is queued
                // through the external event and runs when Revit takes API calls again.
                jobForm.RunExportFn = export =>
                {
                    // The export is stored and the request kind set before Raise, so both are in
                    // place when the handler runs.
                    RevitMainApp.exEventHandler.jobExport = export;
                    RevitMainApp.exEventHandler.Request.Make(GridSlot.ExportJob);
                    RevitMainApp.exEvent.Raise();
                };

                // The job name defaults to the export file name, which comes from the document
                // name unless the dialog changed it.
                jobForm.SetJobName(exportPts.fileName);

                if (relToProjInt)
                {
                    if (File.Exists(LogHXML))
                    {
                        jobForm.AdditionalLog(LogHXML);
                    }
                }

                // Shown modeless with the Revit main window as owner. Its callbacks keep exportPts
                // and m_revit alive after the command ends.
                jobForm.Show(iWin);
            }

            // Reached after every export path, including ones that only opened modeless forms, so
            // Execute commits whenever no exception occurred.
            return true;
        }
    }
}
