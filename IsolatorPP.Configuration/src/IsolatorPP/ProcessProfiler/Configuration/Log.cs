/*
 * Appends formatted lines to a log file whose folder and on/off state come from LogState.
 */
using System;
using System.IO;

namespace IsolatorPP.Configuration
{
    public class Log
    {
        private const string logFileName = "IppConfiguration.log";

        /// <summary>
        /// Runs once per process, so a later change to the logging setting takes effect only after
        /// restart.
        /// </summary>
        static Log()
        {
            if (LogState.GetEnabledState())
            {
                logPath = Path.Combine(LogState.GetLogPath(), logFileName);
            }
        }

        static string logPath;

        public static void WriteLog(string message, params object[] args)
        {
            if (logPath == null)
            {
                return;
            }
            try
            {
                // Write failures are ignored.
                File.AppendAllText(logPath, string.Format(message, args) + Environment.NewLine);
            }
            catch
            {
            }
        }
  
    }
}
