using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DRADATOR.ExcelFile
{
	/// <summary>Writes a report sheet: one row per list, the cells tab-separated (the sheet format Excel opens).</summary>
	public sealed class ExcelPopulator
	{
		/// <summary>The file's full path; null when it can't be written.</summary>
		public string CreateExcelFileFromList(string file, List<List<string>> rows)
		{
			try
			{
				File.WriteAllLines(file, rows.Select(r => string.Join("\t", r.Select(c => (c ?? "").Replace('\t', ' ')))));
				return Path.GetFullPath(file);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
