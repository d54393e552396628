// Stand-in for IOLogger, the maker's logging library, which is not served.
// It appends each message with a time stamp to IOLogger.log beside the program.
using System;
using System.IO;

namespace IOLogger
{
    public static class LogFile
    {
        static readonly object sync = new object();

        public static void LogGeneralException(string message)
        {
            lock (sync)
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IOLogger.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
        }

        public static void LogGeneralException(string message, string details, string file, int line, string method)
        {
            LogGeneralException(message + " " + details + " (" + file + ":" + line + ", " + method + ")");
        }
    }
}
