namespace Hangers
{
	/// <summary>Whether hanger labels taken from object info carry the item number and the service
	/// (the add-in settings "ShowItemNumber" and "ShowService", 1 = on).</summary>
	public sealed class LabelSettings
	{
		public bool ShowItemNumber => WELCOME.WELCOME.GetInt("ShowItemNumber", 0) == 1;
		public bool ShowService => WELCOME.WELCOME.GetInt("ShowService", 0) == 1;
	}
}
