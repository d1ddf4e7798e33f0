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
            using (var form = new Form { Text = title, Width = 320, Height = 150, StartPosition = FormStartPosition.CenterScreen })
            {
                var box = new TextBox { Name = "txtInput", Left = 10, Top = 35, Width = 280, Text = defaultValue };
                var ok = new Button { Name = "OK", Text = "OK", Left = 130, Top = 70, DialogResult = DialogResult.OK };
                form.Controls.Add(new Label { Text = prompt, Left = 10, Top = 10, Width = 280 });
                form.Controls.Add(box);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                return form.ShowDialog() == DialogResult.OK ? box.Text : "";
            }
        }
    }
}
