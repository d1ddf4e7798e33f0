/*
 * Backs a dialog for an MEP system choice and holds the values it works with. The constructor
 * builds the controls and then sets defaults through the properties: duct system, a new
 * LocationPoint, an empty description and fresh placement options. Most other state is plain text,
 * flags and name lists, exposed as public fields or designer-hidden pass-through properties. A
 * caller fills these before showing the form and reads them afterwards. Location hides the base
 * Form property of the same name, so which one is reached depends on the static type used.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using DRADATOR;
using DRADATOR.Model;

namespace Hangers
{
    public sealed partial class MepSystemForm : Form
    {
        /// <summary>
        /// Public flags are plain fields that default to false, and Title defaults to null; the
        /// constructor does not set them.
        /// </summary>
        public bool IsCancelled;
        /// <summary>
        /// Mode constants are 1 to 3, while selectedMode starts at 0, which matches none of them
        /// until SelectedMode is set.
        /// </summary>
        private const int Mode1 = 1;
        private const int Mode2 = 2;
        private const int Mode3 = 3;

        private int selectedMode;

        private string systemName;
        private string serviceName;
        private string sizeName;

        private LocationPoint location;
        private MEPsystem mepSystem;
        private string description;
        private PlacementOptions settings;

        private string material;
        private string insulation;
        private string spacing;
        private string clearance;
        private string labelText;

        private string layerName;
        private string styleName;
        private string prefixText;

        private string suffixText;
        private string unitText;
        public bool IsSelected;
        public bool IsValid;
        public bool IsLocked;
        public string Title;
        public bool IsVisible;
        public bool IsEnabled;
        /// <summary>
        /// Set to true by the constructor, unlike the other flags.
        /// </summary>
        private bool isFirstLoad;

        /// <summary>
        /// Holds TypedValue entries, the type AutoCAD selection filters are built from, and starts
        /// empty. The setter swaps the whole list, so references taken earlier keep the old list.
        /// </summary>
        private List<TypedValue> selectionFilter = new List<TypedValue>();
        public List<string> MaterialNames = new List<string>();
        public List<string> InsulationNames = new List<string>();
        public List<string> SpacingNames = new List<string>();
        public List<string> ClearanceNames = new List<string>();
        public List<string> LayerNames = new List<string>();

        /// <summary>
        /// Public field that the constructor does not set, so it is null until a caller assigns it.
        /// </summary>
        public Document Document;

        private IContainer components;
        private Button button1;
        private Button button2;
        private Button button3;
        private GroupBox groupBox1;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private RadioButton radioButton3;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private ComboBox comboBox3;
        private Label label1;
        private Label label2;
        private TextBox textBox1;
        private TextBox textBox2;
        private TextBox textBox3;
        private ComboBox comboBox4;
        private ComboBox comboBox5;
        private Label label3;
        private Label label4;
        private TextBox textBox4;
        private RadioButton radioButton4;
        private RadioButton radioButton5;
        private RadioButton radioButton6;
        private ComboBox comboBox6;
        private RadioButton radioButton7;
        private TextBox textBox5;
        private TextBox textBox6;
        private Label label5;
        private Button button4;
        private Label label6;
        private TextBox textBox7;
        private Button button5;
        private RadioButton radioButton8;
        private Button button6;
        private TextBox textBox8;
        private Button button7;
        private Button button8;
        private CheckBox checkBox1;
        private ComboBox comboBox7;
        private RadioButton radioButton9;
        private TextBox textBox9;
        public CheckBox ShowTags;
        private ComboBox comboBox8;
        private Label label7;

        /// <summary>
        /// Defaults are assigned after InitializeComponent so they land after the designer setup.
        /// System, service and size names are left null.
        /// </summary>
        public MepSystemForm()
        {
            this.InitializeComponent();

            this.MepSystem = MEPsystem.DUCT;
            this.Location = new LocationPoint();
            this.Description = string.Empty;
            this.isFirstLoad = true;
            this.Settings = new PlacementOptions();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<TypedValue> SelectionFilter
        {
            get => this.selectionFilter;
            set => this.selectionFilter = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedMode
        {
            get => this.selectedMode;
            set => this.selectedMode = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SystemName
        {
            get => this.systemName;
            set => this.systemName = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ServiceName
        {
            get => this.serviceName;
            set => this.serviceName = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SizeName
        {
            get => this.sizeName;
            set => this.sizeName = value;
        }

        /// <summary>
        /// The new modifier hides Form.Location, so the constructor's assignment sets this
        /// LocationPoint and not the window position. Code that holds the form as Form or Control
        /// still reaches the base Point property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new LocationPoint Location
        {
            get => this.location;
            set => this.location = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MEPsystem MepSystem
        {
            get => this.mepSystem;
            set => this.mepSystem = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Description
        {
            get => this.description;
            set => this.description = value;
        }

        /// <summary>
        /// The constructor replaces the initial null with a new PlacementOptions, so Settings is
        /// non-null unless a caller assigns null.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PlacementOptions Settings
        {
            get => this.settings;
            set => this.settings = value;
        }

        /// <summary>
        /// These text properties pass values straight to their fields with no checks, and all start
        /// null.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Material
        {
            get => this.material;
            set => this.material = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Insulation
        {
            get => this.insulation;
            set => this.insulation = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Spacing
        {
            get => this.spacing;
            set => this.spacing = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Clearance
        {
            get => this.clearance;
            set => this.clearance = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LabelText
        {
            get => this.labelText;
            set => this.labelText = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LayerName
        {
            get => this.layerName;
            set => this.layerName = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string StyleName
        {
            get => this.styleName;
            set => this.styleName = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PrefixText
        {
            get => this.prefixText;
            set => this.prefixText = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SuffixText
        {
            get => this.suffixText;
            set => this.suffixText = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string UnitText
        {
            get => this.unitText;
            set => this.unitText = value;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BlockDataReader ProjectData
        {
            get => this.projectData;
            set => this.projectData = value;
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
