/*
 * Sends messages to SyslogService, with errors at level 1 and info at level 0. Exceptions get a
 * detailed description when the service's maximum level is 4 or more, and a shorter message
 * otherwise. LogExceptionOnce drops repeats by keeping each message text it has seen in a static
 * list that is never cleared.
 */
using System;
using System.Collections.Generic;

namespace Codec
{
    internal static class Logger
    {
        private static List<string> loggedMessages = new List<string>();

        public static void LogExceptionOnce(string message, Exception exception)
        {
            if (!loggedMessages.Contains(message))
            {
                loggedMessages.Add(message);
                LogException(message, exception);
            }
        }

        public static void LogException(string message, Exception exception)
        {
            // A null exception logs the message alone as an error, with no detail part.
            if (exception == null)
            {
                LogError(message);
                return;
            }
            string detail = SyslogService.Instance().MaxLevel() >= 4
                ? ExceptionHelper.Describe(exception, 42, 43)
                : Formatter.GetMessage(exception, 237, 150);
            LogError(string.Format(ArgumentErrors.GetMessage(null, 8, 1955135405, 'ò'), message, detail));
        }

        public static void LogError(string message)
        {
            SyslogService.Instance().Log(1, message);
        }

        public static void LogInfo(string message)
        {
            SyslogService.Instance().Log(0, message);
        }
    }
}
