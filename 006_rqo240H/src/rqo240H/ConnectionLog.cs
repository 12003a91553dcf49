using System;
using System.IO;

namespace rqo240H
{
	/// <summary>
	/// The connection's log: lines at or below the Verbosity setting (default 1) are appended to the
	/// Logfile setting's file; with no Logfile nothing is written.
	/// </summary>
	internal sealed class ConnectionLog
	{
		private readonly string file;
		private readonly int verbosity;

		public ConnectionLog(string file, int verbosity)
		{
			this.file = file;
			this.verbosity = verbosity;
		}

		public void Write(int level, LogCategory category, string format, object[] args)
		{
			if (TextHelper.IsEmpty(file) || level > verbosity)
			{
				return;
			}
			string text = args.Length == 0 ? format : string.Format(format, args);
			File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + " [" + category + "] " + text + Environment.NewLine);
		}
	}
}
