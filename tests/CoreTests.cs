using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using rqo240H;
using Xunit;

namespace Tests
{
	public class CoreTests
	{
		// An entity's request body is built from its fields in schema order; a required field left unset fails with 201.
		[Fact]
		public void EntityExportKeepsFieldOrderAndRequiresItsFields()
		{
			var payment = new ReceivePayment(null, new object());
			var missing = Assert.Throws<QbxmlException>(() => payment.Export());
			Assert.Contains("Required field Customer not specified.", missing.Message);
			payment.Config("CustomerName=Acme & Sons");
			payment.Config("Amount=10.00");
			string xml = payment.Export();
			Assert.Contains("<ReceivePayment><CustomerRef><FullName>Acme &amp; Sons</FullName></CustomerRef>", xml);
			Assert.True(xml.IndexOf("</CustomerRef>") < xml.IndexOf("<TotalAmount>10.00</TotalAmount>"));
		}

		// Runs an operation as the SQL engine does: its inputs, the connection handed on by name; returns its rows.
		private static AttributeBag[] Run(Operation operation, string conn, params string[] inputs) => Run(operation, new OperationConnection(), conn, inputs);

		private static AttributeBag[] Run(Operation operation, OperationConnection connection, string conn, params string[] inputs)
		{
			var input = new AttributeBag();
			input.Set("conn", conn);
			for (int i = 0; i < inputs.Length; i += 2)
				input.Set(inputs[i], inputs[i + 1]);
			var context = new OperationContext(input);
			context.SetObject("connection", connection);
			operation.Run(context);
			return context.Rows().ToArray();
		}

		// Starts stubs/QuickBooks on a free port and gives the body the connection string for it.
		private static void WithStub(Action<string> body)
		{
			using (var quickBooks = new OdbcTests.StandIn("alice", "secret"))
			{
				body("URL=\"http://127.0.0.1:" + quickBooks.Port + "\" User=\"alice\" Password=\"secret\"");
			}
		}

		// A line rendered for its entity (M) is detached from it again afterwards, the line and each of its fields.
		[Fact]
		public void LineRenderedForAnEntityKeepsNoOwner()
		{
			var line = new ExpenseLine();
			line.SetFieldText("Memo", "rent");
			Assert.Contains("<Memo>rent</Memo>", line.M(new Check(null, new object())));
			Assert.Null(((QbField)line).V());
			Assert.All(((QbFieldGroup)line).o, field => Assert.Null(field.V()));
		}

		// A check's ApplyCheckToTxnId reads back the transaction id written to it.
		[Fact]
		public void CheckApplyToTxnIdReadsBack()
		{
			var check = new Check(null, new object());
			check.Config("ApplyCheckToTxnId=12-345");
			Assert.Equal("12-345", check.Config("ApplyCheckToTxnId"));
		}

		// Price levels: add stores one at stubs/QuickBooks, query by id gives it back as a row, delete removes it.
		[Fact]
		public void PriceLevelOperationsAddQueryAndDelete()
		{
			WithStub(conn =>
			{
				AttributeBag added = Run(new lFP(), conn, "name", "Wholesale", "priceleveltype", "FixedPercentage", "pricelevelfixedpercentage", "-10")[0];
				string id = added.Get("id");
				Assert.False(string.IsNullOrEmpty(id));
				AttributeBag found = Run(new lZj(), conn, "id", id)[0];
				Assert.Equal("Wholesale", found.Get("name"));
				Assert.Equal("-10.00", found.Get("pricelevelfixedpercentage"));
				Assert.Equal("true", Run(new lKh(), conn, "id", id)[0].Get("success"));
				Assert.True(string.IsNullOrEmpty(Run(new lZj(), conn, "id", id)[0].Get("name")));
			});
		}

		// Customers: two adds stored at stubs/QuickBooks, a search with a name filter returns one as a row, a get by full
		// name reads it back (the SQL test runs update and delete through the same operations).
		[Fact]
		public void CustomerOperationsAddSearchAndGetByName()
		{
			WithStub(conn =>
			{
				AttributeBag acme = Run(new QBAddCustomerCmd(), conn, "name", "Acme & Sons", "phone", "555-0100", "billingcity", "Springfield")[0];
				Run(new QBAddCustomerCmd(), conn, "name", "Globex");
				AttributeBag[] found = Run(new Gll(), conn, "name", "Acme", "connectionguid", "q1");
				Assert.Single(found);
				Assert.Equal(acme.Get("id"), found[0].Get("id"));
				Assert.Equal("Springfield", found[0].Get("billingcity"));
				AttributeBag read = Run(new lPe(), conn, "name", "Acme & Sons")[0];
				Assert.Equal(acme.Get("id"), read.Get("id"));
				Assert.Equal("555-0100", read.Get("phone"));
			});
		}

