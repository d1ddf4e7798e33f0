using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Licensing;

namespace PelviDex
{
    /// <summary>
    /// The licence panel's "Get License" button: asks the licence client for a licence; with one, the
    /// ribbon is enabled.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdGetLicense : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            if (!LicenseClient.Acquire(LicMsg.App_Name, out msg))
                return Result.Failed;
            RevitMainApp.AddMenu();
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// The licence panel's "Return License" button: gives the licence back; the ribbon is disabled.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CmdReturnLicense : IExternalCommand
    {
        public Result Execute(ExternalCommandData cmdData, ref string msg, ElementSet elems)
        {
            if (!LicenseClient.Return(LicMsg.App_Name, out msg))
                return Result.Failed;
            RevitMainApp.RemoveMenu();
            return Result.Succeeded;
        }
    }
}
