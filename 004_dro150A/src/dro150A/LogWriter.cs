using System;
using System.IO;

namespace dro150A {
/// <summary>
/// The log of the POS operations: appends lines to the log file named.
/// </summary>
internal class LogWriter {

	private string file;

	public static LogWriter u(string file) {
		LogWriter log = new LogWriter();
		log.file = file;
		return log;
	}

	public void a(int level, string message) {
		Write(level, message, null, false);
	}

	public void WriteFormat(int level, string format, string[] args) {
		Write(level, string.Format(format, args), null, false);
	}

	public void Write(int level, string message, string[] args, bool stamp) {
		if (args != null) {
			message = string.Format(message, args);
		}
		File.AppendAllText(file, (stamp ? DateTime.Now.ToString("s") + " " : "") + message + "\r\n");
	}

}
}
