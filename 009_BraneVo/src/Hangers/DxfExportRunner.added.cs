using System.Windows.Forms;

namespace Hangers
{
	public static partial class DxfExportRunner
	{
		/// <summary>Shows the export or list form as AutoCAD's modal dialog, over the owner when given.</summary>
		public static DialogResult Run(Form form, IWin32Window owner) =>
			owner == null ? Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(form) : Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(owner, form);
	}
}
