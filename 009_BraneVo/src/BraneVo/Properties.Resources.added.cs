namespace BraneVo.Properties
{
	/// <summary>The ribbon's panel titles.</summary>
	internal static class Resources
	{
		internal static string about => "About";
		internal static string bom => "BOM";
		internal static string canpanel => "Can";
		internal static string customizepanel => "Customize";
		internal static string datapanel => "Data";
		internal static string descriptionpanel => "Description";
		internal static string dimspanel => "Dims";
		internal static string mdppanel => "MDP";
		internal static string settngsPnel => "Settings";
		internal static string zoompanel => "Zoom";
	}
}
