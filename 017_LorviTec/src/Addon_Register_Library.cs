/*
 * Keeps a license mode as an integer registry value under LocalMachine, at a key path that is
 * built on first use and cached. Reading returns that integer, while writing maps one of two
 * normalized license type strings to a LicenseMode value and ignores any other string.
 */
namespace LorviTec
{
    using Core;
    using JalreTec;
    using System;
    using System.Text;

    public enum LicenseMode
    {
        UNKOWN_LICENSE = 0,
        STANDALONE_LICENSE = 0x2a,
        USER_LICENSE = 200,
        NETWORK_LICENSE = 0x19,
        MSSA_LICENSE = 0x3b
    }

    public static class Addon_Register_Library
    {
        private static string keyPath = "";

        /// <summary>
        /// Gives back the stored integer as is, without checking it against LicenseMode.
        /// </summary>
        public static int GetLicenseModeOrig() => RegistryReader.ReadInt(RegistryUtils.Hive.LocalMachine, KeyPath, ResourceLoader.GetString(93));

        public static void SetLicenseModeOrig(string lictyp)
        {
            if (ValueComparer.AreEqual(LicenseTypeParser.Normalize(lictyp), ResourceLoader.GetString(106)))
            {
                // 42 is STANDALONE_LICENSE (0x2a).
                RegistryWriter.WriteInt(RegistryUtils.Hive.LocalMachine, KeyPath, ResourceLoader.GetString(93), 42);
            }
            else if (ValueComparer.AreEqual(LicenseTypeParser.Normalize(lictyp), ResourceLoader.GetString(111)))
            {
                // 0x19 is NETWORK_LICENSE.
                RegistryWriter.WriteInt(RegistryUtils.Hive.LocalMachine, KeyPath, ResourceLoader.GetString(93), 0x19);
            }
        }

        private static string KeyPath
        {
            get
            {
                // The empty starting value makes the first read build the path, and later reads
                // reuse it.
                if (StringChecks.IsNullOrEmpty(keyPath))
                {
                    keyPath = PathBuilder.Build(ResourceLoader.GetString(1), ApplicationIdentity.GetName(), ResourceLoader.GetString(82));
                }
                return keyPath;
            }
        }
    }
}
