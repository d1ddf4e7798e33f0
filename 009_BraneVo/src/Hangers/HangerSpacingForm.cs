/*
 * Backs a hanger spacing dialog whose constructor stores the AutoCAD document, builds the designer
 * controls, creates a PlacementOptions carrying the caller's mode, and creates a HangerProject
 * from the same document. Around it the form holds name lists, empty data sets, selection indexes
 * and a set of plain text values. These are all reachable through public fields or designer-hidden
 * read/write properties, so a caller can set and read them before and after showing the form. A
 * static path to HangerSpacing.xls beside the running assembly is computed once per process from
 * the assembly location.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
    public sealed partial class HangerSpacingForm : Form
    {
        /// <summary>
        /// Public flag that starts false; callers read or write it directly.
        /// </summary>
        public bool IsModified;
        private PlacementOptions settings;
        /// <summary>
        /// Exposed read-only through DefaultTabName.
        /// </summary>
        private string defaultTabName = "tpDuctHangers";
        /// <summary>
        /// All five indexes start at -1, a value no list index can take, rather than 0, which would
        /// point at a real first item.
        /// </summary>
        private int selectionIndex1 = -1;
        private int selectionIndex2 = -1;
        private int selectionIndex3 = -1;
        private int selectionIndex4 = -1;
        private int selectionIndex5 = -1;

        /// <summary>
        /// Eight data sets are created empty with each form instance, before the constructor body
        /// runs.
        /// </summary>
        private DataSet dataSet1 = new DataSet();
        private DataSet dataSet2 = new DataSet();
        private DataSet dataSet3 = new DataSet();
        private DataSet dataSet4 = new DataSet();
        private DataSet dataSet5 = new DataSet();
        private DataSet dataSet6 = new DataSet();
        private DataSet dataSet7 = new DataSet();

        private DataSet dataSet8 = new DataSet();
        private Document document;

        /// <summary>
        /// The document is stored first, then the controls are built, then the settings get the
        /// caller's mode and the helper is created for the same document. The mode is copied into
        /// PlacementOptions.Mode as is, with no range check.
        /// </summary>
        public HangerSpacingForm(Document doc, int mode)
        {
            document = doc;
            this.InitializeComponent();

            settings = new PlacementOptions();
            settings.Mode = mode;
            drawingHelper = new HangerProject(doc);
        }

        /// <summary>
        /// Name lists are instance field initializers, so they already exist as empty lists when
        /// the constructor body starts.
        /// </summary>
        public List<string> SizeNames = new List<string>();
        public List<string> MaterialNames = new List<string>();
        public List<string> SystemNames = new List<string>();
        public List<string> SpacingNames = new List<string>();
        public List<string> LoadNames = new List<string>();
        public List<string> InsulationNames = new List<string>();

        private BlockDataReader projectData;
        private HangerProject drawingHelper;

        /// <summary>
        /// Static initializers run in textual order, so assemblyUri must stay above assemblyFolder,
        /// which must stay above spacingWorkbookPath; moved below them, it would still be null when
        /// Substring is called. Example: folder C:\Plugins gives "file:\C:\Plugins", Substring(6)
        /// drops the six-character "file:\" prefix to give C:\Plugins, and the workbook path
        /// becomes C:\Plugins\HangerSpacing.xls.
        /// </summary>
        private static string assemblyUri = "file:\\" + Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        private static string assemblyFolder = assemblyUri.Substring(6);
        private static string spacingWorkbookPath = assemblyFolder + "\\HangerSpacing.xls";

        /// <summary>
        /// Fourteen text values with no default; each stays null until set through its matching
        /// property below.
        /// </summary>
        private string projectNumber;
        private string projectName;
        private string clientName;
        private string drawingNumber;
        private string revisionCode;
        private string designerName;
        private string checkerName;
        private string approvalName;
        private string sheetTitle;
        private string sheetNumber;
        private string scaleText;
        private string dateText;
        private string notesText;
        private string statusText;

        /// <summary>
        /// Designer control fields assigned in InitializeComponent; the components container is
        /// disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Button button1;
        private Button button2;
        private Label label1;
        private ToolTip toolTip1;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private GroupBox groupBox1;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private DataGridView dataGridView1;
        private Label label2;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private Label label3;
        private TextBox textBox1;
        private Label label4;
        private TextBox textBox2;
        private TabPage tabPage3;
        private TextBox textBox3;
        private Label label5;
        private TabControl tabControl2;
        private TabPage tabPage4;
        private TabPage tabPage5;
        private RadioButton radioButton3;
        private RadioButton radioButton4;
        private DataGridView dataGridView2;
        private TabPage tabPage6;
        private DataGridView dataGridView3;
        private DataGridView dataGridView4;
        private Label label6;
        private ComboBox comboBox3;
        private Label label7;
        private TextBox textBox4;
        private RadioButton radioButton5;
        private RadioButton radioButton6;
        private ComboBox comboBox4;
        private ComboBox comboBox5;
        private TextBox textBox5;
        private Label label8;
        private RadioButton radioButton7;
        private TextBox textBox6;
        private RadioButton radioButton8;
        private Label label9;
        private Label label10;
        private TextBox textBox7;
        private TabPage tabPage7;
        private Label label11;
        private Label label12;
        private ComboBox comboBox6;
        private ComboBox comboBox7;
        private RadioButton radioButton9;
        private Label label13;
        private TextBox textBox8;
        private CheckBox checkBox1;
        private TabPage tabPage8;
        private Label label14;
        private TextBox textBox9;
        private Label label15;
        private TextBox textBox10;
        private TabPage tabPage9;
        private Label label16;
        private TextBox textBox11;
        private Label label17;
        private TextBox textBox12;
        private Label label18;
        private TextBox textBox13;
        private RadioButton radioButton10;
        private RadioButton radioButton11;
        private TabPage tabPage10;
        private Label label19;
        private TextBox textBox14;
        private Label label20;
        private TextBox textBox15;
        private Button button3;
        private ComboBox comboBox8;
        private Label label21;
        private ComboBox comboBox9;
        private Label label22;
        private ComboBox comboBox10;
        private Label label23;
        private ComboBox comboBox11;
        private Label label24;
        private Label label25;
        private TextBox textBox16;
        private Label label26;
        private Label label27;
        private RadioButton radioButton12;
        private RadioButton radioButton13;
        private RadioButton radioButton14;
        private Label label28;
        private TextBox textBox17;
        private ComboBox comboBox12;
        private Label label29;
        private CheckBox checkBox2;
        private CheckBox checkBox3;
        private Label label30;
        private TextBox textBox18;
        private CheckBox checkBox4;
        /// <summary>
        /// Public, unlike most controls here, so code outside the form can read or set this check
        /// box directly.
        /// </summary>
        public CheckBox ShowHangers;
        private ComboBox comboBox13;
        private Label label31;
        private ComboBox comboBox14;
        private Label label32;
        private CheckBox checkBox5;
        private Button button4;
        private Label label33;
        private TextBox textBox19;
        private TextBox textBox20;
        private RadioButton radioButton15;
        private CheckBox checkBox6;
        private RadioButton radioButton16;
        private TextBox textBox21;
        private Label label34;
        private Button button5;
        private Label label35;
        private TextBox textBox22;
        private CheckBox checkBox7;
        private CheckBox checkBox8;
        private Label label36;
        private TextBox textBox23;
        private Label label37;
        private TextBox textBox24;
        private Label label38;
        private TextBox textBox25;
        private Label label39;
        private TextBox textBox26;
        private RadioButton radioButton17;
        private Label label40;
        private TextBox textBox27;
        private CheckBox checkBox9;
        private RadioButton radioButton18;
        private RadioButton radioButton19;
        private CheckBox checkBox10;
        private Label label41;
        private TextBox textBox28;
        /// <summary>
        /// Also public, like ShowHangers, so its checked state is reachable from outside the form.
        /// </summary>
        public CheckBox ShowOffset;
        private TextBox textBox29;
        private Label label42;
        private CheckBox checkBox11;
        private Label label43;
        private TextBox textBox30;
        private Label label44;
        private TextBox textBox31;
        private Label label45;
        private TextBox textBox32;
        private Label label46;
        private TextBox textBox33;
        private ComboBox comboBox15;
        private Label label47;
        private CheckBox checkBox12;
        private Label label48;
        private ComboBox comboBox16;
        private Label label49;
        private ComboBox comboBox17;
        private Label label50;
        private ComboBox comboBox18;
        private Label label51;
        private ComboBox comboBox19;
        private Label label52;
        private ComboBox comboBox20;
        private Label label53;
        private ComboBox comboBox21;

        public string DefaultTabName => this.defaultTabName;

        /// <summary>
        /// Hidden serialization stops the Windows Forms designer from writing these runtime values
        /// into generated code. Assigning Settings replaces the object whose Mode the constructor
        /// set, so the new object's Mode applies instead.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PlacementOptions Settings
        {
            get => this.settings;
            set => this.settings = value;
        }

        /// <summary>
        /// Setting Document changes only the stored field; the HangerProject created from the
        /// constructor's document is not recreated.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Document Document
        {
            get => this.document;
            set => this.document = value;
        }

        /// <summary>
        /// No value is assigned at construction, so this is null until set.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BlockDataReader ProjectData
        {
            get => this.projectData;
            set => this.projectData = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HangerProject DrawingHelper
        {
            get => this.drawingHelper;
            set => this.drawingHelper = value;
        }

        /// <summary>
        /// Each of these fourteen string properties reads and writes its private field with no
        /// validation, so null and empty strings pass through unchanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ProjectNumber
        {
            get => this.projectNumber;
            set => this.projectNumber = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ProjectName
        {
            get => this.projectName;
            set => this.projectName = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ClientName
        {
            get => this.clientName;
            set => this.clientName = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DrawingNumber
        {
            get => this.drawingNumber;
            set => this.drawingNumber = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string RevisionCode
        {
            get => this.revisionCode;
            set => this.revisionCode = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DesignerName
        {
            get => this.designerName;
            set => this.designerName = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CheckerName
        {
            get => this.checkerName;
            set => this.checkerName = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ApprovalName
        {
            get => this.approvalName;
            set => this.approvalName = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SheetTitle
        {
            get => this.sheetTitle;
            set => this.sheetTitle = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SheetNumber
        {
            get => this.sheetNumber;
            set => this.sheetNumber = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ScaleText
        {
            get => this.scaleText;
            set => this.scaleText = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DateText
        {
            get => this.dateText;
            set => this.dateText = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string NotesText
        {
            get => this.notesText;
            set => this.notesText = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string StatusText
        {
            get => this.statusText;
            set => this.statusText = value;
        }

        /// <summary>
        /// The components container is disposed only on explicit disposal, not during finalization;
        /// Form then releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }
    }
}
