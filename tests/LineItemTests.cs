using System;
using System.Linq;
using rqo240H;
using Xunit;

namespace Tests
{
	// The line item tables and views of 006 (scripts with object type LineItem, ExecutorBase.b) run through ScriptProvider, the executors and
	// the parents' operations against stubs/QuickBooks.
	public class LineItemTests : IClassFixture<OdbcTests.StandIn>
	{
		readonly ScriptProvider provider;

		public LineItemTests(OdbcTests.StandIn quickBooks)
		{
			provider = new ScriptProvider(new ProviderConnection(quickBooks.Values()), null);
		}

		StatementResult Run(string sql)
		{
			return provider.Execute(new StatementCommand(sql), new ParameterValues(), 0);
		}

		// The rows of a result as column name → value.
		System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> Rows(string sql)
		{
			StatementResult result = Run(sql);
			return result.Rows.Select(r => result.Columns.Select((c, i) => new { c.Name, Value = r[i] }).ToDictionary(v => v.Name, v => v.Value)).ToList();
		}

		// An INSERT without the parent's id adds the invoice with its line; with it, the line goes onto the invoice (the
		// lines it has are kept); an id invoice|line reads, changes and deletes that line alone.
		[Fact]
		public void InvoiceLineItemsRoundTrip()
		{
			Assert.Equal(1, Run("INSERT INTO InvoiceLineItems (CustomerName, ReferenceNumber, ItemName, ItemQuantity, ItemRate) VALUES ('Acme', 'INV-1', 'Widget', 2, 10)").AffectedRows);
			string invoice = (string)Rows("SELECT InvoiceId, ReferenceNumber FROM InvoiceLineItems").Single(r => (string)r["ReferenceNumber"] == "INV-1")["InvoiceId"];
			Assert.Equal(1, Run("INSERT INTO InvoiceLineItems (InvoiceId, ItemName, ItemQuantity, ItemRate) VALUES ('" + invoice + "', 'Gadget', 1, 5)").AffectedRows);
			var lines = Rows("SELECT * FROM InvoiceLineItems").Where(r => (string)r["InvoiceId"] == invoice).ToList();
			Assert.Equal(new[] { "Widget", "Gadget" }, lines.Select(r => r["ItemName"]));
			Assert.Equal(new[] { "2", "1" }, lines.Select(r => r["ItemQuantity"]));
			Assert.All(lines, r => Assert.Equal(invoice + "|" + r["ItemLineId"], r["ID"]));
			Assert.All(lines, r => Assert.Equal("Acme", r["CustomerName"]));

			Assert.Equal(1, Run("INSERT INTO InvoiceLineItems (InvoiceId, ItemName, ItemDescription) VALUES ('" + invoice + "', 'Gizmo', 'third')").AffectedRows);
			lines = Rows("SELECT ID, ItemName FROM InvoiceLineItems").Where(r => ((string)r["ID"]).StartsWith(invoice + "|")).ToList();
			Assert.Equal(new[] { "Widget", "Gadget", "Gizmo" }, lines.Select(r => r["ItemName"]));
			string third = (string)lines[2]["ID"];
			Assert.Equal(new object[] { "Gizmo", "third", third }, Run("SELECT ItemName, ItemDescription, ID FROM InvoiceLineItems WHERE ID = '" + third + "'").Rows.Single());

			Assert.Equal(1, Run("UPDATE InvoiceLineItems SET ItemQuantity = 9 WHERE ID = '" + lines[1]["ID"] + "'").AffectedRows);
			Assert.Equal(1, Run("DELETE FROM InvoiceLineItems WHERE ID = '" + lines[0]["ID"] + "'").AffectedRows);
			lines = Rows("SELECT ID, ItemName, ItemQuantity FROM InvoiceLineItems").Where(r => ((string)r["ID"]).StartsWith(invoice + "|")).ToList();
			Assert.Equal(new[] { "Gadget", "Gizmo" }, lines.Select(r => r["ItemName"]));
			Assert.Equal("9", lines[0]["ItemQuantity"]);
			Assert.Throws<OperationFailedException>(() => Run("DELETE FROM InvoiceLineItems WHERE ID = '" + invoice + "|NOLINE'"));
		}

