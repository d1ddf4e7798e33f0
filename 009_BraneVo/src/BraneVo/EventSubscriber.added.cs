namespace BraneVo
{
	/// <summary>Brings the command object's duplicate-number state up to date (GTPS_LocDupes' check) before the export asks for it.</summary>
	public static partial class EventSubscriber
	{
		public static void Subscribe(GTPSCommands commands) => commands.LocateDuplicateNumbs();
	}
}
