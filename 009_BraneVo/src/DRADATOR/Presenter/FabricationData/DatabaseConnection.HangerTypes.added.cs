using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DRADATOR.DataAccess;
using DRADATOR.Model;
using Hangers;
using JalreTec;

namespace DRADATOR.Presenter.FabricationData
{
	/// <summary>
	/// The add-in's hanger types. In the flat-file data store (UPKDataStore) they are read from the file the
	/// flat-file connection string names ("Data Source=HangerTypes.csv", beside the add-in): a heading line
	/// name,serial,group,&lt;parameter&gt;... and one hanger type a line. No database is shipped.
	/// </summary>
	public static class DatabaseConnection
	{
		public static List<DuctHangerItem> HangerTypes = new List<DuctHangerItem>();

		/// <summary>Loads the hanger types in the order they are stored (old).</summary>
		public static List<DuctHangerItem> GetHangerTypes(InsulationKind order)
		{
			HangerTypes = new List<DuctHangerItem>();
			if (UPKDataStore.CurrentMode != DataStoreModes.FlatFile || string.IsNullOrEmpty(DBOperations.Instance.FlatfileCnnString))
				return HangerTypes;
			string file = Regex.Match(DBOperations.Instance.FlatfileCnnString, "Data Source=([^;]*)").Groups[1].Value.Trim();
			string[] lines = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(valrelio_Core.Settings.PPP_FILE_LOC), file));
			string[] heading = lines[0].Split(',');
			foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0))
			{
				string[] v = line.Split(',');
				var type = new DuctHangerItem { name = v[0], serial = v[1], group = v[2] };
				for (int i = 3; i < heading.Length && i < v.Length; i++)
					type.Parameters[heading[i]] = v[i];
				HangerTypes.Add(type);
			}
			return HangerTypes;
		}
	}

	public static class HangerTypeExtensions
	{
		/// <summary>Gives each point its own item of the first loaded hanger type whose serial its text names;
		/// a point of no type gets an item grouped by its system.</summary>
		public static void SetHgrParameters(this List<LocationPoint> points)
		{
			foreach (LocationPoint p in points)
			{
				DuctHangerItem t = DatabaseConnection.HangerTypes.FirstOrDefault(h => h.serial.Length > 0 && (p.lgTxt ?? "").IndexOf(h.serial, StringComparison.OrdinalIgnoreCase) >= 0);
				p.lgHangerItem = t == null ? new DuctHangerItem { group = p.Type, NoOfHanger = 1 }
					: new DuctHangerItem { name = t.name, serial = t.serial, group = t.group, Parameters = t.Parameters, NoOfHanger = 1 };
			}
		}
	}
}
