using System.Collections.Generic;
using System.Windows.Forms;

namespace Support
{
    public partial class ListSelectionOptions
    {
        /// <summary>The list; its DataSource is what is offered.</summary>
        public ListBox listBoxItems => lstItems;

        /// <summary>1 picks one item, 2 several.</summary>
        public int MultiSelect { get => selFlag; set => selFlag = value; }

        /// <summary>The items chosen with OK.</summary>
        public List<string> return_List => WizardParmResults;

        // The same list, width and choice under the names the import uses.
        public ListBox cbItems => lstItems;
        public int lbWidth { get => lstWidth; set => lstWidth = value; }
        public List<string> tbReturn => WizardParmResults;

        // The offered names, choice and list height under the names the Hilti job selector uses.
        public List<string> items => UpdateControlsWithCallBackNameArray;
        public List<string> selectedItems => WizardParmResults;
        public int visibleItemCount { get => m_listHeight; set => m_listHeight = value; }

        // The list and the choice under the names the add-points commands use.
        public List<string> ListItems => UpdateControlsWithCallBackNameArray;
        public List<string> Selected => WizardParmResults;
        public ListBox lstPickListVals => list;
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

        // multi under the names other callers use.
        public int iSelectionType { get => multi; set => multi = value; }
        public int DisplayRows { get => multi; set => multi = value; }
        public int SelectionStyle { get => multi; set => multi = value; }
        public int iSizeOpt { get => multi; set => multi = value; }
    }
}
