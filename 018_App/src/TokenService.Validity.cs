using System;

namespace App
{
    public static partial class TokenService
    {
        /// <summary>
        /// The cached access token serves until its expiry.
        /// </summary>
        private static bool hasValidToken() => client_id != null && DateTime.Now < client_expiration;
    }
}
