using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using rqo240H;
using Xunit;
using ZenraRa;

namespace Tests
{
	// The parts the driver finds beside it: the QuickBooks POS module (004) behind a POS connection's table scripts, and
	// 002's operations behind the driver's procedures and its check add. Run through the ODBC entry against stubs/QuickBooks.
	public class PartsJoinTests : OdbcCalls
	{
		// Runs a statement: its rows (each cell as text, null for NULL), or the rows it changed as one cell.
		List<string[]> Run(IntPtr dbc, string sql)
		{
			IntPtr stmt = Alloc(3, dbc), count = Marshal.AllocHGlobal(8), value = Marshal.AllocHGlobal(256), length = Marshal.AllocHGlobal(8);
			Marshal.WriteInt64(count, 0);
			Assert.Equal(0, driver.SQLExecDirect(stmt, Text(sql), -3));
			var rows = new List<string[]>();
			Assert.Equal(0, driver.SQLNumResultCols(stmt, count));
			int columns = Marshal.ReadInt16(count);
			if (columns == 0)
			{
				Assert.Equal(0, driver.SQLRowCount(stmt, count));
				rows.Add(new[] { Marshal.ReadInt64(count).ToString() });
			}
			while (columns > 0 && driver.SQLFetch(stmt) == 0)
				rows.Add(Enumerable.Range(1, columns).Select(i =>
				{
					Assert.Equal(0, driver.SQLGetData(stmt, (ushort)i, 1, value, 256, length));
					return Marshal.ReadInt64(length) == -1 ? null : Marshal.PtrToStringAnsi(value);
				}).ToArray());
			driver.SQLFreeHandle(3, stmt);
			return rows;
		}

		// A connection with the POS builder's keys runs 004's table scripts: the dispatcher QBPOSAdoProcedure, given the language
		// service, sends (QBPOSSendData) and reads (QBPOSReceiveData, page by page) ItemInventory records in QBPOSXML.
		[Fact]
		public void PosConnectionServesItemInventoryThroughTheDispatcher()
		{
			using (var stub = new PosStub())
			{
				IntPtr dbc = Connect("URL=http://127.0.0.1:" + stub.Port + ";User=u;Password=p;QBPOS Version=11;Pagesize=1");
				Assert.Equal("true", Run(dbc, "EXEC TestConnection").Single()[0]);
				Assert.Equal("1", Run(dbc, "INSERT INTO ItemInventory (Desc1, Price1) VALUES ('Widget', 5)").Single()[0]);
				Assert.Equal("1", Run(dbc, "INSERT INTO ItemInventory (Desc1, Price1, ALU) VALUES ('Gadget', 7.5, 'G-1')").Single()[0]);
				Assert.Empty(Run(dbc, "SELECT ListID FROM ItemInventory WHERE Desc1 LIKE 'Sprocket%'"));

				// One item a page: the filtered query goes on from rows@next until the last page.
				var found = Run(dbc, "SELECT ListID, Desc1 FROM ItemInventory WHERE Desc1 LIKE '%get'");
				Assert.Equal(new[] { "Widget", "Gadget" }, found.Select(r => r[1]));
				string widget = found[0][0], gadget = found[1][0];
				Assert.Equal(new[] { "Gadget", "7.5", "G-1" }, Run(dbc, "SELECT Desc1, Price1, ALU FROM ItemInventory WHERE ListID = '" + gadget + "'").Single());

				Assert.Equal("1", Run(dbc, "UPDATE ItemInventory SET Price1 = 8, Desc2 = 'blue' WHERE ListID = '" + gadget + "'").Single()[0]);
				Assert.Equal(new[] { "Gadget", "blue", "8" }, Run(dbc, "SELECT Desc1, Desc2, Price1 FROM ItemInventory WHERE ListID = '" + gadget + "'").Single());
				// COUNT(*) counts the records the pages gave; a delete reports the record it removed.
				Assert.Equal("2", Run(dbc, "SELECT COUNT(*) FROM ItemInventory").Single()[0]);
				Assert.Equal("1", Run(dbc, "DELETE FROM ItemInventory WHERE ListID = '" + widget + "'").Single()[0]);
				Assert.Equal(new[] { gadget }, Run(dbc, "SELECT ListID FROM ItemInventory").Select(r => r[0]));
				Assert.Equal("1", Run(dbc, "SELECT COUNT(*) FROM ItemInventory").Single()[0]);
			}
		}

