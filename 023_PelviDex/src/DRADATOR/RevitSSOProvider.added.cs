using Autodesk.Revit;
using Autodesk.Revit.UI;

namespace DRADATOR
{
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
