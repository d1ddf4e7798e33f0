/*
 * Holds the main window's state: point entries that are pending, modified or deleted, the loaded
 * points, two tree views with their loaded flags, paging and selection state, and public export
 * options, names and warnings for other code to read. The constructor builds the controls, creates
 * the three entry lists, and sets first-load state and page 1. It then wires Load and Activated to
 * two handlers. The first handler runs once when the form is first shown, and the second runs each
 * time the form is activated.
 */
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api.Plugins;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using Form = System.Windows.Forms.Form;
using FormBorderStyle = System.Windows.Forms.FormBorderStyle;

namespace App.Singletons
{
    public sealed partial class MainForm : System.Windows.Forms.Form
    {
        private int m_selectedIndex;
        private bool m_isFirstLoad;
        private int m_currentPage;
        /// <summary>
        /// Pending, modified and deleted entries live in separate lists created by the constructor;
        /// their setters let callers swap in whole new lists.
        /// </summary>
        private List<PointEntry> m_pendingItems;
        private List<PointEntry> m_modifiedItems;
        private List<PointEntry> m_deletedItems;
        private TreeView treeView2;
        private bool m_isTreeLoaded;
        private TreeView treeView3;
        private bool m_isSecondaryLoaded;
        /// <summary>
        /// Has no initializer, so it is null until LoadedPoints is assigned.
        /// </summary>
        private List<PointItem> m_loadedPoints;
        private string m_text = string.Empty;
        public string Title = "";
        public string Prefix = "";
        public List<string> Names = new List<string>();
        public List<ExportOptions> Options = new List<ExportOptions>();
        public List<string> Warnings = new List<string>();
        private StringReader m_reader;
        /// <summary>
        /// A public field starting at 0.0001 that any caller can change for this form.
        /// </summary>
        public double Tolerance = 0.0001;
        public Session Session;

        private bool ncmInfringed;
        private bool m_bMouseClicked;
        private bool m_bMouseDclicked;
        private bool m_bBusy;

        private List<List<string>> m_rows = new List<List<string>>();
        private JalreTec.Bim360Browser _JalraVo;

        public MainForm(JalreTec.Bim360Browser MainD)
            {
            InitializeComponent();
            InitializeBim360Browser();
            // Created after both initialization calls, so these lists are still null while those
            // calls run.
            m_pendingItems = new List<PointEntry>();
            m_modifiedItems = new List<PointEntry>();
            m_deletedItems = new List<PointEntry>();
            // A new form starts in first-load state on page 1.
            m_isFirstLoad = true;
            m_currentPage = 1;

            // Load fires once, when the form is first shown. Activated fires on every activation,
            // so DocSelectedItem_Changed can run many times while the form is open.
            this.Load += Application_ActiveDocumentChanged;
            this.Activated += DocSelectedItem_Changed;

            // Stored last, so nothing earlier in the constructor can read it.
            _JalraVo = MainD;
            }

        /// <summary>
        /// Static and public: one value is shared by every form, and any code can reassign it.
        /// </summary>
        public static string DefaultKey = @"\\fileserver.example\Projects\Repository\000_Model\Navisworks\";

        /// <summary>
        /// Hidden keeps designer serialization from writing these runtime-only values into
        /// generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
            {
            get
                {
                return m_selectedIndex;
                }
            set
                {
                m_selectedIndex = value;
                }
            }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsFirstLoad
            {
            get
                {
                return m_isFirstLoad;
                }
            set
                {
                m_isFirstLoad = value;
                }
            }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurrentPage
            {
            get
                {
                return m_currentPage;
                }
            set
                {
                m_currentPage = value;
                }
            }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<PointEntry> PendingItems
            {
            get
                {
                return m_pendingItems;
                }
            set
                {
                m_pendingItems = value;
                }
            }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<PointEntry> ModifiedItems
            {
            get
                {
                return m_modifiedItems;
                }
            set
                {
                m_modifiedItems = value;
                }
            }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<PointEntry> DeletedItems
            {
            get
                {
                return m_deletedItems;
                }
                set
                {
                m_deletedItems = value;
                }
            }

        /// <summary>
        /// Returns the field itself, so callers work on the live tree view rather than a copy.
        /// </summary>
        public TreeView MainTree
            {
            get
                {
                return treeView2;
                }
            }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsTreeLoaded
            {
            get
                {
                return m_isTreeLoaded;
                }
            set
                {
                m_isTreeLoaded = value;
                }
            }
        public TreeView SecondaryTree
            {
            get
                {
                return treeView3;
                }
            }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsSecondaryLoaded
            {
            get
                {
                return m_isSecondaryLoaded;
                }
            set
                {
                m_isSecondaryLoaded = value;
                }
            }
        public List<PointItem> LoadedPoints
            {
            get
                {
                return m_loadedPoints;
                }
            set
                {
                m_loadedPoints = value;
                }
            }


        protected override void Dispose(bool disposing)
            {
            // Standard dispose pattern: the component container is released only on an explicit
            // Dispose; the base call then disposes the form.
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }
        }
    }
