extern alias acad;
using System.Linq;
using System.Reflection;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.Windows;
using acad::Stubs.AutoCAD;
using Program.Tests.Acad;
using Xunit;
using GTPmenu = acad::BraneVo.GTPSCommands.GTPmenu;

namespace Program.Tests.Acad.Menus
{
    public class MenuTests
    {
        private static void Call(string method, params object[] args) =>
            typeof(GTPmenu).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        /// <summary>The context menu (GTPmenu.cs): its items queue their registered commands; unlicensed it offers Deactivate.</summary>
        [Fact]
        public void ContextMenuItemsRunTheirCommands()
        {
            AcadRun.OnUiThread(() =>
            {
                AcadRun.NewDocument();
                HostScript.Pending.Clear();
                GTPmenu.BuildCommandList();
                var menus = new MenuItemCollection();
                Call("CreateMenus", menus);
                var subMenus = new[] { "Edit", "Zoom", "Dims", "DEACTIVATE" };
                Assert.Equal(subMenus, menus.Select(m => m.Text).Where(subMenus.Contains));
                menus.Single(m => m.Text == "Edit").MenuItems[0].PerformClick();
                menus.Single(m => m.Text == "Zoom").MenuItems.First(m => m?.Text == "ZOOMOBJ").PerformClick();
                menus.Single(m => m.Text == "Dims").MenuItems[1].PerformClick();
                menus.Single(m => m.Text == "Zoom").MenuItems.First(m => m?.Text == "DESCFINDREPLACE").PerformClick();
                Assert.Equal(new[] { ".GTPS_HangerBom ", ".GTPS_ZoomO ", ".GTPS_DimLayerOverRides ", ".LORLENEX_FindAndReplace " }, HostScript.Pending.ToArray());
                // Each queued command is one the add-in registers.
                var registered = typeof(GTPmenu).Assembly.GetTypes().SelectMany(t => t.GetMethods())
                    .SelectMany(m => m.GetCustomAttributes<acad::Autodesk.AutoCAD.Runtime.CommandMethodAttribute>()).Select(a => "." + a.GlobalName + " ");
                Assert.Subset(new System.Collections.Generic.HashSet<string>(registered), new System.Collections.Generic.HashSet<string>(HostScript.Pending));
                HostScript.Pending.Clear();
            });
        }

        /// <summary>Attach2 adds the two context menus; Deactivate gives the licence back and removes them.</summary>
        [Fact]
        public void DeactivateDetachesTheMenus()
        {
            var messages = new System.Text.StringBuilder();
            AcadRun.OnUiThread(() =>
            {
                AcadRun.NewDocument();
                GTPmenu.BuildCommandList();
                var echo = HostScript.Echo;
                HostScript.Echo = s => messages.Append(s);
                try
                {
                    GTPmenu.Attach2();
                    Assert.Equal("Point Layout", Application.DefaultContextMenus.Last().Title);
                    Assert.Equal(new[] { "ACTIVATE", "HELP", "FORUM" }, Application.DefaultContextMenus.Last().MenuItems.Select(m => m.Text));
                    Assert.Equal("Point Layout", Application.ObjectContextMenus.Last().Value.MenuItems[0].Text);
                    Call("ExecuteCommand", "OnDeactivate");
                    Assert.Empty(Application.DefaultContextMenus);
                    Assert.Empty(Application.ObjectContextMenus);
                    Assert.False(acad::BraneVo.catlock.Locked);
                }
                finally
                {
                    HostScript.Echo = echo;
                }
            });
            Assert.Contains("APL deactivation: License could not be found.", messages.ToString());
        }
    }
}
