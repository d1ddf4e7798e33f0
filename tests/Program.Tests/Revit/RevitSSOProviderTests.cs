extern alias revit;

using revit::DRADATOR;
using Xunit;

namespace Program.Tests.Revit
{
    /// <summary>The Revit sign-in provider over Revit's web-service sign-in, where nobody is signed in.</summary>
    public class RevitSSOProviderTests
    {
        [Fact]
        public void NobodySignedIn_LoginFailsAndNoUserName()
        {
            var sso = new RevitSSOProvider();
            Assert.Equal((false, false, null, true), (sso.Login(), sso.IsLoginValid, sso.CurrentUserName, sso.Logout()));
            Assert.Equal("", sso.SignRequest);
        }
    }
}
