using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using dro150A;
using rqo240H;
using Xunit;

namespace Tests
{
	// Starts stubs/QuickBooks (user u, password p) on a free port for the POS operations.
	public sealed class PosStub : OdbcTests.StandIn
	{
		public string Conn { get { return "URL='http://127.0.0.1:" + Port + "' User='u' Password='p'"; } }

		public PosStub() : base("u", "p")
		{
		}
	}

	public class QuickBooksPOSTests : IClassFixture<PosStub>
	{
		readonly PosStub stub;
		public QuickBooksPOSTests(PosStub stub) { this.stub = stub; }

		static OperationContext Run(Operation op, params string[] pairs)
		{
			var input = new AttributeBag();
			for (int i = 0; i < pairs.Length; i += 2) input.Set(pairs[i], pairs[i + 1]);
			var c = new OperationContext(input);
			op.Run(c);
			return c;
		}

		[Fact]
		public void BuilderParsesAndListsAConnectionString()
		{
			var b = new TorreDex.QuickBooksPOSConnectionStringBuilder("URL=http://127.0.0.1:2080;QBPOS Version=11;QBPOSPractice=true");
			Assert.Equal("http://127.0.0.1:2080", b.URL);
			Assert.Equal("11", b.QBPOSVersion);
			Assert.True(b.QBPOSPractice);
			Assert.Equal("3.0", b["qbposxmlversion"]);
			Assert.Equal(48, b.Keys.Count);
			Assert.Contains("QBPOSXML Version", b.Keys.Cast<string>());
			Assert.Contains("QBPOS Version=11", b.ConnectionString);
			Assert.Throws<ArgumentException>(() => b["NoSuchKey"] = "x");
		}

		// A new connection string replaces the old one whole; an undocumented option is taken in any case.
		[Fact]
		public void BuilderForgetsReplacedOptionsAndTakesUndocumentedOnesInAnyCase()
		{
			var b = new TorreDex.QuickBooksPOSConnectionStringBuilder("User=old;QBPOS Version=11");
			b.ConnectionString = "URL=http://127.0.0.1:2080";
			Assert.DoesNotContain("User", b.ConnectionString);
			Assert.DoesNotContain("QBPOS Version", b.ConnectionString);
			b["Max Precision"] = "5";
			Assert.Equal("5", b.UndocumentedProperties["maxprecision"]);
		}

		// The language service of a statement on a connection to url, as the driver hands it to the POS operations.
		static LanguageService Service(string url)
		{
			var service = new LanguageService();
			service.Item("_connection").Set("url", url);
			service.Item("_connection").Set("user", "u");
			service.Item("_connection").Set("password", "p");
			return service;
		}

		static OperationContext TestConnection(string url)
		{
			var c = new OperationContext(new AttributeBag());
			c.SetObject("language.service", Service(url));
			new QBPOSTestConnection().Run(c);
			return c;
		}

		[Fact]
		public void TestConnectionSucceedsAndReportsARefusedConnector()
		{
			Assert.Equal("true", TestConnection("http://127.0.0.1:" + stub.Port).Rows()[0].Get("success"));
			var ex = Assert.ThrowsAny<Exception>(() => TestConnection("http://127.0.0.1:" + PosStub.FreePort()));
			Assert.StartsWith("Could not connect to the Remote Connector.", ex.Message);
		}

		string Insert(string desc)
		{
			var c = Run(new QBPOSSendData(), "ObjectName", "ItemInventory", "ObjectType", "List", "Operation", "INSERT", "Conn", stub.Conn,
				"RequestFieldName#", "Desc1", "RequestFieldValue#", desc, "RequestFieldName#", "Price", "RequestFieldValue#", "5");
			Assert.Equal("true", c.Rows()[0].Get("success"));
			return Regex.Match(c.Rows()[0].Get("responseXml"), "<ListID>(.*?)</ListID>").Groups[1].Value;
		}

