using Autodesk.AutoCAD.Geometry;

namespace PipeSupportLayout
{
    /// <summary>
    /// A part placed in the drawing, with its position and its size along two axes.
    /// </summary>
    interface IPlacedPart
    {
        /// <summary>
        /// Used to flag first pass cases such as a run of one.
        /// </summary>
        bool IsSelected { get; set; } //available for checking for 'first pass' issues like a run of one
        Point3d Location { get; set; } //both
        double Width { get; } //vars 2 for support pipes
        double Height { get; } //var 3 for support pipes
    }
}
