namespace App
{
  public sealed partial class MainForm{ /// <summary>
  /// Required designer variable.
  /// </summary>
        
  private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be 
        /// disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
  
  private 
                                    System.Windows.Forms.Button firstButton;
  
  private System.Windows.Forms.Button secondButton;
  
  private System.Windows.Forms.LinkLabel 
                                    linkLabel;
  
  private System.Windows.Forms.RichTextBox messageTextBox;
}
}
