using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DRADATOR.ModelRev;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Support
{
    /// <summary>
    /// A column of the point table: the point property it shows, the values its filter offers, its format.
    /// </summary>
    public class ScheduleColumn
    {
        public enum ColumnFormat
        {
            Text,
            Integer,
            Number
        }

        public string Name { get; private set; }
        public List<string> Values { get; private set; }
        public ColumnFormat Format { get; set; } = ColumnFormat.Text;

        public static ScheduleColumn Create(string name, List<string> values) => new ScheduleColumn { Name = name, Values = values };
    }

    /// <summary>
    /// The table of control points: one row per point, a filter list per column, and buttons that hide,
    /// show, select, prefix, colour, delete or zoom to the chosen rows through the point manager.
    /// </summary>
    internal class PointTableContext : Form
    {
        private readonly VALRELIOManagerRev manager;
        private readonly DataGridView dgvPoints = new DataGridView { Name = "dgvPoints", Left = 10, Top = 60, Width = 760, Height = 300, AllowUserToAddRows = false, ReadOnly = true, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
        private readonly FlowLayoutPanel filters = new FlowLayoutPanel { Left = 10, Top = 30, Width = 760, Height = 28 };
        public Label lbl_FileLocation = new Label { Name = "lbl_FileLocation", Left = 10, Top = 8, Width = 500 };
        public UIApplication curApp;
        public Document curDoc;
        public SiteTransform myProjPos;
        public BindingList<object> dataItems = new BindingList<object>();
        public List<ScheduleColumn> columns = new List<ScheduleColumn>();

        public PointTableContext(VALRELIOManagerRev manager)
        {
            this.manager = manager;
            Text = "Manage Points";
            Width = 800;
            Height = 450;
            Controls.AddRange(new Control[] { lbl_FileLocation, filters, dgvPoints });
            var actions = new (string, Action<BindingList<object>>)[]
            {
                ("Hide", manager.HidePoints), ("Show", manager.ShowPoints), ("Select", manager.SelectPoints),
                ("Prefix", manager.SetPrefix), ("Color", manager.SetColor), ("Delete", manager.DeletePoints), ("Zoom", manager.ZoomToPoint)
            };
            for (int i = 0; i < actions.Length; i++)
            {
                var (name, act) = actions[i];
                var b = new Button { Name = "btn" + name, Text = name, Left = 10 + 85 * i, Top = 370, Width = 80 };
                b.Click += (s, e) => { if (Chosen().Count > 0) act(Chosen()); };
                Controls.Add(b);
            }
        }

        private BindingList<object> Chosen() =>
            new BindingList<object>(dgvPoints.SelectedRows.Cast<DataGridViewRow>().Where(r => r.Visible).Select(r => r.Tag).ToList());

        public void GeneratDataTable(List<BuildingControlPoint> points)
        {
            dataItems.Clear();
            foreach (BuildingControlPoint pt in points)
                dataItems.Add(pt);
        }

        /// <summary>Builds the grid's columns and rows and a filter list for each column with values.</summary>
        public void ProcessCmbList()
        {
            dgvPoints.Columns.Clear();
            foreach (ScheduleColumn c in columns)
            {
                int col = dgvPoints.Columns.Add(c.Name, c.Name);
                dgvPoints.Columns[col].DefaultCellStyle.Format = c.Format == ScheduleColumn.ColumnFormat.Integer ? "N0" : c.Format == ScheduleColumn.ColumnFormat.Number ? "N3" : "";
                if (c.Values.Count == 0)
                    continue;
                var cmb = new ComboBox { Name = "cmb" + c.Name, Width = 90, DropDownStyle = ComboBoxStyle.DropDownList };
                cmb.Items.Add("");
                cmb.Items.AddRange(c.Values.Cast<object>().ToArray());
                cmb.SelectedIndexChanged += (s, e) => ApplyFilters();
                filters.Controls.Add(cmb);
            }
            foreach (object item in dataItems)
            {
                int row = dgvPoints.Rows.Add(columns.Select(c => item.GetType().GetProperty(c.Name)?.GetValue(item)).ToArray());
                dgvPoints.Rows[row].Tag = item;
            }
        }

        private void ApplyFilters()
        {
            foreach (DataGridViewRow row in dgvPoints.Rows)
                row.Visible = filters.Controls.OfType<ComboBox>().All(cmb =>
                    string.IsNullOrEmpty(cmb.Text) || Convert.ToString(row.Cells[cmb.Name.Substring(3)].Value) == cmb.Text);
        }
    }
}
