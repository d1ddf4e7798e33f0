using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace PelviDex
{
    public partial class RevitMainApp
    {
        /// <summary>Drawing servers by the element they draw, as AddServer registered them.</summary>
        public static Dictionary<ElementId, Utils.RevitElementDrawingServer> m_serverById = new Dictionary<ElementId, Utils.RevitElementDrawingServer>();

        /// <summary>
        /// The tab with the licence panel (get/return licence) and one push button for each command
        /// class of the add-in, on panels by job. There is no art, so the buttons carry no images. Without
        /// a licence the panels are disabled except for Get License.
        /// </summary>
        private void CreateRibbon(UIControlledApplication application)
        {
            string assembly = Assembly.GetExecutingAssembly().Location;
            application.CreateRibbonTab(RibbonName);
            RibbonPanel lic = application.CreateRibbonPanel(RibbonName, LicMsg.App_Name);
            lic.AddItem(new PushButtonData("APL_Get_License", "Get License", assembly, typeof(CmdGetLicense).FullName));
            lic.AddItem(new PushButtonData("APL_Return_License", "Return License", assembly, typeof(CmdReturnLicense).FullName));

            Type[] types;
            try
            {
                types = Assembly.GetExecutingAssembly().GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Classes whose fields need WPF (not run under Mono) cannot load; they are no commands.
                types = ex.Types.Where(t => t != null).ToArray();
            }
            var commands = types
                .Where(t => t.Namespace == "PelviDex" && t.Name.StartsWith("Cmd") && typeof(IExternalCommand).IsAssignableFrom(t)
                            && t != typeof(CmdGetLicense) && t != typeof(CmdReturnLicense))
                .OrderBy(t => t.Name);
            var panels = new Dictionary<string, RibbonPanel>();
            foreach (Type t in commands)
            {
                string panel = PanelOf(t.Name);
                if (!panels.ContainsKey(panel))
                    panels[panel] = application.CreateRibbonPanel(RibbonName, panel);
                string text = Regex.Replace(t.Name.Substring(3), "(?<=[a-z])(?=[A-Z])", " ");
                panels[panel].AddItem(new PushButtonData("APL_" + t.Name.Substring(3), text, assembly, t.FullName));
            }

            if (!ModuleSecurity.Key_VerifyModuleSecurity())
                RemoveMenu();
        }

        private static string PanelOf(string cmd)
        {
            if (cmd.StartsWith("CmdAdd") || cmd == "CmdManualPts" || cmd == "CmdControlPts" || cmd.EndsWith("StubUps"))
                return "Add Points";
            if (cmd.StartsWith("CmdImport") || cmd.StartsWith("CmdExport") || cmd == "CmdCreateDXF" || cmd == "CmdRawFileMonitor")
                return "Import / Export";
            return "Points";
        }

        /// <summary>Registers the drawing server of an element; a later server for the same element replaces it.</summary>
        public static void AddServer(ElementId id, Utils.RevitElementDrawingServer server)
        {
            m_serverById[id] = server;
        }
    }
}
