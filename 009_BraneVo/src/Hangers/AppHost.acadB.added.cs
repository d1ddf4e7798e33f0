namespace Hangers;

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
