/*
 * Writes error lines at level 1 and info lines at level 0 through the SyslogListener singleton.
 * LogErrorOnce records each group name and writes through LogException only the first time that
 * group is seen. LogException picks one of two exception formatters by the listener's maximum
 * severity.
 */
using System;
using System.Collections.Generic;
namespace Codec
{
	internal static class ErrorLog
	{
		public static void LogErrorOnce(string group, Exception x)
		{
			bool flag = ErrorLog.logged.Contains(group);
			if (!flag)
			{
				ErrorLog.logged.Add(group);
				ErrorLog.LogException(group, x);
			}
		}

		public static void LogException(string group, Exception x)
		{
			// A null exception still logs the group name alone as an error.
			bool flag = x == null;
			if (flag)
			{
				ErrorLog.LogError(group);
				return;
			}
			string text;
			// A maximum severity below 4 uses GetExceptionText; 4 or higher uses ToText.
			if (SyslogListener.GetInstance().GetMaxSeverity() < 4)
			{
				text = ICompositeSource.GetExceptionText<Exception>(x, 593, '\u0251');
			}
			else
			{
				text = ObjectFormatter.ToText<object>(x, '\u009E', 219);
			}
			ErrorLog.LogError(DecodeWorker.FormatText<string, object, object>(ChainBase.GetString(null, 1, 1432108510, 5), group, text, '\u008F', 193));
		}

		public static void LogError(string msg)
		{
			SyslogListener.GetInstance().WriteLog(1, msg);
		}

		public static void LogInfo(string msg)
		{
			SyslogListener.GetInstance().WriteLog(0, msg);
		}

		/// <summary>
		/// Holds every group already logged; this file only adds to it, so each distinct group is
		/// suppressed after its first entry.
		/// </summary>
		private static List<string> logged = new List<string>();
	}
}
