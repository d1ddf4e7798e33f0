namespace Hangers;

public sealed partial class AppHost
{
	/// <summary>The licence level of the civil-point command (GTPS_AddCivilPts).</summary>
	public bool ConfigureComplete() => Licensed("CivilPts");
}
