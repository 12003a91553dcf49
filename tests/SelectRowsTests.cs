using System;
using System.Collections.Generic;
using System.Linq;
using rqo240H;
using Xunit;

namespace Tests
{
	// SELECT through ScriptProvider, the scripts, bWb and the operations against stubs/QuickBooks: just the rows that match, with
	// their own values.
	public class SelectRowsTests : IClassFixture<OdbcTests.StandIn>
	{
		readonly ProviderConnection connection;
		readonly ScriptProvider provider;
		readonly OdbcTests.StandIn quickBooks;

		public SelectRowsTests(OdbcTests.StandIn quickBooks)
		{
			this.quickBooks = quickBooks;
			connection = new ProviderConnection(quickBooks.Values());
			provider = new ScriptProvider(connection, null);
		}

		StatementResult Run(string sql)
		{
			return provider.Execute(new StatementCommand(sql), new ParameterValues(), 0);
		}

		static string[][] Values(StatementResult result)
		{
			return result.Rows.Select(r => r.Select(v => (string)v).ToArray()).ToArray();
		}

		// Conditions and ORDER BY that no qbXML filter carries are applied to the returned rows; TOP counts after them.
		[Fact]
		public void WhereAndOrderByApplyToTheRows()
		{
			foreach (string name in new[] { "A", "B", "C" })
				Run("INSERT INTO Customers (Name, Phone) VALUES ('" + name + "', '" + (name[0] - 'A' + 1) + "')");
			Assert.Equal(new[] { new[] { "C" }, new[] { "B" } }, Values(Run("SELECT Name FROM Customers WHERE Phone >= '2' ORDER BY Name DESC")));
			Assert.Equal(new[] { new[] { "C" }, new[] { "A" } }, Values(Run("SELECT Name FROM Customers WHERE Phone IN ('1', '3') ORDER BY Phone DESC")));
			Assert.Equal(new[] { new[] { "B" } }, Values(Run("SELECT TOP 1 Name FROM Customers WHERE Phone <> '3' ORDER BY Phone DESC")));
		}

		// What OR joins narrows no request: the rows of either side, across one column and across two.
		[Fact]
		public void OrGivesTheRowsOfEitherSide()
		{
			foreach (string name in new[] { "Or1", "Or2", "Or3" })
				Run("INSERT INTO Customers (Name, Phone) VALUES ('" + name + "', '90" + name[2] + "')");
			Assert.Equal(new[] { new[] { "Or1" }, new[] { "Or2" } }, Values(Run("SELECT Name FROM Customers WHERE Name = 'Or1' OR Name = 'Or2'")));
			Assert.Equal(new[] { new[] { "Or1" }, new[] { "Or3" } }, Values(Run("SELECT Name FROM Customers WHERE Name = 'Or1' OR Phone = '903'")));
		}

		// WHERE and ORDER BY read the columns they name whether the select list names them or not.
		[Fact]
		public void FilterAndOrderOnColumnsNotSelected()
		{
			Run("INSERT INTO Checks (PayeeName, AccountName, Date, ReferenceNumber, ItemName, ItemQuantity, ItemAmount) VALUES ('P1', 'Bank', '2030-01-07', 'CK-1', 'Toner', 1, 20)");
			string check = (string)Run("SELECT ID, ReferenceNumber FROM Checks").Rows.Single(r => (string)r[1] == "CK-1")[0];
			Run("INSERT INTO CheckLineItems (CheckId, ItemName, ItemAmount) VALUES ('" + check + "', 'Paper', 5)");
			Run("INSERT INTO CheckLineItems (CheckId, ItemName, ItemAmount) VALUES ('" + check + "', 'Ink', 12)");
			Assert.Equal(new[] { new[] { "Toner" } }, Values(Run("SELECT ItemName FROM CheckLineItems WHERE ItemName = 'Toner' AND CheckId = '" + check + "'")));
			Assert.Equal(new[] { new[] { "Toner" }, new[] { "Ink" }, new[] { "Paper" } }, Values(Run("SELECT ItemName FROM CheckLineItems WHERE CheckId = '" + check + "' ORDER BY ItemAmount DESC")));
		}

		// The statement's inputs (its col = value criteria, the script's settings) are not written over the returned rows.
		[Fact]
		public void RowsKeepTheirOwnValues()
		{
			Run("INSERT INTO Vendors (Name, Phone) VALUES ('V1', '71')");
			Run("INSERT INTO Vendors (Name, Phone) VALUES ('V2', '72')");
			Assert.Equal(new[] { new[] { "V2", "72" } }, Values(Run("SELECT Name, Phone FROM Vendors WHERE Phone = '72'")));
			Run("INSERT INTO OtherNames (Name) VALUES ('Rep Person')");
			Run("INSERT INTO SalesReps (Initial, EntityName) VALUES ('RP', 'Rep Person')");
			Assert.Equal(new[] { new[] { "RP", "Rep Person" } }, Values(Run("SELECT Initial, EntityName FROM SalesReps")));
		}

