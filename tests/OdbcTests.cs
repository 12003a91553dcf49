using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;
using ZenraRa;

namespace Tests
{
	// Calls on the ODBC entry layer as a Driver Manager makes them: handle slots and texts in host memory.
	public abstract class OdbcCalls
	{
		protected readonly MelmeTroOdbcImp driver = new MelmeTroOdbcImp();

		protected IntPtr Alloc(short handleType, IntPtr parent)
		{
			IntPtr slot = Marshal.AllocHGlobal(8);
			Assert.Equal(0, driver.SQLAllocHandle(handleType, parent, slot));
			return Marshal.ReadIntPtr(slot);
		}

		protected static IntPtr Text(string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value + "\0");
			IntPtr buffer = Marshal.AllocHGlobal(bytes.Length + 8);
			Marshal.Copy(bytes, 0, buffer, bytes.Length);
			return buffer;
		}

		protected IntPtr Connect(string settings)
		{
			IntPtr dbc = Alloc(2, Alloc(1, IntPtr.Zero));
			Assert.Equal(0, driver.SQLDriverConnect(dbc, IntPtr.Zero, Text("DSN=EvdeFen QuickBooks Source;PLAT=AUTO;" + settings), -3, IntPtr.Zero, 0, IntPtr.Zero, 0));
			return dbc;
		}

		protected string Cell(IntPtr stmt, ushort column)
		{
			IntPtr value = Marshal.AllocHGlobal(256), length = Marshal.AllocHGlobal(8);
			Assert.Equal(0, driver.SQLGetData(stmt, column, 1, value, 256, length));
			return Marshal.ReadInt64(length) == -1 ? null : Marshal.PtrToStringAnsi(value);
		}

