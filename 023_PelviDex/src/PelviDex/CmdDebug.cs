/*
 * Revit command that writes a copy of a .pts point file with an X,Y,Z offset applied. Execute
 * opens a manual transaction and runs debugcmd, which picks the input and output files through two
 * file dialogs. It reads the offset text and passes both paths and the three decimals to
 * IF.createNewPTSFile. Each outcome is reported in a message box, and debugcmd returns true on all
 * paths.
 */
using System;
using System.Windows.Forms;
using Support;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using IF = SSONET.AplInterfaceFunctions;
using SD = System.Drawing;
using GP3 = DRADATOR;
using RMD = DRADATOR.ModelRev;
using Newtonsoft.Json;

namespace PelviDex
{
  [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
  public class CmdDebug : IExternalCommand
  {
    private ExternalCommandData m_revit = null;
    private string m_errorMessage = " ";
    public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
    {
      m_revit = cmdData;
      Result res = Result.Succeeded;

      using (var trans = IF.idTransaction(IF.getDoc(m_revit.Application.ActiveUIDocument)))
      {
        TransactionStatus transResult = trans.Start("Debug Command");
        try
        {
          if (!debugcmd())
          {
            msg = m_errorMessage;
            res = Result.Failed;
          }
          else
            IF.setToBeRegened(IF.getDoc(m_revit.Application.ActiveUIDocument));

        }
        catch (Exception ex)
        {
          msg = ex.ToString();
          res = Result.Failed;
        }
        // The transaction is committed in every case, including after an exception.
        transResult = trans.Commit();
      }
      return res;
    }

    private bool debugcmd()
    {
      UIDocument curUIDoc = m_revit.Application.ActiveUIDocument;

      System.Windows.Forms.OpenFileDialog FD1 = new System.Windows.Forms.OpenFileDialog();
      IF.addFilter(FD1, "(*.pts)|*.pts");
      if (DialogResult.OK == IF.showFileDialog(FD1))
      {
        System.Windows.Forms.SaveFileDialog FD2 = new System.Windows.Forms.SaveFileDialog();
        IF.addFilter(FD2, "(*.pts)|*.pts");
        if (DialogResult.OK == IF.showFileDialog(FD2))
        {
          // The two paths are compared as exact strings.
          if (FD2.FileName != FD1.FileName)
          {
            // Expects three comma-separated numbers, e.g. 10.5,-2,0; a blank entry falls through
            // to the failure message.
            string offset = UserPrompt.CustomInput("Enter offset in same units as pts file:", "Offset X,Y,Z", "");
            if (offset != string.Empty)
            {
              string[] vals = offset.Split(',');
              if (vals.Length == 3)
              {
                try
                {
                  // Invariant culture makes '.' the decimal mark; a value that will not convert
                  // throws, is caught below and leads to the failure message.
                  decimal X = Convert.ToDecimal(vals[0], System.Globalization.CultureInfo.InvariantCulture);
                  decimal Y = Convert.ToDecimal(vals[1], System.Globalization.CultureInfo.InvariantCulture);
                  decimal Z = Convert.ToDecimal(vals[2], System.Globalization.CultureInfo.InvariantCulture);
                  if (IF.createNewPTSFile(FD1.FileName, FD2.FileName, X, Y, Z))
                  {
                    DialogResult results = IF.MessageBox("New pts file created succesfully");
                    return true;
                  }
                }
                catch { }
              }
            }
            DialogResult results1 = IF.MessageBox("Failed to create new pts file.");
          }
          else
          {
            DialogResult results2 = IF.MessageBox("Input and output file cannot be the same.");
          }
        }
      }
      // Cancelling either file dialog also ends here.
      return true;
    }

    private FilteredElementCollector GetLinkedFiles(Document doc)
    {
      // Returns the collector RevitConstants.dsa builds for Instance elements in the Revit links
      // category.
      return RevitConstants.dsa(doc, typeof(Instance), BuiltInCategory.OST_RvtLinks);
    }
  }
}
