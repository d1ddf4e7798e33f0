extern alias acad;
using System;
using System.IO;
using System.Threading;
using acad::Autodesk.AutoCAD.ApplicationServices;

namespace Program.Tests.Acad
{
    /// <summary>Runs code on an STA thread, as the host's UI thread.</summary>
    internal static class AcadRun
    {
        public static string AddinPath => new Uri(typeof(acad::BraneVo.GTPSCommands).Assembly.CodeBase).LocalPath;

        public static void OnUiThread(Action action)
        {
            Exception failure = null;
            var t = new Thread(() => { try { action(); } catch (Exception e) { failure = e; } });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            if (failure != null) throw new Exception("failed on the UI thread", failure);
        }

        public static string Host(params string[] script)
        {
            var output = new StringWriter();
            OnUiThread(() => acad::Stubs.Hosts.AcadHost.Run(AddinPath, script, output));
            return output.ToString();
        }

        public static Document NewDocument() => Application.DocumentManager.Add("Test" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".dwg");
    }
}
