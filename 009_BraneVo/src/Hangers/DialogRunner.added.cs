using System.Windows.Forms;

namespace Hangers
{
	public static partial class DialogRunner
	{
		/// <summary>Shows the form as AutoCAD's modal dialog.</summary>
		public static DialogResult Run(Form form) => Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(form);
	}
}
