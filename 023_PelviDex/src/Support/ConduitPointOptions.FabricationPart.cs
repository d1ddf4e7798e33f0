using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Support
{
    /// <summary>The members CmdAddFabricationPartPts sets and reads.</summary>
    public partial class ConduitPointOptions
    {
        public Element SelElementType;
        public bool isSelectionAvailable;
        public bool addFamilyNamesInTypeBox;
        public bool FootInches;
        public int DecPlaceRounded;
        public int MaxDecPlace;
        public int DecPlaceTrimmed;
        public int AngFormat;
        public bool MarkingsAvailable;
        public bool isMarkingNotTypeNumList;
        /// <summary>The marker's look (kept for the settings).</summary>
        public int MarkingStyle;

        public Document cmdDoc { get => m_doc; set => m_doc = value; }
        public string TitleInfoMessage { get => Text; set => Text = value; }
        public string cmdCaption { get => cbFamily.Text; set => cbFamily.Text = value; }
        public string NestedFamilyName => cbFamily.Text;
        public string MarkingsDescription { get => lblPrompt.Text; set => lblPrompt.Text = value; }
        public List<string> MarkingTypes { get => ListBox1; set => ListBox1 = value; }
        /// <summary>The caption of the shared-numbering option (number from the part's item number).</summary>
        public string TempRefPointType { get => chkOption.Text; set => chkOption.Text = value; }

        public double StartingNumber => StartNumberValue;
        /// <summary>0 all of chosen types, 1 pick, 2 pick of chosen types, 3 all, 4 the selected parts.</summary>
        public int SelectionMethod => cbHow.SelectedIndex;
        /// <summary>Where on the part: the index in MarkingTypes.</summary>
        public int PlacementPoint => lstStyle.SelectedIndex;
        public bool SharedPointNumbering => chkOption.Checked;
        /// <summary>0 family and type, 1 the text (with @parameter names), 2 fixed.</summary>
        public int SelectionType => cbLabelMode.SelectedIndex;
        public string useDescription => txtLabel.Text;
        public string NestedPrefixWord => txtPrefix.Text;
        public int NameNumberStart => cbLevel.SelectedIndex;
        public ElementId NestedBase => ChosenLevelId;
    }
}
