using Calveto_IdSDK;

namespace DRADATOR
{
	/// <summary>The AutoCAD provider's half that asks the sign-in SDK.</summary>
	public partial class AutoCADSSOProvider
	{
		private static ISsoProvider instance;
		public static bool CanBeUsed;
		private string _signRequest;
		private string _oAuthUrl;

		private static class SsoProviderFactory
		{
			public static ISsoProvider Create() => new AutoCADSSOProvider();
		}

		/// <summary>Signing in succeeds when the SDK has a signed-in user.</summary>
		private static class SsoLoginService
		{
			public static bool Login() => IdSDK.IsLoggedIn;
		}

		private static class SsoUserDirectory
		{
			public static string GetCurrentUserName() => IdSDK.UserName;
		}

		/// <summary>A session is valid while the SDK has a signed-in user with a token.</summary>
		private static class SsoSessionValidator
		{
			public static bool IsValid() => IdSDK.IsLoggedIn && !string.IsNullOrEmpty(IdSDK.OAuth2AccessToken);
		}
	}
}
