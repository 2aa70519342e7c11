/*
 * Builds paths into a settings folder under the roaming application-data folder and writes the
 * current date to an evaluation file there. Every path lookup goes through GetIppFolder, which
 * creates the folder when it is absent.
 */
using System;
using System.IO;

namespace IsolatorPP.Configuration
{
    using System.Xml.Serialization;
    using System.Security;
    using System.Security.AccessControl;
    using System.Security.Principal;

    public static class UserSettings
    {
        private const string TYPEMOCK_ISOLATOR_SUB_FOLDER = @"Typemock\IsolatorPP";
        private const string dateFormat = "ddMMyyyy";
        private const string evaluationFileName = "IppSet.dat";
        private const string licenseFileName = "IppLicense.dat";

        public static void WriteTimestamp()
        {
            try
            {
                string ippSettingsPath = GetEvaluationFilePath();

                // Stores only the date part, as day, month and four-digit year with no separators;
                // any failure is ignored.
                File.WriteAllText(ippSettingsPath, DateTime.Now.Date.ToString(dateFormat));
            }
            catch
            {
            }
        }

        public static string GetIppLicenseFilePath()
        {
            return Path.Combine(GetIppFolder(), licenseFileName);
        }

        private static string GetEvaluationFilePath()
        {
            return Path.Combine(GetIppFolder(), evaluationFileName);
        }

        private static string GetIppFolder()
        {
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string ippConfigFolder = Path.Combine(appData, TYPEMOCK_ISOLATOR_SUB_FOLDER);
            // Does nothing when the folder already exists, so each lookup can call it again.
            Directory.CreateDirectory(ippConfigFolder);
            return ippConfigFolder;
        }

    }
}
