using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Support
{
    /// <summary>The members CmdAddFabricationHangerPts sets and reads.</summary>
    public partial class ConduitPointOptions
    {
        public bool bPrimary;
        public Element sherPrimary;
        public bool m_bParamVisible;
        public bool bUpdatePoints;
        public double dLvl;
        public double dParamBOT;
        public double dTOP;
        public int iDefaultSelectionScope = 2;

        private List<string> updateOptions;

        public string sCaption { get => Text; set => Text = value; }
        public string m_defaultParam { get => cbFamily.Text; set => cbFamily.Text = value; }
        public string sFamilyCombo => cbFamily.Text;
        public string sUpdatePointPrompt { get => lblChoice.Text; set => lblChoice.Text = value; }
        public List<string> sUpdateOptions
        {
            get => updateOptions;
            set { updateOptions = value; onLoad.Insert(0, () => Fill(cbChoice, updateOptions)); }
        }
        /// <summary>The caption of the insert-missing option.</summary>
        public string sStartNumberParam { get => chkOption.Text; set => chkOption.Text = value; }

        // The last choices: point description, update, level, whole model or picked (1/2) and by type, insert missing.
        public int iDefaultIDParam { set => onLoad.Add(() => cbLabelMode.SelectedIndex = value); }
        public int iDefaultUpdateOption { set => onLoad.Add(() => cbChoice.SelectedIndex = value < cbChoice.Items.Count ? value : 0); }
        public int iDefaultLvl { set => onLoad.Add(() => cbLevel.SelectedIndex = value < cbLevel.Items.Count ? value : 0); }
        public bool bDefaultSelectByType
        {
            set => onLoad.Add(() => cbHow.SelectedIndex = iDefaultSelectionScope == 1 ? (value ? 0 : 3) : (value ? 2 : 1));
        }
        public bool bDefaultInsertMissing { set => chkOption.Checked = value; }

        public double iStartNumberParam => StartNumberValue;
        /// <summary>0 all of chosen types, 1 pick, 2 pick of chosen types, 3 all, 4 the selected hangers.</summary>
        public int iSelElementWhat => cbHow.SelectedIndex;
        /// <summary>0 move or delete earlier points, 1 leave them.</summary>
        public int iUpdateOption => cbChoice.SelectedIndex;
        public bool bInsertMissing => chkOption.Checked;
        /// <summary>0 family and type, 1 the text (with @parameter names), 2 fixed.</summary>
        public int iIDParam => cbLabelMode.SelectedIndex;
        public string sLinkedParam => txtLabel.Text;
        public string sPtCodeParam => txtPrefix.Text;
        public int iLvl => cbLevel.SelectedIndex;
        public int iLevelOption => cbLevel.SelectedIndex;
        public ElementId eDrawingLEvelIfUsedPerRun => ChosenLevelId;
    }
}
