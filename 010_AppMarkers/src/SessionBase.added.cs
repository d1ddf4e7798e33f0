using System.Threading;

namespace App.Markers
{
    /// <summary>
    /// Base of the licence session: its title, the context it was made on and the licence key source.
    /// </summary>
    public abstract class SessionBase
    {
        protected static bool initialized;
        protected string titleText;
        protected SynchronizationContext context;
        protected LicenseKeySource keySource;
        protected string tag;
    }

    /// <summary>The licence key this machine holds, as the licence client hands it out.</summary>
    public sealed class LicenseKeySource
    {
        public string Product;
        public string Key;
    }

    /// <summary>The synchronization context of the thread that opens the session.</summary>
    internal static class Marker061
    {
        public static SynchronizationContext Current() => SynchronizationContext.Current;
    }

    /// <summary>Loads the key source: the licence client checks out the product's licence; without one there is no key.</summary>
    internal static class Marker211
    {
        public static LicenseKeySource Load() =>
            Licensing.LicenseClient.Acquire(Hangers.AppHost.ProductCode, out string message)
                ? new LicenseKeySource { Product = Hangers.AppHost.ProductCode, Key = message }
                : null;
    }

    /// <summary>A key source is valid when it holds a key the licence client still accepts.</summary>
    internal static class KeyValidator
    {
        public static bool IsValid(LicenseKeySource source) =>
            source != null && !string.IsNullOrEmpty(source.Key) && Licensing.LicenseClient.Check(source.Product, source.Key, out _);
    }

    internal static class Marker194
    {
        public static string GetKey(LicenseKeySource source) => source?.Key;
    }
}
