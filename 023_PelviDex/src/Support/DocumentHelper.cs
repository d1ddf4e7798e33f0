using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Support
{
    public static class DocumentHelper
    {
        /// <summary>The active view of the document Revit shows.</summary>
        public static View getSelectedView() => PelviDex.RevitMainApp.ActiveUIApplication?.ActiveUIDocument?.ActiveView;

        /// <summary>Redraws the view (when asked), so picks and locations see the current model.</summary>
        public static void UpdateViews(View view, bool refresh)
        {
            if (view != null && refresh)
                new UIDocument(view.Document).RefreshActiveView();
        }
    }
}
