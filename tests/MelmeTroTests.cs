using System;
using System.IO;
using Xunit;

namespace Tests
{
	public class MelmeTroTests
	{
		[Fact]
		public void MainRegistersTheSystemDsnOnce()
		{
			var ini = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(ini);
			File.WriteAllText(Path.Combine(ini, "odbcinst.ini"), "[EvdeFen ODBC Driver For QuickBooks 2015]\nDriver=" + TestPaths.OdbcSetup + "\nSetup=" + TestPaths.OdbcSetup + "\n");
			File.WriteAllText(Path.Combine(ini, "odbc.ini"), "");
			var old = Environment.GetEnvironmentVariable("ODBCSYSINI");
			Environment.SetEnvironmentVariable("ODBCSYSINI", ini);
			try
			{
				MelmeTro.Program.Main(new string[0]);
				MelmeTro.Program.Main(new string[0]);
			}
			finally { Environment.SetEnvironmentVariable("ODBCSYSINI", old); }
			var text = File.ReadAllText(Path.Combine(ini, "odbc.ini"));
			Assert.Equal(1, text.Split(new[] { "[EvdeFen QuickBooks Source]" }, StringSplitOptions.None).Length - 1);
			Assert.Contains("Driver=EvdeFen ODBC Driver For QuickBooks 2015", text.Replace(" = ", "="));
			Assert.Contains("PLAT=AUTO", text.Replace(" = ", "="));
		}
	}
}
