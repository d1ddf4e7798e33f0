/*
 * Reads a tab-separated text file chosen by the user and writes its values into matching element
 * parameters. Execute runs the import inside one transaction and calls a regenerate-and-save
 * helper before committing. ImportElementParams treats the first line as column headers that name
 * parameters. Each later row is an element id followed by values. A value is written only when the
 * element exists, has a parameter named by a header that is not marked read only, and the
 * parameter's current text differs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Support;

namespace PelviDex
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdImportParams : IExternalCommand
    {
        ExternalCommandData m_revit;
        String m_errorMessage = " ";

        /// <summary>
        /// Commit is called on every path out of the try/catch, whatever res holds.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg,
            ElementSet elems)
        {
            if (!RevitMainApp.ModuleSecurity.CheckLicense())
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            m_revit = cmdData;
            Result res = Result.Succeeded;
            UIDocument uidoc = m_revit.Application.ActiveUIDocument;
            Document doc = uidoc.Document;
            using (Transaction transaction = new Transaction(doc))
            {
                transaction.Start("Import Parameters");
                try
                {
                    if (!ImportElementParams())
                    {
                        msg = m_errorMessage;
                        res = Result.Failed;
                    }

                    JalreTec.Utilities.RegenAndSave(doc);
                    res = Result.Succeeded;

                }
                catch (Exception ex)
                {
                    msg = ex.Message;        // display the exception message
                    res = Result.Failed;   // and return Result.Failed indicator to Revit
                }

                TransactionStatus status = transaction.Commit();
            }
            return res;
        }
        /// <summary>
        /// Always returns true. Cancelling the file dialog, an empty table or unmatched ids simply
        /// change nothing.
        /// </summary>
        private bool ImportElementParams()
        {
            Document doc = m_revit.Application.ActiveUIDocument.Document;
            List<string> ids = new List<string>();
            List<string> headerList = new List<string>();
            List<List<string>> importfile = new List<List<string>>();
            // Headers containing this marker are never written, so columns marked read only can
            // stay in the file without being imported.
            string READONLY = " -Read Only";

            //get path and file name
            System.Windows.Forms.OpenFileDialog OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            OpenFileDialog.Filter = "(*.txt)|*.txt|All files (*.*)|*.*";
            if (OpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                JalreTec.Utilities.DisplayMessage(OpenFileDialog.FileName);
                string delimiter = "\t";
                using (var reader = new System.IO.StreamReader(System.IO.File.OpenRead(OpenFileDialog.FileName)))
                {
                    // Only the first character of the delimiter string is used for splitting. The
                    // header must have at least two columns, the id column plus one parameter, or
                    // no rows are read.
                    headerList.AddRange(reader.ReadLine().Split(delimiter[0]));
                    if (headerList.Count() >= 2)
                    {
                        while (!reader.EndOfStream)
                        {
                            List<string> valueList = new List<string>(reader.ReadLine().Split(delimiter[0]));
                            // Rows with a different column count are dropped. This keeps ids and
                            // importfile aligned by index with each other and with headerList.
                            if (valueList.Count() == headerList.Count())
                            {
                                importfile.Add(valueList);
                                ids.Add(valueList[0]);
                            }
                        }
                    }
                }
                if (importfile.Count() > 0)
                {
                    for (var id = 0; id < ids.Count(); id++)
                    {
                        Element el = null;
                        try
                        {
                            // Column 0 holds the numeric element id. Text that is not a number
                            // makes Convert throw, which is swallowed, so that row is skipped.
                            el = RevitConstants.GetElement(new ElementId(Convert.ToInt64(ids[id])), doc);
                        }
                        catch { }
                        if (el != null)
                        {
                            // Starts at 1 to skip the id column. Example: headers Id, Comments and
                            // Width -Read Only with the row 12345, New, 3.5 set Comments on
                            // element 12345 to New if it differs, and Width is ignored.
                            for (var i = 1; i < importfile[id].Count(); i++)
                            {
                                // Empty cells leave the parameter unchanged, so a blank cell
                                // cannot clear a value.
                                if (!string.IsNullOrEmpty(importfile[id][i]))
                                {
                                    if (!string.IsNullOrEmpty(headerList[i]))
                                    {
                                        if (!headerList[i].Contains(READONLY))
                                        {
                                            // Looked up by name in the element's parameter map. An
                                            // element without that parameter is skipped for this
                                            // column.
                                            Parameter elPs = el.ParametersMap.get_Item(headerList[i]);
                                            if (elPs != null)
                                            {
                                                // Compares against the parameter's string form, so
                                                // values that have not changed are not rewritten.
                                                if (RevitConstants.GetParameterString(elPs) != importfile[id][i])
                                                {
                                                    switch (elPs.StorageType)
                                                    {
                                                        // Parameters stored as ElementId or None are never
                                                        // written.
                                                        case StorageType.ElementId:
                                                            break;
                                                        case StorageType.String:
                                                            elPs.Set(importfile[id][i]);
                                                            break;
                                                        case StorageType.Double:
                                                            double dbl = 0.0;
                                                            // Parsed with the current culture's number format,
                                                            // and text that does not parse leaves the parameter
                                                            // unchanged. A parsed value is passed to Set without
                                                            // conversion, so it is taken in Revit's internal
                                                            // units.
                                                            if (!(Double.TryParse(importfile[id][i], out dbl)))
                                                            {
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                elPs.Set(dbl);
                                                                break;
                                                            }
                                                        case StorageType.Integer:
                                                            int inte = 0;
                                                            // Integer parameters accept only whole numbers, and
                                                            // any other text is skipped.
                                                            if (!(Int32.TryParse(importfile[id][i], out inte)))
                                                            {
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                elPs.Set(inte);
                                                                break;
                                                            }
                                                        case StorageType.None:
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            return true;
        }
    }
}
