using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using rqo240H;
using Xunit;
using ZenraRa;

namespace Tests
{
	public class SessionTests
	{
		// The builder parses a connection string into its typed properties, lists it back and refuses an unknown key.
		[Fact]
		public void BuilderParsesListsAndRejectsUnknownKeys()
		{
			var builder = new QuickBooksConnectionStringBuilder("URL=http://127.0.0.1:8166;User=alice;Password='a;b';Pagesize=50");
			Assert.Equal("http://127.0.0.1:8166", builder.URL);
			Assert.Equal("a;b", builder.Password);
			Assert.Equal(50, builder.Pagesize);
			Assert.Equal(300, builder.Timeout);
			Assert.True(builder.ContainsKey("user"));
			Assert.False(builder.ContainsKey("Timeout"));
			Assert.Contains("Company File", builder.Keys.Cast<string>());
			var again = new QuickBooksConnectionStringBuilder(builder.ConnectionString);
			Assert.Equal("a;b", again.Password);
			Assert.Equal("alice", again["User"]);
			Assert.Throws<ArgumentException>(() => new QuickBooksConnectionStringBuilder("URL=x;Colour=red"));
		}

		// A second connection string replaces the first: a key only the first held is gone; a _persist_ key reads twice.
		[Fact]
		public void BuilderForgetsTheKeysOfAnEarlierConnectionString()
		{
			var builder = new QuickBooksConnectionStringBuilder("URL=http://127.0.0.1:8166;User=alice");
			builder.ConnectionString = "URL=http://127.0.0.1:8167";
			Assert.False(builder.ContainsKey("User"));
			object value;
			Assert.True(builder.TryGetValue("_persist_token", out value));
			Assert.True(builder.TryGetValue("_persist_token", out value));
		}

		// A QbxmlComponent component adds a record through QbxmlSession, QbxmlTransport and HttpComponent to stubs/QuickBooks and gets it back; a wrong password
		// gives the driver's transport error.
		[Fact]
		public void AddsAndGetsARecordThroughTheRemoteConnector()
		{
			using (var quickBooks = new OdbcTests.StandIn("alice", "secret"))
			{
				string connection = "URL=\"http://127.0.0.1:" + quickBooks.Port + "\" User=\"alice\" QBXMLVersion=\"4.0\" Password=";
				var level = new PriceLevel(null, new object());
				level.SetConnectionString(connection + "\"secret\"");
				level.OpenConnection();
				level.SetName("Wholesale & Co");
				level.Add();
				string id = level.GetId();
				Assert.False(string.IsNullOrEmpty(id));

				var found = new PriceLevel(null, new object());
				found.SetConnectionString(connection + "\"secret\"");
				found.Get(id);
				Assert.Equal("Wholesale & Co", found.GetName());
				Assert.Equal(id, found.GetId());

				var refused = new PriceLevel(null, new object());
				refused.SetConnectionString(connection + "\"wrong\"");
				ComponentException error = Assert.ThrowsAny<ComponentException>(() => refused.Get(id));
				Assert.Equal(881, error.GetCode());
				Assert.Contains("Invalid user name or password", error.GetErrorMessage());
			}
		}

		// A request interrupted while the remote connector has not yet answered, or while its worker still waits for the
		// session's lock, reports the interruption (880), not the late reply; an interrupt before any request is a no-op.
		[Fact]
		public void InterruptedRequestReportsTheInterruption()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			try
			{
				string url = "URL=\"http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "\" User=\"alice\" Password=\"secret\"";
				var sync = new object();
				var waiting = new QbxmlSession(sync);
				waiting.SetConnectionString("interrupt");
				waiting.SetConnectionString(url);
				System.Threading.Tasks.Task<string> waited;
				lock (sync)
				{
					waited = System.Threading.Tasks.Task.Run(() => waiting.SendToQuickBooks("<QBXML/>", 0));
					System.Threading.Thread.Sleep(500);
					waiting.SetConnectionString("interrupt");
				}
				var interrupted = Assert.IsType<QbxmlException>(Assert.Throws<AggregateException>(() => waited.Wait(20000)).InnerException);
				Assert.Equal(880, interrupted.GetCode());

				var session = new QbxmlSession(new object());
				session.SetConnectionString(url);
				var send = System.Threading.Tasks.Task.Run(() => session.SendToQuickBooks("<QBXML/>", 0));
				using (TcpClient client = listener.AcceptTcpClient())
				{
					session.SetConnectionString("interrupt");
					byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 4\r\nConnection: close\r\n\r\nlate");
					client.GetStream().Write(reply, 0, reply.Length);
					var error = Assert.IsType<QbxmlException>(Assert.Throws<AggregateException>(() => send.Wait(20000)).InnerException);
					Assert.Equal(880, error.GetCode());
				}
			}
			finally
			{
				listener.Stop();
			}
		}

		// A transport created without an owning session posts plain HTTP on its worker and gives back the reply.
		[Fact]
		public void TransportWithoutAnOwnerPostsPlainHttp()
		{
			var server = new HttpListener();
			server.Prefixes.Add("http://127.0.0.1:" + OdbcTests.StandIn.FreePort() + "/");
			server.Start();
			try
			{
				var sync = new object();
				var transport = new QbxmlTransport(sync, null);
				var send = System.Threading.Tasks.Task.Run(() => transport.SendOnline("<QBXML/>", server.Prefixes.Single()));
				HttpListenerContext request = server.GetContext();
				request.Response.OutputStream.Write(new byte[] { 111, 107 }, 0, 2);
				request.Response.Close();
				Assert.Equal("ok", send.Result);
			}
			finally
			{
				server.Close();
			}
		}

		// A double quote inside a single-quoted connection string value is kept whole.
		[Fact]
		public void SingleQuotedValueKeepsItsDoubleQuote()
		{
			var session = new QbxmlSession(new object());
			session.SetConnectionString("CompanyFile='C:\\Books \"Main\".qbw' ApplicationName='Books'");
			session.RebuildFromConnectionString(false);
			Assert.Equal("C:\\Books \"Main\".qbw", session.GetCompanyFile());
		}

		// Status codes: 0 and below 500 pass, 500 becomes 702, 520 is only a warning, >= 1000 maps through QbxmlException,
		// and a transport "Error: n" reply maps to the driver's code.
		[Fact]
		public void MapsQuickBooksStatusCodes()
		{
			var session = new QbxmlSession(new object());
			Assert.Equal(0, session.MapStatusCode(0, "ok", 0).GetCode());
			Assert.Equal(0, session.MapStatusCode(1, "no match", 0).GetCode());
			Assert.Equal(702, session.MapStatusCode(500, "bad", 0).GetCode());
			Assert.Equal(0, session.MapStatusCode(520, "warning", 0).GetCode());
			Assert.Equal(211, session.MapStatusCode(530, "old", 0).GetCode());
			Assert.Equal(999, session.MapStatusCode(599, "odd", 0).GetCode());
			Assert.Equal(QbxmlException.MapQuickBooksCode(3100), session.MapStatusCode(3100, "exists", 0).GetCode());
			session.SetPointOfSale(true);
			Assert.Equal(660, session.MapStatusCode(1, "pos", 0).GetCode());
		}
	}
}
