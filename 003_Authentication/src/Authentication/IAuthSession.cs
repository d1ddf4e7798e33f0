/*
 * Defines a session contract for logging in and out, exposing credentials and validity, and
 * holding a resettable sign-request string.
 */
namespace Authentication
{
    public interface IAuthSession
    {
        bool Login();
        bool Logout();
        string CurrentUserName { get; }
        string Password { get; }
        bool IsLoginValid { get; }
        string SignRequest { get; }
        void ResetSignRequest();
        /// <summary>
        /// Write-only: implementers receive this value, but callers cannot read it back.
        /// </summary>
        string oAuthUrl { set; }
    }
}
