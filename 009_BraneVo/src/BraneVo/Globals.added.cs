namespace BraneVo
{
	/// <summary>Captions of the context menu's sub-menus.</summary>
	public static class Globals
	{
		public const string Zoom = "Zoom";
		public const string Edit = "Edit";
	}
}
