using System.Collections.Generic;
using System.Windows.Forms;

namespace Support
{
    /// <summary>The list and the choice under the names the add-points commands use.</summary>
    public partial class ListSelectionOptions
    {
        public List<string> ListItems => UpdateControlsWithCallBackNameArray;
        public List<string> Selected => WizardParmResults;
        public ListBox lstPickListVals => list;
        public ListBox listBoxItems => list;
        public List<string> lSelectVals => WizardParmResults;
        public List<string> orderedListOfSelected => WizardParmResults;
        public List<string> ItemList => UpdateControlsWithCallBackNameArray;
        public List<string> Items => UpdateControlsWithCallBackNameArray;
        public List<string> SelectedItems => WizardParmResults;

        /// <summary>2 picks several items, any other value one.</summary>
        public int multi
        {
            get => selFlag;
            set => selFlag = value == 2 ? 2 : 1;
        }

        /// <summary>2 picks several items, any other value one.</summary>
        public int iSelectionType
        {
            get => multi;
            set => multi = value;
        }

        /// <summary>2 picks several items, any other value one.</summary>
        public int DisplayRows
        {
            get => multi;
            set => multi = value;
        }

        /// <summary>2 picks several items, any other value one.</summary>
        public int SelectionStyle
        {
            get => multi;
            set => multi = value;
        }

        /// <summary>2 picks several items, any other value one.</summary>
        public int iSizeOpt
        {
            get => multi;
            set => multi = value;
        }
    }
}
