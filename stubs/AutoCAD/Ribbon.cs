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
        /// <summary>The application's ribbon: none yet while the add-ins loaded at the start start, as in AutoCAD.</summary>
        public static RibbonControl Ribbon { get; private set; }
        public static event EventHandler<RibbonItemEventArgs> ItemInitialized;
        /// <summary>Host plumbing: the host creates the ribbon after the add-ins' Initialize and raises ItemInitialized.</summary>
        public static void CreateRibbon()
        {
            Ribbon = Ribbon ?? new RibbonControl();
            ItemInitialized?.Invoke(null, new RibbonItemEventArgs());
        }
    }
}
