// Stand-in helper shared by the stand-in hosts (acad.exe, revit.exe, the Navisworks host): it drives the
// open modal form from script lines, as shared/DESIGN.md describes:
//   > Name=value       sets a control (Text, Checked, SelectedItem/SelectedIndex as a list box's only selection, Value;
//                      a grid cell as Name[row,col]=value, a check box cell from true/false)
//   > click Name       clicks a button found by its Name or its Text
//   > close            closes the form
// A form left open when the next script line is not a '>' line is closed (Cancel), so a script never hangs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Stubs.Hosts
{
    public static class DialogDriver
    {
        private static Queue<string> script;
        private static Action<string> echo;
        private static Timer timer;
        private static Form lastTop;

        /// <summary>Starts driving from the host's script queue; call on the thread that shows the dialogs.</summary>
        public static void Attach(Queue<string> lines, Action<string> log)
        {
            script = lines;
            echo = log ?? (s => Console.WriteLine(s));
            if (timer != null) return;
            timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) => Step();
            timer.Start();
        }

        public static void Detach()
        {
            timer?.Stop();
            timer?.Dispose();
            timer = null;
        }

        private static Form TopForm() =>
            Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);

        private static void Step()
        {
            Form form = TopForm();
            // A form new on top waits a tick: the dialog that left may still be returning from ShowDialog.
            if (form != lastTop) { lastTop = form; return; }
            if (form == null || script == null) return;
            if (script.Count > 0 && script.Peek().StartsWith(">"))
            {
                string line = script.Dequeue().Substring(1).Trim();
                echo("dialog '" + form.Text + "': " + line);
                // Applied from the message loop, not inside Tick: a click may open another modal
                // dialog, and the timer does not tick again until its Tick handler has returned.
                form.BeginInvoke((Action)(() =>
                {
                    try { Apply(form, line); }
                    catch (Exception ex) { echo("dialog error: " + ex.Message); }
                }));
            }
            else
            {
                echo("dialog '" + form.Text + "': closed, no more dialog lines");
                form.Close();
            }
        }

        /// <summary>Applies one dialog line (without its leading '>') to the form.</summary>
        public static void Apply(Form form, string line)
        {
            if (line == "close") { form.Close(); return; }
            if (line.StartsWith("click "))
            {
                string name = line.Substring(6).Trim();
                ButtonBase button = All(form).OfType<ButtonBase>().FirstOrDefault(b => b.Name == name)
                    ?? All(form).OfType<ButtonBase>().FirstOrDefault(b => b.Text.Replace("&", "") == name);
                if (button == null) throw new ArgumentException("no button " + name);
                if (button is Button b2) b2.PerformClick(); else InvokeClick(button);
                return;
            }
            int eq = line.IndexOf('=');
            if (eq < 0) throw new ArgumentException("not a dialog line: " + line);
            string target = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1);
            Match cell = Regex.Match(target, @"^(\w+)\[(\d+),(\d+)\]$");
            if (cell.Success)
            {
                var grid = (DataGridView)Find(form, cell.Groups[1].Value);
                int row = int.Parse(cell.Groups[2].Value), col = int.Parse(cell.Groups[3].Value);
                while (grid.AllowUserToAddRows ? grid.Rows.Count - 1 <= row : grid.Rows.Count <= row) grid.Rows.Add();
                grid.Rows[row].Cells[col].Value = grid.Rows[row].Cells[col] is DataGridViewCheckBoxCell ? (object)Bool(value) : value;
                return;
            }
            Control c = Find(form, target);
            switch (c)
            {
                case CheckBox cb: cb.Checked = Bool(value); break;
                case RadioButton rb: rb.Checked = Bool(value); break;
                case NumericUpDown nu: nu.Value = decimal.Parse(value, CultureInfo.InvariantCulture); break;
                case ListControl lc:
                    IList<object> items = lc is ComboBox combo ? combo.Items.Cast<object>().ToList() : ((ListBox)lc).Items.Cast<object>().ToList();
                    int index = items.Select(i => lc.GetItemText(i)).ToList().IndexOf(value);
                    if (index < 0 && int.TryParse(value, out int n) && n < items.Count) index = n;
                    if (index >= 0 && lc is ListBox box) box.ClearSelected();
                    if (index >= 0) lc.SelectedIndex = index;
                    else lc.Text = value;
                    break;
                default: c.Text = value; break;
            }
        }

        private static bool Bool(string v) => v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase) || v.Equals("yes", StringComparison.OrdinalIgnoreCase);

        private static Control Find(Form form, string name) =>
            All(form).FirstOrDefault(c => c.Name == name) ?? throw new ArgumentException("no control " + name);

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control inner in All(c)) yield return inner;
            }
        }

        private static void InvokeClick(Control c) =>
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(c, new object[] { EventArgs.Empty });
    }
}
