using System.Collections.Generic;
using System.Linq;
using rqo240H;
using Xunit;

namespace Tests
{
	// UPDATE and DELETE of one line in the line item and expense item tables whose parents' operations read the line
	// actions through OperationBase.LineAt (item_behavior/itemlineid, expensebehavior/expenselineid), through ScriptProvider and the
	// executors against stubs/QuickBooks.
	public class LineActionTests : IClassFixture<OdbcTests.StandIn>
	{
		readonly ScriptProvider provider;

		public LineActionTests(OdbcTests.StandIn quickBooks)
		{
			provider = new ScriptProvider(new ProviderConnection(quickBooks.Values()), null);
		}

		StatementResult Run(string sql)
		{
			return provider.Execute(new StatementCommand(sql), new ParameterValues(), 0);
		}

		// The rows of a table whose ID starts with the record's id, as column name → value.
		List<Dictionary<string, object>> Lines(string table, string record)
		{
			StatementResult result = Run("SELECT * FROM " + table);
			return result.Rows.Select(r => result.Columns.Select((c, i) => new { c.Name, Value = r[i] }).ToDictionary(v => v.Name, v => v.Value))
				.Where(r => ((string)r["ID"]).StartsWith(record + "|")).ToList();
		}

		// Two sales orders of two lines each: a line added, one changed and one deleted on the first; the second keeps
		// its lines. A line ID no line has, and the last line of an order, are refused.
		[Fact]
		public void SalesOrderLinesUpdatedAndDeleted()
		{
			var orders = new List<string>();
			foreach (string number in new[] { "SO-A", "SO-B" })
			{
				Run("INSERT INTO SalesOrderLineItems (CustomerName, ReferenceNumber, ItemName, ItemQuantity) VALUES ('Acme', '" + number + "', 'Widget', 2)");
				string order = (string)Run("SELECT SalesOrderId, ReferenceNumber FROM SalesOrderLineItems").Rows.Single(r => (string)r[1] == number)[0];
				Run("INSERT INTO SalesOrderLineItems (SalesOrderId, ItemName, ItemQuantity) VALUES ('" + order + "', 'Gadget', 3)");
				orders.Add(order);
			}
			var lines = Lines("SalesOrderLineItems", orders[0]);
			var other = Lines("SalesOrderLineItems", orders[1]);
			Assert.Equal(1, Run("INSERT INTO SalesOrderLineItems (SalesOrderId, ItemName, ItemQuantity) VALUES ('" + orders[0] + "', 'Bolt', 4)").AffectedRows);
			Assert.Equal(1, Run("UPDATE SalesOrderLineItems SET ItemQuantity = 9 WHERE ID = '" + lines[1]["ID"] + "'").AffectedRows);
			Assert.Equal(1, Run("DELETE FROM SalesOrderLineItems WHERE ID = '" + lines[0]["ID"] + "'").AffectedRows);

			var now = Lines("SalesOrderLineItems", orders[0]);
			Assert.Equal(new object[] { "Gadget", "Bolt" }, now.Select(r => r["ItemName"]));
			Assert.Equal(new object[] { "9", "4" }, now.Select(r => r["ItemQuantity"]));
			Assert.Equal(lines[1]["ID"], now[0]["ID"]);
			Assert.Equal(other, Lines("SalesOrderLineItems", orders[1]));
			Assert.Throws<OperationFailedException>(() => Run("UPDATE SalesOrderLineItems SET ItemQuantity = 1 WHERE ID = '" + orders[0] + "|NOLINE'"));
			Run("DELETE FROM SalesOrderLineItems WHERE ID = '" + now[1]["ID"] + "'");
			Assert.Throws<OperationFailedException>(() => Run("DELETE FROM SalesOrderLineItems WHERE ID = '" + now[0]["ID"] + "'"));
			Assert.Single(Lines("SalesOrderLineItems", orders[0]));
		}

		// A bill's expense lines are changed and deleted by ExpenseLineId; its item line stays as it was.
		[Fact]
		public void BillExpenseLinesUpdatedAndDeletedKeepItemLines()
		{
			Run("INSERT INTO BillExpenseItems (VendorName, Date, ReferenceNumber, ExpenseAccount, ExpenseAmount) VALUES ('Ven', '2024-03-01', 'B-EXP', 'Rent', 100)");
			string bill = (string)Run("SELECT BillId, ReferenceNumber FROM BillExpenseItems").Rows.Single(r => (string)r[1] == "B-EXP")[0];
			Run("INSERT INTO BillExpenseItems (BillId, ExpenseAccount, ExpenseAmount) VALUES ('" + bill + "', 'Phone', 20)");
			Run("INSERT INTO BillLineItems (BillId, ItemName, ItemQuantity, ItemCost) VALUES ('" + bill + "', 'Widget', 2, 10)");
			var expenses = Lines("BillExpenseItems", bill);
			var items = Lines("BillLineItems", bill);
			Assert.Equal(new object[] { "Rent", "Phone" }, expenses.Select(r => r["ExpenseAccount"]));

			Assert.Equal(1, Run("UPDATE BillExpenseItems SET ExpenseAmount = 150 WHERE ID = '" + expenses[1]["ID"] + "'").AffectedRows);
			Assert.Equal(1, Run("DELETE FROM BillExpenseItems WHERE ID = '" + expenses[0]["ID"] + "'").AffectedRows);
			var now = Lines("BillExpenseItems", bill);
			Assert.Equal(new object[] { expenses[1]["ID"], "Phone", "150" }, new[] { now.Single()["ID"], now.Single()["ExpenseAccount"], now.Single()["ExpenseAmount"] });
			Assert.Equal(items, Lines("BillLineItems", bill));
		}
	}
}
