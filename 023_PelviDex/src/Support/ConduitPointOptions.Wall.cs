using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Support
{
    /// <summary>The members CmdAddWallPts sets and reads.</summary>
    public partial class ConduitPointOptions
    {
        public bool WallsPreselected;
        public Element SampleElement;
        /// <summary>The layer's distance from the wall centre (kept for the settings).</summary>
        public double DistanceFromCenter;
        /// <summary>0: no host; 1: each point's own wall; 2: the element HostId.</summary>
        public int HostMode;
        public ElementId HostId;
        public int DefaultSource = 2;

        private List<string> positionChoices;

        public Document Document { get => m_doc; set => m_doc = value; }
        public string Heading
        {
            get => Text;
            set
            {
                Text = value;
                lblFootage.Text = "Points per edge:";
                lblOffsetTop.Text = "Track offset:";
                lblOffsetBottom.Text = "Finish offset:";
            }
        }
        public string DefaultTypeName { get => cbFamily.Text; set => cbFamily.Text = value; }
        public string TypeName => cbFamily.Text;
        public string PositionQuestion { get => lblChoice.Text; set => lblChoice.Text = value; }
        public List<string> PositionChoices
        {
            get => positionChoices;
            set { positionChoices = value; onLoad.Insert(0, () => Fill(cbChoice, positionChoices)); }
        }
        public string PointTypeQuestion { get => lblPrompt.Text; set => lblPrompt.Text = value; }
        public List<string> PointTypeChoices { get => ListBox1; set => ListBox1 = value; }
        public string MinimalPointsText { get => chkOption.Text; set => chkOption.Text = value; }

        // The last choices: description, top/bottom, which points, whole model or picked (1/2) and by type, points per edge.
        public int DefaultMarkMode { set => onLoad.Add(() => cbLabelMode.SelectedIndex = value); }
        public int DefaultFacePosition { set => onLoad.Add(() => cbChoice.SelectedIndex = value < cbChoice.Items.Count ? value : 0); }
        public int DefaultDirection { set => onLoad.Add(() => lstStyle.SelectedIndex = value < lstStyle.Items.Count ? value : 0); }
        public bool DefaultFilterByType { set => onLoad.Add(() => cbHow.SelectedIndex = DefaultSource == 1 ? (value ? 0 : 3) : (value ? 2 : 1)); }
        public int DefaultNumberOfPoints { set => txtFootage.Text = value.ToString(); }

        public double StartMark => StartNumberValue;
        /// <summary>0 walls of chosen types, 1 pick, 2 pick of chosen types, 3 all, 4 the selected walls.</summary>
        public int SelectionMode => cbHow.SelectedIndex;
        /// <summary>0 end centres, 1 and 3 layer (track) faces, 2 the wall's faces: the index in PointTypeChoices.</summary>
        public int Direction => lstStyle.SelectedIndex;
        /// <summary>0 both, 1 bottom, 2 top.</summary>
        public int FacePosition => cbChoice.SelectedIndex;
        /// <summary>0 the wall's name, 1 the text (with @parameter names), 2 fixed.</summary>
        public int MarkMode => cbLabelMode.SelectedIndex;
        public int NumberOfPoints => (int)Number(txtFootage, 0);
        public double TrackOffset => Number(txtOffsetTop, 0);
        public double FinishOffset => Number(txtOffsetBottom, 0);
        public string Mark => txtLabel.Text;
        public string MarkPrefix => txtPrefix.Text;
        public bool MinimalPoints => chkOption.Checked;
    }
}
