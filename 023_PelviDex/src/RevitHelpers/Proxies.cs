using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHelpers
{
    // One-line steps of the duplicate check (CmdLocateDuplicates) whose job the code tells.

    /// <summary>Whether the duplicate check has finished.</summary>
    public static class CommandState { public static bool Done; }
    public static class Singleton042 { public static ICollection<ElementId> Delete(Document doc, ElementId id) => doc.Delete(id); }
    public static class SingletonHolder395 { public static void ShowElement(UIDocument uidoc, Element e) => uidoc.ShowElements(e); }

    public static class MessageDisplay { public static DialogResult Show(string message) => MessageBox.Show(message, PelviDex.LicMsg.App_Name); }
    /// <summary>The manual-renumbering button's caption: a hidden string, shown only; its table is not in the source, so it is empty.</summary>
    public static class ManualStyleProvider { public static string GetText() => ""; }

    public static class Singleton235 { public static int IndexOf(List<Element> list, Element e) => list.IndexOf(e); }
    public static class SingletonHolder204 { public static void Sort(List<Element> list, Comparison<Element> comparison) => list.Sort(comparison); }
    public static class SingletonHolder65 { public static int GetAt(List<int> list, int i) => list[i]; }
    public static class SingletonHolder108 { public static void RemoveAt(List<int> list, int i) => list.RemoveAt(i); }

    public static class SingletonHolder43 { public static bool TryParse(string s, ref double d) => double.TryParse(s, out d); }
}
