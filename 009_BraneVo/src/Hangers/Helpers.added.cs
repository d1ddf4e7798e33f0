using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Hangers
{
	/// <summary>A command's progress log: one time-stamped line per step in the add-in's log file.</summary>
	public sealed class ProgressLogger
	{
		public readonly string Name;
		public static string LogFolder = Path.GetTempPath();

		public ProgressLogger(string name)
		{
			Name = name ?? "";
		}

		public string LogFile => Path.Combine(LogFolder, "VALRELIO_" + Path.GetFileNameWithoutExtension(Name) + ".log");

		public void Log(string message) =>
			File.AppendAllText(LogFile, DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + " " + message + Environment.NewLine);
	}

	public static partial class ActiveDocumentProvider
	{
		public static Document Get() => Application.DocumentManager.MdiActiveDocument;
	}

	public static class ActiveSpaceReader
	{
		public static ObjectId Read(Document doc) => doc.Database.CurrentSpaceId;
	}

	public static class DocumentHelper
	{
		public static string GetName(Document doc) => doc.Name;
		public static string GetDocumentPath(Document doc) => doc.Name;
	}

	public static class ProjectNameProvider
	{
		/// <summary>The project name is the drawing's file name without folder and extension.</summary>
		public static string Get(Database db) => Path.GetFileNameWithoutExtension(db.Filename);
	}

	/// <summary>Drops the first n characters (the "file:\" prefix of the add-in path).</summary>
	public static class PathTruncator
	{
		public static string Truncate(string path, int count) => path.Length <= count ? "" : path.Substring(count);
	}

	public static class PathNormalizer
	{
		public static string Normalize(string path) => Path.GetFullPath(path);
	}

	public static class TextNormalizer
	{
		public static string Normalize(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary>Appends the separator to a folder unless it already ends with it.</summary>
	public static class SharedInstance030
	{
		public static string Combine(string folder, string separator) => folder.EndsWith(separator) ? folder : folder + separator;
	}

	/// <summary>The name of the block open in the block editor, whose definition is then the current space.</summary>
	public static class EditedBlockNameReader
	{
		public static string Read(Document doc)
		{
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				string name = ((BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead)).Name;
				t.Commit();
				return name;
			}
		}
	}

	/// <summary>Stores the layer name the edited block attaches its inserts to, in the drawing's store.</summary>
	public static class BlockAttachNameSetter
	{
		public static void Set(Document doc, string name) =>
			new BlockDataReader(doc).WriteValue("BlockAttachName:" + EditedBlockNameReader.Read(doc), new TypedValue(1, name ?? ""));
	}

	/// <summary>Makes the block-insert layer ready before a block-edit insert.</summary>
	public static class BlockInsertPreparer
	{
		public static void Prepare(Document doc) => BlockInserter.EnsureLayer(doc, "APL Block Inserts");
	}

	/// <summary>The layers of the drawing whose names contain the word (e.g. "DUCT" in "M-DUCT"; "" gives every layer).</summary>
	internal static class LayerNameLists
	{
		public static List<string> Read(Document doc, string word)
		{
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var lt = (LayerTable)t.GetObject(doc.Database.LayerTableId, OpenMode.ForRead);
				List<string> names = lt.Cast<ObjectId>().Select(id => ((LayerTableRecord)t.GetObject(id, OpenMode.ForRead)).Name)
					.Where(n => n.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
				t.Commit();
				return names;
			}
		}
	}

	/// <summary>Sleeve layers of the drawing.</summary>
	public static class DocumentAttributeReader
	{
		public static List<string> Read(Document doc) => LayerNameLists.Read(doc, "SLEEVE");
	}

	/// <summary>Wall layers of the drawing.</summary>
	public static class SharedInstance135
	{
		public static List<string> Read(Document doc) => LayerNameLists.Read(doc, "WALL");
	}

	/// <summary>Pipe layers of the drawing.</summary>
	public static class AlternateResolver
	{
		public static List<string> Resolve(Document doc) => LayerNameLists.Read(doc, "PIPE");
	}

	/// <summary>Duct layers of the drawing.</summary>
	public static class QuaternaryFieldFinder
	{
		public static List<string> Find(Document doc) => LayerNameLists.Read(doc, "DUCT");
	}

	/// <summary>Electrical layers of the drawing.</summary>
	public static class SharedInstance015
	{
		public static List<string> Read(Document doc) => LayerNameLists.Read(doc, "ELEC");
	}

	/// <summary>The offset floors of the drawing: column 0 the floor name, column 1 its Z offset.</summary>
	public static class ActiveDataTableReader
	{
		public static DataTable Read(Document doc)
		{
			var table = new DataTable();
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Offset", typeof(double));
			foreach (string entry in new BlockDataReader(doc).ReadOffsetFloors())
			{
				int eq = entry.LastIndexOf('=');
				if (eq > 0 && double.TryParse(entry.Substring(eq + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out double z))
				{
					table.Rows.Add(entry.Substring(0, eq), z);
				}
			}
			return table;
		}
	}

	/// <summary>Offset names are matched as trimmed text.</summary>
	public static class ExtensionXmlChecker
	{
		public static string Apply(string name) => (name ?? "").Trim();
	}

	/// <summary>The numbering format setting: 131072 keeps running numbers as they are.</summary>
	public static class SharedInstance083
	{
		public const int PlainNumbers = 131072;
		public static int Read() => WELCOME.WELCOME.GetInt("NumberFormat", PlainNumbers);
	}

	/// <summary>Rounds a running number to one decimal (the whole.tenth numbering).</summary>
	public static class DrawingSizeConverter
	{
		public static double Convert(double number) => Math.Round(number, 1);
	}

	public static class ValueConverter
	{
		public static CultureInfo Culture = CultureInfo.CurrentCulture;

		/// <summary>Conversions use the invariant culture from start-up on.</summary>
		public static void Initialize() => Culture = CultureInfo.InvariantCulture;

		public static List<string> ToStringList(IEnumerable<string> values) => values.Where(v => !string.IsNullOrEmpty(v)).Distinct().ToList();

		public static List<string> ToNames(IEnumerable<string> values) => ToStringList(values);
	}

	public static class CommandUtils
	{
		/// <summary>Offline when nobody is signed in.</summary>
		public static bool IsOfflineMode() => string.IsNullOrEmpty(Calveto_IdSDK.IdSDK.OAuth2AccessToken);

		/// <summary>The drawing's name without folder and extension, under which the command's log is kept.</summary>
		public static string CheckDwgNameToSaveLicense(Document doc) => Path.GetFileNameWithoutExtension(doc.Name);
	}

	/// <summary>Registers the add-in's application name in the active drawing, for its xdata.</summary>
	public static class ProductInitializer
	{
		public const string AppName = "VALRELIO";

		public static void Initialize()
		{
			Document doc = Application.DocumentManager.MdiActiveDocument;
			if (doc == null) return;
			using (doc.LockDocument())
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				var rat = (RegAppTable)t.GetObject(doc.Database.RegAppTableId, OpenMode.ForRead);
				if (!rat.Has(AppName))
				{
					rat.UpgradeOpen();
					var r = new RegAppTableRecord { Name = AppName };
					rat.Add(r);
					t.AddNewlyCreatedDBObject(r, true);
				}
				t.Commit();
			}
		}
	}

	/// <summary>Selects entities with a filter.</summary>
	public static class EntitySelector
	{
		public static PromptSelectionResult Select(Editor ed, SelectionFilter filter) => ed.SelectAll(filter);
	}

	/// <summary>Matches the location-point block definitions.</summary>
	public static class BlockRecordFilter
	{
		public static bool IsMatch(BlockTableRecord btr) => string.Equals(btr.Name, "LocationPoint", StringComparison.OrdinalIgnoreCase);
	}
}
