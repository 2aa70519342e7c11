/*
 * Stores and reads the license as a company name and key. SetLicense writes both values under the
 * TYPEMOCK_KEY subkey: in the machine hive when the process runs as an administrator, otherwise in
 * the current-user hive. If the values were not there yet, it also clears the IPP_LICENSE_FILE
 * environment variable at the matching scope. GetLicenseData reads the same hive and falls back to
 * a two-line license file in the user settings folder only when the key cannot be opened. Every
 * hive choice goes through IsAdmin, so reads and writes made under the same token look in the same
 * place.
 */
using System;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;
using System.Security;

namespace IsolatorPP.Configuration
{
    public class License
    {

        private const string COMPANY_KEY = "Company";
        private const string LICENSE_KEY = "License";
        private const string IPP_LICENSE_FILE_ENV = "IPP_LICENSE_FILE";
        /// <summary>
        /// Relative subkey path, opened under HKEY_LOCAL_MACHINE for administrators and under
        /// HKEY_CURRENT_USER otherwise.
        /// </summary>
        private const string TYPEMOCK_KEY = @"SOFTWARE\TypeMock\Ipp";

        public static string SetLicense(string company, string licenseKey)
        {
            // Both branches write the same two values; this branch also clears the older
            // environment variable, and it runs whenever either value is missing, including when
            // the key exists with only one of them.
            if (!IsLicenseInRegistry())
            {
                Log.WriteLog("SetLicense: License is not in registry");
                MigrateLicense(company, licenseKey);
            }
            else
            {
                Log.WriteLog("SetLicense: License in registry");
                WriteLicenseToRegistry(company, licenseKey);
            }


            string currentUser = WindowsIdentity.GetCurrent().Name;
            string message = string.Empty;
            // A non-admin write lands in the current-user hive only, so other accounts do not see
            // the license, which is what the warning reports.
            if (!IsAdmin())
            {
                message = string.Format("Warning: license was set only for user {0}.\nTo set license for all users run I++ Configuration as admin.", currentUser);
            }
            else
            {
                message = "I++ license has been set successfully";

            }
            return message;
        }

        public static LicenseData GetLicenseData()
        {
            // Null here means only that the subkey could not be opened; if the key exists but
            // lacks a value, that field comes back null and the file is not consulted.
            LicenseData license = GetLicenseFromRegistry();
            if (license == null)
            {
                string ippLicenseFilePath = UserSettings.GetIppLicenseFilePath();

                license = GetLicenseFromFile(ippLicenseFilePath);
            }

            return license;
        }

        public static bool IsLicenseDetailsValid(string company, string key)
        {
            if (string.IsNullOrEmpty(company) || string.IsNullOrEmpty(key))
            {
                return false;
            }

            return true;
        }

        private static LicenseData GetLicenseFromRegistry()
        {
            RegistryKey isolatorKey = GetIsolatorKey();
            if (isolatorKey == null)
            {
                return null;
            }

            LicenseData licenseData = new LicenseData();
            using (isolatorKey)
            {
                // The 'as string' cast gives null for a missing or non-string value, replacing the
                // empty-string defaults of LicenseData.
                licenseData.Company = isolatorKey.GetValue(COMPANY_KEY) as string;
                licenseData.Key = isolatorKey.GetValue(LICENSE_KEY) as string;
            }

            return licenseData;
        }

        private static LicenseData GetLicenseFromFile(string ippLicenseFilePath)
        {
            LicenseData licenseData = new LicenseData();
            // Any failure, such as a missing file, fewer than two lines or a line without '=', is
            // swallowed; fields read before it keep their values and the rest stay empty.
            try
            {
                using (FileStream fileStream = File.OpenRead(ippLicenseFilePath))
                using (StreamReader sr = new StreamReader(fileStream))
                {
                    // Company is on the first line and key on the second, each as name=value;
                    // words[1] is the text after the first '=' up to any next one, so "a=b" gives
                    // "b".
                    string line = sr.ReadLine();
                    string[] words = line.Split('=');
                    licenseData.Company = words[1];

                    line = sr.ReadLine();
                    words = line.Split('=');
                    licenseData.Key = words[1];
                }
            }
            catch { }

            return licenseData;
        }

