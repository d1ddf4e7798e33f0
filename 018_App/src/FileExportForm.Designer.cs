namespace App
{
	using System.ComponentModel;
    public sealed partial class FileExportForm{ /// <summary>
    /// Required designer variable.
    /// </summary>
      private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be 
        /// disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
  private 
                                      System.Windows.Forms.RadioButton radioButton1;
  private System.Windows.Forms.RadioButton radioButton2;
  private System.Windows.Forms.Label label1;
  private System.Windows.Forms.Label 
                                                   label2;
  private System.Windows.Forms.TextBox textBox1;
  private System.Windows.Forms.Button button1;
  private System.Windows.Forms.Button button2;
  
  private System.Windows.Forms.GroupBox groupBox1;
  private System.Windows.Forms.SplitContainer splitContainer1;
  private System.Windows.Forms.Button button3;
  private System.Windows.Forms.Button button4;
  private System.Windows.Forms.Label label3;
  private System.Windows.Forms.DataGridView 
                                                            fileGridView;
  private System.Windows.Forms.Panel panel1;
  private System.Windows.Forms.Button button5;
  private System.Windows.Forms.TextBox textBox2;
  private System.Windows.Forms.Label label4;
  private System.Windows.Forms.Panel panel2;
  private System.Windows.Forms.DataGridViewTextBoxColumn fileColumn;}
}
