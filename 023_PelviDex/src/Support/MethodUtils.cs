using System.Windows.Forms;

namespace Support
{
    public static class MethodUtils
    {
        public static DialogResult VALRELIOShowDialog(Form form, IWin32Window owner) => form.ShowDialog(owner);
    }

    public static class ErrorHandler
    {
        /// <summary>The message a failed command reports for the exception.</summary>
        public static string GetResultErrorMessage(System.Exception ex) => ex.Message;
    }
}
