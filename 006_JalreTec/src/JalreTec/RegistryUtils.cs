/*
 * Reads and writes integer and string values under the local machine or current user registry
 * hive, and exposes a product year taken from the running assembly's version. Reads open keys
 * read-only and turn a missing key or value into a default. Writes open the key writable and
 * create it when absent. It also reads one environment variable and returns null when that is
 * unavailable.
 */
using System;
using Microsoft.Win32;
using System.Linq;

namespace JalreTec
{
    public class RegistryUtils
    {
        /// <summary>
        /// The protected constructor leaves only the static members for callers.
        /// </summary>
        protected RegistryUtils() { }

        private static string _ProdYear;
        public static string ProdYear {
            get {
                // The year is computed on first access and cached; an empty result is not cached,
                // so it is computed again on each access.
                if (String.IsNullOrEmpty(_ProdYear))
                {
                    _ProdYear = GetYearFromVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
                
                }
                return _ProdYear;
            }
        }

        public static string GetYearFromVersion(string version)
        {
            if (version == null)
            {
                return null;
            }
            return version.Split('.').AsEnumerable().FirstOrDefault();

        }

        public enum Hive { LocalMachine, CurrentUser };
        public static int GetInt(Hive hive, string strKey, string strValueName)
        {
            int iRetVal = 0;
            object oRetVal = GetObject(hive, strKey, strValueName);
            if (oRetVal != null)
            {
                // A missing key or value leaves the result at 0, which callers cannot tell apart
                // from a stored 0.
                iRetVal = (int)oRetVal;
            }
            return iRetVal;
        }
        public static string GetString(Hive hive, string strKey, string strValueName)
        {
            string strRetVal = null;
            object oRetVal = GetObject(hive, strKey, strValueName);
            if (oRetVal != null)
            {
                // A missing key or value yields null, and other stored types are converted with
                // ToString.
                strRetVal = oRetVal.ToString();
            }
            return strRetVal;
        }
        public static bool SetInt(Hive hive, string strKey, string strValueName,
            int intSetValue)
        {
            // The true argument opens the key writable; when the key does not exist, CreateSubKey
            // makes it along with any missing parent keys.
            RegistryKey key = hive == Hive.LocalMachine ?
                Registry.LocalMachine.OpenSubKey(strKey, true) :
                Registry.CurrentUser.OpenSubKey(strKey, true);
            if (key == null)
                key = hive == Hive.LocalMachine ?
                    Registry.LocalMachine.CreateSubKey(strKey) :
                    Registry.CurrentUser.CreateSubKey(strKey);
            if (key != null)
            {
                // The value is stored as a DWORD, the 32-bit type that GetInt reads back as int.
                key.SetValue(strValueName, intSetValue, RegistryValueKind.DWord);
                return true;
            }
            return false;
        }

        public static bool SetString(Hive hive, string strKey, string strValueName,
             string strSetValue)
        {
            // Unlike SetInt, this catches any exception, such as denied access to the hive, and
            // reports it as false.
            try
            {
                RegistryKey key = hive == Hive.LocalMachine ?
                    Registry.LocalMachine.OpenSubKey(strKey, true) :
                    Registry.CurrentUser.OpenSubKey(strKey, true);
                if (key == null)
                    key = hive == Hive.LocalMachine ?
                        Registry.LocalMachine.CreateSubKey(strKey) :
                        Registry.CurrentUser.CreateSubKey(strKey);
                if (key != null)
                {
                    key.SetValue(strValueName, strSetValue, RegistryValueKind.String);
                    return true;
                }
            }
            catch (Exception)
            {
               
            }
            return false;
        }
        public static object GetObject(Hive hive, string strKey, string
            strValueName)
        {
            object objRetVal = null;
            // The key is opened read-only and disposed afterwards; a missing key leaves the result
            // null.
            using (RegistryKey key = hive == Hive.LocalMachine ?
                Registry.LocalMachine.OpenSubKey(strKey, false) :
                Registry.CurrentUser.OpenSubKey(strKey, false))
            {
                if (key != null)
                    objRetVal = key.GetValue(strValueName);
            }
            return objRetVal;
        }
        public static string CheckEnvironVar()
        {
            string feVal = null;
            try
            {
                // Null is returned both when the variable is unset and when reading it throws.
                feVal = Environment.GetEnvironmentVariable("ADSKFLEX_LICENSE_FILE");
            }
            catch
            {
                // no further action necessary 
            }

            return feVal;
        }
    }
}
