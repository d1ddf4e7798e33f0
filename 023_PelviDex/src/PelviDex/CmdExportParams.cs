/*
 * Runs as a Revit external command that exports parameter values from one element schedule to a
 * tab-delimited text file after a license check. Execute stores the command data in m_revit and
 * opens a transaction, then calls ExportElementParams, which reads m_revit to reach the active
 * document. ExportElementParams asks GetElementViews for the candidate schedules and shows a
 * picker for one of them. It then gathers the parameter names found on the elements in that view
 * and shows a second picker for the columns. It writes one header row and one row per element,
 * built by GetDelimitedString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.IO;
using System.Diagnostics;
using Support;
using View = Autodesk.Revit.DB.View;

namespace PelviDex
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class CmdExportParams : IExternalCommand
    {
        #region Override IExternalCommand

        /// <summary>
        /// Holds the command data given to Execute; ExportElementParams dereferences it, so it must
        /// be set before that call.
        /// </summary>
        private ExternalCommandData m_revit = null;
        /// <summary>
        /// Returned to Revit as the failure message when ExportElementParams reports false.
        /// </summary>
        private string m_errorMessage = " ";

        /// <summary>
        /// Construtor de la clase CmdExportParams
        /// </summary>
        public CmdExportParams()
        {
        }

        /// <summary>
        /// Entry point Revit calls; returns Failed without touching the document when the license
        /// check fails, otherwise does the export inside a manual transaction.
        /// </summary>
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // Check if license is correct
            if (!RevitMainApp.ModuleSecurity.LicenseCorrectCheck())
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            // Initialize member variables
            m_revit = cmdData;
            Result resultCode = Result.Succeeded;

            // Procesa el comando realizando la captura de errores
            Document doc = cmdData.Application.ActiveUIDocument.Document;

            // Manual transaction mode requires the command to open its own transaction; it is
            // committed on both the success and exception paths.
            using (Transaction trans = new Transaction(doc))
            {
                trans.Start("Export Parameters");
                try
                {
                    // Realiza las acciones del comando, incluyendo capturar un posible error
                    if (!ExportElementParams()) { msg = m_errorMessage; resultCode = Result.Failed; }
                    doc.Regenerate();

                    resultCode = Result.Succeeded;
                }
                catch (Exception e)
                {
                    // Captura un posible error
                    msg = JalreTec.Utils.getExceptionDetails(e);
                    resultCode = Result.Failed;
                }
                // Finaliza la transacción
                trans.Commit();
            }

            // Devuelve el resultado
            return resultCode;
        }
        #endregion

       

        #region Export Element Parameters

        private bool ExportElementParams()
        {
            // Uses the document of the active UI document stored in m_revit during Execute.
            Document doc = m_revit.Application.ActiveUIDocument.Document;

            List<View> elementViews = GetElementViews(doc);

            // Names are kept in the same order as elementViews, so an index into this list also
            // indexes the matching view.
            List<string> strScheduleNames = new List<string>();

            for (int i = 0; i < elementViews.Count; i++)
            {
                strScheduleNames.Add(elementViews[i].Name);
            }

            ListSelectionOptions selectform = new ListSelectionOptions();
            selectform.Text = "Select Schedule:";
            selectform.m_listHeight = 20;
            selectform.m_lbSelections.DataSource = strScheduleNames;

            // Wraps the Revit process main window handle so both pickers open modal to Revit.
            System.Windows.Forms.IWin32Window revitMainWindow = new Utils.RevWindowHandle(Process.GetCurrentProcess().MainWindowHandle);
            DialogResult drSchedule = selectform.ShowDialog(revitMainWindow);

            // An empty selection, such as a cancelled dialog, ends the export with true, so
            // nothing is written and no failure message is set.
            if (selectform.m_selectedItems.Count == 0) { return true; }

            // Maps the chosen name back to its view through the first list position holding that
            // name.
            int intSelectedScheduleIndex = strScheduleNames.IndexOf(selectform.m_selectedItems[0]);
            View selectedView = elementViews[intSelectedScheduleIndex];

            // Collects only the elements visible in the chosen schedule view.
            FilteredElementCollector collector = new FilteredElementCollector(doc, selectedView.Id);
            FilteredElementCollector elementschedulecollector = collector.WhereElementIsNotElementType();
            // Collector filters narrow the same collector in place, so this list already excludes
            // element types.
            List<Element> lstElements = collector.ToElements().ToList<Element>();
            
            List<string> strParameters = new List<string>();
            List<string> strParametersList = new List<string>();
            List<string> strLocationParameters = new List<string>();

            // Marks read-only parameter names in the picker; the same text is stripped again
            // before lookup when the file is written.
            string unitSuffix = " -Read Only";

            // Builds two de-duplicated name sets across all elements; a name that is read-only on
            // one element and editable on another appears in both lists.
            foreach (Element eElement in lstElements)
            {
                foreach (Parameter pParameter in eElement.Parameters)
                {
                    if (pParameter.IsReadOnly)
                    {
                        if (!strParametersList.Contains(pParameter.Definition.Name + unitSuffix)) strParametersList.Add(pParameter.Definition.Name + unitSuffix);
                    }
                    else if (!strParameters.Contains(pParameter.Definition.Name))
                    {
                        strParameters.Add(pParameter.Definition.Name);
                    }
                }
            }

            // Returns early, leaving no file, when either the editable or the read-only name list
            // is empty.
            if (strParameters.Count == 0 || strParametersList.Count == 0) { return true; }  // NO PARAMETERS FOUND

            // Synthetic columns computed from each element's location rather than read from a
            // parameter; they carry the read-only suffix to match the other read-only entries.
            strLocationParameters.Add("RevitLocation -Read Only");
            strLocationParameters.Add("RevitLocation X -Read Only");
            strLocationParameters.Add("RevitLocation Y -Read Only");
            strLocationParameters.Add("RevitLocation Z -Read Only");

            strParameters.Sort();
            strParametersList.Sort();

            // The first dialog is released and a new one is built for the parameter step.
            selectform.Dispose();
            selectform = new ListSelectionOptions();
            selectform.Text = "Select Parameters:";
            selectform.m_listHeight = 2;
            // Picker order is sorted read-only names, then the four location entries, then sorted
            // editable names.
            List<string> strAllParameters = new List<string>(strParametersList);
            strAllParameters.AddRange(strLocationParameters);
            strAllParameters.AddRange(strParameters);
            selectform.m_lbSelections.DataSource = strAllParameters;
            DialogResult drParameters = selectform.ShowDialog(revitMainWindow);

            if (selectform.m_selectedItems.Count == 0) { return true; }
            // Column order in the file follows this selection list.
            List<string> selectedParameters = new List<string>(selectform.m_selectedItems);
            SaveFileDialog saveFileDialog1 = JalreTec.DownloadsManager.saveFileTxt();            

            // Replaces whatever filter the returned dialog had with a text filter plus an
            // all-files option.
            saveFileDialog1.Filter = "(*.txt)|*.txt|All files (*.*)|*.*";

            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {                
                // The false argument overwrites an existing file instead of appending.
                using (StreamWriter streamWriter = new StreamWriter(saveFileDialog1.FileName, false))
                {
                    string delimiter = "\t";

                    // Header row: "ElementID" followed by each selected column name,
                    // tab-separated.
                    streamWriter.WriteLine(GetDelimitedString("ElementID", selectedParameters, delimiter));

                    foreach (Element eElement in lstElements)
                    {
                        List<string> strElementParams = new List<string>();
                        // Looks up parameters by name through the element's parameter map.
                        ParameterMap pElementParameters = eElement.ParametersMap;                        

                        foreach (string sParam in selectedParameters)
                        {
                            Parameter pParameter = null;

                            // Location columns are computed, not looked up, so they bypass the
                            // parameter map.
                            if (strLocationParameters.Contains(sParam))
                            {
                                XYZ elementLocation;
                                try
                                {
                                    // Any exception while resolving the location falls back to the
                                    // origin (0,0,0) so the row still gets values.
                                    elementLocation = RevitConstants.GetRevitElementLocation(eElement.Location);
                                }
                                catch
                                {
                                    elementLocation = new XYZ();
                                }
                                

                                if (sParam == "RevitLocation -Read Only")
                                {
                                    // Rounds each coordinate to four places and joins them with
                                    // colons, e.g. X=1.23456, Y=2, Z=0 gives "1.2346:2:0";
                                    // ToString follows the current culture.
                                    strElementParams.Add(Math.Round(elementLocation.X, 4).ToString() + ":"
                                    + Math.Round(elementLocation.Y, 4).ToString() + ":"
                                    + Math.Round(elementLocation.Z, 4).ToString());
                                }
                                else if (sParam == "RevitLocation X -Read Only")
                                {
                                    strElementParams.Add(Math.Round(elementLocation.X, 4).ToString());
                                }
                                else if (sParam == "RevitLocation Y -Read Only")
                                {
                                    strElementParams.Add(Math.Round(elementLocation.Y, 4).ToString());
                                }
                                else if (sParam == "RevitLocation Z -Read Only")
                                {
                                    strElementParams.Add(Math.Round(elementLocation.Z, 4).ToString());
                                }

                            } else 
                            {                              
                                try
                                {
                                    if (sParam.EndsWith(unitSuffix))
                                    {
                                        // Strips the 11-character suffix to recover the real name,
                                        // e.g. "Length -Read Only" (17 characters) becomes
                                        // "Length".
                                        pParameter = pElementParameters.get_Item(sParam.Substring(0, sParam.Length - unitSuffix.Length));
                                    }
                                    else
                                    {
                                        pParameter = pElementParameters.get_Item(sParam);
                                    }
                                }
                                catch { }

                                // A missing parameter or a failed lookup still adds an empty cell,
                                // so every row keeps the same column count as the header.
                                if (pParameter != null) 
                                { 
                                    strElementParams.Add(RevitConstants.GetParameterString(pParameter)); 
                                } 
                                else 
                                { 
                                    strElementParams.Add(""); 
                                }

                            }
                        }
                        // Row starts with the element id, followed by the cells in the order of
                        // selectedParameters.
                        streamWriter.WriteLine(GetDelimitedString(eElement.Id.ToString(), strElementParams, delimiter));
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the schedule views that pass the category check and are not templates, in
        /// collector order.
        /// </summary>
        private List<View> GetElementViews(Document doc)
        {
            List<View> views = new List<View>();

            FilteredElementCollector collector = new FilteredElementCollector(doc);
            // OfClass filters the collector in place, so the loop below iterates only View
            // elements; the type test is a second guard.
            FilteredElementCollector viewCollector = collector.OfClass(typeof(View));

            foreach (Element eElement in collector)
            {                
                if (eElement is View)
                {
                    View vView = eElement as View;

                    if (vView.ViewType == ViewType.Schedule)
                    {
                        if (eElement.Category.Id.ToString() == "-1") // ONLY ELEMENT SCHEDULES
                        {                            
                            if (!(vView.IsTemplate)) views.Add(vView);
                        }
                    }
                }
            }

            return views;
        }

        /// <summary>
        /// Joins firstVal and vals with the delimiter, e.g. ("12", ["a","b"], "\t") gives
        /// "12\ta\tb".
        /// </summary>
        private String GetDelimitedString(String firstVal, List<String> vals, String delimiter)
        {
            String strReturnString = "";

            // A null or empty firstVal is skipped with no leading delimiter, so the row starts
            // directly with vals.
            if (!(string.IsNullOrEmpty(firstVal))) strReturnString = firstVal + delimiter;

            // With no vals the result is firstVal plus one trailing delimiter, e.g. "12\t".
            if (vals.Count > 0) 
            { 
                // The last value is appended after the loop so the string has no trailing
                // delimiter.
                for (int i = 0; i < vals.Count - 1; i++)
                {                   
                    strReturnString = strReturnString + vals[i] + delimiter;
                }
                strReturnString = strReturnString + vals[vals.Count - 1];
            }

            return strReturnString;
        }

        
        #endregion


    }



}
