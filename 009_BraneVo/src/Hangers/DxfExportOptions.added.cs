using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Hangers
{
	/// <summary>Asks for a DXF file and writes the drawing's block references and point objects into it as points, in the
	/// coordinates of the UCS dxfUcsName (world when it is "World" or unknown), each on its layer.</summary>
	public sealed partial class DxfExportOptions : Form
	{
		public Document dxfwrkng;
		public string dxfUcsName = "World";
		/// <summary>The drawing, as GTPS_CreateDXF names it.</summary>
		public Document Document { get => dxfwrkng; set => dxfwrkng = value; }
		private TextBox textFile;
		private Button buttonOK, buttonCancel;

		public DxfExportOptions()
		{
			this.textFile = new TextBox { Name = "textFile", Bounds = new System.Drawing.Rectangle(12, 12, 358, 20) };
			this.buttonOK = new Button { Name = "buttonOK", Text = "OK", Bounds = new System.Drawing.Rectangle(214, 42, 75, 23) };
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(295, 42, 75, 23) };
			this.Controls.AddRange(new Control[] { this.textFile, this.buttonOK, this.buttonCancel });
			this.ClientSize = new System.Drawing.Size(384, 77);
			this.CancelButton = this.buttonCancel;
			this.Name = "DxfExportOptions";
			this.Text = "DXF Export";
			this.Load += (s, e) => { if (textFile.Text == "") textFile.Text = Path.ChangeExtension(Path.GetFullPath(dxfwrkng.Name), ".dxf"); };
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			int count = Write(dxfwrkng, textFile.Text, dxfUcsName);
			dxfwrkng.Editor.WriteMessage("\n" + count + " points written to " + textFile.Text + "\n");
			DialogResult = DialogResult.OK;
		}

		/// <summary>Writes the points of the current space as a DXF file; returns how many were written.</summary>
		public static int Write(Document doc, string file, string ucsName = "World")
		{
			bool found = false;
			object ucs = BlockInserter.GetUcsMatrix(doc, ucsName, ref found);
			Matrix3d toUcs = found ? ((Matrix3d)ucs).Inverse() : Matrix3d.Identity;
			var points = new List<(string, Point3d)>();
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				foreach (ObjectId id in (BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead))
				{
					Entity ent = (Entity)t.GetObject(id, OpenMode.ForRead);
					if (ent is BlockReference br) points.Add((br.Layer, br.Position.TransformBy(toUcs)));
					else if (ent is DBPoint p) points.Add((p.Layer, p.Position.TransformBy(toUcs)));
				}
				t.Commit();
			}
			DxfPointWriter.WriteDxf(file, points);
			return points.Count;
		}
	}
}
