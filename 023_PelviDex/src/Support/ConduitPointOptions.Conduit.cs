using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Support
{
    /// <summary>The members CmdConduitStubUps sets and reads.</summary>
    public partial class ConduitPointOptions
    {
        public Element ActiveViewElem;
        public bool bLoadActiveViewElems;
        public bool SchedFormat;
        public bool bCheckClash;
        public bool bCheckHost;

        private List<string> actionOpts, directionOpts;

        public Document ActiveDocument { get => m_doc; set => m_doc = value; }
        public string Prompt { get => Text; set => Text = value; }
        /// <summary>The point type to place.</summary>
        public string Title { get => cbFamily.Text; set => cbFamily.Text = value; }
        public string sTextMult => cbFamily.Text;
        public string ActionOptsTitle { get => lblPrompt.Text; set => lblPrompt.Text = value; }
        public List<string> ActionOpts
        {
            get => actionOpts;
            set { actionOpts = value; onLoad.Insert(0, () => Fill(lstStyle, actionOpts)); }
        }
        public string DirectionTitle { get => lblChoice.Text; set => lblChoice.Text = value; }
        public List<string> DirectionOpts
        {
            get => directionOpts;
            set { directionOpts = value; onLoad.Insert(0, () => Fill(cbChoice, directionOpts)); }
        }
        public string TextDescription { get => chkOption.Text; set => chkOption.Text = value; }
        public string TextFootageTitle { get => lblOffsetTop.Text; set => lblOffsetTop.Text = value; }
        public string TextFootageQty { get => lblOffsetBottom.Text; set => lblOffsetBottom.Text = value; }
        public bool ShowCheckBoxBegin { get => chkTop.Visible; set => chkTop.Visible = value; }
        public bool ShowCheckBoxEnd { get => chkBottom.Visible; set => chkBottom.Visible = value; }

        // The last choices: naming, where to mark, direction, whole model or picked (1/2) and by type, spacing, append diameter.
        public int UserPrefsProject { set => onLoad.Add(() => cbLabelMode.SelectedIndex = value); }
        public int LevelPrefsUser { set => onLoad.Add(() => lstStyle.SelectedIndex = value < lstStyle.Items.Count ? value : 0); }
        public int LevelPrefsRevit { set => onLoad.Add(() => cbChoice.SelectedIndex = value < cbChoice.Items.Count ? value : 0); }
        public int ActiveDocPrefs { get; set; } = 2;
        public bool ActiveViewPrefs
        {
            set => onLoad.Add(() => cbHow.SelectedIndex = ActiveDocPrefs == 1 ? (value ? 0 : 3) : (value ? 2 : 1));
        }
        public int TextFootagePrefs { set => txtFootage.Text = value.ToString(); }
        public bool TextTitle { get => chkOption.Checked; set => chkOption.Checked = value; }

        /// <summary>0 the type name, 1 the text (with @parameter names), 2 fixed.</summary>
        public int intListSource => cbLabelMode.SelectedIndex;
        /// <summary>Where on the run: the index in ActionOpts.</summary>
        public int intLocation => lstStyle.SelectedIndex;
        public int intDirectionOpt1 => cbChoice.SelectedIndex;
        /// <summary>0 all of chosen types, 1 pick, 2 pick of chosen types, 3 all, 4 the selected conduit.</summary>
        public int intOption1 => cbHow.SelectedIndex;
        public int intPromptStart => (int)StartNumberValue;
        public int intTextFootage => (int)Number(txtFootage, 0);
        public double dblOffsetTop => Number(txtOffsetTop, 0);
        public double dblOffsetBottom => Number(txtOffsetBottom, 0);
        public string sTextName => txtLabel.Text;
        public string sTextSuffix => txtPrefix.Text;
        public bool bAppendDia => chkOption.Checked;
        public bool bcheckBoxTop => chkTop.Checked;
        public bool bcheckBoxBot => chkBottom.Checked;
    }
}
