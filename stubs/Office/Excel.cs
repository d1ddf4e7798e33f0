// Stand-in for Microsoft.Office.Interop.Excel: an Excel application with workbooks of worksheets
// whose cells are kept in memory; SaveAs writes the first sheet as a plain tab-separated file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat { xlWorkbookNormal = -4143, xlCSV = 6, xlOpenXMLWorkbook = 51 }

    public enum XlSaveAsAccessMode { xlNoChange = 1, xlShared = 2, xlExclusive = 3 }

    public class Application
    {
        public bool Visible { get; set; }
        public Workbooks Workbooks { get; }
        public Application() { Workbooks = new Workbooks(); }
        public void Quit() => Workbooks.Close();
    }

    public class Workbooks
    {
        private readonly List<Workbook> books = new List<Workbook>();
        public int Count => books.Count;

        /// <summary>A new workbook with one empty sheet.</summary>
        public Workbook Add(object template)
        {
            var book = new Workbook("Book" + (books.Count + 1));
            books.Add(book);
            return book;
        }

        /// <summary>Opens a tab-separated file as a workbook of one sheet named after the file.</summary>
        public Workbook Open(string filename, object updateLinks, object readOnly, object format, object password, object writeResPassword,
            object ignoreReadOnlyRecommended, object origin, object delimiter, object editable, object notify, object converter,
            object addToMru, object local, object corruptLoad)
        {
            var book = new Workbook(Path.GetFullPath(filename));
            Worksheet sheet = book.Sheet(1);
            sheet.Name = Path.GetFileNameWithoutExtension(filename);
            string[] lines = File.ReadAllLines(filename);
            for (int r = 0; r < lines.Length; r++)
            {
                string[] cells = lines[r].Split('\t');
                for (int c = 0; c < cells.Length; c++) if (cells[c].Length > 0) sheet.Cells[r + 1, c + 1] = cells[c];
            }
            books.Add(book);
            return book;
        }

        public void Close() => books.Clear();
    }

    public class Workbook
    {
        public Workbook(string name)
        {
            FullName = name;
            Worksheets = new Sheets();
            Worksheets.Add(new Worksheet { Name = "Sheet1" });
        }

        public string FullName { get; private set; }
        public Sheets Worksheets { get; }
        internal Worksheet Sheet(int index) => (Worksheet)Worksheets.get_Item(index);

        /// <summary>Writes the first sheet's used range as tab-separated lines.</summary>
        public void SaveAs(object filename, object fileFormat, object password, object writeResPassword, object readOnlyRecommended,
            object createBackup, XlSaveAsAccessMode accessMode, object conflictResolution, object addToMru, object textCodepage,
            object textVisualLayout, object local)
        {
            string path = Path.GetFullPath((string)filename);
            File.WriteAllLines(path, Sheet(1).Cells.Rows());
            FullName = path;
        }

        public void Close(object saveChanges, object filename, object routeWorkbook) { }
    }

    public class Sheets
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();
        public int Count => sheets.Count;
        internal void Add(Worksheet sheet) => sheets.Add(sheet);
        /// <summary>1-based, as Excel counts sheets.</summary>
        public object get_Item(object index) => sheets[Convert.ToInt32(index) - 1];
    }

    public class Worksheet
    {
        public string Name { get; set; }
        public Range Cells { get; } = new Range();
    }

    /// <summary>The sheet's cells (indexed [row, column] from 1) or one cell with its value.</summary>
    public class Range
    {
        private readonly Dictionary<(int, int), Range> cells;
        public object Value2 { get; set; }

        public Range() { cells = new Dictionary<(int, int), Range>(); }
        private Range(object value) { Value2 = value; }

        public dynamic this[object row, object column]
        {
            get
            {
                var key = (Convert.ToInt32(row), Convert.ToInt32(column));
                if (!cells.TryGetValue(key, out Range cell)) cells[key] = cell = new Range((object)null);
                return cell;
            }
            set
            {
                object v = value is Range r ? r.Value2 : (object)value;
                this[row, column].Value2 = v;
            }
        }

        /// <summary>The used range's rows, the cells of each row separated by tabs.</summary>
        internal IEnumerable<string> Rows()
        {
            var used = cells.Where(kv => kv.Value.Value2 != null).ToList();
            if (used.Count == 0) return new string[0];
            int rows = used.Max(kv => kv.Key.Item1), cols = used.Max(kv => kv.Key.Item2);
            return Enumerable.Range(1, rows).Select(r => string.Join("\t", Enumerable.Range(1, cols).Select(c =>
                cells.TryGetValue((r, c), out Range cell) ? Convert.ToString(cell.Value2) : "")));
        }
    }
}
