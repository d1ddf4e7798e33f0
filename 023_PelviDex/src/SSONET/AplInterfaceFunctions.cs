using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace SSONET
{
    /// <summary>
    /// The add-in's call helpers (imported as IF): document, transaction and dialog steps, and the .pts
    /// point file copy with an offset.
    /// </summary>
    public static partial class AplInterfaceFunctions
    {
        public static Document getDoc(UIDocument uidoc) => uidoc.Document;

        public static Transaction idTransaction(Document doc) => new Transaction(doc);

        public static void setToBeRegened(Document doc) => doc.Regenerate();

        public static void addFilter(FileDialog dialog, string filter) => dialog.Filter = filter;

        public static DialogResult showFileDialog(FileDialog dialog) => dialog.ShowDialog();

        public static DialogResult MessageBox(string text) => System.Windows.Forms.MessageBox.Show(text, PelviDex.LicMsg.App_Name);

        /// <summary>
        /// Copies a .pts point file (a count line, then "x y z ..." per point) with X, Y, Z added to every
        /// point; the other values of a line are kept. False when a point line cannot be read.
        /// </summary>
        public static bool createNewPTSFile(string source, string target, decimal X, decimal Y, decimal Z)
        {
            var lines = File.ReadAllLines(source);
            var output = new string[lines.Length];
            for (int i = 0; i < lines.Length; i++)
            {
                string[] v = lines[i].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (v.Length < 3)
                {
                    output[i] = lines[i];
                    continue;
                }
                decimal[] off = { X, Y, Z };
                for (int k = 0; k < 3; k++)
                {
                    if (!decimal.TryParse(v[k], NumberStyles.Float, CultureInfo.InvariantCulture, out decimal d))
                        return false;
                    v[k] = (d + off[k]).ToString(CultureInfo.InvariantCulture);
                }
                output[i] = string.Join(" ", v);
            }
            File.WriteAllLines(target, output);
            return true;
        }
    }
}
