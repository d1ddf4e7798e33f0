using Autodesk.Revit.DB;

namespace Support
{
    public static class GTP_LocatePointsApp
    {
        /// <summary>Whether the part runs along a line of some length (the run its points are placed on).</summary>
        public static bool volOK(FabricationPart part) => part.Location is LocationCurve lc && lc.Curve.Length > 0;
    }
}
