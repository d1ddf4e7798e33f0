/*
 * Editor window for a list of points: it shows a grid and keeps a list of edited entries for
 * callers to read back. The constructor builds the controls, fixes the header height, prepares the
 * grid and then keeps the caller's point list.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PointEditorForm : Form
    {
        private DataViewerForm m_viewer;
        private System.ComponentModel.IContainer components;
        private Button button1;
        private Panel panel1;
        private Button button2;
        private Button button3;
        private DataGridView dataGridView1;
        private List<PointEntry> m_editedItems = new List<PointEntry>();
        private List<PointItem> m_points = new List<PointItem>();

        public PointEditorForm(List<PointItem> points)
            {
            InitializeComponent();
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            InitializeGrid();
            // Replaces the empty initializer list with the caller's own list, not a copy, so
            // changes to points here are seen by the caller.
            m_points = points;
            }

        /// <summary>
        /// The setter lets a caller swap in a whole new list of edited entries.
        /// </summary>
        public List<PointEntry> EditedItems
            {
            get
                {
                return m_editedItems;
                }
            set
                {
                m_editedItems = value;
                }
            }

        public List<PointItem> Points
            {
            get
                {
                return m_points;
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
