using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;

namespace WELCOME
{
	/// <summary>
	/// The add-in's user settings: key=value lines in a settings file, loaded at start-up and saved
	/// when the add-in unloads.
	/// </summary>
	public static class WELCOME
	{
		public static string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VALRELIO", "settings.ini");

		public static Dictionary<string, string> Settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public static void loadsettings()
		{
			Settings.Clear();
			if (!File.Exists(SettingsFile)) return;
			foreach (string line in File.ReadAllLines(SettingsFile))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) Settings[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
		}

		public static void savesettings()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
			File.WriteAllLines(SettingsFile, Settings.OrderBy(kv => kv.Key).Select(kv => kv.Key + "=" + kv.Value));
			Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\nSettings saved to " + SettingsFile + "\n");
		}

		public static int GetInt(string key, int fallback) =>
			Settings.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : fallback;

		/// <summary>The workspace changed: remembers it, so the spacing tables are checked against it.</summary>
		public static void scalechange()
		{
			string workspace = Convert.ToString(Application.GetSystemVariable("WSCURRENT"));
			Settings.TryGetValue("Workspace", out string before);
			Settings["Workspace"] = workspace;
			Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage(
				"\nWorkspace changed from " + (before ?? "(none)") + " to " + workspace + ".\n");
		}
	}
}
