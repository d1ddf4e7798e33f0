/*
 * Form that keeps an optional AutoCAD Document and a flag for showing annotations, and exposes a
 * public NodeTree tree view. Its four constructors differ only in which of these two values they
 * set before calling InitializeComponent.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using DRADATOR;
using DRADATOR.Model;

namespace Hangers;

public sealed partial class MapBrowserForm : Form
{
	private bool showAnnotations;

	private Document document;

	private IContainer components;

	private Label label1;

	private TextBox textBox1;

	private TextBox textBox2;

	private TextBox textBox3;

	private TextBox textBox4;

	private Label label2;

	private TextBox textBox5;

	private TextBox textBox6;

	private TextBox textBox7;

	private Label label3;

	private TextBox textBox8;

	private TextBox textBox9;

	private TextBox textBox10;

	private Label label4;

	private GroupBox groupBox1;

	private Button button1;

	private Button button2;

	public TreeView NodeTree;

	public MapBrowserForm()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Here and in the parameterless overload the document stays null; the parameterless overload
	/// leaves showAnnotations false, while the Document-only overload turns it on.
	/// </summary>
	public MapBrowserForm(bool sw2dAnno)
	{
		showAnnotations = sw2dAnno;
		InitializeComponent();
	}

	public MapBrowserForm(Document adoCADDoc)
	{
		document = adoCADDoc;
		showAnnotations = true;
		InitializeComponent();
	}

	public MapBrowserForm(Document adoCADDoc, bool sw2dAnno)
	{
		document = adoCADDoc;
		showAnnotations = sw2dAnno;
		InitializeComponent();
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