		// A POS query asks for the columns its WHERE and ORDER BY name as well as the selected ones.
		[Fact]
		public void PosFilterAndOrderOnColumnsNotSelected()
		{
			using (var stub = new PosStub())
			{
				IntPtr dbc = Connect("URL=http://127.0.0.1:" + stub.Port + ";User=u;Password=p;QBPOS Version=11");
				foreach (string item in new[] { "'Green', 'G-1', 5", "'Red', 'R-1', 9", "'Blue', 'B-1', 7" })
					Run(dbc, "INSERT INTO ItemInventory (Desc1, ALU, Price1) VALUES (" + item + ")");
				Assert.Equal(new[] { "Green" }, Run(dbc, "SELECT Desc1 FROM ItemInventory WHERE ALU = 'G-1'").Select(r => r[0]));
				Assert.Equal(new[] { "Red", "Blue", "Green" }, Run(dbc, "SELECT Desc1 FROM ItemInventory ORDER BY Price1 DESC").Select(r => r[0]));
			}
		}

		// On an ordinary connection the driver's procedures run 002's SQL operations (adoExecuteQuery…) and its check add
		// (qbAddCheck) is 002's, which sends the item lines.
		[Fact]
		public void DriverProceduresAndCheckAddRunThe002Operations()
		{
			using (var stub = new PosStub())
			{
				IntPtr dbc = Connect("URL=http://127.0.0.1:" + stub.Port + ";User=u;Password=p");
				Assert.Equal("1", Run(dbc, "INSERT INTO Checks (AccountName, PayeeName, Date, Memo, ItemName#1, ItemQuantity#1, ItemName#2, ItemQuantity#2) " +
					"VALUES ('Checking', 'Office Depot', '2026-12-01', 'supplies', 'Toner', 2, 'Paper', 5)").Single()[0]);
				Assert.Equal(new[] { "supplies", "Toner", "2" }, Run(dbc, "EXEC ExecuteQuery @query = 'SELECT Memo, ItemName, ItemQuantity FROM Checks'").Single());
				// Both item lines went to QuickBooks: the check search gives them as itemname values 0 and 1.
				var search = new AttributeBag();
				search.Set("conn", "URL=\"http://127.0.0.1:" + stub.Port + "\" User=\"u\" Password=\"p\"");
				search.Set("connectionguid", Guid.NewGuid().ToString());
				var context = new OperationContext(search);
				context.SetObject("connection", new OperationConnection());
				ExecutorBase.registry.Create("qbSearchCheck").Run(context);
				var check = context.Rows().Single();
				Assert.Equal(new[] { "Toner", "Paper" }, new[] { check.GetAt("itemname", 0), check.GetAt("itemname", 1) });
				Assert.Equal("5", check.GetAt("itemquantity", 1));

				// Parameters by number (in any order) or repeated; the insert gives back the new record; a query with no rows
				// still has its columns.
				var delta = Run(dbc, "EXEC ExecuteStatement @query = 'INSERT INTO Customers (Name, Phone) VALUES (?, ?)', @paramvalue#2 = '555', @paramvalue#1 = 'Delta'").Single();
				var echo = Run(dbc, "EXEC ExecuteStatement @query = 'INSERT INTO Customers (Name, Phone) VALUES (?, ?)', @paramvalue = 'Echo', @paramvalue = '666'").Single();
				Assert.Equal(new[] { "1", "Delta", "555" }, new[] { delta[0], delta[5], delta[11] });
				Assert.Equal(new[] { new[] { delta[1], "Delta", "555" }, new[] { echo[1], "Echo", "666" } }, Run(dbc, "SELECT ID, Name, Phone FROM Customers"));
				Assert.Empty(Run(dbc, "EXEC ExecuteQuery @query = 'SELECT Name FROM Customers WHERE Name = ''nobody'''"));
				Assert.Equal("TxnDelType", Run(dbc, "EXEC GetTableColumns @table = 'DeletedTransactions', @listpseudocolumns = 'true'").Single()[0]);

				var columns = Run(dbc, "EXEC GetTableColumns @table = 'Checks'");
				Assert.Equal(new[] { "ID", "string", "True" }, columns.First().Where((c, i) => i == 0 || i == 1 || i == 3));
				Assert.Contains(columns, c => c[0] == "ItemName");
				Assert.Equal("Checks", Run(dbc, "EXEC GetTables @tablename = 'Checks'").Single()[2]);
			}
		}
	}
}
