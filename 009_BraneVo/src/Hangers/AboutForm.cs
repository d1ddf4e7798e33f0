/*
 * Holds the about dialog's controls and exposes read-only strings taken from the attributes of the
 * assembly that defines the form. Each property reads its attribute again on every access. A
 * missing attribute gives an empty string, except the title, which falls back to the assembly's
 * file name.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;

namespace Hangers;

internal sealed partial class AboutForm : Form
{
	public bool IsDialogOpen;

	public AppHost Host;

	private System.ComponentModel.IContainer components;

	private TableLayoutPanel tableLayoutPanel1;

	private PictureBox pictureBox1;

	private Label label1;

	private Label label2;

	private Label label3;

	private Label label4;

	private Button button1;

	private Button button2;

	private RichTextBox richTextBox1;

	public string AssemblyTitle
	{
		get
		{
			// GetType() returns the runtime type, and the class is sealed, so the attributes
			// always come from the assembly that contains AboutForm.
			object[] customAttributes = base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), inherit: false);
			if (customAttributes.Length > 0)
			{
				AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)customAttributes[0];
				// An empty Title counts as missing, so [AssemblyTitle("")] falls through to the
				// file name below.
				if (titleAttribute.Title != "")
				{
					return titleAttribute.Title;
				}
			}
			// Location is the full path of the loaded file, so a path ending in \b\Tool.dll gives
			// Tool.
			return System.IO.Path.GetFileNameWithoutExtension(base.GetType().Assembly.Location);
		}
	}

	public string Version
	{
		get
		{
			// ToString on the four-part version gives text such as 1.2.0.0.
			return base.GetType().Assembly.GetName().Version.ToString();
		}
	}

	public string Description
	{
		get
		{
			object[] customAttributes = base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), inherit: false);
			if (customAttributes.Length == 0)
			{
				return "";
			}
			return ((AssemblyDescriptionAttribute)customAttributes[0]).Description;
		}
	}

	public string Product
	{
		get
		{
			object[] customAttributes = base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), inherit: false);
			if (customAttributes.Length == 0)
			{
				return "";
			}
			return ((AssemblyProductAttribute)customAttributes[0]).Product;
		}
	}

	public string Copyright
	{
		get
		{
			object[] customAttributes = base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), inherit: false);
			if (customAttributes.Length == 0)
			{
				return "";
			}
			return ((AssemblyCopyrightAttribute)customAttributes[0]).Copyright;
		}
	}

	public string Company
	{
		get
		{
			object[] customAttributes = base.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), inherit: false);
			if (customAttributes.Length == 0)
			{
				return "";
			}
			return ((AssemblyCompanyAttribute)customAttributes[0]).Company;
		}
	}

	public AboutForm()
	{
		InitializeComponent();
	}

	protected override void Dispose(bool disposing)
	{
		// components holds designer-created non-control resources and stays null if the designer
		// added none, hence the check.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
}
