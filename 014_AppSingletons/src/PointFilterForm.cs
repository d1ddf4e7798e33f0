/*
 * Filter window over a list of points, with a grid, include and exclude choices, and a list of
 * filtered entries for callers to read. Setup follows the editor form: build controls, fix the
 * header height, prepare the grid, keep the caller's list, then start in include mode.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PointFilterForm : Form
    {
        private DataViewerForm m_viewer;
        private System.ComponentModel.IContainer components;
        private Button button1;
        private Panel panel1;
        private Button button2;
        private Button button3;
        private DataGridView dataGridView1;
        private RadioButton rbtnInclude;
        private RadioButton rbtnExclude;
        private GroupBox groupBox1;
        private List<PointEntry> m_filteredItems = new List<PointEntry>();
        private List<PointItem> m_sourcePoints = new List<PointItem>();

        public PointFilterForm(List<PointItem> points)
            {
            InitializeComponent();
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            InitializeGrid();
            // Keeps the caller's list object rather than a copy.
            m_sourcePoints = points;
            // Set after InitializeComponent, so the radio button already exists; include is the
            // starting mode.
            rbtnInclude.Checked = true;
            }

        public List<PointEntry> FilteredItems
            {
            get
                {
                return m_filteredItems;
                }
            set
                {
                m_filteredItems = value;
                }
            }

        public List<PointItem> SourcePoints
            {
            get
                {
                return m_sourcePoints;
                }
            }

        public bool IsIncluding
            {
            get
                {
                // Read from the radio button on each call, so it reflects the choice at that
                // moment, not at construction.
                return rbtnInclude.Checked;
                }
            }

        public DataViewerForm Viewer
            {
            get
                {
                return m_viewer;
                }
            }

        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }
    }
}
