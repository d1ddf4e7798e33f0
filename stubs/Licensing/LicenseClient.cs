// Stand-in for the licence client the add-ins' licence checks consult. There is no licence here:
// every request is refused, whatever product, feature or key is asked for.
namespace Licensing
{
    public static class LicenseClient
    {
        /// <summary>The answer the licence server gives when it has no licence for the request.</summary>
        public const string NotFound = "License could not be found.";

        /// <summary>Asks whether the product (and feature, where given) is licensed on this machine.</summary>
        public static bool Check(string product, string feature, out string message)
        {
            message = NotFound;
            return false;
        }

        /// <summary>Asks the server to check out a licence for this machine.</summary>
        public static bool Acquire(string product, out string message)
        {
            message = NotFound;
            return false;
        }

        /// <summary>Asks the server to take back this machine's licence.</summary>
        public static bool Return(string product, out string message)
        {
            message = NotFound;
            return false;
        }
    }
}
