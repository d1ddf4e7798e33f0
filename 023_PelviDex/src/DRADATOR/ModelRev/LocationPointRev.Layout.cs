using Support;

namespace DRADATOR.ModelRev
{
    public partial class LocationPointRev
    {
        /// <summary>The layout list the point belongs to (its point type), matched against deviation rows.</summary>
        public string LayoutList_;

        /// <summary>Takes the corner pattern the points are being numbered by.</summary>
        public void setupLocation(Rank pattern)
        {
            Pattern = pattern;
        }
    }

    /// <summary>
    /// One hanger line of a hanger list: its kind, description and the sizes read from the description.
    /// </summary>
    public class DuctHangerItem
    {
        public string ItemType;
        public string HangerDescription;
        public int DistanceNeeded;
        public int LengthNeeded;
        public int GaugeNeeded;
        public int ProgQuantity;
        public int CeilingHeight;
    }
}
