namespace App.Singletons
{
    sealed partial class MainForm : global::System.Windows.Forms.Form
    {
		private global::System.ComponentModel.IContainer components;
		private global::System.Windows.Forms.Button btnSetColor;
		private global::System.Windows.Forms.Button btnDelete;
		private global::System.Windows.Forms.Button btnClose;
		private global::System.Windows.Forms.TextBox txtPointsPath;
		private global::System.Windows.Forms.GroupBox groupBox5;
		private global::System.Windows.Forms.RadioButton rbtnASPprj;
		private global::System.Windows.Forms.GroupBox groupBox1;
		private global::System.Windows.Forms.RadioButton rbtnASPfile;
		private global::System.Windows.Forms.RadioButton rbtnAsPlanned;
		private global::System.Windows.Forms.RadioButton rbtnClashPts;
		public global::System.Windows.Forms.TextBox PathBox;
		private global::System.Windows.Forms.RadioButton rbtnUCS;
		private global::System.Windows.Forms.Label lblSelecionados;
		private global::System.Windows.Forms.TextBox txtSelectedPoints;
		private global::System.Windows.Forms.ListBox lbPoints;
		private global::System.Drawing.Printing.PrintDocument printDocument1;
		private global::System.Windows.Forms.PrintDialog printDialog1;
		private global::System.Windows.Forms.Button btnShowPoints;
		private global::System.Windows.Forms.Button btnHidePoints;
		private global::System.Windows.Forms.GroupBox groupBox3;
		public global::System.Windows.Forms.CheckBox ShowPoints;
		public global::System.Windows.Forms.CheckBox ShowLabels;
		public global::System.Windows.Forms.CheckBox ShowDistances;
		public global::System.Windows.Forms.CheckBox ShowNotes;
		public global::System.Windows.Forms.CheckBox ShowSelected;
		private global::System.Windows.Forms.Label lblFileName;
		private global::System.Windows.Forms.ToolTip toolTip1;
		public global::System.Windows.Forms.TextBox FilterBox;
		private global::System.Windows.Forms.Button btnFileSearch;
		private global::System.Windows.Forms.TextBox pointFilter;
		private global::System.Windows.Forms.GroupBox groupBox6;
		public global::System.Windows.Forms.CheckBox ShowNative;
		private global::System.Windows.Forms.CheckBox chNames;
		public global::System.Windows.Forms.CheckBox ShowModified;
		private global::System.Windows.Forms.Button btnTreeSearch;
		public global::System.Windows.Forms.TextBox OutputBox;
        private global::System.Windows.Forms.Button btnCMIsearch;
		private global::System.Windows.Forms.Button button1;
		private global::System.Windows.Forms.CheckBox checkBox1;
		private global::System.Windows.Forms.Button button2;
		private global::System.Windows.Forms.Button button3;
    }
}
