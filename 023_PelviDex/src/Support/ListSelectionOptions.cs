using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VALRELIO.Types;

namespace Support
{
    /// <summary>
    /// The list picker: shows the names given in UpdateControlsWithCallBackNameArray; OK keeps the
    /// selected ones in WizardParmResults.
    /// </summary>
    public partial class ListSelectionOptions : Form
    {
        private readonly ListBox lstItems = new ListBox { Name = "lstItems", Left = 10, Top = 10, Width = 260, Height = 200, SelectionMode = SelectionMode.MultiExtended };

        public ListSelectionOptions()
        {
            Width = 300;
            Height = 290;
            var ok = new Button { Name = "OK", Text = "OK", Left = 110, Top = 215, DialogResult = DialogResult.OK };
            Controls.Add(lstItems);
            Controls.Add(ok);
            AcceptButton = ok;
            Load += (s, e) =>
            {
                if (lstItems.DataSource == null)
                    lstItems.Items.AddRange(UpdateControlsWithCallBackNameArray.Cast<object>().ToArray());
            };
            FormClosing += (s, e) =>
            {
                if (DialogResult == DialogResult.OK)
                    WizardParmResults.AddRange(lstItems.SelectedItems.Cast<string>());
            };
        }

        public string Title { get => Text; set => Text = value; }
        public WizardType WizardType { get; set; }
        public List<string> UpdateControlsWithCallBackNameArray { get; } = new List<string>();
        public List<string> WizardParmResults { get; } = new List<string>();

        // The same list and choice under the names other callers use.
        public List<string> fltrList => UpdateControlsWithCallBackNameArray;
        public List<string> fterdLstIndx => WizardParmResults;

        public List<string> selection => WizardParmResults;
        public List<string> m_selectedItems => WizardParmResults;
        public ListBox m_lbSelections => lstItems;

        /// <summary>The height of the list, in rows.</summary>
        public int m_listHeight
        {
            get => lstItems.Height / lstItems.ItemHeight;
            set => lstItems.Height = value * lstItems.ItemHeight;
        }
        public ListBox list => lstItems;

        /// <summary>1 picks one item, 2 several.</summary>
        public int selFlag
        {
            get => lstItems.SelectionMode == SelectionMode.One ? 1 : 2;
            set => lstItems.SelectionMode = value == 1 ? SelectionMode.One : SelectionMode.MultiExtended;
        }

        /// <summary>The width of the list, in characters.</summary>
        public int lstWidth
        {
            get => lstItems.Width / (int)Font.Size;
            set => lstItems.Width = value * (int)Font.Size;
        }
    }
}
