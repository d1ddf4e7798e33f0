using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Hangers
{
	/// <summary>
	/// The mapping dialog: page 1 maps drawing names (block descriptions) to design names for the
	/// automatic mapping, page 2 to point codes. Each page pairs the selected drawing name with the
	/// selected design name ("Map"); StartPage is the page it opens on (1 or 2). The pairs are the active
	/// drawing's (ProjectData): each page shows them, and OK keeps them in the drawing.
	/// </summary>
	public sealed partial class MappingOptions : Form
	{
		public List<string> DesignNames = new List<string>();
		public List<string> DrawingNames = new List<string>();
		public int StartPage = 1;
		private readonly ProjectData project = new ProjectData(ActiveDocumentProvider.Get());
		public AutoMapItemCollection AutoMapItems => project.AutoMapItems;
		public AutoMapItemCollection CodeMapItems => project.CodeMapItems;

		private TabControl tabControl1;
		private Button buttonOK;
		private Button buttonCancel;

		public MappingOptions()
		{
			project.ReadMaps();
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.tabControl1 = new TabControl { Name = "tabControl1" };
			this.tabControl1.SetBounds(12, 12, 520, 330);
			this.tabControl1.TabPages.Add(CreatePage(1, "Auto Map", AutoMapItems));
			this.tabControl1.TabPages.Add(CreatePage(2, "Code Map", CodeMapItems));
			this.buttonOK = new Button { Name = "buttonOK", Text = "OK", DialogResult = DialogResult.OK };
			this.buttonOK.SetBounds(376, 350, 75, 23);
			this.buttonOK.Click += (s, e) => project.SaveMaps();
			this.buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
			this.buttonCancel.SetBounds(457, 350, 75, 23);
			this.ClientSize = new System.Drawing.Size(544, 385);
			this.Controls.AddRange(new Control[] { this.tabControl1, this.buttonOK, this.buttonCancel });
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.Name = "MappingOptions";
			this.Text = "Mapping";
			this.Load += (s, e) => tabControl1.SelectedIndex = Math.Max(0, Math.Min(StartPage, 2) - 1);
		}

		/// <summary>Page n: the drawing names (listDrawingn), the design names (listDesignn), Map (buttonMapn) and the pairs (gridn).</summary>
		private TabPage CreatePage(int n, string title, AutoMapItemCollection items)
		{
			var page = new TabPage(title) { Name = "tabPage" + n };
			var drawing = new ListBox { Name = "listDrawing" + n };
			drawing.SetBounds(6, 6, 160, 250);
			var design = new ListBox { Name = "listDesign" + n };
			design.SetBounds(172, 6, 160, 250);
			var grid = new DataGridView { Name = "grid" + n, AllowUserToAddRows = false, ReadOnly = true };
			grid.Columns.Add("Drawing", "Drawing");
			grid.Columns.Add("Design", "Design");
			grid.SetBounds(338, 6, 168, 250);
			var map = new Button { Name = "buttonMap" + n, Text = "Map" };
			map.SetBounds(6, 264, 75, 23);
			map.Click += (s, e) =>
			{
				if (drawing.SelectedItem == null || design.SelectedItem == null) return;
				items.Add(new KeyValuePair<string, string>((string)drawing.SelectedItem, (string)design.SelectedItem));
				grid.Rows.Add(drawing.SelectedItem, design.SelectedItem);
			};
			page.Controls.AddRange(new Control[] { drawing, design, grid, map });
			this.Load += (s, e) =>
			{
				drawing.Items.AddRange(DrawingNames.ToArray());
				design.Items.AddRange(DesignNames.ToArray());
				items.ForEach(p => grid.Rows.Add(p.Key, p.Value));
			};
			return page;
		}
	}
}
