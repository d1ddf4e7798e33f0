/*
 * A Windows Forms form with rows of labelled text boxes, a group box, two buttons and a public
 * tree view; both constructors call InitializeComponent, and Dispose releases the components
 * container.
 */
using System.ComponentModel;
using System.Windows.Forms;
namespace App.Singletons
{
  public sealed partial class TreeEditorForm : Form
  {
    /// <summary>
    /// Stays false when the parameterless constructor is used.
    /// </summary>
    private bool mode;
    private IContainer components;
    private Label firstRowLabel;
    private TextBox firstRowTextBox1;
    private TextBox firstRowTextBox2;
    private TextBox firstRowTextBox3;
    private TextBox firstRowTextBox4;
    private Label secondRowLabel;
    private TextBox secondRowTextBox1;
    private TextBox secondRowTextBox2;
    private TextBox secondRowTextBox3;
    private Label thirdRowLabel;
    private TextBox thirdRowTextBox1;
    private TextBox thirdRowTextBox2;
    private TextBox thirdRowTextBox3;
    private Label fourthRowLabel;
    private GroupBox fieldsGroupBox;
    private Button firstButton;
    private Button secondButton;
    /// <summary>
    /// Public, so outside code can reach the tree directly.
    /// </summary>
    public TreeView entryTree;

    public TreeEditorForm()
    {
      this.InitializeComponent();
    }

    public TreeEditorForm(bool mode)
    {
      // Assigned before InitializeComponent, so the flag already holds its value during that call.
      this.mode = mode;
      this.InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      // The null check skips a components container that was never assigned; base.Dispose still
      // runs.
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }
  }
}
