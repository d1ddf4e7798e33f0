namespace Hangers;

public sealed partial class AppHost
{
	/// <summary>The licence level of the selection-point commands.</summary>
	public bool IsAuthorized() => Licensed("Authorized");

	/// <summary>The licence level of the numbering and export commands.</summary>
	public bool GTPS_Verify() => Licensed("Verify");

	/// <summary>The licence level of the curve-point commands.</summary>
	public bool dbe() => Licensed("Curves");
}
