/*
 * Reads and writes the program's settings as string registry values, opening the key anew for
 * every call. Typed settings are stored as text: bools through ToString and Parse, times in
 * round-trip format. Protected values are encrypted with DPAPI for the current Windows user and
 * stored as Base64.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// The program's settings under HKEY_CURRENT_USER\Software\ObroDor, read and written on each
    /// access so that every instance sees the others' writes.
    /// </summary>
    public class SoftwareRegistry
    {
        /// <summary>
        /// Relative to HKEY_CURRENT_USER; other Windows users have their own settings.
        /// </summary>
        private const string KeyPath = @"Software\ObroDor";

        public string AppLanguage
        {
            get { return GetValue("AppLanguage", ""); }
            set { SetValue("AppLanguage", value); }
        }

        public string WebContactUrl
        {
            get { return GetValue("WebContactUrl", ""); }
            set { SetValue("WebContactUrl", value); }
        }

        public string deviceType
        {
            get { return GetValue("DeviceType", "PC"); }
            set { SetValue("DeviceType", value); }
        }

        public bool RemoteConnectionStatus
        {
            // Unset means true; a stored text that is not "True" or "False" makes bool.Parse
            // throw.
            get { return bool.Parse(GetValue("RemoteConnectionStatus", bool.TrueString)); }
            set { SetValue("RemoteConnectionStatus", value.ToString()); }
        }

        public DateTime LatestUpdateTime
        {
            // Stored with the "o" format and parsed with RoundtripKind, so the Kind survives;
            // unset reads as DateTime.MinValue.
            get { return DateTime.Parse(GetValue("LatestUpdateTime", DateTime.MinValue.ToString("o")), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind); }
            set { SetValue("LatestUpdateTime", value.ToString("o")); }
        }

        /// <summary>
        /// The file version of ObroDor.exe.
        /// </summary>
        public string ProductVersion
        {
            get { return FileVersionInfo.GetVersionInfo(typeof(SoftwareRegistry).Assembly.Location).FileVersion; }
        }

        public string GetValue(string name, string defaultValue)
        {
            // OpenSubKey returns null when the key does not exist yet, and the null-conditional
            // then falls through to the default.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                // A value of a non-string registry type also reads as the default, because the
                // as-cast yields null.
                return key?.GetValue(name) as string ?? defaultValue;
            }
        }

        public void SetValue(string name, string value)
        {
            // CreateSubKey opens the key or creates it first, so the first write works on a new
            // machine.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue(name, value);
            }
        }

        /// <summary>
        /// A value kept encrypted for the current user with ProtectedData; "" when unset.
        /// </summary>
        public string GetProtectedValue(string name)
        {
            // An unset value returns "" without calling Unprotect, which would otherwise fail on
            // empty data.
            string stored = GetValue(name, "");
            if (stored == "")
            {
                return "";
            }
            // Only the same Windows user can decrypt this; data written under another account
            // makes Unprotect throw.
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser));
        }

        public void SetProtectedValue(string name, string value)
        {
            // Encrypts the UTF-8 bytes without extra entropy, then stores the Base64 text as an
            // ordinary string value.
            SetValue(name, Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser)));
        }
    }
}
