/*
 * Runs an Excel instance through COM interop for three jobs: opening a workbook and picking a
 * sheet by name, reading cells from that sheet, and writing rows of strings into a new workbook
 * that it saves and closes. The application, workbook and sheet fields are shared by these
 * methods. getCell only works after the two-argument constructor has found the named sheet.
 * CreateWorkbook replaces all three fields with its own new objects and releases them before it
 * returns.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Reflection;
using System.Runtime.InteropServices;
using DRADATOR;
using Autodesk.AutoCAD.Geometry;

namespace DRADATOR.Presenter{ 
public class ExcelApp:IDisposable
    {
        private Application ExcelApp_;
        private Workbook WorkBook_;
        private Worksheet WorkSheet_;

        public ExcelApp()
        {
            // Creates the COM object from its fixed class id, casts it to the interop Application
            // and shows the window.
            ExcelApp_ = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            ExcelApp_.Visible = true;
        }

        public ExcelApp(string fileName, string workSheetName )
        {
            ExcelApp_ = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            ExcelApp_.Visible = true;
            // Every optional Open argument is Type.Missing, so Excel uses its own defaults.
            WorkBook_ = ExcelApp_.Workbooks.Open(fileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing);

            Sheets sheets = WorkBook_.Worksheets;
            int iSheet = 0;
            iSheet = getIndex(sheets, workSheetName);

            // getIndex returns 0 when no sheet matches. WorkSheet_ then stays null and only a
            // message box reports it, so getCell has no sheet to read.
            if (iSheet > 0)
            {
                WorkSheet_ = (Worksheet)sheets.get_Item(iSheet);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Worksheet "+ workSheetName + " missing from this Excel file!!!" );
            }

        }

        /// <summary>
        /// Sheets is 1-based, so the loop runs from 1 to Count. Names are compared ignoring case,
        /// and a later match overwrites an earlier one. Example: sheets "Data" and "data" with
        /// tabName "DATA" give 2; no match gives 0.
        /// </summary>
        private int getIndex(Sheets sheets, string tabName)
        {
            int iSheet = 0;

            for (int i = 1; i != sheets.Count + 1; i++)
            {
                if (0 == string.Compare(((Worksheet)sheets.get_Item(i)).Name, tabName, true))
                    iSheet = i;
            }
            return iSheet;
        }

        /// <summary>
        /// Both indexes are 1-based as in Excel, so (1, 1) is cell A1.
        /// </summary>
        public Microsoft.Office.Interop.Excel.Range getCell(int iRow,int iCol)
        {
            return WorkSheet_.Cells[iRow, iCol];
        }

        #region IDisposable Members

        /// <summary>
        /// Closes the opened workbook without saving, then closes any other workbooks in this Excel
        /// instance.
        /// </summary>
        public void Dispose()
        {
            WorkBook_.Close(false, Type.Missing, Type.Missing);
            ExcelApp_.Workbooks.Close();
        }


        #endregion

        /// <summary>
        /// Writes each inner list as one sheet row, saves the file in the normal workbook format
        /// with exclusive access, and returns the saved full path. Rows may have different lengths.
        /// </summary>
        public string CreateWorkbook(string FileName, List<List<string >> RowData)
        {
            object missing = System.Reflection.Missing.Value;

            ExcelApp_ = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            
            WorkBook_ = ExcelApp_.Workbooks.Add(missing);
            
            WorkSheet_ = (Worksheet)WorkBook_.Worksheets.get_Item(1);

            // RowData[iRow][iCol] goes to cell (iRow+1, iCol+1). For example, the second string of
            // the first row lands in B1.
            for (int iRow = 0; iRow<RowData.Count ; iRow++)
            {

            for (int iCol = 0; iCol < RowData[iRow].Count; iCol++)
            {
                WorkSheet_.Cells[iRow+1,iCol+1] = RowData[iRow][iCol];
            }
            }
            

            try
            {
            // A failed save closes the workbook unsaved, quits Excel and returns null, so the
            // caller's File.Exists check reports that the file could not be created.
            WorkBook_.SaveAs(FileName, XlFileFormat.xlWorkbookNormal, missing, missing, missing, missing,
            XlSaveAsAccessMode.xlExclusive, missing, missing, missing, missing, missing);
            }catch(Exception e1)
            {
            WorkBook_.Close(false, missing, missing);
            ExcelApp_.Quit();
            releaseObject(WorkSheet_);
            releaseObject(WorkBook_);
            releaseObject(ExcelApp_);
            return null;
            }
            // The full path is read while the workbook is still open.
            string s = WorkBook_.FullName ;
            WorkBook_.Close(true, missing, missing);
            ExcelApp_.Quit();

            // The COM references are released after Quit, in the order sheet, workbook,
            // application.
            releaseObject(WorkSheet_);
            releaseObject(WorkBook_);
            releaseObject(ExcelApp_);
            return s;
         }

        /// <summary>
        /// Lowers the COM wrapper's reference count. An exception here is shown in a message box
        /// and is not rethrown.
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
                System.Windows.Forms.MessageBox.Show("Exception Occured while releasing object " + ex.ToString());
            }
        }

    }
}
