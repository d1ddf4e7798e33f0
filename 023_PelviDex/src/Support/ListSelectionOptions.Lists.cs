using System.Collections.Generic;

namespace Support
{
    /// <summary>The list and the choice under the names CmdAddInstancePts uses.</summary>
    public partial class ListSelectionOptions
    {
        public List<string> ListItems => UpdateControlsWithCallBackNameArray;
        public List<string> Selected => WizardParmResults;

        /// <summary>2 picks several items, any other value one.</summary>
        public int multi
        {
            get => selFlag;
            set => selFlag = value == 2 ? 2 : 1;
        }
    }
}
