// Stand-in for Autodesk.Windows (AdWindows): the ribbon control with its tabs, panels and buttons.
using System;
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public partial class RibbonControl
    {
        public Collection<RibbonTab> Tabs { get; } = new Collection<RibbonTab>();
    }

    public partial class RibbonTab
    {
        public string Title { get; set; }
        public string Id { get; set; }
        public Collection<RibbonPanel> Panels { get; } = new Collection<RibbonPanel>();
    }

    public partial class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public partial class RibbonPanelSource
    {
        public string Title { get; set; }
        public Collection<RibbonItem> Items { get; } = new Collection<RibbonItem>();
    }

    public partial class RibbonItem
    {
        public string Text { get; set; }
        public string Id { get; set; }
    }

    public static partial class ComponentManager
    {
        /// <summary>The application's ribbon; the host creates it when the application starts.</summary>
        public static RibbonControl Ribbon { get; } = new RibbonControl();
        public static event EventHandler<RibbonItemEventArgs> ItemInitialized;
        internal static void RaiseItemInitialized() => ItemInitialized?.Invoke(null, new RibbonItemEventArgs());
    }
}
