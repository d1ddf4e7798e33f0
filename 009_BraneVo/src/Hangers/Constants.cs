/*
 * Shared constants for the hanger and MEP code. They are fixed product identifier strings,
 * integer-backed enumerations for entity kinds, record access, shapes, flow, status, system types,
 * fittings and insulation, and two point interfaces. Most enums give explicit numbers, so stored
 * or compared integer values stay fixed if members are reordered.
 */
using Autodesk.AutoCAD.Geometry;

#nullable disable

namespace Hangers
{
    /// <summary>
    /// These are const fields, so their values are compiled into each calling assembly. A caller
    /// built against other values keeps those values until it is rebuilt.
    /// </summary>
    public static class SystemCodes
    {
        public const string ProductYear = "2027";
        public const string ProductSeries = "F";
        public const string ProductCode = "925S1";
    }

    public enum DbObjectKind : int
    {
        Unknown = 0,
        Line = 1,
        Arc = 2,
        Circle = 3,
        Polyline = 4,
        Solid = 5,
        Block = 6,
        Text = 7
    }
    public enum DbRecordKind : int
    {
        None = 0,
        Read = 1,
        Write = 2,
        Cross = 3
    }
    public enum PipeShapeKind : int
    {
        Round = 0,
        Rectangular = 1,
        Oval = 2,
        Square = 3,
        Trapeze = 4,
        Cantilieve = 5,
        Clevis = 6,
        Riser = 7
    }
    public enum PipeFlowKind : int
    {
        None = 0,
        Supply = 1,
        Return = 2,
        Exhaust = 3,
        Drain = 4
    }
    /// <summary>
    /// The declared order differs from the numeric order: Unknown is 0 although it is listed fifth.
    /// Only the explicit numbers count, so Existing is 1 and UpperRight is 10.
    /// </summary>
    public enum PipeStatusKind : int
    {
        Existing = 1,
        New = 2,
        Demolished = 3,
        Relocated = 4,
        Unknown = 0,
        ReplaceXYZ = 5,
        None = 6,
        LowerLeft = 7,
        UpperLeft = 8,
        LowerRight = 9,
        UpperRight = 10
    }
    /// <summary>
    /// Holds the same members as ISurveyPoint, plus the MepSys link to an MEP system. The
    /// coordinate getters are read-only, and each axis is offered raw, in decimal feet and in
    /// meters.
    /// </summary>
    internal interface IMepPoint
    {
        Point3d Location { get; set; }

        double PointNumber { get; set; }

        string Type { get; set; }

        DRADATOR.MEPsystem MepSys { get; set; }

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
    internal interface ISurveyPoint
    {
        Point3d Location { get; set; }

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

    /// <summary>
    /// No values are given, so members number from zero in order: DUCT is 0 and NONE is 13.
    /// Inserting a member shifts every later value.
    /// </summary>
    public enum MepSystemType
    {
        DUCT,
        PIPE,
        SLEEVE,
        CHASE,
        ELEC,
        ESLEEVE,
        SPRINK,
        FSLEEVE,
        TRAPEZE,
        WALL,
        STRAP,
        ROD,
        WIRE,
        NONE
    }
    public enum FittingKind : int
    {
        Elbow = 0,
        Tee = 1,
        Reducer = 2,
        Coupling = 3,
        Square = 4
    }
    public enum InsulationKind : int
    {
        None = 0,
        Internal = 1,
        External = 2,
        pn = 3,
        elev = 4,
        layer = 5,
        NAME = 6,
        ELEVATION = 7,
        Standard = 8,
        old = 9
    }

}
