using Autodesk.Revit.DB;
using System.Windows.Forms;

namespace JalreTec
{
    /// <summary>
    /// Steps the Revit commands share: regenerate and save the document, show a message.
    /// </summary>
    public static class Utilities
    {
        public static void RegenAndSave(Document doc)
        {
            doc.Regenerate();
            doc.Save();
        }

        public static void DisplayMessage(string message) => MessageBox.Show(message, PelviDex.LicMsg.App_Name);

        /// <summary>The text with the line added on a new line.</summary>
        public static string appendWithNewline(string text, string line) => text + System.Environment.NewLine + line;
    }
}
