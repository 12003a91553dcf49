using System.IO;

namespace rqo240H {
	/// <summary>A report column of a schema CreateReportSchema writes: header text (H), column name (T), report data type (q), schema type (S), 1-based cell index (f).</summary>
	internal class ReportColumn {
		public string H;
		public string T;
		public string q;
		public string S;
		public int f;
	}

	/// <summary>A file path: T() tells whether the file exists; y() is the folder separator.</summary>
	internal class lTS {
		private string path;
		public lTS (string path) { this.path = path; }
		public bool T () { return File.Exists (path); }
		public static string y () { return Path.DirectorySeparatorChar.ToString (); }
	}
}
