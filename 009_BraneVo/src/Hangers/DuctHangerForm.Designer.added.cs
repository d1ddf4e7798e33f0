using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DRADATOR;

namespace Hangers;

public sealed partial class DuctHangerForm
{
	private BlockDataReader candidate;

	/// <summary>
	/// comboBox1 system, textBox1 start number, comboBox2 the system's layer, comboBox3 floor,
	/// textBox2 size, textBox3 length, checkBox1 include offset points, checkBox2 + textBox4 custom layer.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.comboBox1 = new ComboBox();
		this.comboBox2 = new ComboBox();
		this.comboBox3 = new ComboBox();
		this.textBox1 = new TextBox();
		this.textBox2 = new TextBox();
		this.textBox3 = new TextBox();
		this.textBox4 = new TextBox();
		this.checkBox1 = new CheckBox();
		this.checkBox2 = new CheckBox();
		this.button1 = new Button();
		this.button2 = new Button();
		this.comboBox1.Name = "comboBox1";
		this.comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
		this.comboBox1.Items.AddRange(new object[] { MEPsystem.DUCT, MEPsystem.PIPE, MEPsystem.SLEEVE, MEPsystem.WALL, MEPsystem.ELEC, MEPsystem.HANGER });
		this.comboBox1.SetBounds(120, 12, 150, 21);
		this.comboBox1.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedIndexChanged);
		this.textBox1.Name = "textBox1";
		this.textBox1.SetBounds(120, 39, 150, 20);
		this.comboBox2.Name = "comboBox2";
		this.comboBox2.SetBounds(120, 65, 150, 21);
		this.comboBox3.Name = "comboBox3";
		this.comboBox3.SetBounds(120, 92, 150, 21);
		this.textBox2.Name = "textBox2";
		this.textBox2.SetBounds(120, 119, 150, 20);
		this.textBox3.Name = "textBox3";
		this.textBox3.SetBounds(120, 145, 150, 20);
		this.checkBox1.Name = "checkBox1";
		this.checkBox1.Text = "Include offset points";
		this.checkBox1.SetBounds(12, 171, 200, 24);
		this.checkBox2.Name = "checkBox2";
		this.checkBox2.Text = "Custom layer";
		this.checkBox2.SetBounds(12, 197, 100, 24);
		this.textBox4.Name = "textBox4";
		this.textBox4.SetBounds(120, 199, 150, 20);
		this.button1.Name = "button1";
		this.button1.Text = "OK";
		this.button1.SetBounds(114, 230, 75, 23);
		this.button1.Click += new EventHandler(this.button1_Click);
		this.button2.Name = "button2";
		this.button2.Text = "Cancel";
		this.button2.DialogResult = DialogResult.Cancel;
		this.button2.SetBounds(195, 230, 75, 23);
		this.ClientSize = new System.Drawing.Size(284, 265);
		this.Controls.AddRange(new Control[] { this.comboBox1, this.textBox1, this.comboBox2, this.comboBox3, this.textBox2, this.textBox3, this.checkBox1, this.checkBox2, this.textBox4, this.button1, this.button2 });
		this.AcceptButton = this.button1;
		this.CancelButton = this.button2;
		this.Name = "DuctHangerForm";
		this.Text = "Point Placement";
		this.Load += new EventHandler(this.DuctHangerForm_Load);
	}

	/// <summary>The layer value and layer list of each system.</summary>
	private string SystemLayer
	{
		get
		{
			switch (systemType)
			{
				case MEPsystem.PIPE: return model;
				case MEPsystem.SLEEVE: return finish;
				case MEPsystem.WALL: return coating;
				case MEPsystem.ELEC: return orientation;
				case MEPsystem.HANGER: return mount;
				default: return supplier;
			}
		}
		set
		{
			switch (systemType)
			{
				case MEPsystem.PIPE: model = value; break;
				case MEPsystem.SLEEVE: finish = value; break;
				case MEPsystem.WALL: coating = value; break;
				case MEPsystem.ELEC: orientation = value; break;
				case MEPsystem.HANGER: mount = value; break;
				default: supplier = value; break;
			}
		}
	}

	private List<string> SystemLayers
	{
		get
		{
			switch (systemType)
			{
				case MEPsystem.PIPE: return Sizes;
				case MEPsystem.SLEEVE: return Services;
				case MEPsystem.WALL: return Finishes;
				case MEPsystem.ELEC: return Coatings;
				case MEPsystem.HANGER: return Orientations;
				default: return Materials;
			}
		}
	}

	/// <summary>The stored counter of each system is the start number offered.</summary>
	private string SystemCount
	{
		get
		{
			switch (systemType)
			{
				case MEPsystem.PIPE: return elevation;
				case MEPsystem.SLEEVE: return rodLength;
				case MEPsystem.WALL: return clampType;
				case MEPsystem.ELEC: return loadRating;
				case MEPsystem.HANGER: return notes;
				default: return spacing;
			}
		}
	}

	private void DuctHangerForm_Load(object sender, EventArgs e)
	{
		comboBox1.SelectedItem = systemType;
		textBox2.Text = material;
		textBox3.Text = hangerType;
	}

	private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
	{
		systemType = (MEPsystem)comboBox1.SelectedItem;
		comboBox2.Items.Clear();
		comboBox2.Items.AddRange(SystemLayers.Cast<object>().ToArray());
		comboBox2.Text = SystemLayer;
		textBox1.Text = string.IsNullOrEmpty(SystemCount) ? "1" : SystemCount;
	}

	private void button1_Click(object sender, EventArgs e)
	{
		SystemLayer = comboBox2.Text;
		double.TryParse(textBox1.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out size);
		location = comboBox3.Text;
		material = textBox2.Text;
		hangerType = textBox3.Text;
		IsCancelled = checkBox1.Checked;
		settings.useCustomLayer = checkBox2.Checked;
		settings.customLayer = textBox4.Text;
		DialogResult = DialogResult.OK;
	}
}
