using System;
using System.IO;

// Windows Forms under Mono (libgdiplus) is not safe to use from several test threads at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// Where the test run finds the files the build and .ci/run made beside the sources.
	static class TestPaths
	{
		public static readonly string Root = FindRoot();
		public static string OdbcSetup { get { return Path.Combine(Root, "stubs", "odbcsetup", "libodbcsetup.so"); } }

		static string FindRoot()
		{
			var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (dir != null && !File.Exists(Path.Combine(dir.FullName, "QuickBooks.sln")))
				dir = dir.Parent;
			return dir == null ? "." : dir.FullName;
		}
	}
}
