using Autodesk.Revit.DB;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Support
{
    /// <summary>
    /// The renumbering options: the point types to number with the start number of each, the corner the
    /// numbering starts from, and which points (1 picked, 2 the ones selected before, 0 all).
    /// </summary>
    public class RenumberDialogHost : Form
    {
        private static readonly MepSystem[] Types = { MepSystem.DUCT, MepSystem.PIPE, MepSystem.SLEEVE, MepSystem.WALL, MepSystem.ELEC, MepSystem.HANGER, MepSystem.NONE };
        private readonly CheckedListBox clbTypes = new CheckedListBox { Name = "clbTypes", Left = 10, Top = 10, Width = 120, Height = 130 };
        private readonly ComboBox cbPattern = new ComboBox { Name = "cbPattern", Left = 10, Top = 150, Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox cbPoints = new ComboBox { Name = "cbPoints", Left = 140, Top = 150, Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };

        public RenumberDialogHost(Document doc)
        {
            Text = "Renumber Points";
            Width = 300;
            Height = 250;
            clbTypes.Items.AddRange(Types.Cast<object>().ToArray());
            Controls.Add(clbTypes);
            for (int i = 0; i < Types.Length; i++)
                Controls.Add(new NumericUpDown { Name = "nud" + Types[i], Left = 140, Top = 10 + 18 * i, Width = 120, Maximum = 1000000, Value = 1 });
            cbPattern.Items.AddRange(new object[] { Rank.LL, Rank.UL, Rank.LR, Rank.UR });
            cbPattern.SelectedIndex = 0;
            cbPoints.Items.AddRange(new object[] { "All", "Pick", "Selected" });
            cbPoints.SelectedIndex = 0;
            Controls.Add(cbPattern);
            Controls.Add(cbPoints);
            var ok = new Button { Name = "OK", Text = "OK", Left = 100, Top = 180, DialogResult = DialogResult.OK };
            Controls.Add(ok);
            AcceptButton = ok;
        }

        private int Start(MepSystem t) => (int)((NumericUpDown)Controls["nud" + t]).Value;

        /// <summary>The options as set; the command numbers each type from its own start number field.</summary>
        public HangerSettings UserOptions => new HangerSettings
        {
            MepSystems = clbTypes.CheckedItems.Cast<MepSystem>().ToList(),
            PointPattern = (Rank)cbPattern.SelectedItem,
            LastSequence = cbPoints.SelectedIndex,
            PipeCode = Start(MepSystem.DUCT),
            SleeveCode = Start(MepSystem.PIPE),
            ControlCode = Start(MepSystem.SLEEVE),
            WallCode = Start(MepSystem.WALL),
            DuctCode = Start(MepSystem.ELEC),
            ElectricalCode = Start(MepSystem.HANGER),
            Step = Start(MepSystem.NONE)
        };
    }
}
