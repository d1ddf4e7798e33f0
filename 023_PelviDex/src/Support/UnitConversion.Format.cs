using Autodesk.Revit.DB;
using System.Globalization;

namespace Support
{
    public static partial class UnitConversion
    {
        /// <summary>A length in feet as text in the document's length unit, e.g. 1.5 ft as "457.2 mm".</summary>
        public static string FormatLength(Document doc, double feet)
        {
            ForgeTypeId unit = doc.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId();
            if (unit == UnitTypeId.Millimeters) return Text(feet * FeetToMeters * 1000) + " mm";
            if (unit == UnitTypeId.Centimeters) return Text(feet * FeetToMeters * 100) + " cm";
            if (unit == UnitTypeId.Decimeters) return Text(feet * FeetToMeters * 10) + " dm";
            if (unit == UnitTypeId.Meters || unit == UnitTypeId.MetersCentimeters) return Text(feet * FeetToMeters) + " m";
            return Text(feet) + "'";
        }

        private static string Text(double v) => v.ToString("0.###", CultureInfo.InvariantCulture);
    }
}
