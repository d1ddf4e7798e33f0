extern alias acad;
using System;
using System.IO;
using acad::Autodesk.AutoCAD.ApplicationServices;

namespace Program.Tests.Acad
{
    internal static class AcadRun
    {
        public static string AddinPath => new Uri(typeof(acad::BraneVo.GTPSCommands).Assembly.CodeBase).LocalPath;

        /// <summary>Runs code on the tests' one UI thread, as the host's UI thread.</summary>
        public static void OnUiThread(Action action) => Ui.Run(action);

        public static string Host(params string[] script)
        {
            var output = new StringWriter();
            OnUiThread(() => acad::Stubs.Hosts.AcadHost.Run(AddinPath, script, output));
            return output.ToString();
        }

        public static Document NewDocument() => Application.DocumentManager.Add("Test" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".dwg");
    }
}
