namespace DRADATOR.Magnet
{
    /// <summary>
    /// The converter the client's serializer settings register: the ISO 8601 TimeSpan converter.
    /// </summary>
    public static class TransformationJsonConverter
    {
        public static readonly Models.CalvetoIso8601TimeSpanConverter Instance = new Models.CalvetoIso8601TimeSpanConverter();
    }
}
