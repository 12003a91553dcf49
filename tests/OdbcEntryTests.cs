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

		// SQLTransact (ODBC 2) given the environment and the connection, the usual form, ends the connection's transaction.
		[Fact]
		public void TransactWithEnvironmentAndConnectionCommits()
		{
			IntPtr env = Alloc(1, IntPtr.Zero), dbc = Alloc(2, env);
			Assert.Equal(0, driver.SQLDriverConnect(dbc, IntPtr.Zero, Text(QuickBooks.Settings), -3, IntPtr.Zero, 0, IntPtr.Zero, 0));
			Assert.Equal(0, driver.SQLTransact(env, dbc, 0)); // SQL_COMMIT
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
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers WHERE Name LIKE 'Bit%' AND IsActive = 0"), -3));
			Assert.Equal(new[] { "Bit Off" }, Fetch(stmt, 1));
			Marshal.WriteByte(bit, 1);
			Assert.Equal(0, driver.SQLBindParameter(stmt, 1, 1, -7, -7, 1, 0, bit, 0, IntPtr.Zero));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers WHERE Name LIKE 'Bit%' AND IsActive = ?"), -3));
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

			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 10014, new IntPtr(1), 0)); // SQL_ATTR_METADATA_ID on: names only
			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Cust%"), -3, IntPtr.Zero, 0));
			Assert.Empty(Fetch(stmt, 3));
			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Customers"), -3, IntPtr.Zero, 0));
			Assert.Equal(new[] { "Customers" }, Fetch(stmt, 3));
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 10014, IntPtr.Zero, 0));

			Assert.Equal(0, driver.SQLProcedures(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Test%"), -3));
			Assert.Equal(new[] { "TestConnection" }, Fetch(stmt, 3));
			Assert.Equal(0, driver.SQLProcedures(stmt, IntPtr.Zero, 0, Text("%"), -3, Text("%"), -3));
			List<string> procedures = Fetch(stmt, 3);
			Assert.Contains("GetTables", procedures);
			Assert.Contains("ExecuteQuery", procedures);
			Assert.Equal(0, driver.SQLProcedureColumns(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("GetTable_olumns"), -3, Text("%Name"), -3));
			Assert.Equal(new[] { "ColumnName" }, Fetch(stmt, 4));
			Assert.Equal(0, driver.SQLProcedureColumns(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("GetTableColumns"), -3, IntPtr.Zero, 0));
			Assert.Equal(8, Fetch(stmt, 4).Count);
		}

		// SQL_ATTR_METADATA_ID by its number (10014) on the connection and its statements; SQLGetInfo by the numbers of sqlext.h.
		[Fact]
		public void MetadataIdAndInfoByTheirNumbers()
		{
			IntPtr dbc = Connect(), number = Marshal.AllocHGlobal(8);
			Assert.Equal(0, driver.SQLSetConnectAttr(dbc, 10014, new IntPtr(1), 0));
			Assert.Equal(0, driver.SQLGetConnectAttr(dbc, 10014, number, 8, IntPtr.Zero));
			Assert.Equal(1, Marshal.ReadInt32(number));
			IntPtr stmt = Alloc(3, dbc);
			Assert.Equal(0, driver.SQLGetStmtAttr(stmt, 10014, number, 8, IntPtr.Zero));
			Assert.Equal(1, Marshal.ReadInt64(number));
			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Vendor%"), -3, IntPtr.Zero, 0));
			Assert.Empty(Fetch(stmt, 3));
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 10014, IntPtr.Zero, 0));
			Assert.Equal(0, driver.SQLTables(stmt, IntPtr.Zero, 0, IntPtr.Zero, 0, Text("Vendor%"), -3, IntPtr.Zero, 0));
			Assert.Contains("Vendors", Fetch(stmt, 3));

			// SQL_CORRELATION_NAME: SQL_CN_ANY, SQL_NULL_COLLATION: SQL_NC_LOW, SQL_GROUP_BY: SQL_GB_NOT_SUPPORTED (SQLUSMALLINT each).
			foreach (var info in new[] { new[] { 74, 2 }, new[] { 85, 1 }, new[] { 88, 0 } })
			{
				Marshal.WriteInt64(number, -1);
				Assert.Equal(0, driver.SQLGetInfo(dbc, (ushort)info[0], number, 2, IntPtr.Zero));
				Assert.Equal(info[1], Marshal.ReadInt16(number));
			}
			IntPtr text = Marshal.AllocHGlobal(8);
			foreach (var info in new[] { Tuple.Create(90, "N"), Tuple.Create(87, "N"), Tuple.Create(27, "N"), Tuple.Create(10003, "N") })
			{
				Assert.Equal(0, driver.SQLGetInfo(dbc, (ushort)info.Item1, text, 8, IntPtr.Zero));
				Assert.Equal(info.Item2, Marshal.PtrToStringAnsi(text));
			}
		}

		// A parameter array runs the statement once a set, column-wise (SQL_ATTR_PARAMSET_SIZE) and row-wise (SQLParamOptions).
		[Fact]
		public void ParameterArrayInsertsEverySet()
		{
			IntPtr stmt = Alloc(3, Connect()), processed = Marshal.AllocHGlobal(8), count = Marshal.AllocHGlobal(8);
			IntPtr names = Marshal.AllocHGlobal(3 * 32), nameLengths = Marshal.AllocHGlobal(3 * 8), phones = Marshal.AllocHGlobal(3 * 4), phoneLengths = Marshal.AllocHGlobal(3 * 8);
			for (int i = 0; i < 3; i++)
			{
				byte[] name = Encoding.ASCII.GetBytes("Set " + (i + 1) + "\0");
				Marshal.Copy(name, 0, names + 32 * i, name.Length);
				Marshal.WriteInt64(nameLengths, 8 * i, -3);
				Marshal.WriteInt32(phones, 4 * i, 5550 + i);
				Marshal.WriteInt64(phoneLengths, 8 * i, 4);
			}
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 22, new IntPtr(3), 0)); // SQL_ATTR_PARAMSET_SIZE
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 21, processed, 0)); // SQL_ATTR_PARAMS_PROCESSED_PTR
			Assert.Equal(0, driver.SQLBindParameter(stmt, 1, 1, 1, 12, 41, 0, names, 32, nameLengths));
			Assert.Equal(0, driver.SQLBindParameter(stmt, 2, 1, 4, 12, 21, 0, phones, 0, phoneLengths)); // SQL_C_LONG: 4 bytes apart
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("INSERT INTO Customers (Name, Phone) VALUES (?, ?)"), -3));
			Assert.Equal(3, Marshal.ReadInt64(processed));
			Assert.Equal(0, driver.SQLRowCount(stmt, count));
			Assert.Equal(3, Marshal.ReadInt64(count));

			// Row-wise: rows of { char name[32]; SQLLEN length; }.
			IntPtr rowsBuffer = Marshal.AllocHGlobal(2 * 40);
			for (int i = 0; i < 2; i++)
			{
				byte[] name = Encoding.ASCII.GetBytes("Set Row " + (i + 1) + "\0");
				Marshal.Copy(name, 0, rowsBuffer + 40 * i, name.Length);
				Marshal.WriteInt64(rowsBuffer, 40 * i + 32, name.Length - 1);
			}
			Assert.Equal(0, driver.SQLFreeStmt(stmt, 3)); // SQL_RESET_PARAMS
			Assert.Equal(0, driver.SQLParamOptions(stmt, 2, processed));
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 18, new IntPtr(40), 0)); // SQL_ATTR_PARAM_BIND_TYPE
			Assert.Equal(0, driver.SQLBindParameter(stmt, 1, 1, 1, 12, 41, 0, rowsBuffer, 32, rowsBuffer + 32));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("INSERT INTO Customers (Name) VALUES (?)"), -3));
			Assert.Equal(2, Marshal.ReadInt64(processed));

			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 22, new IntPtr(1), 0));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers WHERE Name LIKE 'Set %'"), -3));
			Assert.Equal(new[] { "Set 1", "Set 2", "Set 3", "Set Row 1", "Set Row 2" }, Fetch(stmt, 1));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Phone FROM Customers WHERE Phone LIKE '555%'"), -3));
			Assert.Equal(new[] { "5550", "5551", "5552" }, Fetch(stmt, 1));
		}

		// A block fetch fills the rowset (SQL_ATTR_ROW_ARRAY_SIZE, SQL_ROWSET_SIZE) column-wise and row-wise, with the count and the row statuses.
		[Fact]
		public void BlockFetchFillsTheRowset()
		{
			IntPtr stmt = Alloc(3, Connect());
			for (int i = 1; i <= 5; i++)
			{
				Assert.Equal(0, driver.SQLExecDirect(stmt, Text("INSERT INTO Customers (Name, IsActive) VALUES ('Block " + i + "', '" + (i % 2 == 1 ? "true" : "false") + "')"), -3));
			}
			IntPtr fetched = Marshal.AllocHGlobal(8), status = Marshal.AllocHGlobal(2 * 5);
			IntPtr names = Marshal.AllocHGlobal(3 * 16), nameLengths = Marshal.AllocHGlobal(3 * 8), bits = Marshal.AllocHGlobal(3), bitLengths = Marshal.AllocHGlobal(3 * 8);
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 27, new IntPtr(3), 0)); // SQL_ATTR_ROW_ARRAY_SIZE
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 26, fetched, 0)); // SQL_ATTR_ROWS_FETCHED_PTR
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 25, status, 0)); // SQL_ATTR_ROW_STATUS_PTR
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name, IsActive FROM Customers WHERE Name LIKE 'Block%'"), -3));
			Assert.Equal(0, driver.SQLBindCol(stmt, 1, 1, names, 16, nameLengths));
			Assert.Equal(0, driver.SQLBindCol(stmt, 2, -7, bits, 0, bitLengths)); // SQL_C_BIT: 1 byte apart
			Assert.Equal(0, driver.SQLFetch(stmt));
			Assert.Equal(3, Marshal.ReadInt64(fetched));
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal("Block " + (i + 1), Marshal.PtrToStringAnsi(names + 16 * i));
				Assert.Equal(7, Marshal.ReadInt64(nameLengths, 8 * i));
				Assert.Equal(i % 2 == 0 ? 1 : 0, Marshal.ReadByte(bits, i));
				Assert.Equal(0, Marshal.ReadInt16(status, 2 * i)); // SQL_ROW_SUCCESS
			}
			Assert.Equal(0, driver.SQLFetchScroll(stmt, 1, 0)); // SQL_FETCH_NEXT: the last two rows
			Assert.Equal(2, Marshal.ReadInt64(fetched));
			Assert.Equal("Block 4", Marshal.PtrToStringAnsi(names));
			Assert.Equal("Block 5", Marshal.PtrToStringAnsi(names + 16));
			Assert.Equal(new short[] { 0, 0, 3 }, new[] { Marshal.ReadInt16(status), Marshal.ReadInt16(status, 2), Marshal.ReadInt16(status, 4) }); // SQL_ROW_NOROW
			Assert.Equal(100, driver.SQLFetch(stmt));

			// Row-wise, SQLExtendedFetch with SQL_ROWSET_SIZE 5: rows of { char name[16]; SQLLEN length; }.
			IntPtr rowsBuffer = Marshal.AllocHGlobal(5 * 24);
			Assert.Equal(0, driver.SQLFreeStmt(stmt, 0)); // SQL_CLOSE
			Assert.Equal(0, driver.SQLFreeStmt(stmt, 2)); // SQL_UNBIND
			Assert.Equal(0, driver.SQLSetStmtOption(stmt, 9, 5)); // SQL_ROWSET_SIZE
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 5, new IntPtr(24), 0)); // SQL_ATTR_ROW_BIND_TYPE
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers WHERE Name LIKE 'Block%'"), -3));
			Assert.Equal(0, driver.SQLBindCol(stmt, 1, 1, rowsBuffer, 16, rowsBuffer + 16));
			Assert.Equal(0, driver.SQLExtendedFetch(stmt, 1, 0, fetched, status));
			Assert.Equal(5, Marshal.ReadInt64(fetched));
			for (int i = 0; i < 5; i++)
			{
				Assert.Equal("Block " + (i + 1), Marshal.PtrToStringAnsi(rowsBuffer + 24 * i));
				Assert.Equal(7, Marshal.ReadInt64(rowsBuffer, 24 * i + 16));
				Assert.Equal(0, Marshal.ReadInt16(status, 2 * i));
			}
			Assert.Equal(100, driver.SQLExtendedFetch(stmt, 1, 0, fetched, status));
		}

		// A parameter bound with SQL_DATA_AT_EXEC / SQL_LEN_DATA_AT_EXEC gets its data by SQLParamData and SQLPutData, in pieces.
		[Fact]
		public void DataAtExecutionComesInPieces()
		{
			IntPtr stmt = Alloc(3, Connect()), token = Marshal.AllocHGlobal(8);
			IntPtr lengths = Marshal.AllocHGlobal(16);
			Marshal.WriteInt64(lengths, -100); // SQL_LEN_DATA_AT_EXEC(0)
			Marshal.WriteInt64(lengths, 8, -2); // SQL_DATA_AT_EXEC
			Assert.Equal(0, driver.SQLPrepare(stmt, Text("INSERT INTO Customers (Name, Notes) VALUES (?, ?)"), -3));
			Assert.Equal(0, driver.SQLBindParameter(stmt, 1, 1, 1, 12, 41, 0, new IntPtr(1), 0, lengths));
			Assert.Equal(0, driver.SQLBindParameter(stmt, 2, 1, 1, 12, 4095, 0, new IntPtr(2), 0, lengths + 8));
			Assert.Equal(-1, driver.SQLPutData(stmt, Text("early"), -3));
			Assert.StartsWith("HY010", Diagnostic(3, stmt));
			foreach (string[] values in new[] { new[] { "At Exec ", "One", "first note" }, new[] { "At Exec ", "Two", "second note" } })
			{
				Assert.Equal(99, driver.SQLExecute(stmt)); // SQL_NEED_DATA
				Assert.Equal(99, driver.SQLParamData(stmt, token));
				Assert.Equal(1, Marshal.ReadInt64(token));
				Assert.Equal(0, driver.SQLPutData(stmt, Text(values[0]), -3));
				Assert.Equal(0, driver.SQLPutData(stmt, Text(values[1] + "junk"), values[1].Length));
				Assert.Equal(99, driver.SQLParamData(stmt, token));
				Assert.Equal(2, Marshal.ReadInt64(token));
				Assert.Equal(0, driver.SQLPutData(stmt, Text(values[2]), -3));
				Assert.Equal(0, driver.SQLParamData(stmt, token));
			}
			Assert.Equal(-1, driver.SQLParamData(stmt, token));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers WHERE Name LIKE 'At Exec%'"), -3));
			Assert.Equal(new[] { "At Exec One", "At Exec Two" }, Fetch(stmt, 1));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Notes FROM Customers WHERE Name LIKE 'At Exec%'"), -3));
			Assert.Equal(new[] { "first note", "second note" }, Fetch(stmt, 1));
		}

		// Each set's status (SQL_ATTR_PARAM_STATUS_PTR or the IPD's SQL_DESC_ARRAY_STATUS_PTR): a failed set ends the run; a set marked SQL_PARAM_IGNORE is not run.
		[Fact]
		public void ParameterStatusArrayGivesEachSet()
		{
			IntPtr dbc = Connect(), stmt = Alloc(3, dbc), status = Marshal.AllocHGlobal(4 * 2), operations = Marshal.AllocHGlobal(3 * 2), ipd = Marshal.AllocHGlobal(8);
			IntPtr names = Marshal.AllocHGlobal(3 * 16), lengths = Marshal.AllocHGlobal(3 * 8);
			for (int i = 0; i < 3; i++)
			{
				byte[] name = Encoding.ASCII.GetBytes("Status " + (i + 1) + "\0");
				Marshal.Copy(name, 0, names + 16 * i, name.Length);
				Marshal.WriteInt64(lengths, 8 * i, i == 1 ? -1 : -3); // set 2: no name
				Marshal.WriteInt16(operations, 2 * i, (short)(i == 1 ? 1 : 0));
			}
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 22, new IntPtr(3), 0)); // SQL_ATTR_PARAMSET_SIZE
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 20, status, 0)); // SQL_ATTR_PARAM_STATUS_PTR
			Assert.Equal(0, driver.SQLBindParameter(stmt, 1, 1, 1, 12, 41, 0, names, 16, lengths));
			Assert.Equal(0, driver.SQLPrepare(stmt, Text("INSERT INTO Customers (Name) VALUES (?)"), -3));
			Assert.Equal(-1, driver.SQLExecute(stmt));
			Assert.Contains("Customer name is missing", Diagnostic(3, stmt));
			Assert.Equal(new short[] { 0, 5, 7 }, new[] { Marshal.ReadInt16(status), Marshal.ReadInt16(status, 2), Marshal.ReadInt16(status, 4) });

			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 19, operations, 0)); // SQL_ATTR_PARAM_OPERATION_PTR: set 2 SQL_PARAM_IGNORE
			Assert.Equal(0, driver.SQLGetStmtAttr(stmt, 10013, ipd, 8, IntPtr.Zero)); // SQL_ATTR_IMP_PARAM_DESC
			Assert.Equal(0, driver.SQLSetDescField(Marshal.ReadIntPtr(ipd), 0, 21, status + 2, 0)); // SQL_DESC_ARRAY_STATUS_PTR
			Assert.Equal(0, driver.SQLExecute(stmt));
			Assert.Equal(new short[] { 0, 7, 0 }, new[] { Marshal.ReadInt16(status, 2), Marshal.ReadInt16(status, 4), Marshal.ReadInt16(status, 6) });
			IntPtr select = Alloc(3, dbc);
			Assert.Equal(0, driver.SQLExecDirect(select, Text("SELECT Name FROM Customers WHERE Name LIKE 'Status %'"), -3));
			Assert.Equal(new[] { "Status 1", "Status 1", "Status 3" }, Fetch(select, 1));
		}

		// SQL_ATTR_PARAM_BIND_OFFSET_PTR and SQL_ATTR_ROW_BIND_OFFSET_PTR: the offset they point to is added to the bound data and length addresses.
		[Fact]
		public void BindOffsetsMoveTheBoundAddresses()
		{
			IntPtr stmt = Alloc(3, Connect()), offset = Marshal.AllocHGlobal(8), buffer = Marshal.AllocHGlobal(256), lengths = Marshal.AllocHGlobal(256);
			for (int i = 0; i <= 2; i++)
			{
				byte[] name = Encoding.ASCII.GetBytes((i == 0 ? "Not Offset" : "Offset " + i) + "\0");
				Marshal.Copy(name, 0, buffer + 64 * i, name.Length);
				Marshal.WriteInt64(lengths, 64 * i, -3);
			}
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 17, offset, 0)); // SQL_ATTR_PARAM_BIND_OFFSET_PTR
			Assert.Equal(0, driver.SQLBindParameter(stmt, 1, 1, 1, 12, 41, 0, buffer, 16, lengths));
			Assert.Equal(0, driver.SQLPrepare(stmt, Text("INSERT INTO Customers (Name) VALUES (?)"), -3));
			for (int i = 1; i <= 2; i++)
			{
				Marshal.WriteInt64(offset, 64 * i);
				Assert.Equal(0, driver.SQLExecute(stmt));
			}

			IntPtr rows = Marshal.AllocHGlobal(256), rowLengths = Marshal.AllocHGlobal(256);
			Marshal.Copy(new byte[256], 0, rows, 256);
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers WHERE Name LIKE '%Offset%'"), -3));
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 23, offset, 0)); // SQL_ATTR_ROW_BIND_OFFSET_PTR
			Assert.Equal(0, driver.SQLBindCol(stmt, 1, 1, rows, 16, rowLengths));
			for (int i = 1; i <= 2; i++)
			{
				Marshal.WriteInt64(offset, 64 * i);
				Assert.Equal(0, driver.SQLFetch(stmt));
				Assert.Equal("Offset " + i, Marshal.PtrToStringAnsi(rows + 64 * i));
				Assert.Equal(8, Marshal.ReadInt64(rowLengths, 64 * i));
			}
			Assert.Equal("Offset 1", Marshal.PtrToStringAnsi(rows + 64));
			Assert.Equal(0, Marshal.ReadByte(rows)); // nothing at the bound address itself
			Assert.Equal(100, driver.SQLFetch(stmt));
		}

		// Data at execution over two parameter sets: each set asks for its own data (the token is that set's element); SQLCancel ends the data still owed.
		[Fact]
		public void DataAtExecutionAsksEachSet()
		{
			IntPtr stmt = Alloc(3, Connect()), token = Marshal.AllocHGlobal(8), lengths = Marshal.AllocHGlobal(16);
			Marshal.WriteInt64(lengths, -2); // SQL_DATA_AT_EXEC in both sets
			Marshal.WriteInt64(lengths, 8, -2);
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 22, new IntPtr(2), 0)); // SQL_ATTR_PARAMSET_SIZE
			Assert.Equal(0, driver.SQLBindParameter(stmt, 1, 1, 1, 12, 41, 0, new IntPtr(1000), 16, lengths));
			Assert.Equal(0, driver.SQLPrepare(stmt, Text("INSERT INTO Customers (Name) VALUES (?)"), -3));
			Assert.Equal(99, driver.SQLExecute(stmt)); // SQL_NEED_DATA
			for (int set = 0; set < 2; set++)
			{
				Assert.Equal(99, driver.SQLParamData(stmt, token));
				Assert.Equal(1000 + 16 * set, Marshal.ReadInt64(token));
				Assert.Equal(0, driver.SQLPutData(stmt, Text("Two Sets " + (set + 1)), -3));
			}
			Assert.Equal(0, driver.SQLParamData(stmt, token));

			Assert.Equal(99, driver.SQLExecute(stmt));
			Assert.Equal(99, driver.SQLParamData(stmt, token));
			Assert.Equal(0, driver.SQLCancel(stmt));
			Assert.Equal(-1, driver.SQLPutData(stmt, Text("Two Sets 3"), -3));
			Assert.StartsWith("HY010", Diagnostic(3, stmt));
			Assert.Equal(-1, driver.SQLParamData(stmt, token));
			Assert.StartsWith("HY010", Diagnostic(3, stmt));
			Assert.Equal(0, driver.SQLSetStmtAttr(stmt, 22, new IntPtr(1), 0));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("SELECT Name FROM Customers WHERE Name LIKE 'Two Sets%'"), -3));
			Assert.Equal(new[] { "Two Sets 1", "Two Sets 2" }, Fetch(stmt, 1));
		}

		// A prepared SELECT is described before SQLExecute; a timestamp is SQL_DATETIME with code 3, wide text has 2 bytes a character.
		[Fact]
		public void PreparedSelectIsDescribedBeforeItRuns()
		{
			IntPtr stmt = Alloc(3, Connect()), number = Marshal.AllocHGlobal(8), name = Marshal.AllocHGlobal(64), shorts = Marshal.AllocHGlobal(32);
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("INSERT INTO Customers (Name) VALUES ('Described A')"), -3));
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text("INSERT INTO Customers (Name) VALUES ('Described B')"), -3));
			Assert.Equal(0, driver.SQLPrepare(stmt, Text("SELECT Name, TimeCreated FROM Customers WHERE Name = ?"), -3));
			Assert.Equal(0, driver.SQLNumResultCols(stmt, number));
			Assert.Equal(2, Marshal.ReadInt16(number));
			Assert.Equal(0, driver.SQLDescribeCol(stmt, 1, name, 64, shorts, shorts + 2, shorts + 8, shorts + 16, shorts + 18));
			Assert.Equal("Name", Marshal.PtrToStringAnsi(name));
			Assert.Equal(-9, Marshal.ReadInt16(shorts + 2)); // SQL_WVARCHAR
			Assert.Equal(41, Marshal.ReadInt64(shorts + 8));
			foreach (var field in new[] { new[] { 1, 1003, 41 }, new[] { 1, 1013, 82 }, new[] { 2, 2, 93 }, new[] { 2, 1002, 9 }, new[] { 2, 1007, 3 } })
			{
				Assert.Equal(0, driver.SQLColAttribute(stmt, (ushort)field[0], (ushort)field[1], IntPtr.Zero, 0, IntPtr.Zero, number));
				Assert.Equal(field[2], Marshal.ReadInt64(number));
			}
			Assert.Equal(-1, driver.SQLFetch(stmt));
			Assert.StartsWith("24000", Diagnostic(3, stmt));
			foreach (string value in new[] { "Described B", "Described A" })
			{
				Assert.Equal(0, driver.SQLBindParameter(stmt, 1, 1, 1, 12, 41, 0, Text(value), 0, IntPtr.Zero));
				Assert.Equal(0, driver.SQLExecute(stmt));
				Assert.Equal(new[] { value }, Fetch(stmt, 1));
			}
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
