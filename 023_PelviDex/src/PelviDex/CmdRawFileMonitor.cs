/*
 * Revit command that sets up the point-file auto importer and opens its settings window. Execute
 * checks the license, opens a manual transaction and calls debugcmd. debugcmd stores a new
 * AutoImporter in the static RevitMainApp.revitAuto, initializes it with the active document and
 * shows MonitorSettings modally. A false Initialize fails the command and rolls the transaction
 * back.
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
using Newtonsoft.Json;
using IF = SSONET.AplInterfaceFunctions;
using SD = System.Drawing;
using GP3 = DRADATOR;
using RMD = DRADATOR.ModelRev;

namespace PelviDex
{
  [Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]

  public class CmdRawFileMonitor : IExternalCommand
  {
    private ExternalCommandData m_revit = null;
    private string m_errorMessage = " ";
    public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
    {
      if (!RevitMainApp.ModuleSecurity.egh())
      {
        msg = "License could not be found.";
        return Result.Failed;
      }
      m_revit = cmdData;
      Result res = Result.Succeeded;

      using (var trans = IF.idTransaction(IF.getDoc(m_revit.Application.ActiveUIDocument)))
      {
        TransactionStatus transResult = trans.Start("Point File Monitor");
        try
        {
          if (false == debugcmd())
          {
            msg = m_errorMessage;
            res = Result.Failed;
          }
          IF.setToBeRegened(IF.getDoc(m_revit.Application.ActiveUIDocument));
        }
        catch (Exception ex)
        {
          msg = ex.ToString();
          res = Result.Failed;
        }
        if (res == Result.Succeeded)
          transResult = trans.Commit();
        else
          transResult = trans.RollBack();
      }
      return res;
    }

    private bool debugcmd()
    {
      UIDocument curUIDoc = m_revit.Application.ActiveUIDocument;
      MonitorSettings pf = new MonitorSettings();
      // Each run replaces the shared importer held in RevitMainApp.revitAuto, even when Initialize
      // then fails.
      RevitMainApp.revitAuto = new AutoImporter();
      if(RevitMainApp.revitAuto.Initialize(IF.getDoc(curUIDoc))==false)
        return false;
      
      // ShowDialog blocks until the window closes, with the transaction still open.
      pf.ShowDialog();
      return true;
    }
  }  
}
