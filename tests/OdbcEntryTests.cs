using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;
using ZenraRa;

namespace Tests
{
	// The answers of the ODBC entry layer that a Driver Manager's applications rely on, against stubs/QuickBooks.
	public class OdbcEntryTests : OdbcCalls, IClassFixture<OdbcTests.StandIn>
	{
		readonly OdbcTests.StandIn QuickBooks;

		public OdbcEntryTests(OdbcTests.StandIn quickBooks)
		{
			QuickBooks = quickBooks;
		}

		IntPtr Connect()
		{
			IntPtr dbc = Alloc(2, Alloc(1, IntPtr.Zero));
			Assert.Equal(0, driver.SQLDriverConnect(dbc, IntPtr.Zero, Text(QuickBooks.Settings), -3, IntPtr.Zero, 0, IntPtr.Zero, 0));
			return dbc;
		}

		// The text of one column in every row of the statement's result.
		List<string> Fetch(IntPtr stmt, ushort column)
		{
			List<string> values = new List<string>();
			IntPtr value = Marshal.AllocHGlobal(256), length = Marshal.AllocHGlobal(8);
			while (driver.SQLFetch(stmt) == 0)
			{
				Assert.Equal(0, driver.SQLGetData(stmt, column, 1, value, 256, length));
				values.Add(Marshal.PtrToStringAnsi(value));
			}
			return values;
		}

		// SQLColAttribute hands numeric fields out as a SQLLEN: a negative SQL type stays negative.
		[Fact]
		public void ColAttributeGivesNegativeTypes()
		{
			IntPtr stmt = Alloc(3, Connect()), number = Marshal.AllocHGlobal(8);
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name, IsActive FROM Customers"), -3));
			Assert.Equal(0, driver.SQLColAttribute(stmt, 1, 2, IntPtr.Zero, 0, IntPtr.Zero, number)); // SQL_DESC_CONCISE_TYPE
			Assert.Equal(-9, Marshal.ReadInt64(number)); // SQL_WVARCHAR
			Assert.Equal(0, driver.SQLColAttribute(stmt, 2, 1002, IntPtr.Zero, 0, IntPtr.Zero, number)); // SQL_DESC_TYPE
			Assert.Equal(-7, Marshal.ReadInt64(number)); // SQL_BIT
		}

		// A bool column comes out as SQL_C_BIT 1 or 0, and compares with a bit; an empty decimal is NULL in SQL_C_DOUBLE.
		[Fact]
		public void BitAndEmptyDecimalConvert()
		{
			IntPtr stmt = Alloc(3, Connect());
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("INSERT INTO Customers (Name, IsActive) VALUES ('Bit On', 'true')"), -3));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("INSERT INTO Customers (Name, IsActive) VALUES ('Bit Off', 'false')"), -3));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name, IsActive, Balance FROM Customers"), -3));
			IntPtr bit = Marshal.AllocHGlobal(8), bitLength = Marshal.AllocHGlobal(8), value = Marshal.AllocHGlobal(256), length = Marshal.AllocHGlobal(8);
			Assert.Equal(0, driver.SQLBindCol(stmt, 2, -7, bit, 1, bitLength));
			Dictionary<string, byte> bits = new Dictionary<string, byte>();
			while (driver.SQLFetch(stmt) == 0)
			{
				Assert.Equal(0, driver.SQLGetData(stmt, 1, 1, value, 256, length));
				bits[Marshal.PtrToStringAnsi(value)] = Marshal.ReadByte(bit);
				Assert.Equal(1, Marshal.ReadInt64(bitLength));
				Marshal.WriteInt64(length, 0);
				Assert.Equal(0, driver.SQLGetData(stmt, 3, 8, value, 8, length));
				Assert.Equal(-1, Marshal.ReadInt64(length));
			}
			Assert.Equal(1, bits["Bit On"]);
			Assert.Equal(0, bits["Bit Off"]);

			// A bit compares with the bool column: the literal 0 and a bound SQL_C_BIT 1.
			stmt = Alloc(3, Connect());
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers WHERE IsActive = 0"), -3));
			Assert.Equal(new[] { "Bit Off" }, Fetch(stmt, 1));
			Marshal.WriteByte(bit, 1);
			Assert.Equal(0, driver.SQLBindParameter(stmt, 1, 1, -7, -7, 1, 0, bit, 0, IntPtr.Zero));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers WHERE IsActive = ?"), -3));
			Assert.Equal(new[] { "Bit On" }, Fetch(stmt, 1));
		}

		// Catalog arguments are ODBC patterns (% any run, _ any one, \ escapes) unless SQL_ATTR_METADATA_ID is on.
		[Fact]
		public void CatalogArgumentsArePatterns()
		{
			IntPtr stmt = Alloc(3, Connect());
			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, IntPtr.Zero, 0, IntPtr.Zero, 0));
			int all = Fetch(stmt, 3).Count;
			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, Text("%"), -3, Text("%"), -3, IntPtr.Zero, 0));
			Assert.Equal(all, Fetch(stmt, 3).Count);
			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Cust%"), -3, IntPtr.Zero, 0));
			List<string> tables = Fetch(stmt, 3);
			Assert.Contains("Customers", tables);
			Assert.True(tables.Count > 1 && tables.TrueForAll(t => t.StartsWith("Cust")));
			foreach (string name in new[] { "customers", "Customer_" })
			{
				Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text(name), -3, IntPtr.Zero, 0));
				Assert.Equal(new[] { "Customers" }, Fetch(stmt, 3));
			}
			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Customers\\_"), -3, IntPtr.Zero, 0));
			Assert.Empty(Fetch(stmt, 3));

			Assert.Equal(0, driver.SQLColumns(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Customers"), -3, Text("%Name"), -3));
			Assert.Equal(new[] { "Name", "FullName", "CompanyName", "FirstName", "LastName" }, Fetch(stmt, 4));
			Assert.Equal(0, driver.SQLColumns(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Cust%"), -3, Text("balance"), -3));
			Assert.Equal(new[] { "Customers" }, Fetch(stmt, 3));

			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, -3, new IntPtr(1), 0)); // SQL_ATTR_METADATA_ID on: names only
			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Cust%"), -3, IntPtr.Zero, 0));
			Assert.Empty(Fetch(stmt, 3));
			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Customers"), -3, IntPtr.Zero, 0));
			Assert.Equal(new[] { "Customers" }, Fetch(stmt, 3));
		}

		// A statement left allocated after SQLDisconnect answers 08003, the error of a closed connection.
		[Fact]
		public void StatementAfterDisconnectAnswersConnectionClosed()
		{
			IntPtr dbc = Connect(), stmt = Alloc(3, dbc), count = Marshal.AllocHGlobal(8);
			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Customers"), -3, IntPtr.Zero, 0));
			Assert.Equal(0, driver.SQLDisconnect(dbc));
			Assert.Equal(-1, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers"), -3));
			Assert.StartsWith("08003", Diagnostic(3, stmt));
			Assert.Equal(-1, driver.SQLColumns(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Customers"), -3, IntPtr.Zero, 0));
			Assert.StartsWith("08003", Diagnostic(3, stmt));
			Assert.Equal(0, driver.SQLNumResultCols(stmt, count));
			Assert.Equal(0, Marshal.ReadInt16(count));
			Assert.Equal(-1, driver.SQLGetTypeInfo(stmt, 0));
			Assert.StartsWith("08003", Diagnostic(3, stmt));
		}
	}
}
