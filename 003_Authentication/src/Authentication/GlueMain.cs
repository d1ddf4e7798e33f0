/*
 * Declares the main form's designer-built controls and working fields, plus plain data classes
 * that Json.NET maps to and from camelCase JSON. Each data class has get/set properties tagged
 * with JsonProperty, which fixes the wire name (such as "taskId") whatever the C# property is
 * called. Each also has a public parameterless constructor, which Json.NET uses when
 * deserializing, and a constructor that fills every property for building instances in code.
 * JobInfo nests TaskInfo objects in its Tasks list.
 */
using System.Windows.Forms;
using JalreTec;
using System.Collections.Concurrent;
using SharedUtils;
using DRADATOR.Magnet;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Collections.Generic;
using DRADATOR.Magnet.Models;
using System.Threading;

namespace Authentication
{
    public sealed partial class MainForm : Form
    {

        /// <summary>
        /// Fields persist between event handler calls, and each stays null until assigned.
        /// </summary>
        DRADATOR.Magnet.MAGNETDataConverterRESTAPI magnetTest;
        JobRef jobIdResponse;
        CancellationTokenSource cts;

        private System.ComponentModel.IContainer components;
        private RadioButton radioButton1;
        private RadioButton radioButton2;
        private Label label1;
        private Label label2;
        private TextBox textBox1;
        private Button button1;
        private Button button2;
        private TextBox textBox2;
        private Label label3;
        private Button button3;
        private GroupBox groupBox1;
        private SplitContainer splitContainer1;
        private Button button4;
        private Button button5;
        private Button button6;
        private Button button7;
        private Label label4;
        private DataGridView dataGridView1;
        private Label label5;
        private DataGridView dataGridView2;
        private Panel panel1;
        private GroupBox groupBox2;
        private CheckBox checkBox1;
        private CheckBox checkBox2;
        private CheckBox checkBox3;
        private CheckBox checkBox4;
        private TextBox textBox3;
        private GroupBox groupBox3;
        private RadioButton radioButton3;
        private RadioButton radioButton4;
        private RadioButton radioButton5;
        private RadioButton radioButton6;
        private RadioButton radioButton7;
        private Label label6;
        private CheckBox checkBox5;
        private Button button8;
        private TextBox textBox4;
        private Label label7;
        private Button button9;
        private Panel panel2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn1;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn2;
        private DataGridViewComboBoxColumn dataGridViewComboBoxColumn3;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;

        public MainForm()
        {
            InitializeComponent();
        }


        /// <summary>
        /// components holds designer-created non-control resources and may be null, hence the
        /// check; the child controls are disposed by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Pairs a task id with a file name; TaskIdProperty is read and written under the key "taskId".
    /// </summary>
    public sealed class TaskFile
    {
        [JsonProperty(PropertyName = "taskId")]
        public string TaskIdProperty { get; set; }

        [JsonProperty(PropertyName = "filename")]
        public string Filename { get; set; }

        public TaskFile()
        {
        }

        public TaskFile(string taskId, string filename)
        {
            this.TaskIdProperty = taskId;
            this.Filename = filename;
        }

    }

    /// <summary>
    /// Holds only a job id; a JSON object without "jobId" leaves JobIdProperty null.
    /// </summary>
    public sealed class JobRef
    {
        [JsonProperty(PropertyName = "jobId")]
        public string JobIdProperty { get; set; }

        public JobRef()
        {
        }

        public JobRef(string jobId)
        {
            this.JobIdProperty = jobId;
        }
    }

    /// <summary>
    /// State, Error and Report are kept as raw strings, so any value is accepted as is, and absent
    /// keys stay null.
    /// </summary>
    public sealed class TaskInfo
    {
        [JsonProperty(PropertyName = "taskId")]
        public string TaskId { get; set; }

        [JsonProperty(PropertyName = "filename")]
        public string Filename { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string State { get; set; }

        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }
        [JsonProperty(PropertyName = "report")]
        public string Report { get; set; }

        public TaskInfo()
        {
        }

        public TaskInfo(string taskId, string filename, string state, string error, string report)
        {
            this.TaskId = taskId;
            this.Filename = filename;
            this.State = state;
            this.Error = error;
            this.Report = report;
        }
    }

    /// <summary>
    /// The constructor stores the list it is given, not a copy, so later changes to that list show
    /// through Tasks. Tasks stays null when the JSON has no "tasks" key.
    /// </summary>
    public sealed class JobInfo
    {
        [JsonProperty(PropertyName = "jobId")]
        public string JobId { get; set; }

        [JsonProperty(PropertyName = "filename")]
        public string Filename { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "tasks")]
        public IList<TaskInfo> Tasks { get; set; }

        public JobInfo()
        {
        }

        public JobInfo(string jobId, string filename, string title, IList<TaskInfo> tasks)
        {
            this.JobId = jobId;
            this.Filename = filename;
            this.Title = title;
            this.Tasks = tasks;
        }
    }

    /// <summary>
    /// Carries only a title, under the key "title".
    /// </summary>
    public sealed class ProjectTitle
    {
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        public ProjectTitle()
        {
        }

        public ProjectTitle(string title)
        {
            this.Title = title;
        }
    }
}
