namespace Hangers;

public sealed partial class AppHost
{
	/// <summary>The licence level of the block-marking command (GTPS_FindBlock).</summary>
	public bool IsLicensed() => Licensed("FindBlock");
}
