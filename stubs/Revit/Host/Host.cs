// Stand-in for the Revit program (revit.exe): mono revit.exe <add-in.dll> <model.json> <script>
// Builds the document from the model file, starts every IExternalApplication of the add-in (OnStartup)
// and prints the ribbon it built, then reads the script line by line:
//   command <class>   runs that IExternalCommand (Execute) and prints Result, message and what changed
//   button <name>     runs the command of the ribbon push button with that name (if it is enabled)
//   export            raises FileExporting for the document (as an export does) and prints what changed
//   idle              runs raised external events, raises Idling and prints what changed
//   select <ids>      selects those elements (as the user does before a command)
//   # ...             a comment
// A pick takes the next line as its answer (element ids; id@x,y,z; empty or *Cancel* cancels);
// '>' lines drive the open dialog (stubs/DialogDriver). At the end OnShutdown is called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Stubs.Hosts;

namespace Stubs.Revit
{
    public static class Host
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: revit.exe <add-in.dll> <model.json> <script>");
                return 2;
            }
            return Run(args[0], args[1], File.ReadAllLines(args[2]), Console.Out);
        }

        /// <summary>Runs the add-in on the model with the script; everything is printed to output.</summary>
        public static int Run(string addin, string model, IEnumerable<string> script, TextWriter output)
        {
            Action<string> echo = s => output.WriteLine(s);
            var doc = ModelFile.Load(model);
            var app = new Autodesk.Revit.ApplicationServices.Application();
            doc.Application = app;
            var uiapp = new UIApplication(app);
            uiapp.ActiveUIDocument = new UIDocument(doc) { Application = uiapp };
            var uicapp = new UIControlledApplication(uiapp);
            echo($"model {doc.Title}: {doc.AllElements.Count()} elements" + (doc.IsFamilyDocument ? " (family document)" : ""));

            var asm = Assembly.LoadFrom(addin);
            var apps = LoadableTypes(asm).Where(t => t.IsClass && !t.IsAbstract && Implements(t, typeof(IExternalApplication)))
                .Select(t => (IExternalApplication)Activator.CreateInstance(t)).ToList();
            foreach (var a in apps)
                echo($"OnStartup {a.GetType().FullName}: {Call(() => a.OnStartup(uicapp), echo)}");
            PrintRibbon(uicapp, echo);
            doc.Changes.Clear();

            var lines = new Queue<string>(script);
            Autodesk.Revit.UI.Selection.Selection.Answer = prompt =>
            {
                var line = lines.Count > 0 ? lines.Dequeue() : null;
                echo($"pick: {prompt} > {line}");
                return line;
            };
            DialogDriver.Attach(lines, echo);
            try
            {
                while (lines.Count > 0)
                {
                    var line = lines.Dequeue().Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    echo("> " + line);
                    var word = line.Split(new[] { ' ' }, 2);
                    var arg = word.Length > 1 ? word[1].Trim() : "";
                    switch (word[0])
                    {
                        case "command":
                            RunCommand(asm.GetType(arg), uiapp, echo);
                            break;
                        case "button":
                            var item = uicapp.GetRibbonTabNames().SelectMany(uicapp.GetRibbonPanels).SelectMany(p => p.GetItems().Select(i => new { p, i }))
                                .FirstOrDefault(x => x.i.Name == arg);
                            if (item == null) echo($"no button {arg}");
                            else if (!item.p.Enabled || !item.i.Enabled) echo($"button {arg} is disabled");
                            else RunCommand(asm.GetType(((PushButton)item.i).ClassName), uiapp, echo);
                            break;
                        case "export":
                            uicapp.ControlledApplication.RaiseFileExporting(doc, arg);
                            echo("exported " + doc.Title);
                            break;
                        case "select":
                            uiapp.ActiveUIDocument.Selection.SetElementIds(arg.Split(' ').Select(id => new ElementId(long.Parse(id))).ToList());
                            break;
                        case "idle":
                            foreach (var name in ExternalEvent.RunPending(uiapp)) echo("external event: " + name);
                            uicapp.RaiseIdling();
                            break;
                        default:
                            echo("unknown line: " + line);
                            break;
                    }
                    PrintChanges(doc, echo);
                }
            }
            finally
            {
                DialogDriver.Detach();
            }
            foreach (var a in apps)
                echo($"OnShutdown {a.GetType().FullName}: {Call(() => a.OnShutdown(uicapp), echo)}");
            return 0;
        }

        private static Type[] LoadableTypes(Assembly asm)
        {
            try { return asm.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null).ToArray(); }
        }

        // A type whose fields need an assembly that does not run here (WPF) cannot be loaded: it is no application.
        private static bool Implements(Type t, Type i)
        {
            try { return i.IsAssignableFrom(t); }
            catch (TypeLoadException) { return false; }
        }

        private static string Call(Func<Result> f, Action<string> echo)
        {
            try { return f().ToString(); }
            catch (Exception ex) { return "exception " + ex.GetType().Name + ": " + ex.Message; }
        }

        private static void RunCommand(Type t, UIApplication uiapp, Action<string> echo)
        {
            if (t == null || !typeof(IExternalCommand).IsAssignableFrom(t))
            {
                echo("no such command");
                return;
            }
            string message = "";
            var elements = new ElementSet();
            var cmd = (IExternalCommand)Activator.CreateInstance(t);
            echo($"Result: {Call(() => cmd.Execute(new ExternalCommandData(uiapp), ref message, elements), echo)}");
            if (!string.IsNullOrEmpty(message)) echo("Message: " + message);
        }

        private static void PrintRibbon(UIControlledApplication uicapp, Action<string> echo)
        {
            foreach (var tab in uicapp.GetRibbonTabNames())
            {
                echo($"ribbon tab '{tab}'");
                foreach (var p in uicapp.GetRibbonPanels(tab))
                {
                    echo($"  panel '{p.Name}'" + (p.Enabled ? "" : " (disabled)"));
                    foreach (var i in p.GetItems())
                        echo($"    button {i.Name} '{i.ItemText}' -> {(i as PushButton)?.ClassName}" + (i.Enabled ? "" : " (disabled)"));
                }
            }
        }

        private static void PrintChanges(Document doc, Action<string> echo)
        {
            foreach (var c in doc.Changes) echo("  changed: " + c);
            doc.Changes.Clear();
        }
    }
}
