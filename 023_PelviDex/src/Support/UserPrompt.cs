using System.Collections.Generic;
using System.Windows.Forms;

namespace Support
{
    /// <summary>
    /// Asks the user: a line of text ("" when cancelled), or one of several buttons (its index, -1 when
    /// the box is closed).
    /// </summary>
    public partial class UserPrompt
    {
        public static int CommandButtons(string message, string title, List<string> buttons) =>
            VALRELIO.Functions.MessageBox(message, title, buttons);

        public static string CustomInput(string prompt, string title, string defaultValue)
        {
            using (var form = PromptForm(prompt, title, defaultValue, 280, out TextBox box))
            {
                var ok = new Button { Name = "OK", Text = "OK", Left = 130, Top = 70, DialogResult = DialogResult.OK };
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                return form.ShowDialog() == DialogResult.OK ? box.Text : "";
            }
        }

        /// <summary>A box with the prompt over a line of text (txtInput) holding the default value; the caller adds its buttons.</summary>
        private static Form PromptForm(string prompt, string title, string defaultValue, int width, out TextBox box)
        {
            var form = new Form { Text = title, Width = width + 40, Height = 150, StartPosition = FormStartPosition.CenterScreen };
            box = new TextBox { Name = "txtInput", Left = 10, Top = 35, Width = width, Text = defaultValue };
            form.Controls.Add(new Label { Text = prompt, Left = 10, Top = 10, Width = width });
            form.Controls.Add(box);
            return form;
        }
    }
}
