using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace PelviDex
{
    /// <summary>
    /// The face deviation options: the display style (or "Create New Style"), how many cloud points to
    /// sample and how far apart, the largest deviation shown and the smallest face analysed (lengths
    /// in feet, the model's unit).
    /// </summary>
    public class AnalysisStyleDialog : Form
    {
        public ComboBox cbStyle = new ComboBox { Name = "cbStyle", Left = 150, Top = 10, Width = 200 };
        public TextBox txtSampleSize = new TextBox { Name = "txtSampleSize", Left = 150, Top = 40, Width = 100, Text = "10000" };
        public TextBox txtDistanceMax = new TextBox { Name = "txtDistanceMax", Left = 150, Top = 70, Width = 100, Text = "0.1" };
        public TextBox txtMaxDeviation = new TextBox { Name = "txtMaxDeviation", Left = 150, Top = 100, Width = 100, Text = "0.1" };
        public TextBox txtMinFaceArea = new TextBox { Name = "txtMinFaceArea", Left = 150, Top = 130, Width = 100, Text = "0" };
        public string AnalysisStyleName;
        public List<string> AnalysisStyles = new List<string>();
        public int sampleSize;
        public double distanceMax;
        public double maxDeviation;
        public double minFaceArea;

        public AnalysisStyleDialog(Document doc)
        {
            Text = "Point Cloud Analysis";
            Width = 380;
            Height = 230;
            string[] labels = { "Display style", "Points per cloud", "Point spacing", "Max deviation", "Min face area" };
            for (int i = 0; i < labels.Length; i++)
                Controls.Add(new Label { Text = labels[i], Left = 10, Top = 13 + 30 * i, Width = 130 });
            var ok = new Button { Name = "OK", Text = "OK", Left = 150, Top = 160, DialogResult = DialogResult.OK };
            Controls.AddRange(new Control[] { cbStyle, txtSampleSize, txtDistanceMax, txtMaxDeviation, txtMinFaceArea, ok });
            AcceptButton = ok;
            Load += (s, e) =>
            {
                cbStyle.Items.AddRange(AnalysisStyles.ToArray());
                cbStyle.Text = AnalysisStyleName;
            };
            FormClosing += (s, e) =>
            {
                if (DialogResult != DialogResult.OK)
                    return;
                AnalysisStyleName = cbStyle.Text;
                int.TryParse(txtSampleSize.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out sampleSize);
                double.TryParse(txtDistanceMax.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out distanceMax);
                double.TryParse(txtMaxDeviation.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out maxDeviation);
                double.TryParse(txtMinFaceArea.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out minFaceArea);
            };
        }
    }
}
