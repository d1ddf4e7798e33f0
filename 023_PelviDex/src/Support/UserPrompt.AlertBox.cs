using System.Collections.Generic;

namespace Support
{
    public partial class UserPrompt
    {
        /// <summary>The index of the button chosen, -1 when the box is closed.</summary>
        public static int AlertBox(string message, string title, List<string> buttons) => CommandButtons(message, title, buttons);
    }
}
