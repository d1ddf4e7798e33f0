namespace Hangers;

public sealed partial class AppHost
{
	/// <summary>The licence level of GTPS_AddCADmepPts.</summary>
	public bool isSecure() => Licensed("CADmepPts");
}
