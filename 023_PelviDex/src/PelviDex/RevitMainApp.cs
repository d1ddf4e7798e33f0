/*
 * Sets up the Revit add-in at startup and keeps its shared state in static fields that other code
 * reads and writes. OnStartup records the install folders, hooks file export, builds the ribbon
 * and creates the external event and web browser. RemoveMenu and AddMenu then switch panels and
 * licence buttons on and off. Subscribe and Unsubscribe attach and detach an Idling handler that
 * draws newly added points inside a transaction. HitTest maps a screen point into the active view
 * and casts a segment against the drawing servers' boxes. Subscribe has to run before points are
 * drawn, because it creates the list that OnIdling reads.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using DRADATOR.ModelRev;

using JalreTec;

using SharedUtils;

using Support;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;

using static JalreTec.Utils;

namespace PelviDex
{
    /// <summary>
    ///     Основной класс для Revit плагина
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public partial class RevitMainApp : IExternalApplication
    {
        /// <summary>
        /// Folder of the running assembly, set once when the type is first used.
        /// </summary>
        public static string ExecutingAssemblyPath =
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// Raising exEvent from modeless code makes Revit run exEventHandler in a valid API
        /// context; OnStartup creates both.
        /// </summary>
        public static ExternalEvent exEvent;
        public static Utils.RequestHandler exEventHandler;
        /// <summary>
        /// Kept from OnStartup so the static ribbon and Idling methods can reach the application;
        /// it is null before startup.
        /// </summary>
        private static UIControlledApplication RevitApp;
        /// <summary>
        /// Tab whose panels RemoveMenu and AddMenu look up.
        /// </summary>
        private const string RibbonName = "Autodesk Point Layout";
        /// <summary>
        /// Both paths end in a backslash and are set in OnStartup; for an assembly in C:\A\B\bin
        /// they become "C:\A\B\" and "C:\A\".
        /// </summary>
        public static string dllPath = "";
        public static string dataPath = "";
        /// <summary>
        /// Boxes tested by HitTest; while the list is empty, HitTest finds no hits and never calls
        /// its callback.
        /// </summary>
        public static List<Utils.RevitElementDrawingServer> m_servers = new List<Utils.RevitElementDrawingServer> { };
        public static SecuritySettings ModuleSecurity;
        public static Bim360Browser m_browser;
        /// <summary>
        /// Keeps repeated Subscribe or Unsubscribe calls from adding or removing the Idling handler
        /// more than once.
        /// </summary>
        private static bool _subscribing;
        /// <summary>
        /// OnIdling hands this the point list and calls drawPoints on it, so it must be set while
        /// points are arriving; Unsubscribe clears it.
        /// </summary>
        public static AutoImporter revitAuto;
        /// <summary>
        /// TSPointslastCount is how many points were already drawn; OnIdling draws only after the
        /// list grows past it.
        /// </summary>
        public static List<DRADATOR.ModelRev.LocationPointRev> TSPoints;
        public static int TSPointslastCount;

        #region Методы

        /// <summary>
        ///     Точка входа в плагин
        /// </summary>
        /// <param name="application">Класс основных методов воздействия на Revit</param>
        /// <returns>Успешный запуск</returns>
        public Result OnStartup(UIControlledApplication application)
        {
            RevitApp = application;
            // FileInfo on a folder path makes Directory that folder's parent, so dllPath is one
            // level above the assembly folder and dataPath two levels above.
            var fileinf = new FileInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            dllPath = fileinf.Directory.FullName + "\\";

            dataPath = fileinf.Directory.Parent.FullName + "\\";

            // From here on, every export in the session runs ExportHandler first.
            RevitApp.ControlledApplication.FileExporting += ExportHandler;
            ModuleSecurity = new SecuritySettings { TitleType = 0x3FFF, AppPath = dataPath };
            CreateRibbon(application);
            exEventHandler = new Utils.RequestHandler();
            // ExternalEvent.Create needs an API context, which OnStartup provides.
            exEvent = ExternalEvent.Create(exEventHandler);
            m_browser = new Bim360Browser();
            Autodesk.Revit.AdWebServicesBase webbase = new ADWebService();
            // The browser gets the Revit web service's token and user name as callbacks, so it
            // reads the current sign-in state whenever it calls them; the login flag is read once.
            m_browser.Setup(webbase.GetOAuth2AccessToken, webbase.GetLoginUserName, webbase.LoggedinOnServer);


            return Result.Succeeded;
        }

        /// <summary>
        /// Nothing is released on shutdown; the method only returns success.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        /// <summary>
        ///     Выключить меню в Ribbon
        /// </summary>
        /// <returns></returns>
        public static bool RemoveMenu()
        {

            // Every panel on the tab is disabled except the one named LicMsg.App_Name. In that
            // panel the return-licence button is disabled and the get-licence button enabled.
            foreach (var revitRibbonTab in RevitApp.GetRibbonPanels(RibbonName))
            {
                revitRibbonTab.Enabled = (revitRibbonTab.Name == LicMsg.App_Name);
                if (revitRibbonTab.Name == LicMsg.App_Name)
                {
                    IList<RibbonItem> ribbonItems = revitRibbonTab.GetItems();
                    foreach (RibbonItem ribbonItem in ribbonItems)
                    {
                        if (ribbonItem.Name == "APL_Return_License") ribbonItem.Enabled = false;
                        if (ribbonItem.Name == "APL_Get_License") ribbonItem.Enabled = true;
                    }
                }

            }

            return true;
        }

        /// <summary>
        ///     Включаем меню в Ribbon
        /// </summary>
        /// <returns></returns>
        public static bool AddMenu()
        {

            // Every panel on the tab ends up enabled. In the app panel the get-licence button is
            // disabled, and the return-licence button is enabled only when
            // Key_VerifyModuleSecurity returns false.
            foreach (var revitRibbonTab in RevitApp.GetRibbonPanels(RibbonName))
            {
                if (revitRibbonTab.Name == LicMsg.App_Name)
                {
                    IList<RibbonItem> ribbonItems = revitRibbonTab.GetItems();
                    bool activ = !ModuleSecurity.Key_VerifyModuleSecurity();
                    foreach (RibbonItem ribbonItem in ribbonItems)
                    {
                        if (ribbonItem.Name == "APL_Return_License") ribbonItem.Enabled = activ;
                        if (ribbonItem.Name == "APL_Get_License") ribbonItem.Enabled = false;
                    }
                }

                revitRibbonTab.Enabled = true;
            }


            return true;
        }

        /// <summary>
        /// Turns a GDI bitmap into a WPF BitmapSource; Int32Rect.Empty selects the whole image.
        /// </summary>
        private BitmapSource LoadBitmap(System.Drawing.Bitmap source)
        {
            IntPtr ip = source.GetHbitmap();

            return System.Windows.Interop.Imaging
                .CreateBitmapSourceFromHBitmap(ip, IntPtr.Zero, System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
        }

        public static void Subscribe()
        {
            // Each call starts over with an empty list and a drawn count of zero, even if the
            // handler is already attached.
            TSPoints = new List<DRADATOR.ModelRev.LocationPointRev> { };
            TSPointslastCount = 0;
            if (!_subscribing)
            {
                RevitApp.Idling += OnIdling;
                _subscribing = true;
            }
        }

        public static void Unsubscribe()
        {
            // Clearing the list and the drawer here means OnIdling must not run again, so the
            // handler is detached in the same call.
            TSPoints = null;
            revitAuto = null;
            if (_subscribing)
            {
                RevitApp.Idling -= OnIdling;
                _subscribing = false;
            }
        }

        private static void OnIdling(object sender, IdlingEventArgs ea)
        {
            if (TSPoints.Count > 0)
            {
                // For example, with 3 points drawn and the list grown to 5, the count becomes 5
                // and drawPoints receives the whole list.
                if (TSPointslastCount < TSPoints.Count)
                {
                    UIApplication app = sender as UIApplication;
                    if (app != null)
                    {
                        Document doc = app.ActiveUIDocument.Document;
                        // The count is updated before drawing, so if drawPoints throws, the same
                        // points are not tried again until more arrive.
                        TSPointslastCount = TSPoints.Count;
                        revitAuto.TSPoints = TSPoints;
                        try
                        {
                            // Idling runs outside any command, so the drawing needs its own
                            // transaction; exceptions from it are caught and dropped.
                            Transaction tr = new Transaction(doc);
                            TransactionStatus ts = tr.Start("VALRELIO_Automated");
                            revitAuto.drawPoints(doc);
                            TransactionStatus ts1 = tr.Commit();
                        }
                        catch { }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the drawing servers under a screen pixel and passes their DirectShape ids to
        /// callback, but only when at least one box is hit.
        /// </summary>
        public static void HitTest(System.Drawing.Point p, IntPtr hwnd, UIApplication uiapp = null,
            Action<List<Guid>> callback = null)
        {
            if (uiapp == null)
            {
                // With no UIApplication given, it is read by reflection from a non-public field of
                // the startup application; if the field is absent, uiapp stays null.
                var mi = RevitApp.GetType().GetField("m_uiapplication",
                    BindingFlags.Instance | BindingFlags.NonPublic);
                if (mi != null)
                    uiapp = (UIApplication)mi.GetValue(RevitApp);
            }

            var uidoc = uiapp.ActiveUIDocument;
            var doc = uidoc.Document;
            var vi = doc.ActiveView;
            var uiview = RevitConstants.GetActiveUIView(uidoc);
            var browser = uiview.GetWindowRectangle();
            // Fractional position in the view window: with Left 100, Right 500 and p.X 300,
            // diff_ratio_x is 0.5.
            var diff_ratio_x = ((double)p.X - browser.Left) / (double)(browser.Right - browser.Left);
            var diff_ratio_y = ((double)p.Y - browser.Top) / (double)(browser.Bottom - browser.Top);
            var corners = uiview.GetZoomCorners();
            var o11 = corners[0];
            // The zoom diagonal is projected onto the view's X and Y axes to get the visible width
            // and height vectors. pt lies at those fractions from corners[0]: with ratios 0.5 and
            // 0.25 it is halfway along X and a quarter along Y.
            var eVector = corners[1] - corners[0];
            var vf = vi.get_BoundingBox(vi);
            var xvector = vf.Transform.BasisX.DotProduct(eVector) * vf.Transform.BasisX;
            var yvector = vf.Transform.BasisY.DotProduct(eVector) * vf.Transform.BasisY;
            var pt = o11 + (diff_ratio_x * xvector) + (diff_ratio_y * yvector);
            // The diagonal of the view's bounding box sets how far the test segment reaches.
            var height = vf.Min.DistanceTo(vf.Max);
            var direction = vi.ViewDirection;
            if (m_servers != null)
            {
                if (m_servers.Count > 0)
                {
                    RevitConstants.Placements.Clear();
                    var selV = new List<Guid> { };
                    // The segment starts 10 units along the negative view direction from pt and
                    // ends height units along the positive direction, since the negated term is
                    // subtracted.
                    var line = Line.CreateBound(pt - (direction.Normalize().Multiply(10)),
                        pt - (direction.Normalize().Multiply(height).Negate()));
                    var lsp = line.GetEndPoint(0);
                    var esp = line.GetEndPoint(1);
                    var hitPoint = new XYZ();
                    foreach (var server in m_servers)
                    {
                        var olb = server.GetBoundingBox(null);
                        if (RevitConstants.RayBoxIntersection(
                            olb.MinimumPoint, olb.MaximumPoint, lsp, esp
                            , ref hitPoint))
                        {
                            selV.Add(server.GetDirectShapeId());
                        }
                    }

                    if (selV.Count > 0)
                    {
                        if (callback != null)
                        {
                            callback(selV);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On every export, opens a transaction on the exported document and runs CheckNumberNested
        /// only for family documents. Errors from the check and from the commit are swallowed, so
        /// the export carries on either way.
        /// </summary>
        private void ExportHandler(object sender, FileExportingEventArgs fe)
        {
            Transaction tran = new Transaction(fe.Document);
            TransactionStatus ts = tran.Start("APL_CheckNumberNested");

            try
            {
                if (RevitConstants.isFamily(fe.Document))
                {
                    SharedUtils.ExportConvert.CheckNumberNested(fe.Document);
                }
            }
            catch (Exception) { }
            try
            {
                TransactionStatus t = tran.Commit();
            }
            catch { }
        }
    }
    #endregion
}
