namespace DRADATOR.ModelRev
{
    public partial class LocationPointRev
    {
        /// <summary>The height of a wall point (its elevation), which names it.</summary>
        public double GetWallHeight() => Elevation;
    }
}
