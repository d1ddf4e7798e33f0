using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DRADATOR.ModelRev;

namespace RevitHelpers
{
    // One-line steps of the duplicate check (CmdLocateDuplicates) whose job the code tells; where it
    // compares or renumbers, as 009's twin (GTPSCommands.14, LocateDuplicates) does: point numbers are
    // compared ignoring case and a typed number is rounded.



    /// <summary>Whether the duplicate check has finished.</summary>
    public static class CommandState { public static bool Done; }
    public static class ComparerProvider { public static IEqualityComparer<string> Get() => StringComparer.OrdinalIgnoreCase; }
    public static class ProjectLocationNameReader { public static string Read(string pointNumber) => pointNumber.ToLower(); }
    public static class NumberNormalizer { public static double Normalize(double number) => Math.Round(number); }
    public static class Singleton042 { public static ICollection<ElementId> Delete(Document doc, ElementId id) => doc.Delete(id); }
    public static class SingletonHolder395 { public static void ShowElement(UIDocument uidoc, Element e) => uidoc.ShowElements(e); }

    public static class MessageDisplay { public static DialogResult Show(string message) => MessageBox.Show(message, PelviDex.LicMsg.App_Name); }
    /// <summary>The manual-renumbering button's caption: a hidden string, shown only; its table is not in the source, so it is empty.</summary>
    public static class ManualStyleProvider { public static string GetText() => ""; }

    public static class Singleton235 { public static int IndexOf(List<Element> list, Element e) => list.IndexOf(e); }
    public static class SingletonHolder204 { public static void Sort(List<Element> list, Comparison<Element> comparison) => list.Sort(comparison); }
    public static class SingletonHolder65 { public static int GetAt(List<int> list, int i) => list[i]; }
    public static class SingletonHolder108 { public static void RemoveAt(List<int> list, int i) => list.RemoveAt(i); }

    public static class Holder414 { public static bool IsEmpty(string s) => string.IsNullOrEmpty(s); }
    public static class Holder147 { public static bool AreEqual(string a, string b) => a == b; }
    public static class Holder354 { public static bool AreDifferent(string a, string b) => a != b; }
    public static class TextComparer { public static int Compare(string a, string b) => string.Compare(a, b); }
    public static class Holder053 { public static string AsText(object o) => o.ToString(); }
    public static class Holder196 { public static string Concat(string a, string b) => a + b; }
    public static class Holder284 { public static string Concat(string a, string b, string c) => a + b + c; }
    public static class MessageFormatter { public static string Concat(string a, string b, string c, string d) => a + b + c + d; }
    public static class StringArrayJoiner { public static string Join(string[] parts) => string.Concat(parts); }
    public static class FormatIndex { public static string Format(ref int i) => i.ToString(); }
    public static class DoubleFormatter { public static string Format(ref double d) => d.ToString(); }
    public static class DoubleParser { public static double Parse(string s) => double.Parse(s); }
    public static class SingletonHolder43 { public static bool TryParse(string s, ref double d) => double.TryParse(s, out d); }
}