		// An operation refuses an empty required input with its own message before anything is sent.
		[Fact]
		public void OperationRefusesAnEmptyRequiredInput()
		{
			OperationFailedException error = Assert.Throws<OperationFailedException>(() => Run(new lFP(), "URL=\"http://127.0.0.1:1\"", "name", ""));
			Assert.Equal("PriceLevel name is missing.", error.Message);
		}

		// Time tracking takes only the four billable status names (with or without "bs"); any other stops it before sending.
		[Fact]
		public void TimeTrackingRefusesAnUnknownBillableStatus()
		{
			OperationFailedException error = Assert.Throws<OperationFailedException>(() => Run(new TimeTrackingAdd(), "URL=\"http://127.0.0.1:1\"", "billablestatus", "Sometimes"));
			Assert.Equal("Unknown BillableStatus. Please set one of the following: Empty, Billable, NotBillable, HasBeenBilled.", error.Message);
		}

		// Deposits: with outputitem=lineitem each deposit line is a row of its own; delete removes the deposit (TxnDel).
		[Fact]
		public void DepositLinesAreRowsAndDeleteRemovesIt()
		{
			WithStub(conn =>
			{
				AttributeBag[] lines = Run(new QBAddDepositCmd(), conn, "deposittoaccount", "Checking", "itemaccount", "Sales", "itemamount", "100", "outputitem", "lineitem");
				Assert.Single(lines);
				Assert.Equal("Sales", lines[0].Get("itemaccount"));
				Assert.Equal("100.00", lines[0].Get("itemamount"));
				string id = lines[0].Get("id");
				Assert.Equal("true", Run(new DeleteDeposit(), conn, "id", id)[0].Get("success"));
				Assert.True(string.IsNullOrEmpty(Run(new lPD(), conn, "id", id)[0].Get("id")));
			});
		}

		// Deposits: an update that deletes two lines by their ids deletes those two, though the first delete moves the second.
		[Fact]
		public void DepositUpdateDeletesTheLinesItNames()
		{
			WithStub(conn =>
			{
				AttributeBag[] lines = Run(new QBAddDepositCmd(), conn, "deposittoaccount", "Checking", "itemaccount#", "Sales", "itemamount#", "10",
					"itemaccount#", "Rent", "itemamount#", "20", "itemaccount#", "Fees", "itemamount#", "30", "outputitem", "lineitem");
				string id = lines[0].Get("id");
				Run(new GGe(), conn, "id", id, "qbxmlversion", "7.0", "item_behavior#", "DELETE", "itemlineid#", lines[0].Get("itemlineid"),
					"item_behavior#", "DELETE", "itemlineid#", lines[1].Get("itemlineid"));
				Assert.Equal("Fees", Run(new lPD(), conn, "id", id, "outputitem", "lineitem").Single().Get("itemaccount"));
			});
		}

		// Journal entries: a debit and a credit line come back from QuickBooks as the same kind of line they were sent as.
		[Fact]
		public void JournalEntryKeepsDebitAndCreditLines()
		{
			WithStub(conn =>
			{
				string id = Run(new lFM(), conn, "firstdebitaccount", "Cash", "firstdebitamount", "50", "firstcreditaccount", "Sales", "firstcreditamount", "50")[0].Get("id");
				AttributeBag read = Run(new lZW(), conn, "id", id)[0];
				Assert.Equal("Cash", read.Get("firstdebitaccount"));
				Assert.Equal("Sales", read.Get("firstcreditaccount"));
				Assert.Equal("50.00", read.Get("firstcreditamount"));
			});
		}

