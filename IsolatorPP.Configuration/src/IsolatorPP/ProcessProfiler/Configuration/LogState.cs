/*
 * Keeps the logging switch and the log folder as values under a subkey of the current-user hive.
 * The public methods forward to a private nested class that does the registry work.
 * GetEnabledState reports true only after EnableLog has stored a non-zero flag, and Log reads both
 * values once, on first use.
 */
using System;
using Microsoft.Win32;

namespace IsolatorPP.Configuration
{
    public class LogState
    {
        public static bool GetEnabledState()
        {
            return LogRegistry.GetEnabledState();
        }
        
        public static string GetLogPath()
        {
            return LogRegistry.GetLogPath();
        }

        public static void EnableLog(string logPath)
        {
            LogRegistry.EnableLog(logPath);
        }

        public static void DisableLog()
        {
            LogRegistry.DisableLog();
        }

        private class LogRegistry
        {
            const string LOG_PATH_VAL_NAME = "LogPath";
            const string IPP_REG_KEY = @"Software\Typemock\ipp";
            const string LOG_ENABLED = "LogEnabled";

            public static void EnableLog(string path)
            {

                // CreateSubKey makes the subkey if absent; the flag is stored as a DWORD, which
                // GetEnabledState reads back as an int.
                using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(IPP_REG_KEY))
                {
                    key.SetValue(LOG_ENABLED, 1);
                    key.SetValue(LOG_PATH_VAL_NAME, path);
                }

            }

            public static void DisableLog()
            {
                // Only the flag changes; the stored path is kept for a later EnableLog.
                using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(IPP_REG_KEY))
                {
                    key.SetValue(LOG_ENABLED, 0);
                }
            }
            
            public static bool GetEnabledState()
            {
                bool enabled = false;
                RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(IPP_REG_KEY);

                if (key == null)
                {
                    return false;
                }
                Object val = key.GetValue(LOG_ENABLED);

                // The value is read before the key is closed; a missing subkey or value counts as
                // disabled.
                key.Close();

                if (val == null)
                {
                    return false;
                                   
                }

                if ((int)val != 0)
                {
                    enabled = true;
                } 
                
                return enabled;
            }
            
            public static String GetLogPath()
            {
                RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(IPP_REG_KEY);
                if (key == null)
                {
                    // An empty result makes Log combine an empty folder with its file name, giving
                    // just IppConfiguration.log, a path relative to the current directory.
                    return String.Empty;
                }
                Object val = key.GetValue(LOG_PATH_VAL_NAME);
                key.Close();

                if (val == null)
                {
                    return String.Empty;

                }
                
                return val as String;
            }


        }
    }
}
