using System.Data;
using System.IO;

namespace VALRELIO
{
	/// <summary>
	/// The project's data library: the find-and-replace table (columns Find, Replace) and the offset-points
	/// table (first column the point type). Read once from the DataSet file DataLib.xml beside the add-in
	/// (tables FindReplace and OffsetPoints); empty tables when the file is missing.
	/// </summary>
	public sealed class DataLib
	{
		public static string FilePath = Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(DataLib).Assembly.CodeBase).LocalPath), "DataLib.xml");
		private static DataLib current;

		public DataTable FindReplaceTable { get; private set; }
		public DataTable OffsetPointsTable { get; private set; }

		/// <summary>The library of the file at FilePath, read on first use or when FilePath changed.</summary>
		public static DataLib GetCurrent()
		{
			if (current == null || current.path != FilePath)
			{
				current = new DataLib(FilePath);
			}
			return current;
		}

		private readonly string path;

		private DataLib(string file)
		{
			path = file;
			var set = new DataSet("DataLib");
			if (File.Exists(file))
			{
				set.ReadXml(file);
			}
			FindReplaceTable = set.Tables["FindReplace"] ?? new DataTable("FindReplace") { Columns = { "Find", "Replace" } };
			OffsetPointsTable = set.Tables["OffsetPoints"] ?? new DataTable("OffsetPoints") { Columns = { "PointType" } };
		}
	}
}
