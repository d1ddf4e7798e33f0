/*
 * Reports single sign-on state through ISsoProvider without signing in itself: Login and Logout
 * only read the serviceUI's LoggedinOnServer flag, while validity and the user name come from
 * SingletonHolder163.IsValid on service. Each call to Login, Logout or ResetSignRequest clears the
 * stored sign request.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Support;

namespace DRADATOR
{
    public partial class RevitSSOProvider : ISsoProvider, IDisposable
    {
        public RevitSSOProvider()
        {
            this._signRequest = string.Empty;
            this.serviceUI = new ADWebService();
            this.service = new AdWebServicesBase();
        }
        static RevitSSOProvider()
        {
            // Runs once before the type is first used, so CanBeUsed is true before any instance
            // exists.
            CanBeUsed = true;
        }
        public bool Login()
        {
            this._signRequest = string.Empty;
            return this.serviceUI.LoggedinOnServer;
        }
        public bool Logout()
        {
            this._signRequest = string.Empty;
            // Returns true when the server flag is false, so it reports the logged-out state
            // rather than changing it.
            return !this.serviceUI.LoggedinOnServer;
        }
        public bool IsLoginValid
        {
            get
            {
                return SingletonHolder163.IsValid(this.service);
            }
        }
        public string oAuthUrl
        {
            set
            {
                this._oAuthUrl = value;
            }
        }
        public string CurrentUserName
        {
            get
            {
                if (SingletonHolder163.IsValid(this.service))
                {
                    return this.service.GetLoginUserName();
                }
                // An invalid login yields null rather than a user name.
                return null;
            }
        }
        public string Password
        {
            get
            {
                return null;
            }
        }
        public void Dispose()
        {
        }
        public string SignRequest
        {
            get
            {
                return this._signRequest;
            }
        }
        public void ResetSignRequest()
        {
            this._signRequest = string.Empty;
        }
    }
}
