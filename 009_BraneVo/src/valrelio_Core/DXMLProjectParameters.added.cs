using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DRADATOR.DataAccess;

namespace valrelio_Core
{
	public static class Settings
	{
		/// <summary>The project-parameter (PPP) file: ProjectParameters.xml in the add-in folder.</summary>
		public static string PPP_FILE_LOC = Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(Settings).Assembly.CodeBase).LocalPath), "ProjectParameters.xml");
	}
}

namespace valrelio_Core.FileUtils
{
	/// <summary>
	/// Reads the project-parameter (PPP) XML file:
	/// &lt;ProjectParameters DataStore="FlatFile|Database"&gt; with lists &lt;Systems&gt;, &lt;Spacings&gt;,
	/// &lt;Materials&gt;, &lt;Sizes&gt;, &lt;Insulations&gt; of &lt;Name&gt; elements.
	/// </summary>
	public static class DXMLProjectParameters
	{
		/// <summary>The names of the last file read, by list.</summary>
		public static Dictionary<string, List<string>> Parameters = new Dictionary<string, List<string>>();

		/// <summary>Reads the file; sets the data-store mode it names unless readOnly.</summary>
		public static XDocument ReadPPPXmlFile(string path, bool readOnly)
		{
			XDocument doc = XDocument.Load(path);
			Parameters = doc.Root.Elements().Where(e => e.Elements("Name").Any())
				.ToDictionary(e => e.Name.LocalName, e => e.Elements("Name").Select(n => n.Value.Trim()).ToList());
			if (!readOnly)
			{
				UPKDataStore.CurrentMode = (string)doc.Root.Attribute("DataStore") == "FlatFile" ? DataStoreModes.FlatFile : DataStoreModes.Database;
			}
			return doc;
		}

		/// <summary>The names of one list; null when the file or the list is missing.</summary>
		private static List<string> ReadNames(string path, string list)
		{
			if (!File.Exists(path)) return null;
			XElement e = XDocument.Load(path).Root.Element(list);
			return e?.Elements("Name").Select(n => n.Value.Trim()).ToList();
		}

		public static List<string> ReadSystemNames(string path) => ReadNames(path, "Systems");
		public static List<string> ReadSpacingNames(string path) => ReadNames(path, "Spacings");
		public static List<string> ReadMaterialNames(string path) => ReadNames(path, "Materials");
		public static List<string> ReadSizeNames(string path) => ReadNames(path, "Sizes");
		public static List<string> ReadInsulationNames(string path) => ReadNames(path, "Insulations");
	}
}

namespace VALRELIO_Common
{
	public static class SelectionSetUtils
	{
		/// <summary>The PPP file whose values the selection-set variables come from; null when none.</summary>
		public static string PPPFile;

		public static void SetPPPRbVariableMode(string path) => PPPFile = path;
	}
}

namespace DRADATOR.DataAccess
{
	public enum DataStoreModes
	{
		Database = 0,
		FlatFile = 1
	}

	public static class UPKDataStore
	{
		public static DataStoreModes CurrentMode = DataStoreModes.Database;
	}

	public sealed class DBOperations
	{
		public static readonly DBOperations Instance = new DBOperations();

		/// <summary>The connection string of the flat-file store.</summary>
		public string FlatfileCnnString;
	}
}

namespace BraneVo.Properties
{
	internal sealed class Settings : System.Configuration.ApplicationSettingsBase
	{
		public static Settings Default { get; } = (Settings)Synchronized(new Settings());

		[System.Configuration.UserScopedSetting]
		[System.Configuration.DefaultSettingValue("Data Source=HangerTypes.csv")]
		public string FlatFileConnectionString
		{
			get => (string)this["FlatFileConnectionString"];
			set => this["FlatFileConnectionString"] = value;
		}

		/// <summary>The next control-point number when the drawing has none stored.</summary>
		[System.Configuration.UserScopedSetting]
		[System.Configuration.DefaultSettingValue("1")]
		public int LastPointNumber
		{
			get => (int)this["LastPointNumber"];
			set => this["LastPointNumber"] = value;
		}

		[System.Configuration.UserScopedSetting]
		[System.Configuration.DefaultSettingValue("CP")]
		public string PlacementKey
		{
			get => (string)this["PlacementKey"];
			set => this["PlacementKey"] = value;
		}

		[System.Configuration.UserScopedSetting]
		[System.Configuration.DefaultSettingValue("")]
		public string LastDescription
		{
			get => (string)this["LastDescription"];
			set => this["LastDescription"] = value;
		}

		/// <summary>The linetype of the control-point layers.</summary>
		[System.Configuration.UserScopedSetting]
		[System.Configuration.DefaultSettingValue("Continuous")]
		public string BlockLineType
		{
			get => (string)this["BlockLineType"];
			set => this["BlockLineType"] = value;
		}
	}
}
