using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Hangers
{
	/// <summary>Option dialogs: a prompt with one button per option; the result is the option's index, -1 when cancelled.</summary>
	public static partial class BlockSelectionDialogRunner
	{
		public static int getKeyWordUsingWindowsForms(string prompt, string title, List<string> options)
		{
			using (var form = new Form { Text = title, Name = "OptionDialog", FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new Size(300, 60 + 30 * options.Count) })
			{
				int chosen = -1;
				form.Controls.Add(new Label { Text = prompt, Name = "labelPrompt", Bounds = new Rectangle(12, 12, 276, 36) });
				for (int i = 0; i < options.Count; i++)
				{
					int index = i;
					var button = new Button { Text = options[i], Name = "option" + i, Bounds = new Rectangle(12, 50 + 30 * i, 276, 24) };
					button.Click += (s, e) => { chosen = index; form.DialogResult = DialogResult.OK; };
					form.Controls.Add(button);
				}
				return form.ShowDialog() == DialogResult.OK ? chosen : -1;
			}
		}
	
		public static int ChooseOption(string prompt, string title, List<string> options) => getKeyWordUsingWindowsForms(prompt, title, options);

		/// <summary>A prompt with a text box; the text on OK, null when cancelled.</summary>
		public static string InputBox(string prompt, string title, string value)
		{
			using (var form = new Form { Text = title, Name = "InputBox", FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new Size(360, 130) })
			{
				var text = new TextBox { Name = "textBox1", Text = value ?? "", Bounds = new Rectangle(12, 64, 336, 20) };
				var ok = new Button { Name = "buttonOK", Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(192, 96, 75, 23) };
				var cancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(273, 96, 75, 23) };
				form.Controls.AddRange(new Control[] { new Label { Text = prompt, Bounds = new Rectangle(12, 12, 336, 48) }, text, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				return form.ShowDialog() == DialogResult.OK ? text.Text : null;
			}
		}
	}
}
