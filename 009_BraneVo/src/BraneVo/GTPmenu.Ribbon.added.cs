using System;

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

			/// <summary>The add-in's start: the registration menus (Activate, Help, Forum) and the activation tab, which
			/// Attach2 adds once AutoCAD's ribbon exists; a granted activation (Changed) attaches the full set.</summary>
			public static void AttachAtStart()
			{
				BuildCommandList();
				ModuleSecurity.Changed += OnActivated;
				Attach2();
				AddRibbon();
			}

			/// <summary>A granted activation: the full menus and the full tab in place of the registration ones.</summary>
			static void OnActivated(object o, EventArgs e)
			{
				ModuleSecurity.Changed -= OnActivated;
				Detach();
				Attach();
				CreateMenus(PointLayoutContextMenu.MenuItems);
				CreateMenus(EntityContextMenu.MenuItems[0].MenuItems);
			}
		}
	}
}
