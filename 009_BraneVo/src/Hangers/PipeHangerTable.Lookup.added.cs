using System;
using System.Data;

namespace Hangers
{
	public sealed partial class PipeHangerTable
	{
		/// <summary>The hanger of the smallest pipe size in the table that holds the pipe ("Pipe Size"
		/// column; the largest row for a bigger pipe): spacings water/vapor, rod size and styles.</summary>
		public HangerSpacing getHangerByPipeSize(double pipeSize)
		{
			DataRow row = RowFor("Pipe Size", pipeSize);
			if (row == null) return null;
			return new HangerSpacing
			{
				PrimarySpacing = Convert.ToDouble(row["Water Spacing"]),
				SecondarySpacing = Convert.ToDouble(row["Vapor Spacing"]),
				Width = Convert.ToDouble(row["Rod Size"]),
				Kind = Convert.ToString(row["Hanger Style"]),
				ThreadName = Convert.ToString(row["Rod Style"]),
				Profile = this
			};
		}

		/// <summary>The hanger of a rectangular duct by its half perimeter ("P/2" column of the clevis
		/// table); its Depth is the hanger spacing.</summary>
		public PointProfile getHangerByDuctSize(double halfPerimeter)
		{
			DataRow row = RowFor("P/2", halfPerimeter);
			if (row == null) return null;
			return new PointProfile { Depth = Convert.ToDouble(row["Spacing"]), Width = Convert.ToDouble(row["Strap Width"]), ThreadName = Convert.ToString(row["Rod Style"]), Kind = Convert.ToString(row["Strut Style"]), Profile = this };
		}

		/// <summary>The hanger of a round duct by its diameter ("Diameter" column of the riser table);
		/// its Depth is the hanger spacing, its Width the rod size.</summary>
		public PointProfile getHangerByROD(double diameter)
		{
			DataRow row = RowFor("Diameter", diameter);
			if (row == null) return null;
			return new PointProfile { Depth = Convert.ToDouble(row["Spacing"]), Width = Convert.ToDouble(row["Rod Size"]), ThreadName = Convert.ToString(row["Rod Style"]), Kind = Convert.ToString(row["Hanger Style"]), Profile = this };
		}

		/// <summary>The first row (in size order) whose size column holds the size; the largest row when
		/// none does; null when the table has no such column or no rows.</summary>
		private DataRow RowFor(string sizeColumn, double size)
		{
			if (!Columns.Contains(sizeColumn) || Rows.Count == 0) return null;
			DataRow[] rows = Select("", "[" + sizeColumn + "] ASC");
			foreach (DataRow row in rows)
			{
				if (Convert.ToDouble(row[sizeColumn]) >= size) return row;
			}
			return rows[rows.Length - 1];
		}
	}
}
