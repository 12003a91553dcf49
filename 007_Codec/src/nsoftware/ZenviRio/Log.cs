/*
 * Static shortcuts that hand a message to the shared Commander at a fixed level from 0 to 5;
 * Commander's configured level decides whether the message is kept.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.ServiceProcess;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using System.Security.Principal;

namespace nsoftware.ZenviRio
{
    internal static class Log
    {
        #region Constants
        /// <summary>
        /// A message is kept when its level is not above the configured one. OFF (0), used by
        /// Write, therefore passes at any configured level of 0 or more.
        /// </summary>
        public const int QBCONNECTOR_LOG_OFF = 0;

        public const int QBCONNECTOR_LOG_ERROR = 1;

        public const int QBCONNECTOR_LOG_WARN = 2;

        public const int QBCONNECTOR_LOG_INFO = 3;

        public const int QBCONNECTOR_LOG_VERB = 4;

        public const int QBCONNECTOR_LOG_DEBUG = 5;

        #endregion Constants

        #region Helper Methods

        /// <summary>
        /// Holds message texts already reported and is never cleared, so each distinct text is
        /// logged at most once per process, whatever the exception.
        /// </summary>
        private static List<string> m_FrequentError = new List<string>();
        public static void SingleException(string msg, Exception ex)
        {
            if (m_FrequentError.Contains(msg)) return;
            m_FrequentError.Add(msg);
            Exception(msg, ex);
        }

        /// <summary>
        /// Logs at ERROR level. The full exception text with stack trace is included when the
        /// configured level is VERB (4) or higher, and only its Message otherwise. A null exception
        /// logs the message alone.
        /// </summary>
        public static void Exception(string message, Exception ex)
        {
            if (ex != null)
            {
                string maxLog = Commander.Instance.LogLevel >= QBCONNECTOR_LOG_VERB ? ex.ToString() : ex.Message;
                Error(string.Format("{0}.\r\nException details: {1}", message, maxLog));
            }
            else Error(message);
        }

        public static void Info(string message)
        {
            Commander.Instance.Log(QBCONNECTOR_LOG_INFO, message);
        }

        public static void Warn(string message)
        {
            Commander.Instance.Log(QBCONNECTOR_LOG_WARN, message);
        }

        public static void Verb(string message)
        {
            Commander.Instance.Log(QBCONNECTOR_LOG_VERB, message);
        }

        public static void Error(string message)
        {
            Commander.Instance.Log(QBCONNECTOR_LOG_ERROR, message);
        }

        public static void Write(string message)
        {
            Commander.Instance.Log(QBCONNECTOR_LOG_OFF, message);
        }


        public static void Debug(string message)
        {
            Commander.Instance.Log(QBCONNECTOR_LOG_DEBUG, message);
        }
        #endregion Helper Methods
    }

}
