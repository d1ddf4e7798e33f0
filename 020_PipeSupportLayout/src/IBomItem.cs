using Autodesk.AutoCAD.Geometry;

namespace PipeSupportLayout
{
    /// <summary>
    /// Shape of one part list row; the members map onto the columns of the strap, rod and wire
    /// tables.
    /// </summary>
    interface IBomItem
    {
        string PartNumber { get; set; } //both
        int Quantity { get; set; } //both, supporting and structural members
        /// <summary>
        /// Read only, so the description is derived by the implementer rather than assigned.
        /// </summary>
        string Description { get; } //both

        double RodSize { get; set; } //vars 6-9
        /// <summary>
        /// A part uses either strap width or strap gauge as its multiplier, not both.
        /// </summary>
        double StrapWidth { get; set; } //vars 5,6 - these are meant as 'multipliers' for the part number calculator so we don't get back
        //the degenerate case of setting this up to only handle 5, or only 6 - it's this OR the next class member
        int StrapGauge { get; set; } //var 10 - same logic as above
        double SupportWidth { get; set; } //var 7,8
        /// <summary>
        /// Read only and meaningful only for supporting members, so structural items may leave it
        /// unset.
        /// </summary>
        double Length { get; }//ONLY supporting members
    }
}
