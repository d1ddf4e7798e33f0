/*
 * Exports the active document through RevitConstants.ExportViewDxf, passing a null second argument
 * and an empty string, inside a transaction named Export Dwg/Dxf. A missing license fails the
 * command before any transaction starts. An exception from the export is reported through msg, and
 * the command then returns Failed.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.Windows.Media.Media3D;
using Support;

namespace PelviDex
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdCreateDXF : IExternalCommand
    {
        private ExternalCommandData m_revit = null;

        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            // When this check fails, no transaction is opened and Revit shows msg.
            if (RevitMainApp.ModuleSecurity.egh() == false)
            {
                msg = "License could not be found.";
                return Result.Failed;
            }

            Result rc = Result.Succeeded;
            m_revit = cmdData;
            // wrap everything in a transaction
            Transaction trans = new Transaction(m_revit.Application.ActiveUIDocument.Document);
            try
            {
                TransactionStatus status = trans.Start("Export Dwg/Dxf");
                try
                {
                    RevitConstants.ExportViewDxf(m_revit.Application.ActiveUIDocument.Document, null, "");
                    rc = Result.Succeeded;
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    rc = Result.Failed;
                }
                TransactionStatus commitStatus = trans.Commit();
            }
            finally
            {
                trans.Dispose();
                trans = null;
            }

            return rc;
        }
    }
}
