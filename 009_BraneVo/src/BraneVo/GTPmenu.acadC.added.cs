namespace BraneVo
{
	public partial class GTPSCommands
	{
		public partial class GTPmenu
		{
			/// <summary>Builds the ribbon tab: the full tab when licensed, else the activation tab.</summary>
			static void AddRibbon()
			{
				if (CmdList.Count == 0)
				{
					BuildCommandList();
				}
				if (ModuleSecurity.IsLicensed())
				{
					CreateRibbon2();
				}
				else
				{
					CreateRibbon1();
				}
			}
		}
	}
}
