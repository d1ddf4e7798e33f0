// Stand-in for Autodesk.AutoCAD.Windows context menus (ContextMenuExtension, MenuItem) and the
// application's list of default and per-class context menus they are added to.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.Windows
{
    public partial class MenuItemCollection : Collection<MenuItem>
    {
        public new int Add(MenuItem item) { base.Add(item); return Count - 1; }
    }

    public partial class MenuItem
    {
        public MenuItem(string text) { Text = text; }
        public string Text { get; set; }
        public Icon Icon { get; set; }
        public MenuItemCollection MenuItems { get; } = new MenuItemCollection();
        public event EventHandler Click;
        /// <summary>Clicks the item, as the user does in the context menu.</summary>
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public partial class ContextMenuExtension
    {
        public string Title { get; set; }
        public MenuItemCollection MenuItems { get; } = new MenuItemCollection();
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static partial class Application
    {
        /// <summary>The context menus added to the drawing window.</summary>
        public static List<ContextMenuExtension> DefaultContextMenus { get; } = new List<ContextMenuExtension>();
        /// <summary>The context menus added for the entities of a class.</summary>
        public static List<KeyValuePair<RXClass, ContextMenuExtension>> ObjectContextMenus { get; } = new List<KeyValuePair<RXClass, ContextMenuExtension>>();

        public static void AddDefaultContextMenuExtension(ContextMenuExtension menu) => DefaultContextMenus.Add(menu);
        public static void RemoveDefaultContextMenuExtension(ContextMenuExtension menu) => DefaultContextMenus.Remove(menu);
        public static void AddObjectContextMenuExtension(RXClass cls, ContextMenuExtension menu) =>
            ObjectContextMenus.Add(new KeyValuePair<RXClass, ContextMenuExtension>(cls, menu));
        public static void RemoveObjectContextMenuExtension(RXClass cls, ContextMenuExtension menu) =>
            ObjectContextMenus.RemoveAll(kv => kv.Key.Name == cls.Name && kv.Value == menu);
    }
}
