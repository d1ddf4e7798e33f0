/*
 * List window for points. It keeps the caller's full point list, a filtered subset, a binding
 * source and a scale factor that starts at 1. Unlike the editor and filter forms, its constructor
 * neither fixes the header height nor calls InitializeGrid; it only builds controls and stores the
 * list.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.Singletons
{
    public sealed partial class PointListForm : Form
    {
        private DataViewerForm m_viewer;
        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private DataGridView dataGridView1;
        private Button button1;
        private ComboBox comboBox1;
        private Button button2;
        private Button button3;
        private Label label1;
        private List<PointItem> m_filteredPoints = new List<PointItem>();
        private List<PointItem> m_allPoints = new List<PointItem>();
        public double scale = 1d;
        /// <summary>
        /// One binding source per form, created with the form.
        /// </summary>
        private BindingSource m_bindingSource = new BindingSource();

        public PointListForm(List<PointItem> points)
            {
            InitializeComponent();
            // The caller's list is kept by reference, so changes on either side are shared.
            m_allPoints = points;
            }

        public List<PointItem> FilteredPoints
            {
            get
                {
                return m_filteredPoints;
                }
            set
                {
                m_filteredPoints = value;
                }
            }

        public List<PointItem> AllPoints
            {
            get
                {
                return m_allPoints;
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