		[Fact]
		public void SendInsertsAnItemThatGetReturnsById()
		{
			string id = Insert("Widget");
			var c = Run(new QBPOSReceiveData(), "ObjectName", "ItemInventory", "ObjectType", "List", "ID", id, "Conn", stub.Conn,
				"XMLResponsePath#", "/ItemInventoryRet/Desc1", "XMLResponseAttrName#", "Desc1");
			Assert.Equal("Widget", c.Rows().Single().Get("Desc1"));
		}

		// Inserts an item with the given request fields and reads it back through the dispatcher, with a table script "Things"
		// of the given columns.
		AttributeBag ReadThroughTheDispatcher(string attrs, params string[] fields)
		{
			string folder = Path.Combine(Path.GetTempPath(), "pos-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				File.WriteAllText(Path.Combine(folder, "Things.rsd"), "<api:script xmlns:api=\"http://apiscript.com/ns?v1\"><api:info title=\"Things\">" +
					"<attr name=\"ListID\" xs:type=\"string\" key=\"true\" other:xPath=\"ListID\"/>" + attrs + "</api:info></api:script>");
				var c = Run(new QBPOSSendData(), new[] { "ObjectName", "ItemInventory", "ObjectType", "List", "Operation", "INSERT", "Conn", stub.Conn }.Concat(fields).ToArray());
				string id = Regex.Match(c.Rows()[0].Get("responseXml"), "<ListID>(.*?)</ListID>").Groups[1].Value;
				var service = Service("http://127.0.0.1:" + stub.Port);
				service.Item("_query").Set("Table", "Things");
				service.Item("_query").Set("_hashcode", "list1");
				var input = new AttributeBag();
				input.Set("Action", "Get");
				input.Set("RepeatElement", "/ItemInventoryRet");
				input.Set("ObjectName", "ItemInventory");
				input.Set("ObjectType", "List");
				input.Set("ListID", id);
				input.Set("connectionobject", "Location=" + folder);
				var read = new OperationContext(input);
				read.SetObject("language.service", service);
				new QBPOSAdoProcedure().Run(read);
				return read.Rows().Single();
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		// The dispatcher reads a list column whose name has capitals as an array: each element its path finds is a value.
		[Fact]
		public void DispatcherReadsEveryValueOfAListColumn()
		{
			var row = ReadThroughTheDispatcher("<attr name=\"Prices\" xs:type=\"string\" isList=\"true\" other:xPath=\"Price1|Price2\"/>",
				"RequestFieldName#", "Price1", "RequestFieldValue#", "5", "RequestFieldName#", "Price2", "RequestFieldValue#", "7");
			Assert.Equal(new[] { "5", "7" }, new[] { row.GetAt("Prices", 0), row.GetAt("Prices", 1) });
		}

		// Custom fields with markup: the dispatcher's CustomFields XML escapes their names and values, and the send
		// escapes them again in each DataExt request it builds from that XML.
		[Fact]
		public void CustomFieldsWithMarkupAreEscapedWhenReadAndWhenSent()
		{
			var row = ReadThroughTheDispatcher("<attr name=\"CustomFieldName\" xs:type=\"string\" other:xPath=\"Desc2\"/><attr name=\"CustomFieldValue\" xs:type=\"string\" other:xPath=\"Notes\"/>",
				"RequestFieldName#", "Desc2", "RequestFieldValue#", "Size&lt;1&gt;", "RequestFieldName#", "Notes", "RequestFieldValue#", "S &amp; M");
			Assert.Equal("<CustomField><Name>Size&lt;1&gt;</Name><Value>S &amp; M</Value></CustomField>", row.Get("CustomFields"));
			Run(new QBPOSSendData(), "ObjectName", "ItemInventory", "ObjectType", "List", "Operation", "INSERT", "Conn", stub.Conn,
				"RequestFieldName#", "Desc1", "RequestFieldValue#", "Tagged", "RequestFieldName#", "CustomFields", "RequestFieldValue#", row.Get("CustomFields"));
			var ext = Run(new QBPOSReceiveData(), "ObjectName", "DataExt", "ObjectType", "List", "Conn", stub.Conn, "ConnectionGUID", "x1",
				"XMLResponsePath#", "/DataExtRet/DataExtName", "XMLResponseAttrName#", "Name", "XMLResponsePath#", "/DataExtRet/DataExtValue", "XMLResponseAttrName#", "Value");
			Run(new QBPOSCloseConnections(), "connectionid", "x1");
			Assert.Contains(ext.Rows(), r => r.Get("Name") == "Size<1>" && r.Get("Value") == "S & M");
		}

		[Fact]
		public void PagedQueryWithAFilterPagesUntilCloseEndsTheConnection()
		{
			foreach (var d in new[] { "PgA", "PgB", "PgC" }) Insert(d);
			string[] query = { "ObjectName", "ItemInventory", "ObjectType", "List", "Conn", stub.Conn, "PageSize", "2", "ConnectionGUID", "g1",
				"QueryXML", "<Desc1Filter><MatchStringCriterion>StartsWith</MatchStringCriterion><Desc1>Pg</Desc1></Desc1Filter>",
				"RepeatElement", "/ItemInventoryRet", "XMLResponsePath#", "/ItemInventoryRet/Desc1", "XMLResponseAttrName#", "Desc1" };
			var first = Run(new QBPOSReceiveData(), query);
			Assert.Equal(new[] { "PgA", "PgB" }, first.Rows().Select(r => r.Get("Desc1")));
			Assert.Equal("2", first.Rows()[1].Get("rows@next"));
			var next = Run(new QBPOSReceiveData(), query.Concat(new[] { "ItemsPushed", "2" }).ToArray());
			Assert.Equal(new[] { "PgC" }, next.Rows().Select(r => r.Get("Desc1")));
			Run(new QBPOSCloseConnections(), "connectionid", "g1");
			var ex = Assert.ThrowsAny<Exception>(() => Run(new QBPOSReceiveData(), query.Concat(new[] { "ItemsPushed", "3" }).ToArray()));
			Assert.Equal("Unable to retrieve next page of results from a closed connection.", ex.Message);
		}

		[Fact]
		public void QuerySendsTheGivenQbposxmlVersion()
		{
			string log = Path.GetTempFileName();
			Run(new QBPOSReceiveData(), "ObjectName", "ItemInventory", "ObjectType", "List", "Conn", stub.Conn, "ConnectionGUID", "v1", "QBPOSXMLVersion", "3.0", "logfile", log);
			Run(new QBPOSCloseConnections(), "connectionid", "v1");
			Assert.Contains("<?qbposxml version=\"3.0\"?>", File.ReadAllText(log));
			File.Delete(log);
		}

		[Fact]
		public void SslCheckAcceptsOnlyTheConfiguredCertificate()
		{
			const string body = "MIIB9jCCAV+gAwIBAgIUZNsnodjzny8mnOo+pZksp7BLR74wDQYJKoZIhvcNAQELBQAwDDEKMAgGA1UEAwwBdDAgFw0yNjEyMTMxMTMwNTBaGA8yMTI2MTExOTExMzA1MFowDDEKMAgGA1UEAwwBdDCBnzANBgkqhkiG9w0BAQEFAAOBjQAwgYkCgYEAwUspBqzY0XD/ZUjxdbb5Wyqe9/vTXAOhBucDuNlKriCgbD9POq/bDgxfqPGxBFsAi32aui9GQLEdEkiA6ayrYwQYN65OwmhN9HfPmnfpRV7n9BKjbuQTjAJmk1q7ed34oG+v/SoC5kPQPVekudNtarNK/M7ImxfVpyYVWrAEO2kCAwEAAaNTMFEwHQYDVR0OBBYEFEJoQAqizb87MF1e+Yt93AYFhH7UMB8GA1UdIwQYMBaAFEJoQAqizb87MF1e+Yt93AYFhH7UMA8GA1UdEwEB/wQFMAMBAf8wDQYJKoZIhvcNAQELBQADgYEABOB6a04Msw0B7EyQU4uK5NiMDkn4UrGXXYwFFKoS0B76CRsantzO1Pz+JDtB3LP3LUDKhlwRt5HJLqQQFTI18qq0oyWv0kaASbZVu4CR9XKUcohv446CvGe+I4sVh9mMtrPDZAYy0MZUZucyv2tUHfmZwUyprkhVHbwN5NPdDJk=";
			string pem = "-----BEGIN CERTIFICATE-----\r\n" + Regex.Replace(body, ".{1,64}", "$0\r\n") + "-----END CERTIFICATE-----\r\n";
			byte[] server = System.Text.Encoding.ASCII.GetBytes(pem);
			Assert.True(QBPOSSslValidator.CheckCertificate("*", null, server, false));
			Assert.False(QBPOSSslValidator.CheckCertificate("trusted", null, server, false));
			Assert.True(QBPOSSslValidator.CheckCertificate("6F5CF1A779F1D4AFC7B41E0958A8BF52BD6A39B1", null, server, false));
			Assert.True(QBPOSSslValidator.CheckCertificate(pem.Replace("\r\n", " ").Trim(), null, server, false));
			Assert.False(QBPOSSslValidator.CheckCertificate("00FF", null, server, true));
		}

		static string QueryXml(string where)
		{
			var columns = new WalkableList<AttributeBag>();
			foreach (var col in new[] { "ListID,string,single", "Desc1,string,range", "Price,decimal,range", "TimeCreated,datetime,range", "Notes,string,", "ItemLine_Qty,decimal,range,true", "City,string,single,false,Address/City" })
			{
				var parts = col.Split(',');
				var column = new AttributeBag();
				column.Set("ColumnName", parts[0]);
				column.Set("DataType", parts[1]);
				column.Set("other:FilterType", parts[2]);
				if (parts.Length > 3) column.Set("IsList", parts[3]);
				if (parts.Length > 4) column.Set("other:xPath", parts[4]);
				columns.Add(column);
			}
			return new QBPOSQueryItemImpl().ValueOf("QueryXML", new QueryItemContext { Columns = columns, Statement = ParsedStatement.Parse("SELECT Desc1, Price FROM ItemInventory WHERE " + where) });
		}

		[Fact]
		public void QueryXmlTurnsTheWhereClauseIntoFilters()
		{
			Assert.Equal("<PriceRangeFilter><FromPrice>1</FromPrice><ToPrice>10</ToPrice></PriceRangeFilter>" +
				"<Desc1Filter><MatchStringCriterion>Contains</MatchStringCriterion><Desc1>dg</Desc1></Desc1Filter>" +
				"<ListID>7-1</ListID><IncludeRetElement>ListID</IncludeRetElement><IncludeRetElement>Desc1</IncludeRetElement><IncludeRetElement>Price</IncludeRetElement>",
				QueryXml("Price >= 1 AND Price < 10 AND Desc1 LIKE '%dg%' AND ListID = '7-1'"));
			Assert.Contains("<MatchStringCriterion>StartsWith</MatchStringCriterion>", QueryXml("Desc1 LIKE 'Wi%'"));
			Assert.Contains("<TimeCreatedFilter><MatchNumericCriterion>GreaterThan</MatchNumericCriterion><TimeCreated>2024-01-02T00:00:00</TimeCreated></TimeCreatedFilter>", QueryXml("TimeCreated > '2024-01-02'"));
			Assert.StartsWith("<City>Oslo</City>", QueryXml("City = 'Oslo'"));
		}

		[Theory]
		[InlineData("Desc1 = 'a' OR Price = 1", "Only the AND operator is supported.")]
		[InlineData("ListID > 'x'", "Invalid operator (>) for: ListID")]
		[InlineData("Notes = 'x'", "The QB POS API does not support filtering on Notes.")]
		[InlineData("ItemLine_Qty = 1", "does not support filtering results on line items.")]
		[InlineData("Price > 1 AND Price < 5", "When specifying a range filter, you must set the lower bound with >= and the upper bound with <.")]
		[InlineData("Desc1 < 'm'", "When specifying an alphabetic range")]
		[InlineData("TimeCreated = 'someday'", "Invalid Datetime format specified in WHERE clause (someday)")]
		public void QueryXmlRejectsFiltersThePosApiLacks(string where, string message)
		{
			Assert.Contains(message, Assert.ThrowsAny<Exception>(() => QueryXml(where)).Message);
		}
	}
}
