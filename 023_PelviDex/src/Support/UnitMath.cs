namespace Support
{
    /// <summary>
    /// The length units a point file may use (the values the export settings store).
    /// </summary>
    public enum UnitsOfMeasurement
    {
        Feet = 0,
        Inches = 1,
        Meters = 2,
        USSurveyFeet = 3
    }

    /// <summary>
    /// Length conversions, exact in decimal (1 ft = 0.3048 m; 1 survey ft = 1200/3937 m).
    /// </summary>
    public static class UnitMath
    {
        private const decimal MetersPerFoot = 0.3048m;
        private const decimal MetersPerSurveyFoot = 1200m / 3937m;

        public static double ConvertFeetToInches(double v) => (double)((decimal)v * 12m);
        public static double ConvertInchesToFeet(double v) => (double)((decimal)v / 12m);
        public static double ConvertFeetToMeters(double v) => (double)((decimal)v * MetersPerFoot);
        public static double ConvertMetersToFeet(double v) => (double)((decimal)v / MetersPerFoot);
        public static double ConvertFeetToSurveyFeet(double v) => (double)((decimal)v * MetersPerFoot / MetersPerSurveyFoot);
        public static double ConvertSurveyFeetToFeet(double v) => (double)((decimal)v * MetersPerSurveyFoot / MetersPerFoot);
        public static double ConvertSurveyFeetToMeters(double v) => (double)((decimal)v * MetersPerSurveyFoot);
        public static double ConvertMetersToSurveyFeet(double v) => (double)((decimal)v / MetersPerSurveyFoot);
    }
}
