/*
 * Point contract giving location, number, type, system, and raw and converted coordinates;
 * SortPoints implements it and derives the converted values from Location.
 */
using Autodesk.Revit.DB;

namespace Support
{
    interface IHangerPoint
    {
        XYZ Location { get; set; }
        double PointNumber { get; set; }
        string Type { get; set; }
        MepSystem MepSys { get; set; }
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
