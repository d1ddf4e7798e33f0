using System.Collections.Generic;

namespace RevitGeometryHelpers
{
    /// <summary>
    /// Asks the user to choose one of the buttons; the index, -1 when the box is closed.
    /// </summary>
    public static class W
    {
        public static int MyInputBoxComboBox(string message, string title, List<string> choices) =>
            VALRELIO.Functions.MessageBox(message, title, choices);
    }
}
