using Autodesk.AutoCAD.ApplicationServices;

namespace Hangers;

/// <summary>The licence checks and the activation/deactivation the menus and ribbon call.</summary>
public sealed partial class AppHost
{
	private bool deactivateArmed;

	/// <summary>The licence level of the block-marking, mapping, DXF and dimension commands and the full ribbon.</summary>
	public bool IsLicensed() => Licensed("Licensed");

	/// <summary>Whether the licence is checked out (the ribbon then offers Deactivate).</summary>
	public bool CheckLicensed() => Licensed("CheckedOut");

	/// <summary>Activation: asks the licence server for a licence; a granted one is announced with Changed.</summary>
	public void SecurityCheck()
	{
		if (Licensing.LicenseClient.Acquire(ProductCode, out string message))
		{
			changedHandler?.Invoke(this, System.EventArgs.Empty);
			return;
		}
		Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n" + ProductCode + " activation: " + message + "\n");
	}

	/// <summary>Arms deactivation once the menus are attached.</summary>
	public void SetDeactivateEvent() => deactivateArmed = true;

	/// <summary>Deactivation: gives this machine's licence back to the server.</summary>
	public void UnselectDetach()
	{
		if (!deactivateArmed)
		{
			return;
		}
		deactivateArmed = false;
		Licensing.LicenseClient.Return(ProductCode, out string message);
		Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n" + ProductCode + " deactivation: " + message + "\n");
	}
}
