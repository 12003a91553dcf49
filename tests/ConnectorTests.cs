using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.Networking;
using nsoftware.ZenviRio;
using Xunit;

namespace Tests
{
	// The connector finds and stops its server by the executable's name, so its tests run apart from the other tests' stand-ins.
	[CollectionDefinition("Connector server", DisableParallelization = true)]
	public class ConnectorServer { }

	// The connector application (007 nsoftware.ZenviRio). Runs in HKCU mode, so the settings go to
	// HKCU\SOFTWARE\RemoteConnector of Mono's registry.
	[Collection("Connector server")]
	public class ConnectorTests : OdbcCalls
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

			// With no users saved there is no Users key; the tunnels are still read back.
			c.Users.Clear();
			c.Save();
			c.Reload();
			Assert.Equal(9200, c.SSHReverseTunnels[c.FindTunnelIndex("office")].ListeningPort);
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

		// Save while the connector server runs: the server starts again on the saved port and users.
		[Fact]
		public void SaveRestartsARunningServer()
		{
			Configs c = Configs.Instance;
			c.Reload();
			int first = OdbcTests.StandIn.FreePort(), second = OdbcTests.StandIn.FreePort();
			SetServer(c, first, "alice");
			c.Save();
			QBConnectorServer server = QBConnectorServer.Instance;
			ConnectorUI ui = new ConnectorUI(new string[0]);
			try
			{
				server.CheckState();
				server.Start();
				Assert.True(Listening(first));
				Assert.Equal(new[] { "Acme" }, WriteAndRead("URL=http://127.0.0.1:" + first + ";User=alice;Password=secret", "Acme"));

				SetServer(c, second, "bob");
				ui.Show();
				Assert.True(server.IsStarted);
				((Button)Find(ui, "Save")).PerformClick();
				Assert.False(c.IsChanged);
				Assert.True(Listening(second));
				Assert.Equal(new[] { "Bolt", "Cory" }, WriteAndRead("URL=http://127.0.0.1:" + second + ";User=bob;Password=secret", "Bolt", "Cory"));
				Assert.ThrowsAny<SocketException>(() => new TcpClient("127.0.0.1", first));
			}
			finally
			{
				ui.Close();
				Detach(ui, Commander.Instance, Configs.Instance, server);
				server.CheckState();
				server.Stop();
				Commander.Instance.Stop();
				c.Reload();
			}
		}

		// SSL saved with a PFX certificate: the server started on it serves https, and the driver's SSLServerCert accepts that
		// certificate (its PEM text or base64 body) and refuses another with the trust error.
		[Fact]
		public void SslServerCertAcceptsTheSavedCertificateAndRefusesAnother()
		{
			Configs c = Configs.Instance;
			c.Reload();
			int port = OdbcTests.StandIn.FreePort();
			string file = Path.GetTempFileName();
			byte[] pfx = KeyUtils.BuildCertificate("CN=127.0.0.1", 1, "pw", 0, 2048, null, null, null, 0, "connector", "");
			File.WriteAllBytes(file, pfx);
			string pem = KeyUtils.ExportToPem(new Certificate(3, pfx, "pw", "*"), false);
			string other = KeyUtils.ExportToPem(new Certificate(3, KeyUtils.BuildCertificate("CN=127.0.0.1", 2, "pw", 0, 2048, null, null, null, 0, "other", ""), "pw", "*"), false);
			SetServer(c, port, "alice");
			c.SetData(Configs.CFG_SSLENALED, true);
			c.SetData(Configs.CFG_CERTTYPE, "pfx");
			c.SetData(Configs.CFG_CERTSTORE, file);
			c.SetData(Configs.CFG_CERTPASS, "pw");
			c.Save();
			QBConnectorServer server = QBConnectorServer.Instance;
			try
			{
				server.CheckState();
				server.Start();
				Assert.True(Listening(port));
				string settings = "URL=https://127.0.0.1:" + port + ";User=alice;Password=secret;SSLServerCert=";
				IntPtr refused = Alloc(2, Alloc(1, IntPtr.Zero));
				Assert.Equal(-1, driver.SQLDriverConnect(refused, IntPtr.Zero, Text(settings + other), -3, IntPtr.Zero, 0, IntPtr.Zero, 0));
				Assert.Contains("TrustFailure", Diagnostic(2, refused));
				Assert.Equal(new[] { "Acme", "Bolt" }, WriteAndRead(settings + pem, "Acme", "Bolt"));
				string body = string.Concat(pem.Split('\n').Where(line => !line.StartsWith("-----")).Select(line => line.Trim()));
				Assert.Equal(new[] { "Acme", "Bolt", "Cory" }, WriteAndRead(settings + body, "Cory"));
			}
			finally
			{
				server.CheckState();
				server.Stop();
				c.Reload();
				File.Delete(file);
			}
		}

		// The server's port, no SSL and its one user (password "secret", saved as the connector saves it).
		static void SetServer(Configs c, int port, string user)
		{
			c.SetData(Configs.CFG_PORT, (decimal)port);
			c.SetData(Configs.CFG_SSLENALED, false);
			c.Users.Clear();
			User u = new User(user);
			u.Password = Utils.GetSha256Hash("secret");
			c.Users.Add(u);
		}

		// The server started: its port takes connections within 10 seconds.
		static bool Listening(int port)
		{
			for (int i = 0; i < 100; i++)
			{
				try { new TcpClient("127.0.0.1", port).Close(); return true; }
				catch (SocketException) { Thread.Sleep(100); }
			}
			return false;
		}

		// The closed window's handlers leave the program's single instances (the application's window stays until it exits).
		static void Detach(object window, params object[] sources)
		{
			foreach (object source in sources)
				foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
				{
					Delegate handlers = field.GetValue(source) as Delegate;
					if (handlers == null) continue;
					foreach (Delegate handler in handlers.GetInvocationList())
						if (handler.Target == window) handlers = Delegate.Remove(handlers, handler);
					field.SetValue(source, handlers);
				}
		}

		static Control Find(Control parent, string text)
		{
			foreach (Control child in parent.Controls)
			{
				Control found = child.Text == text ? child : Find(child, text);
				if (found != null) return found;
			}
			return null;
		}

		// Adds a customer of each name through the ODBC entry, then reads the names of all customers.
		string[] WriteAndRead(string settings, params string[] names)
		{
			IntPtr stmt = Alloc(3, Connect(settings));
			foreach (string name in names)
				Assert.Equal(0, driver.SQLExecDirect(stmt, Text("INSERT INTO Customers (Name) VALUES ('" + name + "')"), -3));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers"), -3));
			List<string> read = new List<string>();
			while (driver.SQLFetch(stmt) == 0) read.Add(Cell(stmt, 1));
			return read.ToArray();
		}
	}
}
