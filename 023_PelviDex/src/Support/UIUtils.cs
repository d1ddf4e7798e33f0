using Autodesk.Revit.DB;

namespace Support
{
    public static class UIUtils
    {
        /// <summary>Hosts a new point on an element: the point's PointElement names the element.</summary>
        public static void SetUpHost(FamilyInstance point, ElementId hostId) =>
            RevitConstants.SetParameter(RevitConstants.GetParameter("PointElement", point), hostId.ToString());
    }
}
