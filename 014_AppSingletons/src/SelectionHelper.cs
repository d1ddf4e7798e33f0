using Autodesk.Navisworks.Api;

namespace App.Singletons
{
    internal static class SelectionHelper
    {
        /// <summary>
        /// Replaces the active document's selection with the items.
        /// </summary>
        public static void SelectItems(ModelItemCollection items)
            {
            Autodesk.Navisworks.Api.Application.ActiveDocument.CurrentSelection.CopyFrom(items);
            }
    }
}
