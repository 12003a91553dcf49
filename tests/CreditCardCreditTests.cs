using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using App.QuickBooks.CreditCardCredit;
using rqo240H;
using Xunit;

namespace Tests
{
	public class CreditCardCreditTests
	{
		[Fact]
		public void BuilderParsesListsAndRefusesABadValue()
		{
			var builder = new ConnectionBuilder("URL=http://127.0.0.1:8166;Readonly=true;QBXML Version=6.0;maxlogsize=5");
			Assert.Equal("http://127.0.0.1:8166", builder.URL);
			Assert.True(builder.Readonly);
			Assert.Equal("6.0", builder.QBXMLVersion);
			Assert.Equal("5", builder.GetExtraProperties()["maxlogsize"]);
			Assert.Equal(54, builder.Keys.Count);
			Assert.Contains("Readonly=True", builder.ConnectionString);
			Assert.Throws<FormatException>(() => builder["Offline"] = "maybe");
			Assert.Throws<ArgumentException>(() => builder["No Such Key"] = "1");
			Assert.True(builder.Remove("readonly"));
			Assert.False(builder.Readonly);
		}
	
		// Runs an operation as the driver does: its inputs, the connection handed on by name; returns its rows.
		private static AttributeBag[] Run(Operation operation, string conn, params string[] inputs)
		{
			AttributeBag input = new AttributeBag();
			input.Set("conn", conn);
			for (int i = 0; i < inputs.Length; i += 2)
				input.Set(inputs[i], inputs[i + 1]);
			OperationContext context = new OperationContext(input);
			context.SetObject("connection", new OperationConnection());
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

		// The driver's add operation (lFj) sends the credit card credit to stubs/QuickBooks and writes its row; the
		// transaction query lists it by its id.
		[Fact]
		public void AddsACreditCardCreditThatAQueryReturns()
		{
			WithStub(connection =>
			{
				AttributeBag row = Run(new lFj(), connection, "accountname", "Visa", "payeename", "Office Depot", "date", "2026-12-01", "memo", "Returned toner", "expenseaccount#", "Office Supplies", "expenseamount#", "42.50")[0];
				Assert.False(string.IsNullOrEmpty(row.Get("id")));
				AttributeBag[] listed = Run(new TransactionQueryHandler(), connection, "qbxmlversion", "13.0", "id", row.Get("id"));
				Assert.Single(listed);
				Assert.Equal("CreditCardCredit", listed[0].Get("type"));
				Assert.Equal("Returned toner", listed[0].Get("memo"));
				Assert.Contains("lowest QBXML version", Assert.ThrowsAny<Exception>(() => Run(new TransactionQueryHandler(), connection, "qbxmlversion", "3.0")).Message);
			});
		}

		// Vendor search: an EXACT name gets one vendor; a paged search gives a page, a rows@next token, and the next page
		// from the query kept under the connection guid.
		[Fact]
		public void SearchesVendorsExactlyAndByPages()
		{
			WithStub(connection =>
			{
				var session = new QbxmlSession(new object());
				session.SetConnectionString(connection);
				session.OpenConnection();
				foreach (string name in new[] { "Acme Paper", "Acme Toner", "Bolt Supply" })
					session.SendRequest(session.GetRequestHeader(-1) + "<VendorAddRq><VendorAdd><Name>" + name + "</Name></VendorAdd></VendorAddRq>" + session.GetRequestFooter());
				session.CloseConnection();
				AttributeBag[] exact = Run(new GlK(), connection, "name", "Bolt Supply", "namematchtype", "EXACT");
				Assert.Equal("Bolt Supply", exact.Single().Get("name"));
				AttributeBag[] first = Run(new GlK(), connection, "qbxmlversion", "13.0", "name", "Acme", "namematchtype", "CONTAINS", "pagesize", "1", "connectionguid", "g1");
				Assert.Equal("Acme Paper", first.Single().Get("name"));
				Assert.Equal("1", first[0].Get("rows@next"));
				AttributeBag[] next = Run(new GlK(), connection, "qbxmlversion", "13.0", "pagesize", "1", "connectionguid", "g1", "rows@next", "1");
				Assert.Equal("Acme Toner", next.Single().Get("name"));
				Assert.True(string.IsNullOrEmpty(next[0].Get("rows@next")));
			});
		}
	
		// The SQL operations list a table and its columns through the driver's connection and catalog.
		[Fact]
		public void ListsATableAndItsColumns()
		{
			AttributeBag input = new AttributeBag();
			input.Set("connection", "URL=http://127.0.0.1:1;User=alice");
			input.Set("tablename", "CreditCardCredits");
			OperationContext tables = new OperationContext(input);
			((Operation)new GetTablesProcedure()).Run(tables);
			Assert.Equal("CreditCardCredits", tables.Rows()[0].Get("Name"));
			input.Set("query:table", "CreditCardCredits");
			OperationContext columns = new OperationContext(input);
			((Operation)new GetTableColumnsProcedure()).Run(columns);
			Assert.Contains(columns.Rows(), row => row.Get("Name") == "ID" && row.Get("IsPrimaryKey") == "True");
		}
	
		// With writetofile set, an add operation writes the full request there and sends nothing (no conn is given).
		[Fact]
		public void WritesTheRequestToTheFileInsteadOfSending()
		{
			string file = System.IO.Path.GetTempFileName();
			AttributeBag input = new AttributeBag();
			input.Set("writetofile", file);
			input.Set("accountname", "Checking");
			input.Set("payeename", "Office Depot");
			input.Set("date", "2026-12-01");
			input.SetAt("itemname", "Toner", 0);
			input.SetAt("itemquantity", "2", 0);
			OperationContext context = new OperationContext(input);
			((Operation)new AddCheckOperation()).Run(context);
			string request = System.IO.File.ReadAllText(file);
			System.IO.File.Delete(file);
			Assert.Empty(context.Rows());
			Assert.StartsWith("<?xml", request);
			Assert.Contains("<CheckAddRq><CheckAdd><AccountRef><FullName>Checking</FullName></AccountRef><PayeeEntityRef><FullName>Office Depot</FullName></PayeeEntityRef>", request);
			Assert.Contains("<ItemLineAdd><ItemRef><FullName>Toner</FullName></ItemRef><Quantity>2</Quantity></ItemLineAdd>", request);
		}
	}
}
