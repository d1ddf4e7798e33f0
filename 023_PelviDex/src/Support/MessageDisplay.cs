using System.Windows.Forms;

namespace Support
{
    /// <summary>
    /// Information boxes of the point tools.
    /// </summary>
    public static partial class MessageDisplay
    {
        public static DialogResult InformationBox(string message) =>
            MessageBox.Show(message, PelviDex.LicMsg.App_Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
}