        private static RegistryKey GetIsolatorKey()
        {
            RegistryKey isolatorKey;
            // OpenSubKey opens read-only and returns null when the subkey is absent; the caller
            // owns the returned key and disposes it.
            if (IsAdmin())
            {
                Log.WriteLog("GetIsolatorKey: user is admin");
                isolatorKey = Registry.LocalMachine.OpenSubKey(TYPEMOCK_KEY);
            }
            else
            {
                Log.WriteLog("GetIsolatorKey: user is not admin");
                isolatorKey = Registry.CurrentUser.OpenSubKey(TYPEMOCK_KEY);
            }
            string keyResult = isolatorKey == null ? "GetIsolatorKey: key = null" : "GetIsolatorKey: key = " + isolatorKey;
            Log.WriteLog(keyResult);
            return isolatorKey;
        }

        private static RegistryKey CreateIsolatorKey()
        {
            RegistryKey isolatorKey;
            // CreateSubKey opens the subkey for writing and creates it if needed.
            if (IsAdmin())
            {
                Log.WriteLog("CreateIsolatorKey: admin");
                isolatorKey = Registry.LocalMachine.CreateSubKey(TYPEMOCK_KEY);
            }
            else
            {
                Log.WriteLog("CreateIsolatorKey: no admin");
                isolatorKey = Registry.CurrentUser.CreateSubKey(TYPEMOCK_KEY);
            }
            string keyResult = isolatorKey == null ? "key = null" : "key = " + isolatorKey;
            Log.WriteLog("CreateIsolatorKey: {0}", keyResult);
            return isolatorKey;
        }

        private static bool IsLicenseInRegistry()
        {
            RegistryKey isolatorKey = GetIsolatorKey();
            
            if (isolatorKey == null)
            {
                return false;
            }

            //check that both license values are saved in registry
            using (isolatorKey)
            {
                if (isolatorKey.GetValue(COMPANY_KEY) == null || isolatorKey.GetValue(LICENSE_KEY) == null)
                {
                    return false;
                }
            }

            return true;
        }

        private static void MigrateLicense(string company, string licenseKey)
        {
            EnvironmentVariableTarget target;
            if (IsAdmin())
            {
                target = EnvironmentVariableTarget.Machine;
            }
            else
            {
                target = EnvironmentVariableTarget.User;
            }
            // The current value is only logged; clearing happens after the registry write, so if
            // that write throws the variable is left in place.
            Log.WriteLog("Environment varialbe IPP_LICENSE_FILE = {0}", Environment.GetEnvironmentVariable(IPP_LICENSE_FILE_ENV, target));

            Log.WriteLog("MigrateLicense calling WriteLicenseToRegistry");
            WriteLicenseToRegistry(company, licenseKey);

            RemoveIppLicenseEnvironmentVariable(target);


        }

        private static void WriteLicenseToRegistry(string company, string licenseKey)
        {
            Log.WriteLog("WriteLicenseToRegistry");
            using (RegistryKey isolatorKey = CreateIsolatorKey())
            {
                // The key is masked as *** so the log never holds it.
                Log.WriteLog("WriteLicenseToRegistry: wrinting values Company: {0} Key: {1} to key {2}", company, "***", isolatorKey == null ? "null" : isolatorKey.ToString());
                isolatorKey.SetValue(COMPANY_KEY, company);
                isolatorKey.SetValue(LICENSE_KEY, licenseKey);
            }
        }

        private static void RemoveIppLicenseEnvironmentVariable(EnvironmentVariableTarget target)
        {
            // An empty value deletes the variable at this scope rather than storing an empty
            // string.
            Environment.SetEnvironmentVariable(IPP_LICENSE_FILE_ENV, string.Empty, target);
        }

        private static bool IsAdmin()
        {
            bool isAdmin;
            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);

                // Any failure to query the token counts as non-admin, which sends reads and writes
                // to the current-user hive.
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
                isAdmin = false;
            }
            return isAdmin;
        }
    }
}
