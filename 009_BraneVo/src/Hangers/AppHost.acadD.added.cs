namespace Hangers
{
	public sealed partial class AppHost
	{
		/// <summary>The licence level of the offset-point command.</summary>
		public bool IsAuthorized() => Licensed("Authorized");
	}
}
