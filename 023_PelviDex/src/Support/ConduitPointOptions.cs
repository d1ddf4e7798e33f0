using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Support
{
    /// <summary>
    /// The "add points" options form: a marking style list, which elements to mark, the point
    /// description, point type, number prefix and start number. Each command's members (partial files
    /// by caller) are these controls or values the form keeps for the command.
    /// </summary>
    public partial class ConduitPointOptions : Form
    {
        public ConduitPointOptions()
        {
            InitializeComponent();
            Load += (s, e) =>
            {
                FillPointTypes();
                FillLevels();
                foreach (var step in onLoad)
                    step();
            };
        }

        /// <summary>What the callers' values put into the controls once the form is loaded (lists first, then choices).</summary>
        private readonly List<Action> onLoad = new List<Action>();

        private static void Fill(ListControl box, List<string> items)
        {
            var list = box as ListBox;
            var combo = box as ComboBox;
            list?.Items.Clear();
            combo?.Items.Clear();
            list?.Items.AddRange(items.Cast<object>().ToArray());
            combo?.Items.AddRange(items.Cast<object>().ToArray());
            if (items.Count > 0)
                box.SelectedIndex = 0;
        }

        private static double Number(TextBox box, double otherwise) =>
            double.TryParse(box.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double d) ? d : otherwise;

        public Document m_doc;

        private Document DocumentForTypes => m_doc;

        /// <summary>The point family's types (layout and control points), then "Nested Family".</summary>
        private void FillPointTypes()
        {
            string chosen = cbFamily.Text;
            cbFamily.Items.Clear();
            if (DocumentForTypes != null)
                cbFamily.Items.AddRange(new FilteredElementCollector(DocumentForTypes).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                    .Where(t => t.Family.Name == "VALRELIO").Select(t => (object)t.Name).ToArray());
            cbFamily.Items.Add("Nested Family");
            cbFamily.Text = chosen;
        }

        /// <summary>Where a point's level comes from: its location (0), the element it marks (1), or one of the document's levels.</summary>
        private void FillLevels()
        {
            cbLevel.Items.Clear();
            cbLevel.Items.AddRange(new object[] { "From the location", "From the element" });
            levels = DocumentForTypes == null ? new List<Level>()
                : new FilteredElementCollector(DocumentForTypes).OfClass(typeof(Level)).Cast<Level>().OrderBy(l => l.Elevation).ToList();
            cbLevel.Items.AddRange(levels.Select(l => (object)l.Name).ToArray());
            cbLevel.SelectedIndex = 0;
        }

        private List<Level> levels = new List<Level>();

        /// <summary>The level chosen in the level list; null for the first two choices.</summary>
        private ElementId ChosenLevelId => cbLevel.SelectedIndex > 1 ? levels[cbLevel.SelectedIndex - 2].Id : null;

        /// <summary>The number in the start-number box; 1 when it holds none.</summary>
        private double StartNumberValue
        {
            get => Number(txtStartNumber, 1.0);
            set => txtStartNumber.Text = value.ToString(CultureInfo.CurrentCulture);
        }
    }
}
