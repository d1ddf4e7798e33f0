using Autodesk.Revit.DB;

namespace Support
{
    public static class FabricationHelpers
    {
        /// <summary>Writes the level's name into the point's level parameter (the PointLevelParam setting).</summary>
        public static void SetLevel(Element point, ElementId levelId)
        {
            if (point.Document.GetElement(levelId) is Level level)
                RevitConstants.SetParameter(RevitConstants.GetParameter(PelviDex.Properties.Settings.Default.PointLevelParam, point), level.Name);
        }
    }
}