		// Journal entries: an update that deletes one line and then changes a later one by its lineid changes that line.
		[Fact]
		public void JournalEntryUpdateDeletesALineThenChangesALaterOne()
		{
			WithStub(conn =>
			{
				AttributeBag[] lines = Run(new lFM(), conn, "linetype#", "Debit", "lineaccount#", "Cash", "lineamount#", "50",
					"linetype#", "Credit", "lineaccount#", "Sales", "lineamount#", "30", "linetype#", "Credit", "lineaccount#", "Fees", "lineamount#", "20", "outputitem", "lineitem");
				string id = lines[0].Get("id");
				Run(new GGK(), conn, "id", id, "qbxmlversion", "7.0", "linebehavior#", "DELETE", "lineid#", lines[1].Get("lineid"), "lineamount#", "",
					"linebehavior#", "UPDATE", "lineid#", lines[2].Get("lineid"), "lineamount#", "50");
				AttributeBag[] now = Run(new lZW(), conn, "id", id, "outputitem", "lineitem");
				Assert.Equal(new[] { "Cash", "Fees" }, now.Select(r => r.Get("lineaccount")));
				Assert.Equal(new[] { "50.00", "50.00" }, now.Select(r => r.Get("lineamount")));
			});
		}

		// Journal entries: an update without line behaviours changes the first credit line from the firstcredit inputs.
		[Fact]
		public void JournalEntryUpdateChangesTheFirstCreditLine()
		{
			WithStub(conn =>
			{
				string id = Run(new lFM(), conn, "firstdebitaccount", "Cash", "firstdebitamount", "50", "firstcreditaccount", "Sales", "firstcreditamount", "50")[0].Get("id");
				Run(new GGK(), conn, "id", id, "qbxmlversion", "7.0", "firstcreditaccount", "Fees", "firstcreditamount", "60", "firstcreditmemo", "fee", "firstdebitamount", "60");
				AttributeBag read = Run(new lZW(), conn, "id", id)[0];
				Assert.Equal(new[] { "Fees", "60.00", "fee", "60.00" }, new[] { read.Get("firstcreditaccount"), read.Get("firstcreditamount"), read.Get("firstcreditmemo"), read.Get("firstdebitamount") });
			});
		}

		// Sends one raw qbXML request to stubs/QuickBooks (the records the tests read back).
		private static void Send(string conn, string request)
		{
			var session = new QbxmlSession(new object());
			session.SetConnectionString(conn);
			session.OpenConnection();
			session.SendRequest(session.GetRequestHeader(-1) + request + session.GetRequestFooter());
			session.CloseConnection();
		}

		// Vendors: a get with an id looks the vendor up by its ListID, a get with only a name by its full name.
		[Fact]
		public void VendorGetByIdOrByName()
		{
			WithStub(conn =>
			{
				Send(conn, "<VendorAddRq><VendorAdd><Name>Acme Supply</Name></VendorAdd></VendorAddRq>");
				Send(conn, "<VendorAddRq><VendorAdd><Name>Globex</Name><Phone>555-0101</Phone></VendorAdd></VendorAddRq>");
				AttributeBag byName = Run(new lZR(), conn, "name", "Globex")[0];
				Assert.Equal("555-0101", byName.Get("phone"));
				Assert.Equal("Globex", Run(new lZR(), conn, "id", byName.Get("id"))[0].Get("name"));
			});
		}

		// Items: the type comes from the element QuickBooks answers with and names the update that follows (ItemServiceMod).
		[Fact]
		public void ItemUpdateFollowsTheItemType()
		{
			WithStub(conn =>
			{
				Send(conn, "<ItemServiceAddRq><ItemServiceAdd><Name>Consulting</Name><SalesOrPurchase><Desc>Hourly</Desc><Price>90.00</Price></SalesOrPurchase></ItemServiceAdd></ItemServiceAddRq>");
				string id = Run(new lPM(), conn, "name", "Consulting")[0].Get("id");
				Run(new GGq(), conn, "id", id, "newname", "Advice");
				AttributeBag read = Run(new lPM(), conn, "id", id)[0];
				Assert.Equal("Advice", read.Get("name"));
				Assert.Equal("Service", read.Get("type"));
				Assert.Equal("90.00", read.Get("price"));
			});
		}

		// Items: each CustomField of the customfields input goes to QuickBooks as its own DataExtAdd.
		[Fact]
		public void ItemAddSendsEveryCustomField()
		{
			WithStub(conn =>
			{
				string log = System.IO.Path.GetTempFileName();
				try
				{
					var fd = new OperationConnection();
					fd.settings["Logfile"] = log;
					fd.settings["Verbosity"] = "2";
					Run(new EvdeFen.ODBCU.ItemAdd(), fd, conn, "name", "Labour", "customfields", "<CustomField><Name>Color</Name><Value>Red</Value></CustomField><CustomField><Name>Size</Name><Value>L</Value></CustomField>");
					Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(System.IO.File.ReadAllText(log), "DataExtAddRs").Count);
				}
				finally
				{
					System.IO.File.Delete(log);
				}
			});
		}

