/*
 * Declares UnitConversion with a private feet-to-meters factor of 0.3048.
 */
namespace Support
{
    public static partial class UnitConversion
    {
        private const double FeetToMeters = 0.3048;
    }
}
