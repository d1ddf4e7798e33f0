using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Support
{
    /// <summary>The members CmdAddFabricationRunPts sets and reads.</summary>
    public partial class ConduitPointOptions
    {
        public bool SelectedFirstElement;
        public Element FirstElement;
        public bool SortOrderByLocation;
        public bool allowNestedFam;
        public bool showRoundOptions;
        // The descriptions of the points of each marking style (kept for the settings).
        public string PtAlongMarkName, PtCenterLineMarkName, PtSingleMarkName, PtCornerMarkName, PtTopMarkName, PtBottomMarkName, PtAverageTSMarkName;
        /// <summary>0: the type the point was placed with; 1: the part's type; 2: pickedGTPmarkId.</summary>
        public int pointTypeChoice;
        public ElementId pickedGTPmarkId;

        private List<string> markingStyleItems, filterItems;

        public Document doc { get => m_doc; set => m_doc = value; }
        public string FormCaption { get => Text; set => Text = value; }
        public string GTPmarkName { get => cbFamily.Text; set => cbFamily.Text = value; }
        /// <summary>The point type to place (its name also keys the stored counter).</summary>
        public string filterName => cbFamily.Text;
        public string MarkingStyleCaption { get => lblPrompt.Text; set => lblPrompt.Text = value; }
        public List<string> MarkingStyleItems
        {
            get => markingStyleItems;
            set { markingStyleItems = value; onLoad.Insert(0, () => Fill(lstStyle, markingStyleItems)); }
        }
        public string FilterCaption { get => lblChoice.Text; set => lblChoice.Text = value; }
        public List<string> FilterItems
        {
            get => filterItems;
            set { filterItems = value; onLoad.Insert(0, () => Fill(cbChoice, filterItems)); }
        }
        public string ItemNumberCaption { get => chkOption.Text; set => chkOption.Text = value; }
        public string OffsetTopCaption { get => chkTop.Text; set => chkTop.Text = value; }
        public string OffsetBottomCaption { get => chkBottom.Text; set => chkBottom.Text = value; }

        public double startCount => StartNumberValue;
        /// <summary>0 all of chosen types, 1 pick, 2 pick of chosen types, 3 all, 4 the selected parts.</summary>
        public int createChoice => cbHow.SelectedIndex;
        /// <summary>Number from the part's item number.</summary>
        public bool setOrderParam => chkOption.Checked;
        public bool setOffset => chkTop.Checked;
        public bool setOffsetNeg => chkBottom.Checked;
        /// <summary>Where on the run: the index in MarkingStyleItems.</summary>
        public int setMarkingStyle => lstStyle.SelectedIndex;
        /// <summary>0 all, 1 horizontal, 2 vertical.</summary>
        public int setDirection => cbChoice.SelectedIndex;
        /// <summary>0 family and type, 1 the text (with @parameter names), 2 fixed.</summary>
        public int countChoice => cbLabelMode.SelectedIndex;
        /// <summary>The spacing of points along a run (feet).</summary>
        public int setMarkLength => (int)Number(txtFootage, 0);
        /// <summary>How far before a run's end the points along it stop.</summary>
        public double markingLength => Number(txtOffsetTop, 0);
        /// <summary>How far after a run's start the points along it begin.</summary>
        public double startOffset => Number(txtOffsetBottom, 0);
        public string countText2 => txtLabel.Text;
        public string countText4 => txtPrefix.Text;
    }
}
