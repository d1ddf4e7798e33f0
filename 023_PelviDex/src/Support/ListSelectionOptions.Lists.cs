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
    }
}

namespace Support
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    public partial class ListSelectionOptions
    {
        // The same list, width and choice under the names the import uses.
        public ListBox cbItems => lstItems;
        public int lbWidth { get => lstWidth; set => lstWidth = value; }
        public List<string> tbReturn => WizardParmResults;
    }
}

namespace Support
{
    using System.Collections.Generic;

    public partial class ListSelectionOptions
    {
        // The offered names, choice and list height under the names the Hilti job selector uses.
        public List<string> items => UpdateControlsWithCallBackNameArray;
        public List<string> selectedItems => WizardParmResults;
        public int visibleItemCount { get => m_listHeight; set => m_listHeight = value; }
    }
}
