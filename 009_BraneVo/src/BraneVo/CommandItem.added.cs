using System.Drawing;

namespace BraneVo
{
	public partial class GTPSCommands
	{
		public partial class GTPmenu
		{
			/// <summary>One menu and ribbon entry: the click id, caption, tool tip, menu icon and ribbon images.</summary>
			public sealed class CommandItem
			{
				public readonly string cmd;
				public readonly string text1;
				public readonly string tooltip;
				public readonly Icon ico;
				public readonly Bitmap bmp;
				public readonly Bitmap bmplrg;

				public CommandItem(string cmd, string text1, string tooltip, Icon ico)
					: this(cmd, text1, tooltip, ico, null, null)
				{
				}

				public CommandItem(string cmd, string text1, string tooltip, Icon ico, Bitmap bmp, Bitmap bmplrg)
				{
					this.cmd = cmd;
					this.text1 = text1;
					this.tooltip = tooltip;
					this.ico = ico;
					this.bmp = bmp;
					this.bmplrg = bmplrg;
				}
			}
		}
	}
}
