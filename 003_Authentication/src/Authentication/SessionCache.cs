/*
 * Keeps a token, its storage time and a user name in static fields shared by the whole process.
 */
using System;
namespace Authentication
{
    public static partial class SessionCache
    {
        private static string cachedToken;
        private static DateTime cachedAt;
        private static string cachedUserName;
    }
}
