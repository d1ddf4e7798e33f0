/*
 * Same point contract as IHangerPoint without the MepSys member; declared without a modifier, so
 * it is internal to its assembly.
 */
using Autodesk.Revit.DB;

namespace Support
{
    interface IPointInfo
    {
        XYZ Location { get; set; }
        double PointNumber { get; set; }
        string Type { get; set; }
        double Easting { get; }
        double Northing { get; }
        double Elevation { get; }
        double EastingToDecimalFeet { get; }
        double NorthingToDecimalFeet { get; }
        double ElevationToDecimalFeet { get; }
        double EastingToDecimalMeters { get; }
        double NorthingToDecimalMeters { get; }
        double ElevationToMeters { get; }
    }
}
