// Stand-in for Revit's web-service sign-in (Autodesk.Revit.AdWebServicesBase and its ADWebService):
// it reads the sign-in SDK stand-in, where nobody is signed in (empty token and user, not logged in).
using Calveto_IdSDK;

namespace Autodesk.Revit
{
    public partial class AdWebServicesBase
    {
        public AdWebServicesBase() { }
        public string GetOAuth2AccessToken() => IdSDK.OAuth2AccessToken;
        public string GetLoginUserName() => IdSDK.UserName;
        public string GetLoginUserId() => IdSDK.UserName;
        public bool LoggedinOnServer => IdSDK.IsLoggedIn;
    }
}

namespace Autodesk.Revit.UI
{
    public partial class ADWebService : AdWebServicesBase
    {
    }
}
