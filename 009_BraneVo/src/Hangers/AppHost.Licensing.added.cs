using System;
using Autodesk.AutoCAD.ApplicationServices;
using App.Markers;
using ClicLicensing;

namespace Hangers;

/// <summary>
/// The licence half of AppHost: every check asks the session's key and the licence client.
/// </summary>
public sealed partial class AppHost
{
	private SessionState session;

	/// <summary>True only when the session holds a key and the licence client grants the feature;
	/// otherwise the refusal is written on the command line.</summary>
	private bool Licensed(string feature)
	{
		string message = Licensing.LicenseClient.NotFound;
		if (session.HasKey && Licensing.LicenseClient.Check(ProductCode, feature, out message))
		{
			return true;
		}
		Application.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n" + ProductCode + " licence (" + feature + "): " + message + "\n");
		return false;
	}

	public bool IsFullyLicensed() => Licensed("Full");

	/// <summary>Whether a licence was already granted on this machine before this session: only
	/// a session that holds a key can be.</summary>
	public bool IsPreLicensed() => Licensed("PreLicensed");

	/// <summary>Validates the licence with the CLIC client; runs off the UI thread.</summary>
	public ClicStatus ClicLicensingHandler()
	{
		ClicStatus status = ClicClient.Validate(ProductCode, out string message);
		changedHandler?.Invoke(this, EventArgs.Empty);
		return status;
	}

	/// <summary>Reads the licence information saved on this machine into the session.</summary>
	public void GetSecureInformation()
	{
		session.Tag = session.HasKey ? session.Key : null;
	}
}

public sealed partial class AppHost
{
	/// <summary>The licence level of the model-annotation commands.</summary>
	public bool HasModelSetup() => Licensed("ModelSetup");

	/// <summary>The licence level of the building-control-point commands.</summary>
	public bool CheckALLLevels() => Licensed("AllLevels");

	/// <summary>The licence level of the point-management commands.</summary>
	public bool GetPass() => Licensed("Pass");
}

public sealed partial class AppHost
{
	/// <summary>The licence level of the numbering and export commands.</summary>
	public bool GTPS_Verify() => Licensed("Verify");
}

public sealed partial class AppHost
{
	/// <summary>The licence level of the commands placing markers on drawing points and curves (GTPS_PointPts, GTPS_CurvePts).</summary>
	public bool dbe() => Licensed("PointPts");
}

public sealed partial class AppHost
{
	/// <summary>The licence level of the control-point commands (GTPS_CenterOfPts, GTPS_ImportCtrlPts), the selection-point commands and the offset-point command.</summary>
	public bool IsAuthorized() => Licensed("Authorized");
}

public sealed partial class AppHost
{
	/// <summary>The licence level of the point import and comparison commands (GTPS_ImportPts, GTPS_ComparePts).</summary>
	public bool DBEnterprise() => Licensed("Enterprise");
}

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

public sealed partial class AppHost
{
	/// <summary>The licence level of the civil-point command (GTPS_AddCivilPts).</summary>
	public bool ConfigureComplete() => Licensed("CivilPts");
}
