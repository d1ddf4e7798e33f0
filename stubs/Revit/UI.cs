// Stand-in for the Revit UI API (Autodesk.Revit.UI): the application objects the add-in gets, the
// command/event interfaces, external events (run by the host at idle time) and UIDocument/UIView.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public enum ExternalEventRequest { Accepted = 0, Pending = 1, Denied = 2 }

    public partial class ExternalEvent : IDisposable
    {
        private static readonly List<ExternalEvent> raised = new List<ExternalEvent>();
        private readonly IExternalEventHandler handler;
        private ExternalEvent(IExternalEventHandler h) { handler = h; }
        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);
        public bool IsPending => raised.Contains(this);
        public ExternalEventRequest Raise()
        {
            if (IsPending) return ExternalEventRequest.Pending;
            raised.Add(this);
            return ExternalEventRequest.Accepted;
        }
        /// <summary>Runs the handlers of the raised events (the host calls it when Revit is idle).</summary>
        public static List<string> RunPending(UIApplication app)
        {
            var names = new List<string>();
            var now = raised.ToList();
            raised.Clear();
            foreach (var e in now)
            {
                names.Add(e.handler.GetName());
                e.handler.Execute(app);
            }
            return names;
        }
        public void Dispose() => raised.Remove(this);
    }

    public partial class ExternalCommandData
    {
        public ExternalCommandData(UIApplication app) { Application = app; }
        public UIApplication Application { get; }
        public string JournalData { get; set; } = "";
    }

    public partial class UIApplication
    {
        public UIApplication(ApplicationServices.Application app) { Application = app; }
        public ApplicationServices.Application Application { get; }
        public UIDocument ActiveUIDocument { get; set; }
        public IntPtr MainWindowHandle => IntPtr.Zero;
    }

    public partial class UIControlledApplication
    {
        // Revit keeps its UIApplication in this private field; the add-in's HitTest reads it by reflection.
        private UIApplication m_uiapplication;
        internal readonly Dictionary<string, List<RibbonPanel>> tabs = new Dictionary<string, List<RibbonPanel>>();

        public UIControlledApplication(UIApplication app)
        {
            m_uiapplication = app;
            ControlledApplication = new ApplicationServices.ControlledApplication();
        }
        public ApplicationServices.ControlledApplication ControlledApplication { get; }
        public event EventHandler<Events.IdlingEventArgs> Idling;
        /// <summary>Raised by the host when it is idle; the sender is the UIApplication.</summary>
        public void RaiseIdling() => Idling?.Invoke(m_uiapplication, new Events.IdlingEventArgs());
        public bool HasIdlingHandlers => Idling != null;

        public void CreateRibbonTab(string tabName)
        {
            if (tabs.ContainsKey(tabName))
                throw new ArgumentException("A tab named " + tabName + " already exists.");
            tabs[tabName] = new List<RibbonPanel>();
        }
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (!tabs.TryGetValue(tabName, out var panels))
                throw new ArgumentException("There is no tab named " + tabName + ".");
            var p = new RibbonPanel(panelName);
            panels.Add(p);
            return p;
        }
        public List<RibbonPanel> GetRibbonPanels(string tabName) =>
            tabs.TryGetValue(tabName, out var panels) ? new List<RibbonPanel>(panels) : new List<RibbonPanel>();
        public IEnumerable<string> GetRibbonTabNames() => tabs.Keys;
    }

    public partial class UIDocument
    {
        private static readonly Dictionary<Document, Selection.Selection> selections = new Dictionary<Document, Selection.Selection>();
        public UIDocument(Document doc) { Document = doc; }
        public Document Document { get; }
        public UIApplication Application { get; set; }
        public View ActiveView { get => Document.ActiveView; set => Document.ActiveView = value; }
        public Selection.Selection Selection
        {
            get
            {
                if (!selections.TryGetValue(Document, out var s))
                    selections[Document] = s = new Selection.Selection(Document);
                return s;
            }
        }
        public IList<UIView> GetOpenUIViews() => Document.ActiveView == null ? new List<UIView>() : new List<UIView> { new UIView(Document.ActiveView) };
        public void RefreshActiveView() { }
        public void UpdateAllOpenViews() { }
        public void ShowElements(Element e) => Document.Log($"view shows {e.Id}");
        public void ShowElements(ICollection<ElementId> ids) => Document.Log($"view shows {string.Join(",", ids)}");
    }

    public partial class UIView
    {
        private readonly View view;
        internal UIView(View v) { view = v; }
        public ElementId ViewId => view.Id;
        /// <summary>The view window on the screen: 800 x 600 pixels at the origin.</summary>
        public Rectangle GetWindowRectangle() => new Rectangle(0, 0, 800, 600);
        /// <summary>The corners of the view's crop box (lower left, upper right).</summary>
        public IList<XYZ> GetZoomCorners()
        {
            var b = view.CropBox ?? new BoundingBoxXYZ { Min = new XYZ(0, 0, 0), Max = new XYZ(100, 75, 0) };
            return new List<XYZ> { b.Min, b.Max };
        }
        public void ZoomAndCenterRectangle(XYZ a, XYZ b)
        {
            view.CropBox = new BoundingBoxXYZ { Min = a, Max = b, Transform = view.CropBox?.Transform ?? Transform.Identity };
            view.Document.Log($"view zoomed to {a} - {b}");
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public partial class IdlingEventArgs : EventArgs { }
}
