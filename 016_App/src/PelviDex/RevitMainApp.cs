/*
 * Revit application entry point that sets up the add-in at startup and keeps static state for
 * later commands and handlers. OnStartup stores the controlled application, derives two data
 * folders from the assembly location, hooks file export, and creates the settings, the ribbon, an
 * external event for the element tracker and the BIM 360 browser. The ribbon, export and picking
 * helpers all reach Revit through that stored application, so they depend on OnStartup having run
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using EvmeVo.Entities;
using App.Singletons;

namespace PelviDex {
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public partial class RevitMainApp : IExternalApplication {
        private const string RibbonTabName = "<ribbon tab>";
        private const string FirstToggleItemName = "<first ribbon item>";
        private const string SecondToggleItemName = "<second ribbon item>";
        private const string DataFolderName = "<data folder>";
        private const string PointExportTransactionName = "<point export transaction>";
        private const string UiApplicationFieldName = "<UIApplication field>";
        private const string FileExportTransactionName = "<file export transaction>";

        /// <summary>
        /// Raising this runs ElementTracker in Revit's API context, because ExternalEvent.Create
        /// binds the event to that handler.
        /// </summary>
        public static ExternalEvent CommandEvent;
        public static ElementTrackerHandler ElementTracker;
        private static UIControlledApplication controlledApp;
        private const string PointLayoutName = "Autodesk Point Layout";
        public static AppSettings Settings;
        public static JalreTec.Bim360Browser Bim360Browser;
        /// <summary>
        /// Guards the Idling subscription, so repeated StartPointExport calls attach OnIdling only
        /// once.
        /// </summary>
        private static bool idlingRegistered;
        public static PointExportHandler PointExporter;
        public static List<SurveyPoint> pendingPoints;
        /// <summary>
        /// Counts the pending points already handed to the exporter; OnIdling compares it with the
        /// list size to detect new points.
        /// </summary>
        public static int processedCount;

        public RevitMainApp() {
        }

        public static string DataFilePath = Assembly.GetExecutingAssembly().Location;
        public static string ProjectName = "";
        public static string ProjectFolder = "";
        public static List<TrackedElement> ActiveElements = new List<TrackedElement>();

        public Result OnStartup(UIControlledApplication application) {
            // Kept in a static field because the static ribbon, export and picking helpers have no
            // other way to reach the application.
            controlledApp = application;
            FileInfo assemblyFile = new FileInfo(Assembly.GetExecutingAssembly().Location);
            // ProjectName is the data folder beside the assembly and ProjectFolder is the one in
            // its parent. For an assembly in X\Y, they are X\Y\<data folder> and X\<data folder>.
            ProjectName = Path.Combine(assemblyFile.Directory.FullName, DataFolderName);
            ProjectFolder = Path.Combine(assemblyFile.Directory.Parent.FullName, DataFolderName);
            controlledApp.ControlledApplication.FileExporting += new EventHandler<FileExportingEventArgs>(OnFileExporting);
            Settings = new AppSettings();
            Settings.Flags = 16383;
            Settings.ProjectFolder = ProjectFolder;
            CreateRibbon(application);
            ElementTracker = new ElementTrackerHandler();
            CommandEvent = ExternalEvent.Create(ElementTracker);
            Bim360Browser = new JalreTec.Bim360Browser();
            Autodesk.Revit.AdWebServicesBase webServices = new Autodesk.Revit.AdWebServicesBase();
            // The token and user name are passed as delegates, so the browser reads current values
            // whenever it calls them; the user id, by contrast, is read once here.
            Bim360Browser.Initialize(new Func<string>(webServices.GetOAuth2AccessToken), new Func<string>(webServices.GetLoginUserName), webServices.GetLoginUserId());
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application) {
            return Result.Succeeded;
        }

        /// <summary>
        /// Hides every other panel on the tab and, in the named panel, disables the first toggle
        /// item and enables the second. ApplyRibbonItemState sets the opposite state.
        /// </summary>
        public static bool ShowRibbonItems() {
            foreach (RibbonPanel panel in controlledApp.GetRibbonPanels(RibbonTabName)) {
                panel.Visible = panel.Name == Lex.PANEL_NAME;
                if (panel.Name == Lex.PANEL_NAME) {
                    foreach (RibbonItem item in panel.GetItems()) {
                        if (item.Name == FirstToggleItemName) {
                            item.Enabled = false;
                        }
                        if (item.Name == SecondToggleItemName) {
                            item.Enabled = true;
                        }
                    }
                }
            }
            return true;
        }

        public static bool ApplyRibbonItemState() {
            foreach (RibbonPanel panel in controlledApp.GetRibbonPanels(RibbonTabName)) {
                if (panel.Name == Lex.PANEL_NAME) {
                    IList<RibbonItem> items = panel.GetItems();
                    bool enabled = !Settings.IsLocked();
                    foreach (RibbonItem item in items) {
                        if (item.Name == FirstToggleItemName) {
                            item.Enabled = enabled;
                        }
                        if (item.Name == SecondToggleItemName) {
                            item.Enabled = false;
                        }
                    }
                }
                // Unlike ShowRibbonItems, this makes every panel on the tab visible, not only the
                // named one.
                panel.Visible = true;
            }
            return true;
        }

        private BitmapSource ToBitmapSource(System.Drawing.Bitmap bitmap) {
            return Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        public static void StartPointExport() {
            // Each start discards any earlier pending points and resets the counter, so OnIdling
            // begins from an empty batch.
            pendingPoints = new List<SurveyPoint>();
            processedCount = 0;
            if (!idlingRegistered) {
                controlledApp.Idling += new EventHandler<IdlingEventArgs>(OnIdling);
                idlingRegistered = true;
            }
        }

        public static void StopPointExport() {
            pendingPoints = null;
            PointExporter = null;
            if (idlingRegistered) {
                // Removing a freshly built delegate works because delegates to the same static
                // method compare equal.
                controlledApp.Idling -= new EventHandler<IdlingEventArgs>(OnIdling);
                idlingRegistered = false;
            }
        }

        private static void OnIdling(object sender, IdlingEventArgs args) {
            // This runs while subscribed, so it relies on StartPointExport having created
            // pendingPoints and on PointExporter being assigned before points arrive.
            if (pendingPoints.Count > 0) {
                if (processedCount < pendingPoints.Count) {
                    UIApplication uiApp = sender as UIApplication;
                    if (uiApp != null) {
                        Document doc = uiApp.ActiveUIDocument.Document;
                        // The counter advances before exporting, so a failed export is not retried
                        // on the next idle call. The exporter receives the whole list, not only
                        // the new points: with 3 processed and 5 pending, all 5 are exported and
                        // the counter becomes 5.
                        processedCount = pendingPoints.Count;
                        PointExporter.Points = pendingPoints;
                        // Exceptions from the transaction or the export are discarded, so Idling
                        // keeps firing.
                        try {
                            Transaction trans = new Transaction(doc);
                            TransactionStatus started = trans.Start(PointExportTransactionName);
                            PointExporter.Export(doc);
                            TransactionStatus committed = trans.Commit();
                        } catch {
                        }
                    }
                }
            }
        }

        public static void SelectElementsInView(System.Drawing.Point point, IntPtr handle, UIApplication uiApp = null, Action<List<Guid>> onSelected = null) {
            View view;
            Rectangle rect;
            double ratioX, ratioY;
            XYZ origin, diagonal;
            BoundingBoxXYZ box;
            XYZ axisX, axisY, picked;
            double depth;
            XYZ viewDirection;
            if (uiApp == null) {
                // When no UIApplication is passed, it is read by reflection from a non-public
                // instance field of the controlled application, named by UiApplicationFieldName.
                FieldInfo field = controlledApp.GetType().GetField(UiApplicationFieldName, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null) {
                    uiApp = (UIApplication)field.GetValue(controlledApp);
                }
            }
            UIDocument uiDoc = uiApp.ActiveUIDocument;
            view = uiDoc.Document.ActiveView;
            UIView uiView = ElementHelpers.GetActiveUIView(uiDoc);
            rect = uiView.GetWindowRectangle();
            // The ratios give the click's fraction of the view window. With Left 100, Right 500
            // and X 200, ratioX is 100/400 = 0.25.
            ratioX = (double)(point.X - rect.Left) / (double)(rect.Right - rect.Left);
            ratioY = (double)(point.Y - rect.Top) / (double)(rect.Bottom - rect.Top);
            IList<XYZ> corners = uiView.GetZoomCorners();
            origin = corners[0];
            diagonal = corners[1] - origin;
            box = view.get_BoundingBox(view);
            // Projecting the zoom-corner diagonal onto the view's X and Y basis gives the visible
            // width and height as model vectors; picked is the click mapped onto that rectangle.
            axisX = box.Transform.BasisX.DotProduct(diagonal) * box.Transform.BasisX;
            axisY = box.Transform.BasisY.DotProduct(diagonal) * box.Transform.BasisY;
            picked = origin + ratioX * axisX + ratioY * axisY;
            depth = box.Min.DistanceTo(box.Max);
            viewDirection = view.ViewDirection;
            if (ElementTracker.Items != null) {
                if (ElementTracker.Items.Count > 0) {
                    List<Guid> hits = new List<Guid>();
                    // The segment starts 10 units toward the viewer and runs the view box's
                    // diagonal length away along the view direction. Each tracked element's
                    // outline is then tested as a box against it.
                    Line ray = Line.CreateBound(picked + viewDirection.Normalize() * 10d, picked + (viewDirection.Normalize() * depth).Negate());
                    XYZ start = ray.GetEndPoint(0);
                    XYZ end = ray.GetEndPoint(1);
                    XYZ hit = XYZ.Zero;
                    foreach (TrackedElement item in ElementTracker.Items) {
                        Outline outline = item.GetOutline(null);
                        if (ElementHelpers.SegmentIntersectsBox(outline.MinimumPoint, outline.MaximumPoint, start, end, ref hit)) {
                            hits.Add(item.Guid);
                        }
                    }
                    // The callback receives the GUIDs of all hit elements; it is skipped when
                    // nothing is hit or no callback was passed.
                    if (hits.Count > 0 && onSelected != null) {
                        onSelected(hits);
                    }
                }
            }
        }

        /// <summary>
        /// Before a file export, clears the data storage from the exported document when
        /// ElementHelpers.HasDataStorage finds it, committing the change in its own transaction.
        /// Exceptions in either step are suppressed, so the export itself proceeds.
        /// </summary>
        private void OnFileExporting(object sender, FileExportingEventArgs args) {
            Transaction trans = new Transaction(args.Document);
            TransactionStatus started = trans.Start(FileExportTransactionName);
            try {
                if (ElementHelpers.HasDataStorage(args.Document)) {
                    ElementHelpers.ClearDataStorage(args.Document);
                }
            } catch (Exception) {
            }
            try {
                TransactionStatus committed = trans.Commit();
            } catch {
            }
        }
    }
}
