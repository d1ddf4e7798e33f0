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
