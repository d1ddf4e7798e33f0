namespace App
{
	using System.ComponentModel;
	
  
  public sealed partial class ProjectBrowserForm
    {
      private IContainer components = null;
 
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
        
  public System.Windows.Forms.TreeView projectTree;
  private System.Windows.Forms.Button firstButton;
  
  private 
                            System.Windows.Forms.Button secondButton;
}}
