// Stand-in for the Navisworks host program:
//   mono NavisHost.exe <add-in.dll> <model file> [script]
// opens the model file (format: ../Api/ModelFile.cs) as the active document, loads the add-in, creates each
// [Plugin] AddInPlugin class and calls Execute on the UI thread; script lines starting with '>' drive the open
// dialogs (stubs/DialogDriver). At the end it prints the document's state: hidden items, colours, selection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Plugins;

namespace Stubs.Hosts
{
    public static class NavisHost
    {
        [STAThread]
        public static int Main(string[] args)
        {
            return Run(args, Console.Out);
        }

        /// <summary>Runs the host on the calling (UI) thread and returns 0, or 1 when the add-in or the model can't be used.</summary>
        public static int Run(string[] args, TextWriter output)
        {
            if (args.Length < 2)
            {
                output.WriteLine("usage: NavisHost <add-in.dll> <model file> [script]");
                return 1;
            }
            return RunOnUiThread(args, output);
        }

        private static int RunOnUiThread(string[] args, TextWriter output)
        {
            Action<string> echo = s => output.WriteLine(s);
            Document doc = new Document();
            try
            {
                doc.OpenFile(args[1]);
            }
            catch (Exception ex) when (ex is IOException || ex is FormatException)
            {
                echo("cannot open model: " + ex.Message);
                return 1;
            }
            Application.SetActiveDocument(doc);
            echo(string.Format("model {0}: {1} models, {2} items, units {3}", Path.GetFileName(args[1]), doc.Models.Count, doc.Models.RootItemDescendants.Count(), doc.Units));

            Queue<string> script = new Queue<string>(args.Length > 2 ? File.ReadAllLines(args[2]).Where(l => l.Trim().Length > 0) : new string[0]);
            DialogDriver.Attach(script, PrintEachNewDialog(echo));
            try
            {
                Assembly addIn = Assembly.LoadFrom(args[0]);
                foreach (Type type in addIn.GetTypes().Where(t => typeof(AddInPlugin).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    PluginAttribute plugin = type.GetCustomAttribute<PluginAttribute>();
                    if (plugin == null) continue;
                    echo(string.Format("plugin {0}.{1}: Execute", plugin.Name, plugin.DeveloperId));
                    try
                    {
                        int result = ((AddInPlugin)Activator.CreateInstance(type)).Execute();
                        echo("Execute returned " + result);
                    }
                    catch (Exception ex)
                    {
                        Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                        echo("plugin failed: " + inner.GetType().Name + ": " + inner.Message);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is BadImageFormatException || ex is ReflectionTypeLoadException)
            {
                echo("cannot load add-in: " + ex.Message);
                return 1;
            }
            finally
            {
                DialogDriver.Detach();
            }
            foreach (string line in script) echo("unused script line: " + line);
            PrintState(doc, echo);
            return 0;
        }

        /// <summary>The driver's log: a modal form it is about to touch is printed first, each time it comes (back) on top.</summary>
        private static Action<string> PrintEachNewDialog(Action<string> echo)
        {
            System.Windows.Forms.Form last = null;
            return line =>
            {
                System.Windows.Forms.Form now = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (now != null && now != last) PrintDialog(last = now, echo);
                echo(line);
            };
        }

        /// <summary>Prints a dialog as it opens: the items of its lists, its filled text boxes, grid rows and top tree nodes.</summary>
        private static void PrintDialog(System.Windows.Forms.Control parent, Action<string> echo)
        {
            if (parent is System.Windows.Forms.Form) echo("dialog '" + parent.Text + "' open");
            foreach (System.Windows.Forms.Control c in parent.Controls)
            {
                if (c is System.Windows.Forms.ListBox list) echo("  " + c.Name + ": " + string.Join(" ", list.Items.Cast<object>()));
                else if (c is System.Windows.Forms.TextBox && c.Name.Length > 0 && c.Text.Length > 0) echo("  " + c.Name + ": " + c.Text);
                else if (c is System.Windows.Forms.DataGridView grid) echo("  " + c.Name + ": " + string.Join(" | ", grid.Rows.Cast<System.Windows.Forms.DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => string.Join(" ", r.Cells.Cast<System.Windows.Forms.DataGridViewCell>().Select(v => v.Value)))));
                else if (c is System.Windows.Forms.TreeView tree && tree.Nodes.Count > 0) echo("  " + c.Name + ": " + string.Join(" ", tree.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text + "(" + n.GetNodeCount(true) + ")")));
                PrintDialog(c, echo);
            }
        }

        private static void PrintState(Document doc, Action<string> echo)
        {
            foreach (ModelItem item in doc.Models.RootItemDescendants)
            {
                Color color = doc.Models.GetPermanentColor(item);
                if (item.IsHidden) echo("hidden: " + item.DisplayName);
                if (color != null) echo("colour: " + item.DisplayName + " " + color);
            }
            echo("selected: " + string.Join(" ", doc.CurrentSelection.SelectedItems.Select(i => i.DisplayName)));
        }
    }
}
