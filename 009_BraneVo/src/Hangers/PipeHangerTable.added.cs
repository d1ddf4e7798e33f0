using System;
using System.Globalization;
using System.IO;

namespace Hangers
{
	/// <summary>Rows of the support tables come from "HangerTables\&lt;kind&gt;.csv" in the add-in folder
	/// (a header line, then one comma-separated row per size); a missing file leaves the table empty.</summary>
	public sealed partial class PipeHangerTable
	{
		private void LoadRows(string kind)
		{
			string file = Path.Combine(BlockInserter.BlockFolder, "HangerTables", kind + ".csv");
			if (!File.Exists(file)) return;
			string[] lines = File.ReadAllLines(file);
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cells = lines[i].Split(',');
				var row = NewRow();
				for (int c = 0; c < Columns.Count && c < cells.Length; c++)
				{
					row[c] = Convert.ChangeType(cells[c].Trim(), Columns[c].DataType, CultureInfo.InvariantCulture);
				}
				Rows.Add(row);
			}
		}

		private void LoadTrapezeTable() => LoadRows("Trapeze");
		private void LoadCantileverTable() => LoadRows("Cantilever");
		private void LoadClevisTable() => LoadRows("Clevis");
		private void LoadRiserTable() => LoadRows("Riser");
	}
}
