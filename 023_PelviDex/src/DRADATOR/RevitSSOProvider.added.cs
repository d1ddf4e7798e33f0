using Autodesk.Revit;
using Autodesk.Revit.UI;

namespace DRADATOR
{
    /// <summary>A single sign-on provider: signs the user in and tells who is signed in.</summary>
    public interface ISsoProvider
    {
        bool Login();
        bool Logout();
        string CurrentUserName { get; }
        bool IsLoginValid { get; }
        string Password { get; }
        string oAuthUrl { set; }
        string SignRequest { get; }
        void ResetSignRequest();
    }

    /// <summary>The Revit provider's state: Revit's web-service sign-in, for the user interface and for the session.</summary>
    public partial class RevitSSOProvider
    {
        public static bool CanBeUsed;
        private string _signRequest;
        private string _oAuthUrl;
        private readonly ADWebService serviceUI;
        private readonly AdWebServicesBase service;
    }
}
