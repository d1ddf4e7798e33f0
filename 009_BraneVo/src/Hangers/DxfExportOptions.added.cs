using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Hangers
{
	/// <summary>
	/// The DXF export dialog: OK writes the drawing's points (block insertions and point objects of
	/// model space, with their layer) as DXF POINT entities to the file named in textBoxFile.
	/// </summary>
	public sealed partial class DxfExportOptions : Form
	{
		public Document Document;
		private TextBox textBoxFile;
		private Button buttonOK;
		private Button buttonCancel;

		public DxfExportOptions()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.textBoxFile = new TextBox { Name = "textBoxFile" };
			this.textBoxFile.SetBounds(12, 12, 360, 20);
			this.buttonOK = new Button { Name = "buttonOK", Text = "OK" };
			this.buttonOK.SetBounds(216, 44, 75, 23);
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
			this.buttonCancel.SetBounds(297, 44, 75, 23);
			this.ClientSize = new System.Drawing.Size(384, 79);
			this.Controls.AddRange(new Control[] { this.textBoxFile, this.buttonOK, this.buttonCancel });
			this.CancelButton = this.buttonCancel;
			this.Name = "DxfExportOptions";
			this.Text = "Create DXF";
			this.Load += (s, e) => { if (textBoxFile.Text.Length == 0) textBoxFile.Text = Path.ChangeExtension(Document.Name, ".dxf"); };
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			int count = Write(Document, textBoxFile.Text);
			Document.Editor.WriteMessage("\n" + count + " points written to " + textBoxFile.Text + "\n");
			DialogResult = DialogResult.OK;
		}

		/// <summary>Writes the points of model space as a DXF file; returns how many were written.</summary>
		public static int Write(Document doc, string file)
		{
			var points = new List<KeyValuePair<string, Point3d>>();
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var bt = (BlockTable)t.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
				var ms = (BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
				foreach (ObjectId id in ms)
				{
					Entity ent = (Entity)t.GetObject(id, OpenMode.ForRead);
					if (ent is BlockReference br) points.Add(new KeyValuePair<string, Point3d>(br.Layer, br.Position));
					else if (ent is DBPoint p) points.Add(new KeyValuePair<string, Point3d>(p.Layer, p.Position));
				}
				t.Commit();
			}
			using (var w = new StreamWriter(file))
			{
				w.Write("0\nSECTION\n2\nENTITIES\n");
				foreach (KeyValuePair<string, Point3d> p in points)
				{
					w.Write(string.Format(CultureInfo.InvariantCulture, "0\nPOINT\n8\n{0}\n10\n{1:R}\n20\n{2:R}\n30\n{3:R}\n", p.Key, p.Value.X, p.Value.Y, p.Value.Z));
				}
				w.Write("0\nENDSEC\n0\nEOF\n");
			}
			return points.Count;
		}
	}
}
