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
        private const string TYPEMOCK_KEY = @"SOFTWARE\TypeMock\Ipp";

        public static string SetLicense(string company, string licenseKey)
        {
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
            LicenseData license = GetLicenseFromRgistry();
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

        private static LicenseData GetLicenseFromRgistry()
        {
            RegistryKey hklm = GetIsolatorKey();
            if (hklm == null)
            {
                return null;
            }

            LicenseData licenseData = new LicenseData();
            using (hklm)
            {
                licenseData.Company = hklm.GetValue(COMPANY_KEY) as string;
                licenseData.Key = hklm.GetValue(LICENSE_KEY) as string;
            }

            return licenseData;
        }

        private static LicenseData GetLicenseFromFile(string ippLicenseFilePath)
        {
            LicenseData licenseData = new LicenseData();
            try
            {
                using (FileStream fileStream = File.OpenRead(ippLicenseFilePath))
                using (StreamReader sr = new StreamReader(fileStream))
                {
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
            RegistryKey keyHklm;
            if (IsAdmin())
            {
                Log.WriteLog("GetIsolatorKey: user is admin");
                keyHklm = Registry.LocalMachine.OpenSubKey(TYPEMOCK_KEY);
            }
            else
            {
                Log.WriteLog("GetIsolatorKey: user is not admin");
                keyHklm = Registry.CurrentUser.OpenSubKey(TYPEMOCK_KEY);
            }
            string keyResult = keyHklm == null ? "GetIsolatorKey: key = null" : "GetIsolatorKey: key = " + keyHklm;
            Log.WriteLog(keyResult);
            return keyHklm;
        }

        private static RegistryKey CreateIsolatorKey()
        {
            RegistryKey keyHklm;
            if (IsAdmin())
            {
                Log.WriteLog("CreateIsolatorKey: admin");
                keyHklm = Registry.LocalMachine.CreateSubKey(TYPEMOCK_KEY);
            }
            else
            {
                Log.WriteLog("CreateIsolatorKey: no admin");
                keyHklm = Registry.CurrentUser.CreateSubKey(TYPEMOCK_KEY);
            }
            string keyResult = keyHklm == null ? "key = null" : "key = " + keyHklm;
            Log.WriteLog("CreateIsolatorKey: {0}", keyResult);
            return keyHklm;
        }

        private static bool IsLicenseInRegistry()
        {
            RegistryKey hklm = GetIsolatorKey();
            
            if (hklm == null)
            {
                return false;
            }

            //check that both license values are saved in registry
            using (hklm)
            {
                if (hklm.GetValue(COMPANY_KEY) == null || hklm.GetValue(LICENSE_KEY) == null)
                {
                    return false;
                }
            }

            return true;
        }

        private static void MigrateLicense(string company, string licenseKey)
        {
            EnvironmentVariableTarget user;
            if (IsAdmin())
            {
                user = EnvironmentVariableTarget.Machine;
            }
            else
            {
                user = EnvironmentVariableTarget.User;
            }
            Log.WriteLog("Environment varialbe IPP_LICENSE_FILE = {0}", Environment.GetEnvironmentVariable(IPP_LICENSE_FILE_ENV, user));

            Log.WriteLog("MigrateLicense calling WriteLicenseToRegistry");
            WriteLicenseToRegistry(company, licenseKey);

            RemoveIppLicenseEnvironmentVariable(user);


        }

        private static void WriteLicenseToRegistry(string company, string licenseKey)
        {
            Log.WriteLog("WriteLicenseToRegistry");
            using (RegistryKey hklm = CreateIsolatorKey())
            {
                Log.WriteLog("WriteLicenseToRegistry: wrinting values Company: {0} Key: {1} to key {2}", company, "***", hklm == null ? "null" : hklm.ToString());
                hklm.SetValue(COMPANY_KEY, company);
                hklm.SetValue(LICENSE_KEY, licenseKey);
            }
        }

        private static void RemoveIppLicenseEnvironmentVariable(EnvironmentVariableTarget user)
        {
            Environment.SetEnvironmentVariable(IPP_LICENSE_FILE_ENV, string.Empty, user);
        }

        private static bool IsAdmin()
        {
            bool isAdmin;
            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);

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
