using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DRADATOR.ModelRev
{
    /// <summary>
    /// The add-in's configuration in memory: the standards (point prefixes to offer) the tools read.
    /// </summary>
    internal static class AppData
    {
        public static AppConfig Config { get; } = new AppConfig();
    }

    internal sealed class AppConfig
    {
        public ConfigStandards Standards { get; } = new ConfigStandards();
    }

    internal sealed class ConfigStandards
    {
        /// <summary>The prefixes offered for points; null until configured.</summary>
        public List<string> Prefixes { get; set; }
    }

    /// <summary>
    /// Asks for a value, offering a list to pick from; the text may also be typed. Cancel gives "".
    /// </summary>
    internal static class VALRELIOInputDialogRev
    {
        public static string ShowPicklist(string prompt, string title, string defaultValue, List<string> items)
        {
            using (var form = new Form { Text = title, Width = 320, Height = 160, StartPosition = FormStartPosition.CenterScreen })
            {
                var box = new ComboBox { Name = "cbValue", Left = 10, Top = 40, Width = 280, Text = defaultValue };
                box.Items.AddRange(items.Cast<object>().ToArray());
                var ok = new Button { Name = "OK", Text = "OK", Left = 130, Top = 75, DialogResult = DialogResult.OK };
                form.Controls.Add(new Label { Text = prompt, Left = 10, Top = 10, Width = 280 });
                form.Controls.Add(box);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                return form.ShowDialog() == DialogResult.OK ? box.Text : "";
            }
        }
    }
}
