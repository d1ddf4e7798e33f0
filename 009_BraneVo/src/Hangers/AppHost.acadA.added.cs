namespace Hangers;

public sealed partial class AppHost
{
	/// <summary>The licence level of the numbering and export commands.</summary>
	public bool GTPS_Verify() => Licensed("Verify");
}
