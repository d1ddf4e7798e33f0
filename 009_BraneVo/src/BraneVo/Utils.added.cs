using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using GTP_Entity;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace JalreTec
{
	/// <summary>Path, text, list, prompt and drawing helpers of the civil-point command. Positions in lists
	/// count from 0; a position past the end gives 0 or "".</summary>
	public static class Utils
	{
		/// <summary>The text after its first n characters ("file:\C:\x", 6 gives "C:\x").</summary>
		public static string path_Right(string text, int n) => text.Length > n ? text.Substring(n) : "";

		public static string fixEnviroText(string text) => Environment.ExpandEnvironmentVariables(text);

		public static string FullPath(string path) => Path.GetFullPath(path);

		/// <summary>The name of the folder the file is in ("" when none).</summary>
		public static string path_getLastFolder(string path) => Path.GetFileName(Path.GetDirectoryName(path) ?? "") ?? "";

		public static string curDocName() => Application.DocumentManager.MdiActiveDocument.Name;

		/// <summary>The reference name of a drawing: its file name without extension.</summary>
		public static string GetCurPtRL(string docName) => Path.GetFileNameWithoutExtension(docName);

		public static Matrix3d getUCS(Editor ed) => ed.CurrentUserCoordinateSystem;

		public static Matrix3d setUCStoWorld() => Matrix3d.Identity;

		public static void setUCS(Editor ed, Matrix3d ucs) => ed.CurrentUserCoordinateSystem = ucs;

		public static DocumentLock lockDoc(Document doc) => doc.LockDocument();

		public static void unlockDoc(DocumentLock docLock) => docLock.Dispose();

		/// <summary>Every block reference of the drawing; null when there is none.</summary>
		public static SelectionSet SelectAllBlockRefs(Document doc) => Hangers.SelectionProvider.GetSelectionSet(doc);

		/// <summary>Equal ignoring letter case.</summary>
		public static bool checkIfStringsEqual(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

		public static bool checkIfNull(object value) => value == null;

		public static void WriteMessage(Editor ed, string message) => ed.WriteMessage(message);

		public static string List_getItem_str(List<string> list, int position) => position >= 0 && position < list.Count ? list[position] : "";

		public static int getIntAtPosition(List<int> list, int position) => position >= 0 && position < list.Count ? list[position] : 0;

		/// <summary>The 'x', 'y' or 'z' value of the point at that position.</summary>
		public static double getPntValueAtPosition(List<Point3d> points, int position, char axis)
		{
			if (position < 0 || position >= points.Count) return 0;
			Point3d p = points[position];
			switch (char.ToLowerInvariant(axis))
			{
				case 'x': return p.X;
				case 'y': return p.Y;
				default: return p.Z;
			}
		}

		public static bool list_contains(List<Point3d> points, Point3d point) => points.Any(p => p.IsEqualTo(point));

		public static void setEntPropfromEntDatabse(Entity ent, EntFiler filer) => filer.CollectFilePlanData(ent);

		public static dynamic GetAcadDoc() => Application.DocumentManager.MdiActiveDocument.GetAcadDocument();

		public static void regenAll(Editor ed) => ed.Regen();

		public static DialogResult AlertBox(string message) => MessageBox.Show(message);

		/// <summary>A dialog with the question and one button per choice: the index of the button clicked,
		/// -1 when the dialog is closed.</summary>
		public static int promptforChoice(string question, string caption, List<string> choices) =>
			Hangers.BlockSelectionDialogRunner.getKeyWordUsingWindowsForms(question, caption, choices);

		/// <summary>A dialog with the question and a text box holding the default: its text on OK, else the default.</summary>
		public static string promptForString(string question, string caption, string defaultValue) =>
			Hangers.BlockSelectionDialogRunner.InputBox(question, caption, defaultValue) ?? defaultValue;
	}
}
