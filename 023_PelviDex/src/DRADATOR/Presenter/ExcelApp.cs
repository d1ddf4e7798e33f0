/*
 * Drives Excel through COM to read one worksheet or to export rows of strings to a new file. The
 * two-argument constructor starts a visible instance, opens a workbook, binds a worksheet chosen
 * case-insensitively, and getCell then reads through that worksheet. CreateWorkbook starts its own
 * instance, writes a string grid, saves, closes, quits and releases the COM objects, returning the
 * saved path or null on failure. Dispose closes whatever workbooks remain open.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.Windows.Forms;

namespace DRADATOR.Presenter
{
    public class ExcelApp : IDisposable
    {
        private Microsoft.Office.Interop.Excel.Application ExcelApp_ = null;
        private Microsoft.Office.Interop.Excel.Workbook WorkBook_ = null;
        private Microsoft.Office.Interop.Excel.Worksheet WorkSheet_ = null;
        /// <summary>
        /// Creates the COM object from the class id and shows its window; no workbook or worksheet
        /// is opened.
        /// </summary>
        public ExcelApp()
        {
            System.Type type = System.Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
            this.ExcelApp_ = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(type);
            ExcelApp_.Visible = true;
        }

        /// <summary>
        /// Opens an existing file and selects a sheet by name; if no sheet matches, the workbook
        /// is closed, Excel quits and the constructor throws.
        /// </summary>
        public ExcelApp(string fileName, string workSheetName)
        {
            System.Type type = Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
            this.ExcelApp_ = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(type);
            ExcelApp_.Visible = true;
            // Opens fileName with every optional argument left missing, so Excel's defaults apply.
            this.WorkBook_ = ExcelApp_.Workbooks.Open(fileName, 
                Type.Missing,
                Type.Missing,
                Type.Missing,
                Type.Missing,
                Type.Missing,
                Type.Missing,
                Type.Missing,
                Type.Missing,
                Type.Missing,
                Type.Missing,
                Type.Missing,
                Type.Missing,
                Type.Missing,
                Type.Missing);

            Microsoft.Office.Interop.Excel.Sheets xlSheets = WorkBook_.Sheets;
            int i = 0;
            i = getIndex(xlSheets, workSheetName);
            // getIndex returns 0 for no match, and sheet positions start at 1, so any positive
            // value is a valid index.
            if (i > 0)
            {
                this.WorkSheet_ = (Microsoft.Office.Interop.Excel.Worksheet)xlSheets[i];
            }
            else
            {
                MessageBox.Show("Worksheet " + workSheetName + " missing from this Excel file!!!");
                WorkBook_.Close(false, Type.Missing, Type.Missing);
                ExcelApp_.Quit();
                throw new ArgumentException("Worksheet " + workSheetName + " missing from this Excel file.", "workSheetName");
            }

        }
        private int getIndex(Microsoft.Office.Interop.Excel.Sheets sheets, string tabName)
        {
            int index = 0;

            // Sheets are 1-based and the comparison ignores case. The loop does not stop at the
            // first hit, so with duplicates the last match is used.
            for (int i = 1; i <= sheets.Count; i++)
            {
                if (string.Compare(((Worksheet)sheets[i]).Name, tabName, true) == 0)
                {
                    index = i;
                }
            }
            return index;
        }
        /// <summary>
        /// Row and column start at 1. Only the file-opening constructor leaves WorkSheet_ set;
        /// CreateWorkbook clears it before returning.
        /// </summary>
        public Microsoft.Office.Interop.Excel.Range getCell(int iRow, int iCol)
        {
            return (Microsoft.Office.Interop.Excel.Range)WorkSheet_.Cells[iRow, iCol];
        }
        /// <summary>
        /// Closes WorkBook_ only if one is open; after the default constructor or CreateWorkbook
        /// it is null.
        /// </summary>
        public void Dispose()
        {
            //Close the workBook and the open workbooks.
            if (WorkBook_ != null)
                WorkBook_.Close(false, Type.Missing, Type.Missing);
            // Workbooks.Close closes every workbook open in this Excel instance, not only
            // WorkBook_.
            if (ExcelApp_ != null)
                ExcelApp_.Workbooks.Close();
        }
        /// <summary>
        /// Starts a new, unshown Excel instance and assigns it to ExcelApp_. RowData[i][j] lands in
        /// cell (i+1, j+1), so RowData[0][0] goes to A1. Rows may differ in length.
        /// </summary>
        public string CreateWorkbook(string FileName, List<List<string>> RowData)
        {
            object missing = System.Reflection.Missing.Value;
            System.Type type = Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
            this.ExcelApp_ = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(type);
            this.WorkBook_ = ExcelApp_.Workbooks.Add(missing);
            this.WorkSheet_ = (Microsoft.Office.Interop.Excel.Worksheet)WorkBook_.Sheets[1];

            for (int i = 0; i < RowData.Count; i++)
            {
                for (int j = 0; j < RowData[i].Count; j++)
                {
                    WorkSheet_.Cells[i + 1, j + 1] = RowData[i][j];
                }
            }
            // A failed SaveAs closes the workbook unsaved, quits Excel and returns null.
            try
            {
                // Saves in xlWorkbookNormal format with exclusive access.
                this.WorkBook_.SaveAs(FileName, Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal, missing, missing, missing, missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlExclusive, missing, missing, missing, missing, missing);
            }
            catch(System.Exception)
            {
                // SLOW - kicks error if file already exists and you chose to overwrite.
                this.WorkBook_.Close(false, missing, missing);
                this.ExcelApp_.Quit();
                this.releaseObject(WorkSheet_);
                this.releaseObject(WorkBook_);
                this.releaseObject(ExcelApp_);
                this.WorkSheet_ = null;
                this.WorkBook_ = null;
                this.ExcelApp_ = null;
                return null;
            }
            // The path is read while the workbook is still open, then returned after cleanup.
            string pathly = WorkBook_.FullName;
            // Closes with saving, quits, releases the three COM objects, and nulls the fields so a
            // later Dispose has nothing to close.
            this.WorkBook_.Close(true, missing, missing);
            this.ExcelApp_.Quit();
            this.releaseObject(WorkSheet_);
            this.releaseObject(WorkBook_);
            this.releaseObject(ExcelApp_);
            this.WorkSheet_ = null;
            this.WorkBook_ = null;
            this.ExcelApp_ = null;
            return pathly;
        }
        /// <summary>
        /// ReleaseComObject lowers the reference count on the runtime wrapper. A failure is shown
        /// in a message box and not rethrown.
        /// </summary>
        private void releaseObject(object obj)
        {
            try
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception ex)
            {
                obj = null;
                MessageBox.Show("Exception Occured while releasing object " + ex.ToString());
            }
        } 
    }
}
