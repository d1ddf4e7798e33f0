using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DRADATOR.ModelRev;
using Support;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace VALRELIO_LayoutPoints
{
    /// <summary>
    /// The link of a drawn layout point to the model element it stands for (none when it is not one).
    /// </summary>
    public class LayoutDrawingServer
    {
        private ElementId m_value;

        public LayoutDrawingServer(ElementId value)
        {
            m_value = value;
        }

        public bool IsLayoutPoint() => m_value != null && m_value != ElementId.InvalidElementId;

        public void SetValue(ElementId value) => m_value = value;
    }
}

namespace VALRELIO_Spiral2
{
    /// <summary>
    /// The pending request of the external event: Make sets it, Take returns it and leaves None.
    /// </summary>
    public class CounterHolder
    {
        private int m_request = (int)GridSlot.None;

        public GridSlot Take() => (GridSlot)Interlocked.Exchange(ref m_request, (int)GridSlot.None);

        public void Make(GridSlot request) => Interlocked.Exchange(ref m_request, (int)request);
    }
}

namespace RevitPointAndLayout
{
    public static class RevitGlue
    {
        public static class Context
        {
            public static UIDocument GetActiveUIDocument(UIApplication uiapp) => uiapp?.ActiveUIDocument;
        }
    }
}

namespace VALRELIO
{
    /// <summary>
    /// Message boxes of the point tools: a plain message, a choice among buttons (the index, -1 when
    /// closed), or a form shown over the owner window; and number parsing.
    /// </summary>
    public static class Functions
    {
        public static DialogResult MessageBox(string message) =>
            System.Windows.Forms.MessageBox.Show(message, PelviDex.LicMsg.App_Name);

        public static int MessageBox(string message, string caption, List<string> buttons)
        {
            using (var form = new Form { Text = caption, Width = 120 * Math.Max(2, buttons.Count) + 40, Height = 160, StartPosition = FormStartPosition.CenterScreen })
            {
                int chosen = -1;
                form.Controls.Add(new Label { Text = message, Left = 10, Top = 10, Width = form.Width - 40, Height = 50 });
                for (int i = 0; i < buttons.Count; i++)
                {
                    int index = i;
                    var b = new Button { Name = buttons[i], Text = buttons[i], Left = 10 + 120 * i, Top = 70, Width = 110 };
                    b.Click += (s, e) => { chosen = index; form.Close(); };
                    form.Controls.Add(b);
                }
                form.ShowDialog();
                return chosen;
            }
        }

        public static DialogResult MessageBox(Form form, IWin32Window owner) => form.ShowDialog(owner);

        public static double DoubleValue(string text) =>
            double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : 0.0;
    }
}

namespace VALRELIO.Types
{
    public enum WizardType
    {
        WList
    }
}

namespace VALRELIO.Point
{
    /// <summary>
    /// The point elements of the document (or of the active view): control points, or the layout points.
    /// </summary>
    public static class GetDatabasePoints
    {
        public static List<Element> AllInViewOrDocument(Document doc, bool curViewOnly) =>
            BuildingControlPoint.GetBlocks(doc, curViewOnly);

        public static List<Element> AllPointsInViewOrDocument(Document doc, bool curViewOnly, bool noControlPoints) =>
            LocationPointRev.GetBlocks(doc, noControlPoints, curViewOnly);
    }
}

namespace VALRELIO.Fences
{
    /// <summary>
    /// Places a layout point where the user clicked: a point of the type chosen from the document's point
    /// types, drawn at the hit point.
    /// </summary>
    public static class CreateLayoutPointWithFence
    {
        public static void atHitPoint(Action<List<Guid>> callback, XYZ hitPoint, UIApplication uiapp, IWin32Window owner)
        {
            Document doc = uiapp.ActiveUIDocument.Document;
            var types = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .Where(s => s.Family.Name == LocationPointRev.GetBlkFilter()).Select(s => s.Name).ToList();
            if (hitPoint == null || types.Count == 0)
                return;
            int choice = Functions.MessageBox("Point type to place:", "Place Point", types);
            if (choice < 0)
                return;
            var lp = new LocationPointRev(hitPoint, types[choice], 1.0);
            using (Transaction trans = new Transaction(doc, "APL_PlacePointWithFence"))
            {
                trans.Start();
                new PelviDex.AutoImporter { TSPoints = new List<LocationPointRev> { lp } }.drawPoints(doc);
                trans.Commit();
            }
        }
    }
}

namespace DRADATOR.ModelServices
{
    /// <summary>
    /// Reads points from the model: one element into a point, or the points of the types the user picks.
    /// </summary>
    public static class PointManager
    {
        /// <summary>Fills lp from the element; true when it is a layout point with a location.</summary>
        public static bool SelectPoint(LocationPointRev lp, Element e, Document doc, bool lpOnly)
        {
            bool ok = lp.CreateLocationPointFromBlk(e, doc, lpOnly);
            lp.LayoutList_ = lp.Type;
            return ok;
        }

        /// <summary>The points of the types chosen in a list (null when nothing is chosen).</summary>
        public static List<object> SelectPoints(Document doc, Action<List<Guid>> callback)
        {
            var points = LocationPointRev.GetBlocks(doc, false, false).Select(e =>
            {
                var lp = new LocationPointRev();
                SelectPoint(lp, e, doc, false);
                return lp;
            }).ToList();
            var wp = new ListSelectionOptions { Title = "Select Point Types:", WizardType = VALRELIO.Types.WizardType.WList };
            wp.UpdateControlsWithCallBackNameArray.AddRange(points.Select(p => p.Type).Distinct());
            VALRELIO.Functions.MessageBox(wp, null);
            if (wp.WizardParmResults.Count < 1)
                return null;
            return points.Where(p => wp.WizardParmResults.Contains(p.Type)).Cast<object>().ToList();
        }
    }
}