		protected string Diagnostic(short handleType, IntPtr handle)
		{
			IntPtr state = Marshal.AllocHGlobal(6), message = Marshal.AllocHGlobal(512), length = Marshal.AllocHGlobal(2);
			int rc = driver.SQLGetDiagRec(handleType, handle, 1, state, IntPtr.Zero, message, 512, length);
			return rc == 100 ? null : Marshal.PtrToStringAnsi(state) + ": " + Marshal.PtrToStringAnsi(message);
		}
	}

	// The ODBC entry layer, called the way a Driver Manager calls it: handle slots in host memory.
	public class OdbcTests : OdbcCalls, IClassFixture<OdbcTests.StandIn>
	{
		readonly StandIn QuickBooks;

		public OdbcTests(StandIn quickBooks)
		{
			QuickBooks = quickBooks;
		}

		// stubs/QuickBooks on a free port, with the user test/secret (or the one given).
		public class StandIn : IDisposable
		{
			readonly Process stub;
			public readonly int Port = FreePort();
			public readonly string Settings;

			public StandIn() : this("test", "secret")
			{
			}

			internal StandIn(string user, string password)
			{
				stub = Process.Start(new ProcessStartInfo("mono", "\"" + System.IO.Path.Combine(TestPaths.Root, "stubs", "QuickBooks", "bin", "Debug", "QuickBooks.exe") + "\" " + Port + " /user " + user + " " + password) { UseShellExecute = false, RedirectStandardOutput = true });
				stub.StandardOutput.ReadLine();
				Settings = "URL=http://127.0.0.1:" + Port + ";User=" + user + ";Password=" + password;
			}

			public static int FreePort()
			{
				TcpListener free = new TcpListener(IPAddress.Loopback, 0);
				free.Start();
				int port = ((IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
				return port;
			}

			/// <summary>The settings as the SQL engine's connection (ec) takes them.</summary>
			public Dictionary<string, string> Values()
			{
				var values = new Dictionary<string, string>();
				foreach (string pair in Settings.Split(';'))
					values[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
				return values;
			}

			public void Dispose()
			{
				if (!stub.HasExited)
					stub.Kill();
			}
		}


		[Fact]
		public void DescriptorHandleIsTheDriversDescriptor()
		{
			IntPtr dbc = Alloc(2, Alloc(1, IntPtr.Zero));
			IntPtr desc = Alloc(4, dbc);
			Assert.Equal(0, driver.SQLSetDescField(desc, 1, 1011, Text("Name"), -3));
			Assert.Equal(0, driver.SQLSetDescField(desc, 1, 1002, new IntPtr(12), 0));
			IntPtr name = Marshal.AllocHGlobal(64), shorts = Marshal.AllocHGlobal(64);
			Assert.Equal(0, driver.SQLGetDescRec(desc, 1, name, 64, shorts, shorts + 8, shorts + 16, shorts + 24, shorts + 32, shorts + 40, shorts + 48));
			Assert.Equal("Name", Marshal.PtrToStringAnsi(name));
			Assert.Equal(12, Marshal.ReadInt16(shorts + 8));
			// An unknown field is an error recorded on the descriptor; the next call clears it.
			Assert.Equal(-1, driver.SQLGetDescField(desc, 1, 9999, name, 64, shorts));
			Assert.StartsWith("HY091", Diagnostic(4, desc));
			Assert.Equal(0, driver.SQLGetDescField(desc, 0, 1001, shorts, 2, IntPtr.Zero));
			Assert.Equal(1, Marshal.ReadInt16(shorts));
			Assert.Null(Diagnostic(4, desc));
			Assert.Equal(0, driver.SQLFreeHandle(4, desc));
			Assert.Equal(-1, driver.SQLGetDescField(desc, 0, 1001, shorts, 2, IntPtr.Zero));
		}

		// A record beyond the descriptor's count reads as SQL_NO_DATA and is not created; a header field ignores the record number.
		[Fact]
		public void DescriptorRecordBeyondTheCountIsNoData()
		{
			IntPtr desc = Alloc(4, Alloc(2, Alloc(1, IntPtr.Zero)));
			IntPtr name = Marshal.AllocHGlobal(64), shorts = Marshal.AllocHGlobal(64);
			Assert.Equal(100, driver.SQLGetDescRec(desc, 2, name, 64, shorts, shorts + 8, shorts + 16, shorts + 24, shorts + 32, shorts + 40, shorts + 48));
			Assert.Equal(100, driver.SQLGetDescField(desc, 3, 1002, shorts, 2, IntPtr.Zero));
			Assert.Equal(0, driver.SQLGetDescField(desc, 3, 1001, shorts, 2, IntPtr.Zero));
			Assert.Equal(0, Marshal.ReadInt16(shorts));
		}

		// The Driver Manager's part, as examples/OdbcHost does it, against stubs/QuickBooks.
		[Fact]
		public void RunsStatementsAndCatalogCallsAgainstQuickBooks()
		{
			// Connecting opens the QuickBooks session: a wrong password fails there.
			IntPtr refused = Alloc(2, Alloc(1, IntPtr.Zero));
			Assert.Equal(-1, driver.SQLDriverConnect(refused, IntPtr.Zero, Text(QuickBooks.Settings.Replace("secret", "wrong")), -3, IntPtr.Zero, 0, IntPtr.Zero, 0));
			Assert.Contains("Invalid user name or password", Diagnostic(2, refused));

			IntPtr dbc = Connect(QuickBooks.Settings);
			IntPtr stmt = Alloc(3, dbc), name = Text("Acme"), rows = Marshal.AllocHGlobal(8);
			Assert.Equal(0, driver.SQLBindParameter(stmt, 1, 1, 1, 12, 100, 0, name, 0, IntPtr.Zero));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("INSERT INTO Customers (Name) VALUES (?)"), -3));
			Assert.Equal(0, driver.SQLRowCount(stmt, rows));
			Assert.Equal(1, Marshal.ReadInt64(rows));

			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers"), -3));
			Assert.Equal(0, driver.SQLFetch(stmt));
			Assert.Equal("Acme", Cell(stmt, 1));
			Assert.Equal(100, driver.SQLFetch(stmt));

			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Customers"), -3, IntPtr.Zero, 0));
			Assert.Equal(0, driver.SQLFetch(stmt));
			Assert.Equal("Customers", Cell(stmt, 3));

			Assert.Equal(-1, driver.SQLExecDirect(stmt, Text("SELEKT Name FROM Customers"), -3));
			Assert.Contains("SELEKT", Diagnostic(3, stmt));
			Assert.StartsWith("HY000", Diagnostic(3, stmt));
			Assert.Equal(0, driver.SQLFreeHandle(3, stmt));
			Assert.Equal(0, driver.SQLDisconnect(dbc));
		}

		// Text comes out in pieces over several SQLGetData calls; a cut piece is SQL_SUCCESS_WITH_INFO (01004).
		[Fact]
		public void GetDataHandsOutTextInPieces()
		{
			IntPtr stmt = Alloc(3, Connect(QuickBooks.Settings));
			Assert.Equal(0, driver.SQLGetTypeInfo(stmt, -10));
			Assert.Equal(0, driver.SQLFetch(stmt));
			IntPtr value = Marshal.AllocHGlobal(8), length = Marshal.AllocHGlobal(8);
			Assert.Equal(1, driver.SQLGetData(stmt, 1, 1, value, 6, length));
			Assert.StartsWith("01004", Diagnostic(3, stmt));
			Assert.Equal("longv", Marshal.PtrToStringAnsi(value));
			Assert.Equal(11, Marshal.ReadInt64(length));
			Assert.Equal(1, driver.SQLGetData(stmt, 1, 1, value, 6, length));
			Assert.Equal(0, driver.SQLGetData(stmt, 1, 1, value, 6, length));
			Assert.Equal("r", Marshal.PtrToStringAnsi(value));
			Assert.Equal(100, driver.SQLGetData(stmt, 1, 1, value, 6, length));
			Assert.Equal(100, driver.SQLFetch(stmt));
		}
	}
}
