using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using nsoftware.ZenviRio;
using Xunit;

namespace Tests
{
	// The connector application (007 nsoftware.ZenviRio). Runs in HKCU mode, so the settings go to
	// HKCU\SOFTWARE\RemoteConnector of Mono's registry.
	public class ConnectorTests
	{
		static ConnectorTests()
		{
			Utils.SetHKCU(true);
			string exe = "";
			if (!Utils.QBFindExeFile(ref exe)) File.WriteAllText(exe, "");
		}

		[Fact]
		public void SavedSettingsAndUsersAreReadBack()
		{
			Configs c = Configs.Instance;
			c.Reload();
			c.SetData(Configs.CFG_PORT, 9123m);
			c.SetData(Configs.CFG_SSLENALED, true);
			c.Users.Clear();
			User u = new User("alice");
			u.Password = Utils.GetSha256Hash("secret");
			u.CompanyFile = "C:\\Company\\a b.qbw";
			u.ConnMode = "multi";
			u.PermissionString = "Read-only";
			c.Users.Add(u);
			c.SSHReverseTunnels.Clear();
			c.SSHReverseTunnels.Add(new SSHReverseTunnelConfig { TunnelName = "office", SSHHost = "127.0.0.1", ListeningPort = 9200 });
			c.Save();

			Assert.Equal(9123, Utils.RegReadValue(Utils.GetKeyPath(), "Port", null));
			Assert.Equal(1, Utils.RegReadValue(Utils.GetKeyPath(), "SSLEnabled", null));
			c.Reload();
			Assert.Equal(9123, c.GetData(Configs.CFG_PORT));
			Assert.True((bool)c.GetData(Configs.CFG_SSLENALED));
			User back = c.FindUser("alice");
			Assert.Equal(u, back);
			Assert.Equal(u.Password, back.Password);
			Assert.Equal("1", back.Permission);
			Assert.Equal(9200, c.SSHReverseTunnels[c.FindTunnelIndex("office")].ListeningPort);
			Assert.False(c.IsChanged);
		}

		[Fact]
		public void ConfigLinesAreWrittenAndParsed()
		{
			string section, key, uid, val;
			Assert.Equal("", Utils.QBWriteConfig("Timeout", ""));
			Assert.Equal("AppName = " + Environment.NewLine, Utils.QBWriteConfig("AppName", "", true));
			Utils.QBParseConfig(Utils.QBWriteConfig("CFG_Foo", "a = b"), out section, out key, out uid, out val);
			Assert.Equal(new[] { "", "CFG_Foo", "CFG_Foo", "a = b" }, new[] { section, key, uid, val });
			Utils.QBParseConfig(" [SSHReverseTunnel_x] ", out section, out key, out uid, out val);
			Assert.Equal(new[] { "SSHReverseTunnel_x", "" }, new[] { section, key });
			Utils.QBParseConfig(";Port = <port>", out section, out key, out uid, out val);
			Assert.Equal(new[] { "", "" }, new[] { section, key });
		}

		// A second start finds the first running, asks it to bring its window forward and exits 1.
		[Fact]
		public void SecondStartActivatesTheFirstAndExits1()
		{
			Configs.Instance.Reload();
			Assert.False(Utils.IsQBAppRunning());
			IntPtr running = Utils.CreateQBAppRunningEvent();
			var activated = new ManualResetEvent(false);
			EventHandler onActive = delegate { activated.Set(); };
			Commander.Instance.OnActiveMainForm += onActive;
			Commander.Instance.LoadConfigs(true);
			Commander.Instance.Start();
			try
			{
				Assert.True(Utils.IsQBAppRunning());
				var p = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(TestPaths.Root, "007_Codec", "bin", "Debug", "Codec.exe") + "\" /hkcu") { UseShellExecute = false });
				bool exited = p.WaitForExit(30000);
				if (!exited) p.Kill();
				Assert.True(exited);
				Assert.Equal(1, p.ExitCode);
				Assert.True(activated.WaitOne(5000));
			}
			finally
			{
				Commander.Instance.OnActiveMainForm -= onActive;
				Commander.Instance.Stop();
				Utils.CloseEvent(running);
			}
			Assert.False(Utils.IsQBAppRunning());
		}

		[Fact]
		public void MonitorLogLineIsWrittenToTheLogFile()
		{
			Configs c = Configs.Instance;
			c.Reload();
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			c.SetData(Configs.CFG_LOGENABLED, true);
			c.SetData(Configs.CFG_LOGDIR, dir);
			c.SetData(Configs.CFG_LOGLEVEL, Log.QBCONNECTOR_LOG_INFO);
			Commander.Instance.LoadConfigs(true);
			Commander.Instance.Start();
			try
			{
				var client = new App.Networking.SyslogClient(null, new object());
				client.SetLocalPort(0);
				client.SetRemoteHost("127.0.0.1");
				client.SetRemotePort(c.LogPort);
				client.SendMessage(Commander.FACILITY_QBMONITOR_LOG, Log.QBCONNECTOR_LOG_WARN, "disk is full");
				client.SendMessage(Commander.FACILITY_QBMONITOR_LOG, Log.QBCONNECTOR_LOG_VERB, "too detailed");
				string text = "";
				for (int i = 0; i < 50 && !text.Contains("disk is full"); i++)
				{
					Thread.Sleep(100);
					foreach (string f in Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0]) text = File.ReadAllText(f);
				}
				Assert.Contains("disk is full", text);
				Assert.DoesNotContain("too detailed", text);
			}
			finally
			{
				Commander.Instance.Stop();
				c.Reload();
			}
		}
	}
}