		// A TxnDate range (no column of these tables, so only the request can apply it) reaches the transaction searches
		// and the Transactions count.
		[Fact]
		public void TxnDateRangeReachesTheRequest()
		{
			Run("INSERT INTO Bills (VendorName, Date, ReferenceNumber) VALUES ('V1', '2024-01-10', 'B-1')");
			Run("INSERT INTO Bills (VendorName, Date, ReferenceNumber) VALUES ('V2', '2024-03-15', 'B-2')");
			Run("INSERT INTO Estimates (CustomerName, Date, ReferenceNumber, ItemName, ItemQuantity) VALUES ('A', '2024-01-05', 'E-1', 'Widget', 1)");
			Run("INSERT INTO Estimates (CustomerName, Date, ReferenceNumber, ItemName, ItemQuantity) VALUES ('B', '2024-02-05', 'E-2', 'Widget', 2)");
			Assert.Equal(new[] { new[] { "B-2" } }, Values(Run("SELECT ReferenceNumber FROM Bills WHERE TxnDate >= '2024-02-01'")));
			Assert.Equal(new[] { new[] { "E-2" } }, Values(Run("SELECT ReferenceNumber FROM Estimates WHERE TxnDate >= '2024-02-01'")));
			Assert.Equal(new[] { new[] { "E-1" }, new[] { "B-1" } }, Values(Run("SELECT ReferenceNumber FROM Transactions WHERE TxnDate <= '2024-02-01' ORDER BY ReferenceNumber DESC")));
			Assert.Equal("2", Convert.ToString(Run("SELECT COUNT(*) FROM Transactions WHERE Date <= '2024-02-01'").Rows.Single()[0]));
			Assert.Equal("1", Convert.ToString(Run("SELECT COUNT(*) FROM Transactions WHERE Date >= '2024-02-01' AND Date < '2024-03-01'").Rows.Single()[0]));
		}

		// With a page size the SELECT runs the search again from each page's mark until the last: all rows come back.
		[Fact]
		public void PagedSelectGivesAllRows()
		{
			Run("INSERT INTO Estimates (CustomerName, ReferenceNumber, ItemName, ItemQuantity) VALUES ('A', 'PG-1', 'Widget', 1)");
			Run("INSERT INTO Estimates (CustomerName, ReferenceNumber, ItemName, ItemQuantity) VALUES ('A', 'PG-2', 'Widget', 2)");
			var settings = new Dictionary<string, string>(quickBooks.Values()) { { "PageSize", "1" } };
			StatementResult paged = new ScriptProvider(new ProviderConnection(settings), null).Execute(new StatementCommand("SELECT ReferenceNumber FROM Estimates"), new ParameterValues(), 0);
			Assert.True(paged.Rows.Count >= 2);
			Assert.Equal(Values(Run("SELECT ReferenceNumber FROM Estimates")), Values(paged));
		}

		// Runs the registry's operation with the inputs given (name, value…) on this connection and gives its rows.
		List<AttributeBag> RunOperation(string operation, params string[] inputs)
		{
			AttributeBag input = RowFactory.NewRow();
			for (int i = 0; i < inputs.Length; i += 2) input.Set(inputs[i], inputs[i + 1]);
			OperationContext context = new OperationContext(input);
			context.SetObject("connection", connection);
			ConnectionAttributes.Add(context, input);
			ExecutorBase.registry.Create(operation).Run(context);
			return context.Rows();
		}

		// The Customer get (qbGetCustomer) writes no row when QuickBooks answers "no match": by ID, after a DELETE, by name.
		[Fact]
		public void GetWithNoMatchWritesNoRow()
		{
			Run("INSERT INTO Customers (Name) VALUES ('Gone')");
			string id = (string)Run("SELECT ID FROM Customers WHERE Name = 'Gone'").Rows.Single()[0];
			Func<string, string, List<AttributeBag>> get = (key, value) => RunOperation("qbGetCustomer", key, value);
			Assert.Equal("Gone", get("id", id).Single().Get("name"));
			Run("DELETE FROM Customers WHERE ID = '" + id + "'");
			Assert.Empty(get("id", id));
			Assert.Empty(get("id", "NOPE-1"));
			Assert.Empty(get("name", "Nobody"));
		}

		// The deleted items' search (GlG) asks for each item type in turn; maxresults holds for the whole search.
		[Fact]
		public void DeletedItemsKeepToMaxResults()
		{
			foreach (string type in new[] { "Inventory", "Service" })
			{
				Run("INSERT INTO Items (Name, Type) VALUES ('Gone " + type + "', '" + type + "')");
				Run("DELETE FROM Items WHERE ID = '" + (string)Run("SELECT ID FROM Items WHERE Name = 'Gone " + type + "'").Rows.Single()[0] + "'");
			}
			Assert.Single(RunOperation("qbSearchDeletedEntities", "deltype", "Item", "maxresults", "1"));
		}
	}
}
