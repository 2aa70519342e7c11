namespace IsolatorPP.Configuration
{
    public class Log
    {
        static Log()
        {
        }

        static string logPath;

        public static void WriteLog(string message, params object[] args)
        {
        }
  
    }
}
