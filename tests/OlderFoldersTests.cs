using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using rqo240H;
using Xunit;

namespace Tests
{
	public class OlderFoldersTests
	{
		// Runs a registered operation as the SQL engine does (ExecutorBase.registry by name, inputs, the connection handed on with its settings).
		private static AttributeBag[] Run(string operation, string url, params string[] inputs)
		{
			var input = new AttributeBag();
			input.Set("conn", "URL=\"" + url + "\" User=\"alice\" Password=\"secret\"");
			for (int i = 0; i < inputs.Length; i += 2)
				input.Set(inputs[i], inputs[i + 1]);
			var context = new OperationContext(input);
			var connection = new OperationConnection();
			connection.settings["url"] = url;
			connection.settings["user"] = "alice";
			connection.settings["password"] = "secret";
			context.SetObject("connection", connection);
			ExecutorBase.registry.Create(operation).Run(context);
			return context.Rows().ToArray();
		}

		// Starts stubs/QuickBooks on a free port and gives the body the connection string for it.
		private static void WithStub(Action<string> body)
		{
			using (var quickBooks = new OdbcTests.StandIn("alice", "secret"))
			{
				body("http://127.0.0.1:" + quickBooks.Port);
			}
		}

		// qbAddVendor (VendorAdd70): the vendor is stored at stubs/QuickBooks, comes back as a row with its new ID and
		// qbGetVendor finds it.
		[Fact]
		public void VendorAddStoresTheVendor()
		{
			WithStub(conn =>
			{
				AttributeBag row = Run("qbAddVendor", conn, "name", "Acme Supply", "companyname", "Acme", "phone", "555-0100", "addresscity", "Springfield")[0];
				Assert.False(string.IsNullOrEmpty(row.Get("id")));
				Assert.Equal("Acme Supply", row.Get("name"));
				Assert.Equal("Acme", row.Get("companyname"));
				Assert.Equal("555-0100", row.Get("phone"));
				Assert.Equal("Springfield", row.Get("addresscity"));
				Assert.Equal("Acme", Run("qbGetVendor", conn, "id", row.Get("id"))[0].Get("companyname"));
				var missing = Assert.Throws<OperationFailedException>(() => Run("qbAddVendor", conn, "companyname", "Acme"));
				Assert.Equal("Vendor name is missing.", missing.Message);
			});
		}

		// With writetofile set, an add (qbAddVendor; qbAddCustomer stands for the other adds with a writetofile branch)
		// sends nothing and writes its full request to that file.
		[Theory]
		[InlineData("qbAddVendor", "Acme Supply", "555-0100", "<VendorAddRq><VendorAdd><Name>Acme Supply</Name>")]
		[InlineData("qbAddCustomer", "Zeta Corp", "555-0199", "<CustomerAddRq><CustomerAdd><Name>Zeta Corp</Name><Phone>555-0199</Phone>")]
		public void AddWritesTheRequestToTheFile(string operation, string name, string phone, string expected)
		{
			string file = System.IO.Path.GetTempFileName();
			Run(operation, "http://127.0.0.1:1", "name", name, "phone", phone, "writetofile", file);
			string request = System.IO.File.ReadAllText(file);
			System.IO.File.Delete(file);
			Assert.Contains(expected, request);
		}

		// qbAddItem (ItemAdd): the type input picks the item request; the item is stored, comes back as a row and qbGetItem finds it.
		[Fact]
		public void ItemAddStoresTheItemOfItsType()
		{
			WithStub(conn =>
			{
				AttributeBag row = Run("qbAddItem", conn, "name", "Widget", "type", "Inventory")[0];
				Assert.False(string.IsNullOrEmpty(row.Get("id")));
				Assert.Equal("Widget", row.Get("name"));
				Assert.Equal("Inventory", row.Get("type"));
				Assert.Equal("Inventory", Run("qbGetItem", conn, "id", row.Get("id"))[0].Get("type"));
				var missing = Assert.Throws<OperationFailedException>(() => Run("qbAddItem", conn, "type", "Inventory"));
				Assert.Equal("Item name is missing.", missing.Message);
			});
		}

		// ListMerge (DrD): each side needs an id or a name; the merge request reaches stubs/QuickBooks (which has no
		// ListMerge) and its failure comes back as a success=False row.
		[Fact]
		public void ListMergeLooksUpBothSidesThenSendsTheMerge()
		{
			WithStub(conn =>
			{
				string from = Run("qbAddCustomer", conn, "name", "Old Acme")[0].Get("id");
				string to = Run("qbAddCustomer", conn, "name", "Acme")[0].Get("id");
				var missing = Assert.Throws<OperationException>(() => Run("ListMerge", conn, "Type", "Customer", "MergeToId", to));
				Assert.Equal("Either the MergeFromId or MergeFromName must be specified.", missing.Message);
				AttributeBag row = Run("ListMerge", conn, "Type", "Customer", "MergeFromId", from, "MergeToName", "Acme", "qbxmlversion", "13.0")[0];
				Assert.Equal("False", row.Get("success"));
				Assert.Contains("ListMergeRq", row.Get("errormessage"));
			});
		}

		// In batch mode ItemAdd sends nothing: it hands on its request from the type's own element up to the message set's end.
		[Theory]
		[InlineData("Inventory", "<ItemInventoryAddRq>")]
		[InlineData("SubTotal", "<ItemSubtotalAddRq>")]
		[InlineData("Group", "<ItemGroupAddRq>")]
		[InlineData("nosuchtype", "<ItemServiceAddRq>")]
		public void ItemAddBatchSplitsByItemType(string type, string start)
		{
			string aggregate = Run("qbAddItem", "http://127.0.0.1:1", "name", "Widget", "type", type, "isBatchRequest", "true")[0].Get("QBBatchRequestAggregate");
			Assert.StartsWith(start, aggregate);
			Assert.Contains("<Name>Widget</Name>", aggregate);
			Assert.DoesNotContain("</QBXMLMsgsRq>", aggregate);
		}
	}
}