		// A payment applied to an invoice and a bill payment applied to a bill show as their AppliedTo rows and as the
		// linked transactions of the invoice (its own search) and of the bill (the generic search).
		[Fact]
		public void LinkedTransactionsShowThePaymentsApplied()
		{
			Run("INSERT INTO InvoiceLineItems (CustomerName, ReferenceNumber, ItemName, ItemQuantity, ItemRate) VALUES ('Bolt', 'INV-2', 'Widget', 3, 5)");
			string invoice = (string)Rows("SELECT InvoiceId, ReferenceNumber FROM InvoiceLineItems").Single(r => (string)r["ReferenceNumber"] == "INV-2")["InvoiceId"];
			Assert.Equal(1, Run("INSERT INTO ReceivePaymentsAppliedTo (CustomerName, Amount, AppliedToRefId, AppliedToPaymentAmount) VALUES ('Bolt', 15, '" + invoice + "', 15)").AffectedRows);
			var applied = Rows("SELECT * FROM ReceivePaymentsAppliedTo").Single(r => (string)r["AppliedToRefId"] == invoice);
			Assert.Equal("Invoice", applied["AppliedToTxnType"]);
			Assert.Equal("INV-2", applied["AppliedToReferenceNumber"]);
			Assert.Equal("15.00", applied["AppliedToPaymentAmount"]);
			string payment = (string)applied["ReceivePaymentId"];
			var linked = Rows("SELECT * FROM InvoiceLinkedTransactions").Single(r => (string)r["InvoiceId"] == invoice);
			Assert.Equal(invoice + "|" + payment, linked["ID"]);
			Assert.Equal(new object[] { payment, "ReceivePayment", "AMTTYPE", "-15.00" }, new[] { linked["LinkedTxnId"], linked["LinkedTxnType"], linked["LinkType"], linked["LinkedTxnAmount"] });

			Run("INSERT INTO BillExpenseItems (VendorName, Date, ReferenceNumber, ExpenseAccount, ExpenseAmount) VALUES ('Ven', '2024-03-01', 'B-1', 'Rent', 100)");
			string bill = (string)Rows("SELECT BillId, ReferenceNumber FROM BillExpenseItems").Single(r => (string)r["ReferenceNumber"] == "B-1")["BillId"];
			Run("INSERT INTO BillPaymentChecksAppliedTo (PayeeName, BankAccountName, Date, AppliedToRefId, AppliedToAmount) VALUES ('Ven', 'Checking', '2024-03-05', '" + bill + "', 100)");
			var paid = Rows("SELECT * FROM BillPaymentChecksAppliedTo").Single(r => (string)r["AppliedToRefId"] == bill);
			Assert.Equal(new object[] { "Bill", "B-1", "100.00" }, new[] { paid["AppliedToTxnType"], paid["AppliedToReferenceNumber"], paid["AppliedToAmount"] });
			var billLinked = Rows("SELECT * FROM BillLinkedTransactions").Single(r => (string)r["BillId"] == bill);
			Assert.Equal(new object[] { paid["BillPaymentCheckId"], "BillPaymentCheck", "2024-03-05", "-100.00" },
				new[] { billLinked["LinkedTxnId"], billLinked["LinkedTxnType"], billLinked["LinkedTxnDate"], billLinked["LinkedTxnAmount"] });
		}

		// A bulk INSERT takes rows whose column is empty in the first row and again in the next (here the description).
		[Fact]
		public void BulkInsertTakesLinesWithAnEmptyColumn()
		{
			Run("INSERT INTO InvoiceLineItems (CustomerName, ReferenceNumber, ItemName) VALUES ('Bulkco', 'INV-BULK', 'Widget')");
			string invoice = (string)Rows("SELECT InvoiceId, ReferenceNumber FROM InvoiceLineItems").Single(r => (string)r["ReferenceNumber"] == "INV-BULK")["InvoiceId"];
			Run("INSERT INTO InvoiceLineItems (InvoiceId, ItemName) VALUES ('" + invoice + "', 'Widget')");
			Run("INSERT INTO InvoiceLineItems (CustomerName, ItemName, ItemDescription) SELECT CustomerName, ItemName, ItemDescription FROM InvoiceLineItems WHERE InvoiceId = '" + invoice + "'");
			Assert.Equal("Widget", Rows("SELECT * FROM InvoiceLineItems").Single(r => (string)r["CustomerName"] == "Bulkco" && (string)r["InvoiceId"] != invoice)["ItemName"]);
		}

		// DeletedTransactions lists the deleted transactions of the type asked for, or of every type.
		[Fact]
		public void DeletedTransactionsListADeletedInvoice()
		{
			Run("INSERT INTO InvoiceLineItems (CustomerName, ReferenceNumber, ItemName) VALUES ('Acme', 'INV-GONE', 'Widget')");
			string invoice = (string)Rows("SELECT InvoiceId, ReferenceNumber FROM InvoiceLineItems").Single(r => (string)r["ReferenceNumber"] == "INV-GONE")["InvoiceId"];
			Assert.Equal(1, Run("DELETE FROM Invoices WHERE ID = '" + invoice + "'").AffectedRows);
			var deleted = Rows("SELECT * FROM DeletedTransactions WHERE TxnDelType = 'Invoice'").Single(r => (string)r["ID"] == invoice);
			Assert.Equal("Invoice", deleted["TxnDelType"]);
			Assert.Equal("INV-GONE", deleted["ReferenceNumber"]);
			Assert.NotNull(deleted["TimeDeleted"]);
			Assert.Empty(Run("SELECT * FROM DeletedTransactions WHERE TxnDelType = 'Bill'").Rows);
			Assert.Equal("INV-GONE", Rows("SELECT ID, ReferenceNumber FROM DeletedTransactions").Single(r => (string)r["ID"] == invoice)["ReferenceNumber"]);
		}
	}
}
