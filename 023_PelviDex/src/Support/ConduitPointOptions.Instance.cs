using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Support
{
    /// <summary>The members CmdAddInstancePts sets and reads.</summary>
    public partial class ConduitPointOptions
    {
        public Element SelectedElement;
        public bool m_bRotate;
        public bool m_bClearLevel;
        public bool m_bAddTo;
        public double m_pdblMarkDiameter;
        public double m_pdblMarkLength;
        public int m_pintPlotMarkType;
        public bool m_pbolMarkAngle;
        public int m_MarkOption;
        /// <summary>0: no host parameters; 1: from the marked instance; 2: from m_ElementApplyTo_Id.</summary>
        public int m_intPlaceOnType;
        public ElementId m_ElementApplyTo_Id;

        public string m_pstrTitle { get => Text; set => Text = value; }
        public string m_pstrListPrompt { get => lblPrompt.Text; set => lblPrompt.Text = value; }
        public string SelectPointName { get => cbFamily.Text; set => cbFamily.Text = value; }
        public string m_pstrFamilyName => cbFamily.Text;
        public List<string> ListBox1
        {
            get => lstStyle.Items.Cast<string>().ToList();
            set
            {
                lstStyle.Items.Clear();
                lstStyle.Items.AddRange(value.Cast<object>().ToArray());
                lstStyle.SelectedIndex = value.Count > 0 ? 0 : -1;
            }
        }
        /// <summary>Where on the instance: the index in ListBox1.</summary>
        public int m_intWhichPtMark => lstStyle.SelectedIndex;
        /// <summary>0 all of chosen types, 1 pick, 2 pick of chosen types, 3 all of the family, 4 the selected instances.</summary>
        public int m_intHow => cbHow.SelectedIndex;
        /// <summary>0 family and type, 1 the text (with @parameter names), 2 fixed.</summary>
        public int m_intLabelMode => cbLabelMode.SelectedIndex;
        public string m_pstrAutoSketchNumberPrefix => txtLabel.Text;
        public string m_pstrPointPrefix => txtPrefix.Text;
        public double m_pintStartNumber => StartNumberValue;
    }
}
