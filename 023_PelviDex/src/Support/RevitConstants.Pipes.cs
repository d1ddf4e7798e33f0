using Autodesk.Revit.DB;

namespace Support
{
    /// <summary>The pipe run points' helpers (CmdPipeStubUps).</summary>
    internal sealed partial class RevitConstants
    {
        /// <summary>A diameter in feet as inches text: 0.5 gives 6".</summary>
        public static string FormatDiameter(double feet) => DoubleToString(feet * 12) + "\"";

        /// <summary>Brings the parts up to date with the elements they were made from.</summary>
        public static void UpdateParts(Document doc) => doc.Regenerate();
    }
}
