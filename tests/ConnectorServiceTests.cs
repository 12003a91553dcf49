using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using nsoftware.ZenviRio;
using rqo240H;
using Xunit;

namespace Tests
{
	// The connector application's service control (007 MornitorService) on the connector server that Tests.dll.config names
	// as Codec.exe.config does: the stand-in stubs/QuickBooks. The service reads the settings saved under
	// HKLM\SOFTWARE\RemoteConnector of Mono's registry; the test puts that key back as it found it.
	[Collection("Connector server")]
	public class ConnectorServiceTests
	{
		[Fact]
		public void ServiceIsInstalledStartedOnTheSavedSettingsStoppedAndUninstalled()
		{
			bool hkcu = Utils.GetHKCU();
			Utils.SetHKCU(false);
			string key = Utils.GetKeyPath(), backup = key + ".ConnectorServiceTests";
			bool existed = Copy(key, backup);
			Configs c = Configs.Instance;
			c.Reload();
			MornitorService service = MornitorService.Instance;
			try
			{
				int port = OdbcTests.StandIn.FreePort();
				c.SetData(Configs.CFG_PORT, (decimal)port);
				c.Users.Clear();
				User alice = new User("alice");
				alice.Password = Utils.GetSha256Hash("secret");
				c.Users.Add(alice);
				c.Save();

				Assert.Equal(MornitorService.STATE_NOT_INSTALL, service.GetState());
				Assert.Equal("The service is not installed.", Assert.Throws<Exception>(() => service.Stop()).Message);
				service.Start();
				Assert.False(service.IsInstalled);
				service.Install();
				Assert.Equal(MornitorService.STATE_STOPPED, service.GetState());
				service.Disable();
				service.Start();
				Assert.Equal(MornitorService.STATE_STOPPED, service.GetState());
				service.Manual();
				service.Start();
				Assert.Equal(MornitorService.STATE_STARTED, service.GetState());

				// The service's copy listens on the saved port and takes the saved user.
				var connection = new ProviderConnection(new Dictionary<string, string> { { "URL", "http://127.0.0.1:" + port }, { "User", "alice" }, { "Password", "secret" } });
				ScriptProvider provider = new ScriptProvider(connection, null);
				Func<string, StatementResult> run = sql => provider.Execute(new StatementCommand(sql), new ParameterValues(), 0);
				Assert.Equal(1, run("INSERT INTO Customers (Name) VALUES ('Acme')").AffectedRows);
				Assert.Equal(1, run("INSERT INTO Customers (Name) VALUES ('Bolt')").AffectedRows);
				Assert.Equal(new[] { "Acme", "Bolt" }, run("SELECT Name FROM Customers").Rows.Select(r => (string)r[0]));

				service.Stop();
				Assert.Equal(MornitorService.STATE_STOPPED, service.GetState());
				Assert.ThrowsAny<SocketException>(() => new TcpClient("127.0.0.1", port));
				service.Uninstall();
				Assert.Equal(MornitorService.STATE_NOT_INSTALL, service.GetState());
			}
			finally
			{
				if (service.IsInstalled) { service.Stop(); service.Uninstall(); }
				Registry.LocalMachine.DeleteSubKeyTree(key, false);
				if (existed)
				{
					Copy(backup, key);
					Registry.LocalMachine.DeleteSubKeyTree(backup);
				}
				Utils.SetHKCU(hkcu);
				c.Reload();
			}
		}

		// Copies a key of HKLM with its values and subkeys; false when there is no such key.
		static bool Copy(string from, string to)
		{
			using (RegistryKey source = Registry.LocalMachine.OpenSubKey(from))
			{
				if (source == null) return false;
				using (RegistryKey target = Registry.LocalMachine.CreateSubKey(to))
					Copy(source, target);
				return true;
			}
		}

		static void Copy(RegistryKey source, RegistryKey target)
		{
			foreach (string name in source.GetValueNames()) target.SetValue(name, source.GetValue(name), source.GetValueKind(name));
			foreach (string name in source.GetSubKeyNames())
				using (RegistryKey from = source.OpenSubKey(name))
				using (RegistryKey to = target.CreateSubKey(name))
					Copy(from, to);
		}
	}
}
