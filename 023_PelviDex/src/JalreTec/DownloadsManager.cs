using System;
using System.IO;
using System.Windows.Forms;

namespace JalreTec
{
    /// <summary>
    /// Save dialogs that start in the user's Downloads folder.
    /// </summary>
    public static class DownloadsManager
    {
        public static SaveFileDialog saveFileTxt() => new SaveFileDialog
        {
            DefaultExt = "txt",
            InitialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads")
        };
    }
}
