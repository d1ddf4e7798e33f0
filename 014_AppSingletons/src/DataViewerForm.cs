/*
 * Shows data in a resizable window built around a grid, backed by an item store plus lists of
 * extra objects and item references that callers read and fill through properties. The constructor
 * builds the controls, fixes the grid's header height and then prepares the grid. Each resize
 * keeps the inner panel tied to the window size. Results is a snapshot of the store's contents,
 * rebuilt into one reused list on each read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class DataViewerForm : Form
    {
        private bool m_isEditing;
        private Type m_valueType;
        private IContainer components;
        private DataGridView dataGridView1;
        private Button button1;
        private Button button2;
        private TextBox textBox1;
        private Label label1;
        private Button button3;
        private Panel panel1;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel2;
        public Button SaveButton;
        private Button button4;
        private Label label2;
        private Button button5;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private FlowLayoutPanel flowLayoutPanel1;
        private string m_currentName = "";
        private string m_defaultName = "";
        /// <summary>
        /// Created with the form; Store hands out this instance rather than a copy, so every caller
        /// fills and reads the same store.
        /// </summary>
        private ItemStore<object> m_store = new ItemStore<object>();
        /// <summary>
        /// Reused buffer for Results; it holds the store's items as of the last read.
        /// </summary>
        private List<object> m_results = new List<object>();
        private List<object> m_extras = new List<object>();
        private List<ItemRef> m_items = new List<ItemRef>();

        public DataViewerForm()
            {
            // Must run first, because the following lines use dataGridView1, which the
            // designer-generated setup creates.
            InitializeComponent();
            // The header height is fixed before InitializeGrid runs, so the grid is set up against
            // a header that users cannot drag to resize.
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            InitializeGrid();
            }

        protected override void OnSizeChanged(EventArgs e)
            {
            // Keeps a fixed margin around the panel: for example, an 800 by 600 window gives a 745
            // by 480 panel.
            panel1.Size = new Size(Width - 55, Height - 120);
            // Runs after the panel is resized, so SizeChanged subscribers see the new layout.
            base.OnSizeChanged(e);
            }

        /// <summary>
        /// Hidden keeps the designer from writing this runtime value into generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsEditing
            {
            get
                {
                return m_isEditing;
                }
            set
                {
                m_isEditing = value;
                }
            }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type ValueType
            {
            get
                {
                return m_valueType;
                }
            set
                {
                m_valueType = value;
                }
            }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentName
            {
            get
                {
                return m_currentName;
                }
            set
                {
                m_currentName = value;
                }
            }

        public string DefaultName
            {
            get
                {
                return m_defaultName;
                }
            }

        public ItemStore<object> Store
            {
            get
                {
                return m_store;
                }
            }

        public List<object> Results
            {
            get
                {
                // The list is cleared and refilled from the store on every read, and the same list
                // object is returned each time, so a result a caller kept from an earlier read is
                // overwritten by the next read.
                m_results.Clear();
                foreach (object item in m_store)
                    {
                    m_results.Add(item);
                    }
                return m_results;
                }
            }

        public List<object> Extras
            {
            get
                {
                return m_extras;
                }
            }

        public List<ItemRef> Items
            {
            get
                {
                return m_items;
                }
            }

        protected override void Dispose(bool disposing)
            {
            // Standard dispose pattern: the component container is released only on an explicit
            // Dispose, not on the finalizer path.
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }
    }
}
