using System;
using System.IO;

namespace dro150A {
/// <summary>
/// The log of the POS operations: appends lines to the log file named.
/// </summary>
internal class LmV {

	private string file;

	public static LmV u(string file) {
		LmV log = new LmV();
		log.file = file;
		return log;
	}

	public void a(int level, string message) {
		k(level, message, null, false);
	}

	public void Q(int level, string format, string[] args) {
		k(level, string.Format(format, args), null, false);
	}

	public void k(int level, string message, string[] args, bool stamp) {
		if (args != null) {
			message = string.Format(message, args);
		}
		File.AppendAllText(file, (stamp ? DateTime.Now.ToString("s") + " " : "") + message + "\r\n");
	}

}
}
