using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PelviDex
{
    /// <summary>
    /// Find/replace of point descriptions: one row per description in types; OK keeps each row whose
    /// Replace cell is filled as typeDict[find] = replace. A '*' in a find text stands for any text.
    /// </summary>
    public class PointDescriptionForm : Form
    {
        public DataGridView dgvTypes = new DataGridView { Name = "dgvTypes", Left = 10, Top = 10, Width = 360, Height = 220, AllowUserToAddRows = true };
        public List<string> types = new List<string>();
        public Dictionary<string, string> typeDict = new Dictionary<string, string>();

        public PointDescriptionForm()
        {
            Text = "Find and Replace Descriptions";
            Width = 400;
            Height = 310;
            dgvTypes.Columns.Add("Find", "Find");
            dgvTypes.Columns.Add("Replace", "Replace");
            var ok = new Button { Name = "OK", Text = "OK", Left = 150, Top = 240, DialogResult = DialogResult.OK };
            Controls.Add(dgvTypes);
            Controls.Add(ok);
            AcceptButton = ok;
            Load += (s, e) => { foreach (string t in types) dgvTypes.Rows.Add(t, ""); };
            FormClosing += (s, e) =>
            {
                if (DialogResult != DialogResult.OK)
                    return;
                dgvTypes.EndEdit();
                foreach (DataGridViewRow row in dgvTypes.Rows)
                {
                    string find = row.Cells[0].Value as string, replace = row.Cells[1].Value as string;
                    if (!string.IsNullOrEmpty(find) && !string.IsNullOrEmpty(replace))
                        typeDict[find] = replace;
                }
            };
        }

        /// <summary>The regex for a find text: the text itself, '*' matching any text.</summary>
        public static string splitField(string field) => Regex.Escape(field).Replace(@"\*", ".*");
    }
}
