namespace DRADATOR.ModelRev
{
    /// <summary>What the fabrication point commands keep with a point: the part's item number split into text and number.</summary>
    public partial class LocationPointRev
    {
        /// <summary>The number taken from a fabrication part's item number (its text before the trailing digits).</summary>
        public string LOC_OFFSET_LOCATION_STRING { get; set; } = "";
        /// <summary>The item number's trailing number (plus 0.1 per further point of the part); 1 when not numbered from it.</summary>
        public double LOC_OFFSET_LOCATION_VALUE { get; set; } = 1;
        /// <summary>The label the point was made with (its description).</summary>
        public string CATEGORY_SYSTEM_ASSIGNED => PointDesc;
        public string description => PointDesc;
        public string ItemNumber => PointDesc;

        // The same item-number split under the names CmdAddFabricationPartPts uses: the text and the number (1 when none).
        public string Name { get; set; } = "";
        public double Number { get; set; } = 1.0;
        public string NumberString => Number.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
