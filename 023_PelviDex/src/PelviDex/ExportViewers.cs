using JalreTec;
using SharedUtils;
using System;
using System.IO;
using System.Windows.Forms;

namespace PelviDex
{
    /// <summary>
    /// A read-only text view shown after an export, titled with the job, with any log appended.
    /// </summary>
    public class ExportViewer : Form
    {
        private readonly string title;
        protected readonly TextBox view;

        protected ExportViewer(string title, string viewName)
        {
            this.title = title;
            view = new TextBox { Name = viewName, Left = 10, Top = 10, Width = 460, Height = 300, Multiline = true, ScrollBars = ScrollBars.Both, ReadOnly = true };
            Text = title;
            Width = 500;
            Height = 360;
            Controls.Add(view);
        }

        public void CreatePoints(string name) => Text = title + ": " + name;

        public void AdditionalLog(string path) => view.AppendText(File.ReadAllText(path) + Environment.NewLine);
    }

    /// <summary>
    /// The exported points shown after an export: the job name, the file's lines and any log appended.
    /// </summary>
    public class HDLPoint : ExportViewer
    {
        public HDLPoint() : base("Exported Points", "txtPoints") { }

        /// <summary>Shows the file's points (coordinates in the export unit pntType).</summary>
        public void LoadPoints(string path, int pntType) =>
            view.AppendText("Units: " + new[] { "", "feet", "inches", "metres", "US survey feet" }[Math.Max(0, Math.Min(4, pntType))] + Environment.NewLine + File.ReadAllText(path) + Environment.NewLine);
    }

    /// <summary>The HP600 XML written by an export, shown as text, with any log appended.</summary>
    public class Hp600XML : ExportViewer
    {
        public Hp600XML() : base("HP600 XML", "txtXml") { }

        public void ImportXML(string path) => AdditionalLog(path);
    }

    /// <summary>
    /// Writes a Hilti job: New job writes a new project file, Add to job adds the points to an existing
    /// one (through the export functions the command sets, run by its RunExportFn), with an optional drawing;
    /// the outcome is logged.
    /// </summary>
    public class HiltiJobForm : Form
    {
        public TextBox txtJob = new TextBox { Name = "txtJob", Left = 10, Top = 10, Width = 300 };
        public TextBox txtOutput = new TextBox { Name = "txtOutput", Left = 10, Top = 40, Width = 300 };
        public TextBox txtDrawing = new TextBox { Name = "txtDrawing", Left = 10, Top = 70, Width = 300 };
        public TextBox txtLog = new TextBox { Name = "txtLog", Left = 10, Top = 130, Width = 400, Height = 150, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        public Func<string, Maybe<FileInfo>, FileInfo, Union2<Maybe<FileInfo>, Exception>> ExportHiltiFileFn;
        public Func<string, Maybe<FileInfo>, FileInfo, Union2<Maybe<FileInfo>, Exception>> ExportPointFileFn;
        public Action<Action> RunExportFn;

        public HiltiJobForm()
        {
            Text = "Hilti Job";
            Width = 440;
            Height = 330;
            var btnNew = new Button { Name = "btnNew", Text = "New job", Left = 10, Top = 100 };
            var btnAdd = new Button { Name = "btnAdd", Text = "Add to job", Left = 100, Top = 100 };
            btnNew.Click += (s, e) => RunExportFn(() => Export(ExportHiltiFileFn));
            btnAdd.Click += (s, e) => RunExportFn(() => Export(ExportPointFileFn));
            Controls.AddRange(new Control[] { txtJob, txtOutput, txtDrawing, btnNew, btnAdd, txtLog });
        }

        public void SetJobName(string name) => txtJob.Text = name;

        public void AdditionalLog(string path) => txtLog.AppendText(File.ReadAllText(path) + Environment.NewLine);

        private void Export(Func<string, Maybe<FileInfo>, FileInfo, Union2<Maybe<FileInfo>, Exception>> fn)
        {
            Maybe<FileInfo> drawing = File.Exists(txtDrawing.Text) ? new Maybe<FileInfo>(new FileInfo(txtDrawing.Text)) : default(Maybe<FileInfo>);
            string line = fn(txtJob.Text, drawing, new FileInfo(txtOutput.Text)).Match(
                written => written.Match(f => "Written: " + f.FullName, () => "Nothing was written."),
                error => "Error: " + error.Message);
            txtLog.AppendText(line + Environment.NewLine);
        }
    }
}
