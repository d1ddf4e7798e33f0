// Stand-in for the sign-in SDK the add-ins read the user's token from: nobody is signed in.
namespace Calveto_IdSDK
{
    public static class IdSDK
    {
        public static string OAuth2AccessToken => string.Empty;
        public static string UserName => string.Empty;
        public static bool IsLoggedIn => false;
    }
}
