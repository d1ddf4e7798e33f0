using DRADATOR.ModelRev;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace PelviDex
{
    /// <summary>
    /// The point file monitor: Start watches the chosen file; each line "number,x,y,z[,description]"
    /// (feet) not read yet becomes a pending point in RevitMainApp.TSPoints, which the idle handler draws.
    /// </summary>
    public class MonitorSettings : Form
    {
        public TextBox txtFile = new TextBox { Name = "txtFile", Left = 10, Top = 10, Width = 260 };
        public Button btnStart = new Button { Name = "btnStart", Text = "Start", Left = 10, Top = 40 };
        public Button btnStop = new Button { Name = "btnStop", Text = "Stop", Left = 100, Top = 40, DialogResult = DialogResult.Cancel };
        private FileSystemWatcher watcher;
        private int linesRead;

        public MonitorSettings()
        {
            Text = "Point File Monitor";
            Width = 300;
            Height = 120;
            btnStart.Click += (s, e) => Start();
            btnStop.Click += (s, e) => { watcher?.Dispose(); watcher = null; };
            Controls.AddRange(new Control[] { txtFile, btnStart, btnStop });
        }

        private void Start()
        {
            string path = Path.GetFullPath(txtFile.Text);
            RevitMainApp.Subscribe();
            ReadNewLines(path);
            watcher = new FileSystemWatcher(Path.GetDirectoryName(path), Path.GetFileName(path)) { EnableRaisingEvents = true };
            watcher.Changed += (s, e) => ReadNewLines(path);
        }

        /// <summary>Adds the file's lines past the ones already read as pending points.</summary>
        public void ReadNewLines(string path)
        {
            string[] lines = File.ReadAllLines(path);
            for (; linesRead < lines.Length; linesRead++)
            {
                string[] v = lines[linesRead].Split(',');
                if (v.Length < 4 || !double.TryParse(v[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                    continue;
                var xyz = new double[3];
                for (int k = 0; k < 3; k++)
                    double.TryParse(v[k + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out xyz[k]);
                var lp = new LocationPointRev(new XYZ(xyz[0], xyz[1], xyz[2]), "", 1.0, v.Length > 4 ? v[4].Trim() : "") { PointNumber = number };
                RevitMainApp.TSPoints.Add(lp);
            }
        }
    }
}
