// Stand-in for Autodesk.Windows (AdWindows) ribbon buttons, rows, separators and tool tips. Their
// images are WPF ImageSources (PresentationCore), which Mono lacks: compiled, not run.
using System;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public enum RibbonItemSize { Standard = 0, Large = 1 }

    public partial class RibbonItemEventArgs : EventArgs
    {
        public RibbonItem Item { get; set; }
    }

    public partial class RibbonButton : RibbonItem
    {
        public System.Windows.Media.ImageSource Image { get; set; }
        public System.Windows.Media.ImageSource LargeImage { get; set; }
        public bool ShowImage { get; set; }
        public bool ShowText { get; set; }
        public object CommandParameter { get; set; }
        public object ToolTip { get; set; }
        public RibbonItemSize Size { get; set; }
        public System.Windows.Controls.Orientation Orientation { get; set; }
    }

    public partial class RibbonToolTip
    {
        public object Content { get; set; }
        public bool IsHelpEnabled { get; set; }
    }

    public partial class RibbonRowPanel : RibbonItem
    {
        public Collection<RibbonItem> Items { get; } = new Collection<RibbonItem>();
    }

    public partial class RibbonSeparator : RibbonItem { }
}
