using System;
using System.Linq;
using rqo240H;
using Xunit;

namespace Tests
{
	// INSERT, UPDATE and DELETE through the SQL engine (ScriptProvider, the table scripts, the executors, the registry) to each
	// table's operation and stubs/QuickBooks, read back by ID.
	public class WriteStatementsTests : IClassFixture<OdbcTests.StandIn>
	{
		readonly ScriptProvider provider;

		public WriteStatementsTests(OdbcTests.StandIn quickBooks)
		{
			provider = new ScriptProvider(new ProviderConnection(quickBooks.Values()), null);
		}

		StatementResult Run(string sql)
		{
			return provider.Execute(new StatementCommand(sql), new ParameterValues(), 0);
		}

		object[] Row(string columns, string table, string id)
		{
			return Run("SELECT " + columns + " FROM " + table + " WHERE ID = '" + id + "'").Rows.Single();
		}

		string NewId(string table, string name)
		{
			return (string)Run("SELECT ID, Name FROM " + table).Rows.Single(r => (string)r[1] == name)[0];
		}

		// Items: the add (qbAddItem) sends the request of the type given.
		[Fact]
		public void ItemInsertKeepsTheTypeOfEachItem()
		{
			Assert.Equal(1, Run("INSERT INTO Items (Name, Type) VALUES ('Hour', 'Service')").AffectedRows);
			Assert.Equal(1, Run("INSERT INTO Items (Name, Type, IsActive) VALUES ('Nail', 'NonInventory', 'false')").AffectedRows);
			Assert.Equal(new object[] { "Hour", "Service", "true" }, Row("Name, Type, IsActive", "Items", NewId("Items", "Hour")));
			Assert.Equal(new object[] { "Nail", "NonInventory", "false" }, Row("Name, Type, IsActive", "Items", NewId("Items", "Nail")));
		}

		// Items: the add (qbAddItem) sends the account, price and description; the update (qbUpdateItem) renames.
		[Fact]
		public void ItemInsertCarriesItsAccountAndPriceAndUpdateRenamesIt()
		{
			Assert.Equal(1, Run("INSERT INTO Items (Name, Type, AccountName, Price, Description) VALUES ('Consulting', 'Service', 'Sales', 100, 'Hourly')").AffectedRows);
			Assert.Equal(1, Run("INSERT INTO Items (Name, Type, AccountName, Price) VALUES ('Gizmo', 'NonInventory', 'Other Income', 7.5)").AffectedRows);
			string id = NewId("Items", "Gizmo");
			Assert.Equal(new object[] { "Sales", "100", "Hourly" }, Row("AccountName, Price, Description", "Items", NewId("Items", "Consulting")));
			Assert.Equal(new object[] { "Other Income", "7.5" }, Row("AccountName, Price", "Items", id));
			Assert.Equal(1, Run("UPDATE Items SET Name = 'Gizmo2' WHERE ID = '" + id + "'").AffectedRows);
			Assert.Equal(new object[] { "Gizmo2", "Other Income", "7.5" }, Row("Name, AccountName, Price", "Items", id));
		}

		// Bill payments by credit card: the payment method outlives the query that precedes an update or a delete, so the
		// update meets the component's rule for credit card payments (no BillPaymentCheckMod for another object) and the
		// delete removes the credit card payment.
		[Fact]
		public void CreditCardBillPaymentUpdateAndDeleteKeepThePaymentMethod()
		{
			Assert.Equal(1, Run("INSERT INTO BillPaymentCreditCards (PayeeName, CreditCardName, ReferenceNumber, Memo, AppliedToRefId, AppliedToAmount) VALUES ('Acme', 'Visa', 'CC-7', 'first', 'B-1', '20')").AffectedRows);
			string id = (string)Run("SELECT ID, ReferenceNumber FROM BillPaymentCreditCards").Rows.Single(r => (string)r[1] == "CC-7")[0];
			Exception refused = Assert.ThrowsAny<Exception>(() => Run("UPDATE BillPaymentCreditCards SET Memo = 'second' WHERE ID = '" + id + "'"));
			Assert.Contains("Updates are only allowed for the 'Check' PaymentMethod.", refused.Message);
			Assert.Equal(new object[] { "first", "Visa" }, Row("Memo, CreditCardName", "BillPaymentCreditCards", id));
			Assert.Equal(1, Run("DELETE FROM BillPaymentCreditCards WHERE ID = '" + id + "'").AffectedRows);
			Assert.DoesNotContain(Run("SELECT ID FROM BillPaymentCreditCards").Rows, r => (string)r[0] == id);
		}

		// Vendors: the add (VendorAdd70) and the update (Guu) read CompanyName and the Address* columns.
		[Fact]
		public void VendorCompanyNameAndAddressReachTheAddAndTheUpdate()
		{
			Assert.Equal(1, Run("INSERT INTO Vendors (Name, CompanyName, AddressLine1, AddressCity) VALUES ('Supplier A', 'Acme Co', '1 Main St', 'Springfield')").AffectedRows);
			Assert.Equal(1, Run("INSERT INTO Vendors (Name, CompanyName) VALUES ('Supplier B', 'Beta Ltd')").AffectedRows);
			string id = NewId("Vendors", "Supplier A");
			Assert.Equal(new object[] { "Acme Co", "1 Main St", "Springfield" }, Row("CompanyName, AddressLine1, AddressCity", "Vendors", id));
			Assert.Equal("Beta Ltd", Row("CompanyName", "Vendors", NewId("Vendors", "Supplier B"))[0]);
			Assert.Equal(1, Run("UPDATE Vendors SET CompanyName = 'Acme Inc' WHERE ID = '" + id + "'").AffectedRows);
			Assert.Equal("Acme Inc", Row("CompanyName", "Vendors", id)[0]);
		}
	}
}
