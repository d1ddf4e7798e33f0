// Stand-in for the AutoCAD program itself (acad.exe): opens one in-memory drawing, loads the add-in,
// calls Initialize of each IExtensionApplication, lists the context menus the add-ins attached, registers
// every [CommandMethod], runs a .scr-style script (command names; prompt answers; '>' lines drive the open
// dialog; CONTEXTMENU <title>/<item> chooses a menu item), calls Terminate and lists the drawing's entities.
//   mono acad.exe <add-in.dll> <script.scr>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Stubs.AutoCAD;

namespace Stubs.Hosts
{
    public static class AcadHost
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: acad.exe <add-in.dll> <script.scr>");
                return 2;
            }
            return Run(args[0], File.ReadAllLines(args[1]), Console.Out);
        }

        /// <summary>The method's [CommandMethod]s; Mono lacks WPF (PresentationCore), so a method whose signature names a WPF type has none here.</summary>
        private static object[] CommandAttributes(MethodInfo m)
        {
            try { return m.GetCustomAttributes(typeof(CommandMethodAttribute), false); }
            catch (FileNotFoundException) { return new object[0]; }
        }

        /// <summary>Runs the add-in on a new drawing with the script; returns 0, or 1 when the add-in failed to load.</summary>
        public static int Run(string addinPath, IEnumerable<string> script, TextWriter output)
        {
            Action<string> echo = s => output.Write(s);
            HostScript.Echo = echo;
            HostScript.Lines = new Queue<string>(script.Where(l => !l.TrimStart().StartsWith(";")));
            HostScript.Pending.Clear();
            DialogDriver.Attach(HostScript.Lines, s => output.WriteLine(s));
            Document doc = Application.DocumentManager.Add("Drawing" + (Application.DocumentManager.Count + 1) + ".dwg");

            Assembly addin;
            try { addin = Assembly.LoadFrom(Path.GetFullPath(addinPath)); }
            catch (System.Exception e) { output.WriteLine("Cannot load " + addinPath + ": " + e.Message); return 1; }
            output.WriteLine("Loaded " + addin.GetName().Name);

            var apps = new List<IExtensionApplication>();
            var instances = new Dictionary<Type, object>();
            foreach (Type t in addin.GetTypes().Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
            {
                try
                {
                    var app = (IExtensionApplication)Activator.CreateInstance(t);
                    instances[t] = app;
                    apps.Add(app);
                    app.Initialize();
                    output.WriteLine("Initialize " + t.FullName + ": done");
                }
                catch (System.Exception e)
                {
                    output.WriteLine("Initialize " + t.FullName + ": exception " + (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message);
                }
            }

            Autodesk.Windows.ComponentManager.CreateRibbon();
            foreach (ContextMenuExtension menu in Application.DefaultContextMenus)
                output.WriteLine("Context menu: " + menu.Title + ": " + Items(menu.MenuItems));
            foreach (KeyValuePair<RXClass, ContextMenuExtension> menu in Application.ObjectContextMenus)
                output.WriteLine("Context menu of " + menu.Key.Name + ": " + menu.Value.Title + ": " + Items(menu.Value.MenuItems));

            var commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (Type t in addin.GetTypes())
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
                    foreach (CommandMethodAttribute a in CommandAttributes(m))
                        if (!commands.ContainsKey(a.GlobalName)) commands[a.GlobalName] = m;
            output.WriteLine("Registered " + commands.Count + " commands: " + string.Join(", ", commands.Keys.OrderBy(k => k)));

            string line;
            while ((line = NextCommand()) != null)
            {
                string name = line.Trim();
                if (name.Length == 0) continue;
                output.WriteLine("Command: " + name);
                if (commands.TryGetValue(name.TrimStart('.', '_'), out MethodInfo m) || commands.TryGetValue(name, out m))
                {
                    object target = null;
                    if (!m.IsStatic && !instances.TryGetValue(m.DeclaringType, out target))
                    {
                        target = instances[m.DeclaringType] = Activator.CreateInstance(m.DeclaringType);
                    }
                    doc.RaiseCommandWillStart(name.ToUpperInvariant());
                    try { m.Invoke(target, null); }
                    catch (TargetInvocationException e) { output.WriteLine("\n; error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
                    doc.RaiseCommandEnded(name.ToUpperInvariant());
                    output.WriteLine();
                }
                else if (!BuiltIn(doc, name, output))
                {
                    output.WriteLine("Unknown command \"" + name + "\".");
                }
            }

            foreach (IExtensionApplication app in apps)
            {
                try { app.Terminate(); output.WriteLine("Terminate " + app.GetType().FullName + ": done"); }
                catch (System.Exception e) { output.WriteLine("Terminate " + app.GetType().FullName + ": exception " + e.Message); }
            }
            DialogDriver.Detach();
            // The session ends: its context menus go with it.
            Application.DefaultContextMenus.Clear();
            Application.ObjectContextMenus.Clear();
            ListEntities(doc, output);
            return 0;
        }

        private static string Items(MenuItemCollection items) =>
            string.Join(", ", items.Select(i => i == null ? "-" : i.MenuItems.Count == 0 ? i.Text : i.Text + " [" + Items(i.MenuItems) + "]"));

        /// <summary>The next command line: text queued by SendStringToExecute first, split into the command and its answers.</summary>
        private static string NextCommand()
        {
            if (HostScript.Pending.Count > 0)
            {
                var tokens = new List<string>();
                while (HostScript.Pending.Count > 0)
                    tokens.AddRange(HostScript.Pending.Dequeue().Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries));
                HostScript.Lines = new Queue<string>(tokens.Concat(HostScript.Lines));
                DialogDriver.Attach(HostScript.Lines, null);
            }
            return HostScript.Next();
        }

        /// <summary>The host's own commands: UNDO n, SETVAR name value, a system variable's name followed by its new value,
        /// or NETLOAD path (loads an assembly, looked for beside acad.exe when not in the working folder; its commands are not registered).</summary>
        private static bool BuiltIn(Document doc, string name, TextWriter output)
        {
            string n = name.TrimStart('.', '_').ToUpperInvariant();
            if (n == "NETLOAD")
            {
                string path = HostScript.Next() ?? "";
                if (!File.Exists(path)) path = Path.Combine(Path.GetDirectoryName(typeof(AcadHost).Assembly.Location), path);
                output.WriteLine("Loaded " + Assembly.LoadFrom(Path.GetFullPath(path)).GetName().Name);
                return true;
            }
            if (n == "UNDO")
            {
                int count = int.TryParse(HostScript.Next(), out int c) ? c : 1;
                output.WriteLine("Undo " + doc.Undo(count) + " group(s)");
                return true;
            }
            if (n.StartsWith("CONTEXTMENU "))
            {
                // CONTEXTMENU <title>/<item>/...: chooses an item of the drawing window's context menu, as a right click does.
                string[] path = name.Substring(name.IndexOf(' ') + 1).Split('/');
                MenuItemCollection items = Application.DefaultContextMenus.FirstOrDefault(m => m.Title == path[0])?.MenuItems;
                MenuItem item = null;
                foreach (string text in path.Skip(1)) items = (item = items?.FirstOrDefault(i => i?.Text == text))?.MenuItems;
                if (item == null) { output.WriteLine("No context menu item " + string.Join("/", path)); return true; }
                item.PerformClick();
                // AutoCAD's message loop goes on: what the item's background work posts back to this thread runs now.
                for (var wait = System.Diagnostics.Stopwatch.StartNew(); wait.ElapsedMilliseconds < 2000; System.Threading.Thread.Sleep(20))
                    System.Windows.Forms.Application.DoEvents();
                return true;
            }
            if (n == "SETVAR") n = (HostScript.Next() ?? "").Trim().ToUpperInvariant();
            if (!Application.IsSystemVariable(n)) return false;
            string value = HostScript.Next() ?? "";
            object old = Application.GetSystemVariable(n);
            object typed = old is short ? (object)short.Parse(value, CultureInfo.InvariantCulture) : old is int ? (object)int.Parse(value, CultureInfo.InvariantCulture) : value;
            output.WriteLine(n + " = " + value);
            Application.SetSystemVariable(n, typed);
            return true;
        }

        /// <summary>Lists the entities of model and paper space: type, handle, layer, position, block name and attributes.</summary>
        public static void ListEntities(Document doc, TextWriter output)
        {
            output.WriteLine("Entities:");
            Database db = doc.Database;
            using (Transaction t = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)t.GetObject(db.BlockTableId, OpenMode.ForRead);
                foreach (string space in new[] { BlockTableRecord.ModelSpace, BlockTableRecord.PaperSpace })
                {
                    foreach (ObjectId id in (BlockTableRecord)t.GetObject(bt[space], OpenMode.ForRead))
                    {
                        var e = (Entity)t.GetObject(id, OpenMode.ForRead);
                        string text = e.GetRXClass().DxfName + " " + e.Handle + " layer=" + e.Layer;
                        if (e is BlockReference br)
                        {
                            text += " at " + br.Position + " block=" + br.Name;
                            foreach (ObjectId a in br.AttributeCollection)
                            {
                                var ar = (AttributeReference)t.GetObject(a, OpenMode.ForRead);
                                if (ar.TextString.Length > 0) text += " " + ar.Tag + "=" + ar.TextString;
                            }
                        }
                        else if (e is DBPoint p) text += " at " + p.Position;
                        else if (e is Line l) text += " from " + l.StartPoint + " to " + l.EndPoint;
                        output.WriteLine("  " + text);
                    }
                }
                t.Commit();
            }
        }
    }
}
