namespace App.Singletons
{
    /// <summary>
    /// The string table these numbers index is not in the source: every lookup gives an empty string.
    /// </summary>
    internal static class Resources
    {
        public static string GetString(int id)
            {
            return string.Empty;
            }
    }
}
