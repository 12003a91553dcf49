/*
 * Sends error and diagnostic text to the shared SyslogClient instance, with notices at level 1 and
 * traces at level 0. LogOnce keeps each message it has seen in a static list, so a repeated
 * message is forwarded only the first time.
 */
using System;
using System.Collections.Generic;

namespace Codec
{
    internal static class ErrorLogger
    {
        public static void LogOnce(string message, Exception exception)
        {
            if (loggedMessages.Contains(message))
            {
                return;
            }

            loggedMessages.Add(message);
            LogError(message, exception);
        }

        public static void LogError(string message, Exception exception)
        {
            if (exception != null)
            {
                // When the client's maximum packet size is at least 4, the full exception text is
                // formatted in; otherwise only the exception's Message is used.
                if (SyslogClient.GetInstance().MaxPacketSize() >= 4)
                {
                    LogNotice(string.Format(StringDecoder.DecryptString(null, 1, 1527741320), message, ($"{exception}")));
                }
                else 
                {
                    LogNotice(string.Format(StringDecoder.DecryptString(null, 1, 1527741320), message, exception.Message));
                }
            }
            else 
            {
                LogNotice(message);
            }
        }

        /// <summary>
        /// Grows for the process lifetime, and each Contains check is a linear scan.
        /// </summary>
        private static List<string> loggedMessages = new List<string>();

        static ErrorLogger()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        public static void LogNotice(string message)
        {
            SyslogClient.GetInstance().LogMessage(1, message);
        }

        public static void LogTrace(string message)
        {
            SyslogClient.GetInstance().LogMessage(0, message);
        }
    }
}
