using Licensing;

namespace PelviDex
{
    /// <summary>
    /// The add-in's licence check. Every check asks the licence client for the product LicMsg.App_Name
    /// and the module given by TitleType; the commands call it under several names.
    /// </summary>
    public class SecuritySettings
    {
        public int TitleType { get; set; }
        public string AppPath { get; set; }

        private bool Check()
        {
            string message;
            return LicenseClient.Check(LicMsg.App_Name, TitleType.ToString(), out message);
        }

        public bool Key_VerifyModuleSecurity() => Check();
        public bool CheckLicense() => Check();
        public bool egh() => Check();
        public bool IsLicensed() => Check();
        public bool LicCheck() => Check();
        public bool checkLicense() => Check();
        public bool LicenseCorrectCheck() => Check();
        public bool Installed() => Check();
        public bool getSecKey() => Check();
        public bool get_Permission() => Check();
        public bool Checklicense() => Check();
        public bool CheckRevitVersion() => Check();
        public bool CheckAppLicenseAllowedExist() => Check();
        public bool GetIsConnected() => Check();
        public bool GetLicense() => Check();
        public bool UsageLogAndLicense() => Check();
    }

    /// <summary>
    /// Names shown for the licence: the application name is also the licence panel's name.
    /// </summary>
    public static class LicMsg
    {
        public const string App_Name = "Point Layout";
    }
}
