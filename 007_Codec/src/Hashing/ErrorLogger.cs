/*
 * Sends error and info text to the SyslogListener2 singleton, using level 1 for errors and 0 for
 * info. LogException writes the full exception text when the listener's log level is 4 or higher,
 * and only the message below that. LogOnce skips any source string already stored in a static
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hashing
{
    static class ErrorLogger
    {
        /// <summary>
        /// Entries are only ever added, so each source is logged once for the life of the process.
        /// </summary>
        private static List<string> loggedExceptions = new List<string>();

        public static void LogOnce(string source, Exception e)
        {
            if (loggedExceptions.Contains(source))
                return;
            loggedExceptions.Add(source);
            LogException(source, e);
        }

        public static void LogException(string source, Exception e)
        {
            // A null exception logs the source text alone, without the prefix.
            if (e == null)
            {
                LogError(source);
                return;
            }

            string exception = SyslogListener2.GetInstance().LogLevel() >= 4 ? e.ToString() : e.Message;
            LogError(string.Format("***** AT96 - {0}. Exception: {1}", source, exception));
        }

        public static void LogError(string information)
        {
            SyslogListener2.GetInstance().LogMessage(1, information);
        }

        public static void LogInfo(string information)
        {
            SyslogListener2.GetInstance().LogMessage(0, information);
        }
    }
}