		// Invoices: the customer is looked up by the name given, and the lines sent come back as indexed columns.
		[Fact]
		public void InvoiceAddLooksUpTheCustomerByNameAndKeepsLines()
		{
			WithStub(conn =>
			{
				Run(new QBAddCustomerCmd(), conn, "name", "Acme");
				AttributeBag added = Run(new lFe(), conn, "customername", "Acme", "itemname#", "Consulting", "itemquantity#", "2", "itemname#", "Widget")[0];
				Assert.Equal("Acme", added.Get("customername"));
				AttributeBag read = Run(new lPq(), conn, "id", added.Get("id"))[0];
				Assert.Equal("Widget", read.GetAt("itemname", 1));
				Assert.Equal("2", read.Get("itemquantity"));
			});
		}

		// Bill payments: the inputs given are sent, and a credit card payment is read back as a credit card payment.
		[Fact]
		public void CreditCardBillPaymentComesBackWithItsInputs()
		{
			WithStub(conn =>
			{
				string id = Run(new lSM(), conn, "payeename", "Acme", "creditcardname", "Visa", "date", "2026-12-04", "referencenumber", "CC-1", "appliedtorefid#", "B-1", "appliedtoamount#", "10")[0].Get("id");
				AttributeBag read = Run(new lPV(), conn, "id", id)[0];
				Assert.Equal("Visa", read.Get("creditcardname"));
				Assert.Equal("Acme", read.Get("payeename"));
				Assert.Equal("10.00", read.Get("appliedtoamount"));
			});
		}

		// Employees: the name given is sent as first and last name; the employee is read back by its id, then deleted.
		[Fact]
		public void EmployeeAddGetAndDelete()
		{
			WithStub(conn =>
			{
				string id = Run(new lFR(), conn, "name", "Jane Doe", "phone", "555-0107")[0].Get("id");
				AttributeBag read = Run(new lPa(), conn, "id", id)[0];
				Assert.Equal("Jane", read.Get("firstname"));
				Assert.Equal("Doe", read.Get("lastname"));
				Assert.Equal("true", Run(new DeleteEmployee(), conn, "id", id)[0].Get("success"));
			});
		}

		// Estimates: an add needs a line (the entity's EstimateLine is required); one with a line is read back by id, then deleted.
		[Fact]
		public void EstimateNeedsALineAndIsReadBackThenDeleted()
		{
			WithStub(conn =>
			{
				Run(new QBAddCustomerCmd(), conn, "name", "Acme");
				var missing = Assert.Throws<OperationFailedException>(() => Run(new lFh(), conn, "customername", "Acme"));
				Assert.Contains("Required field EstimateLine not specified.", missing.Message);
				string id = Run(new lFh(), conn, "customername", "Acme", "memo", "spring", "itemname#", "Widget")[0].Get("id");
				AttributeBag read = Run(new lPS(), conn, "id", id)[0];
				Assert.Equal("Acme", read.Get("customername"));
				Assert.Equal("spring", read.Get("memo"));
				Assert.Equal("1", read.Get("itemcount"));
				Assert.Equal("true", Run(new DeleteEstimate(), conn, "id", id)[0].Get("success"));
				Assert.True(string.IsNullOrEmpty(Run(new lPS(), conn, "id", id)[0].Get("customername")));
			});
		}

		// Checks and bills: an add is sent (no writetofile) and its expense lines come back from a get by id.
		[Fact]
		public void CheckAndBillExpenseLinesComeBack()
		{
			WithStub(conn =>
			{
				string check = Run(ExecutorBase.registry.Create("qbAddCheck"), conn, "accountname", "Checking", "payeename", "Acme", "date", "2026-12-02", "expenseaccount#", "Rent", "expenseamount#", "500.00")[0].Get("id");
				Assert.Equal("Rent", Run(new lPi(), conn, "id", check)[0].Get("expenseaccount"));
				string bill = Run(new lSS(), conn, "vendorname", "Acme", "date", "2026-12-03", "expenseaccount#", "Supplies", "expenseamount#", "42.00")[0].Get("id");
				AttributeBag read = Run(new lPB(), conn, "id", bill)[0];
				Assert.Equal("Acme", read.Get("vendorname"));
				Assert.Equal("42.00", read.Get("expenseamount"));
			});
		}
	}
}
