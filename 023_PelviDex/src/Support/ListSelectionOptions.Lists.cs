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
