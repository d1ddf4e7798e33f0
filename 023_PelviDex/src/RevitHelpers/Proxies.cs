using System.Windows.Forms;

namespace RevitHelpers
{
    // One-line steps of the duplicate check (CmdLocateDuplicates) whose job the code tells.

    /// <summary>Whether the duplicate check has finished.</summary>
    public static class CommandState { public static bool Done; }

    public static class MessageDisplay { public static DialogResult Show(string message) => MessageBox.Show(message, PelviDex.LicMsg.App_Name); }
    /// <summary>The manual-renumbering button's caption: a hidden string, shown only; its table is not in the source, so it is empty.</summary>
    public static class ManualStyleProvider { public static string GetText() => ""; }
}
