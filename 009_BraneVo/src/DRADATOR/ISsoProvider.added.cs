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
}
