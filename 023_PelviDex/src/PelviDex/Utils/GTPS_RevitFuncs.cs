using Autodesk.Revit.DB;

namespace PelviDex.Utils
{
    /// <summary>
    /// Revit look-ups of the selection filters.
    /// </summary>
    public static class GTPS_RevitFuncs
    {
        public static bool getIsInstanceAdaptive(FamilyInstance fi) => AdaptiveComponentInstanceUtils.IsAdaptiveComponentInstance(fi);
    }
}
