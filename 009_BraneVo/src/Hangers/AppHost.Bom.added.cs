namespace Hangers;

public sealed partial class AppHost
{
	/// <summary>The licence level of the BOM and face-conversion commands (GTPSCommands.HangerBom).</summary>
	public bool GTPS() => Licensed("GTPS");

	/// <summary>The licence level that also grants APL_ConvertFacesToLines.</summary>
	public bool EA() => Licensed("EA");

	/// <summary>Re-reads the licence saved on this machine into the session, without a message.</summary>
	public void CheckBBSilentTimer() => GetSecureInformation();
}
