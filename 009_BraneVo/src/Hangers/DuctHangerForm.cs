/*
 * Dialog state for placing a duct hanger. Besides its designer controls, it holds the chosen
 * hanger attributes in plain fields behind public properties, plus public string lists that serve
 * as choice sources. The properties only store and return values; they do no validation and do not
 * sync with the controls. Several properties hide Form members with new, so the member that is
 * reached depends on the static type of the reference. The IsConfirmed and IsCancelled flags carry
 * the dialog outcome and start false.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using DRADATOR;
using DRADATOR.Model;

namespace Hangers;

public sealed partial class DuctHangerForm : Form
{
	/// <summary>
	/// Fixed key, exposed read-only through HangerTabKey; nothing in this class changes it.
	/// </summary>
	private string hangerTabKey = "tpDuctHangers";

	/// <summary>
	/// Starts at 0 until it is set through SelectedRow.
	/// </summary>
	private int selectedRow;

	private string hangerType;

	private string material;

	private string location;

	/// <summary>
	/// Backing field for the Anchor property that hides Control.Anchor; the constructor gives it a
	/// new LocationPoint, so it is not null after construction.
	/// </summary>
	private LocationPoint anchor;

	/// <summary>
	/// Set to DUCT by the constructor; callers may overwrite it through SystemType.
	/// </summary>
	private MEPsystem systemType;

	private string tag;

	/// <summary>
	/// The constructor replaces it with a fresh PlacementOptions, so each form starts with its own
	/// instance.
	/// </summary>
	private PlacementOptions settings;

	/// <summary>
	/// Stored as a double, unlike spacing, elevation and rod length, which stay as strings and are
	/// not parsed here.
	/// </summary>
	private double size;

	private string spacing;

	private string elevation;

	private string rodLength;

	private string clampType;

	private string loadRating;

	private string notes;

	/// <summary>
	/// The choice lists are public fields created empty; anything a caller adds stays for the life
	/// of the form.
	/// </summary>
	public List<string> Materials = new List<string>();

	public List<string> Sizes = new List<string>();

	public List<string> Services = new List<string>();

	public List<string> Finishes = new List<string>();

	public List<string> Coatings = new List<string>();

	public List<string> Orientations = new List<string>();

	private string supplier;

	private string model;

	private string finish;

	private string coating;

	private string orientation;

	private string mount;

	private string anchorType;

	private string zone;

	private string level;

	private string room;

	private string reference;

	private string comment;

	/// <summary>
	/// The two flags are independent fields, so nothing here stops both from being true if a caller
	/// sets both.
	/// </summary>
	public bool IsConfirmed;

	public bool IsCancelled;

	public List<string> Mounts = new List<string>();

	/// <summary>
	/// Designer-owned container for non-control components; it is disposed in Dispose.
	/// </summary>
	private IContainer components;

	private Button button1;

	private TabControl tabControl1;

	private TabPage tabPage1;

	private TabPage tabPage2;

	private TabPage tabPage3;

	private TabPage tabPage4;

	private TabPage tabPage5;

	private TabPage tabPage6;

	private TabPage tabPage7;

	private ComboBox comboBox1;

	private TextBox textBox1;

	private Label label1;

	private Label label2;

	private Label label3;

	private Label label4;

	private Label label5;

	private Label label6;

	private Label label7;

	private Label label8;

	private Label label9;

	private Label label10;

	private Label label11;

	private Label label12;

	private ComboBox comboBox2;

	private ComboBox comboBox3;

	private Label label13;

	private Label label14;

	private ComboBox comboBox4;

	private TextBox textBox2;

	private Label label15;

	private TextBox textBox3;

	private Label label16;

	private TextBox textBox4;

	private ComboBox comboBox5;

	private TextBox textBox5;

	private ComboBox comboBox6;

	private TextBox textBox6;

	private ComboBox comboBox7;

	private TextBox textBox7;

	private ComboBox comboBox8;

	private TextBox textBox8;

	private Label label17;

	private TextBox textBox9;

	private Label label18;

	private TextBox textBox10;

	private Label label19;

	private TextBox textBox11;

	private Label label20;

	private TextBox textBox12;

	private Button button2;

	private Button button3;

	private Button button4;

	private Button button5;

	private Button button6;

	private Button button7;

	private Button button8;

	private Label label21;

	private TextBox textBox13;

	private CheckBox checkBox1;

	private CheckBox checkBox2;

	private ComboBox comboBox9;

	private Label label22;

	private Label label23;

	private ComboBox comboBox10;

	/// <summary>
	/// Has no setter, so the key can change only through the field.
	/// </summary>
	public string HangerTabKey => hangerTabKey;

	/// <summary>
	/// Hidden stops the Windows Forms designer from writing this value into InitializeComponent, as
	/// on every property below, so the stored values come only from code at run time.
	/// </summary>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public int SelectedRow
	{
		get
		{
			return selectedRow;
		}
		set
		{
			selectedRow = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string HangerType
	{
		get
		{
			return hangerType;
		}
		set
		{
			hangerType = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Material
	{
		get
		{
			return material;
		}
		set
		{
			material = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new string Location
	{
		get
		{
			return location;
		}
		set
		{
			location = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new LocationPoint Anchor
	{
		get
		{
			return anchor;
		}
		set
		{
			anchor = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public MEPsystem SystemType
	{
		get
		{
			return systemType;
		}
		set
		{
			systemType = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new string Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public PlacementOptions Settings
	{
		get
		{
			return settings;
		}
		set
		{
			settings = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new double Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Spacing
	{
		get
		{
			return spacing;
		}
		set
		{
			spacing = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Elevation
	{
		get
		{
			return elevation;
		}
		set
		{
			elevation = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string RodLength
	{
		get
		{
			return rodLength;
		}
		set
		{
			rodLength = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string ClampType
	{
		get
		{
			return clampType;
		}
		set
		{
			clampType = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string LoadRating
	{
		get
		{
			return loadRating;
		}
		set
		{
			loadRating = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Notes
	{
		get
		{
			return notes;
		}
		set
		{
			notes = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Supplier
	{
		get
		{
			return supplier;
		}
		set
		{
			supplier = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Model
	{
		get
		{
			return model;
		}
		set
		{
			model = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Finish
	{
		get
		{
			return finish;
		}
		set
		{
			finish = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Coating
	{
		get
		{
			return coating;
		}
		set
		{
			coating = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Orientation
	{
		get
		{
			return orientation;
		}
		set
		{
			orientation = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Mount
	{
		get
		{
			return mount;
		}
		set
		{
			mount = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string AnchorType
	{
		get
		{
			return anchorType;
		}
		set
		{
			anchorType = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Zone
	{
		get
		{
			return zone;
		}
		set
		{
			zone = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Level
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Room
	{
		get
		{
			return room;
		}
		set
		{
			room = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Reference
	{
		get
		{
			return reference;
		}
		set
		{
			reference = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string Comment
	{
		get
		{
			return comment;
		}
		set
		{
			comment = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public BlockDataReader Candidate
	{
		get
		{
			return candidate;
		}
		set
		{
			candidate = value;
		}
	}

	public DuctHangerForm()
	{
		// Runs first, so the defaults assigned below are the values the form holds when
		// construction ends.
		InitializeComponent();
		systemType = DRADATOR.MEPsystem.DUCT;
		// Goes through the hiding Anchor property, so it sets the anchor field and not the form's
		// layout anchoring; the same holds for Tag on the next line.
		Anchor = new DRADATOR.Model.LocationPoint();
		Tag = string.Empty;
		settings = new PlacementOptions();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
}
