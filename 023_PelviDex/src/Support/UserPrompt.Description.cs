using System.Collections.Generic;
using System.Windows.Forms;

namespace Support
{
    /// <summary>
    /// A text prompt with buttons (CmdAddFacePts' point description): fnb shows it and gives the text,
    /// flr the button pressed as a dialog result; the buttons answer, in order, Abort (3: stop), OK and
    /// Ignore (5: do not ask again), as the command reads them.
    /// </summary>
    public partial class UserPrompt : System.IDisposable
    {
        private static readonly DialogResult[] buttonResults = { DialogResult.Abort, DialogResult.OK, DialogResult.Ignore };
        private Form form;

        /// <summary>The button pressed (a DialogResult value); Cancel (2) when the box is closed.</summary>
        public int flr { get; private set; }

        public string fnb(string prompt, string title, string defaultValue, List<string> buttons)
        {
            form?.Dispose();
            form = PromptForm(prompt, title, defaultValue, 380, out TextBox box);
            for (int i = 0; i < buttons.Count; i++)
                form.Controls.Add(new Button { Name = buttons[i], Text = buttons[i], Left = 10 + 125 * i, Top = 70, Width = 120, DialogResult = i < buttonResults.Length ? buttonResults[i] : DialogResult.OK });
            flr = (int)form.ShowDialog();
            return box.Text;
        }

        public void Dispose() => form?.Dispose();
    }
}
