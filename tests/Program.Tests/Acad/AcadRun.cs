extern alias acad;
using System;
using System.IO;
using acad::Autodesk.AutoCAD.ApplicationServices;
using acad::Autodesk.AutoCAD.DatabaseServices;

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

        /// <summary>Adds the entity to the drawing's current space and returns its id.</summary>
        public static ObjectId Add(Document doc, Entity e)
        {
            using (Transaction t = doc.TransactionManager.StartTransaction())
            {
                ((BlockTableRecord)t.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(e);
                t.Commit();
                return e.ObjectId;
            }
        }

        public static Document NewDocument() => Application.DocumentManager.Add("Test" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".dwg");
    }
}
