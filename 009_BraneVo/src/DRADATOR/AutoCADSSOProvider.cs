/*
 * Exposes a single-sign-on provider as a lazily created shared instance. Login, user name and
 * session checks go to static services, while the provider tracks a sign-request string that
 * login, logout and reset each clear.
 */
using Hangers;

namespace DRADATOR
{
    public partial class AutoCADSSOProvider : ISsoProvider
    {
        private AutoCADSSOProvider()
        {
            _signRequest = string.Empty;
        }

        static AutoCADSSOProvider()
        {
            CanBeUsed = true;
        }

        public static ISsoProvider Instance
        {
            get
            {
                // The factory result is cached, so later reads return the same object without
                // calling the factory again.
                if (instance == null)
                {
                    instance = SsoProviderFactory.Create();
                }
                return instance;
            }
        }

        public bool Login()
        {
            // Cleared before the login attempt, so even a failed login leaves no earlier sign
            // request behind.
            _signRequest = string.Empty;
            return SsoLoginService.Login();
        }

        public bool Logout()
        {
            _signRequest = string.Empty;
            // Logout only clears the sign request and always reports success.
            return true;
        }

        public string CurrentUserName
        {
            get
            {
                return SsoUserDirectory.GetCurrentUserName();
            }
        }

        public bool IsLoginValid
        {
            get
            {
                return SsoSessionValidator.IsValid();
            }
        }

        public string Password
        {
            get
            {
                return null;
            }
        }

        public string oAuthUrl
        {
            set
            {
                _oAuthUrl = value;
            }
        }

        public string SignRequest
        {
            get
            {
                return _signRequest;
            }
        }

        public void ResetSignRequest()
        {
            _signRequest = string.Empty;
        }
    }
}
