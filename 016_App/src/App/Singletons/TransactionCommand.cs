/*
 * Runs start_main inside a single manual transaction on the active document. A license check comes
 * first and fails the command without opening any transaction. The transaction commits only when
 * start_main returns true without throwing; otherwise it rolls back, and msg carries either the
 * Msg field or the exception text.
 */
#region Namespaces
using JalreTec;
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GTP = PelviDex;
using EvmeVo.Entities;
using PelviDex;
#endregion 

namespace App.Singletons {
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public sealed partial class TransactionCommand : IExternalCommand {
        ExternalCommandData cmdData = null;
        /// <summary>
        /// Returned to Revit when start_main reports failure; it starts as the no-active-document
        /// text.
        /// </summary>
        private String Msg = Lex.NO_ACTIVE_DOCUMENT;
        public Result Execute(ExternalCommandData cmdData, ref String msg, ElementSet elems) {
            if (!GTP.RevitMainApp.Settings.IsLicensed()) { msg = Lex.INACTIVE_SCRIPT; return Result.Failed; }
            this.cmdData = cmdData;
            Result function_return = Result.Succeeded;
            Transaction trans_ = new Transaction(this.cmdData.Application.ActiveUIDocument.Document);
            try {
                TransactionStatus status_ = trans_.Start("Receive or Send Aligns");
                try {
                    // cmdData is stored in the field before start_main runs, so start_main can
                    // read it from there.
                    this.cmdData = cmdData;
                    if (!start_main()) {
                        msg = Msg;
                        function_return = Result.Failed;
                    }
                } catch (Exception ex) {
                    msg = ex.Message;
                    function_return = Result.Failed;
                }
                if (function_return == Result.Succeeded) {
                    trans_.Commit();
                } else {
                    trans_.RollBack();
                }
            } finally {
                // Disposal runs on every path, including when Start or Commit throws.
                if (trans_ != null) { trans_.Dispose(); }
            }
            return function_return;
        }
    }
}
