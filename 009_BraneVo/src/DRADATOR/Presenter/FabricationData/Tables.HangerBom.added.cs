using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using JalreTec;

namespace DRADATOR.Presenter.FabricationData
{
	/// <summary>A BOM table made for a drawing, not yet added to it.</summary>
	public sealed class DuctHangerTable
	{
		public Table Table;
		public Document Document;

		public double Height => Table.NumRows * Tables.RowHeight;
	}

	/// <summary>The hanger BOM tables: a title row, the column headings, one row per item.</summary>
	public static class Tables
	{
		public const double RowHeight = 0.3;
		public static readonly string[] Columns = { "Serial", "Hanger", "Group", "Spacing", "Qty" };

		public static string[] Row(DuctHangerItem i) =>
			new[] { i.serial ?? "", i.name ?? "", i.group ?? "", i.Spacing.ToString(CultureInfo.InvariantCulture), i.NoOfHanger.ToString(CultureInfo.InvariantCulture) };

		public static DuctHangerTable CreateDuctHangerTable(string title, Point3d position, List<DuctHangerItem> items, Document doc)
		{
			var table = new Table { Position = position, TableStyle = doc.Database.Tablestyle };
			table.Cells[0, 0].TextString = title;
			for (int c = 0; c < Columns.Length; c++)
				table.Cells[1, c].TextString = Columns[c];
			for (int r = 0; r < items.Count; r++)
				for (int c = 0; c < Columns.Length; c++)
					table.Cells[r + 2, c].TextString = Row(items[r])[c];
			return new DuctHangerTable { Table = table, Document = doc };
		}

		/// <summary>Adds the table to the current space (the current layout); false when that fails.</summary>
		public static bool Write(DuctHangerTable dt)
		{
			try
			{
				using (Transaction t = dt.Document.TransactionManager.StartTransaction())
				{
					((BlockTableRecord)t.GetObject(dt.Document.Database.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(dt.Table);
					t.AddNewlyCreatedDBObject(dt.Table, true);
					t.Commit();
				}
				return true;
			}
			catch (Autodesk.AutoCAD.Runtime.Exception)
			{
				return false;
			}
		}
	}
}
