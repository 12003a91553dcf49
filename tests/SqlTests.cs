using System;
using System.Linq;
using rqo240H;
using Xunit;

namespace Tests
{
	// The SQL engine of 006: statements parsed into the tree SqlRequestBuilder/lan/ScriptProvider read, WHERE rules, catalog and execution.
	public class SqlTests
	{
		[Fact]
		public void ParsesEachStatementKind()
		{
			SelectStatement select = ParsedStatement.Parse("SELECT c.Name, COUNT(*) FROM [Customers] AS c WHERE c.ID = 'A1' AND Balance >= 10 ORDER BY Name LIMIT 5").Statement();
			Assert.Equal("Customers", select.TableName());
			Assert.IsType<ColumnReference>(select.Columns().ItemAt(0));
			Assert.IsType<FunctionCall>(select.Columns().ItemAt(1));
			Assert.Equal(5, select.limit);
			LogicalExpression and = Assert.IsType<LogicalExpression>(select.Where());
			Assert.Equal(LogicalOperator.AND, and.Operator());
			Assert.Equal(ComparisonOperator.GREATER_THAN_OR_EQUAL_TO, ((ComparisonExpression)and.Right()).Operator());

			ParsedStatement insert = ParsedStatement.Parse("INSERT INTO Customers (Name, Phone) VALUES (?, 'it''s')");
			Assert.NotNull(insert.AsInsert());
			Assert.Equal(1, insert.ParameterCount());
			insert.BindParameter(0, "Acme");
			Assert.Equal("Acme", qB.ColumnValue(insert.AsInsert().Columns(), "name"));
			Assert.Equal("it's", qB.ColumnValue(insert.AsInsert().Columns(), "Phone"));

			UpdateStatement update = Assert.IsType<UpdateStatement>(ParsedStatement.Parse("UPDATE Customers SET Phone = NULL WHERE ID = '5'").Statement());
			Assert.Equal("Phone", qB.NullColumns(update));
			Assert.IsType<DeleteStatement>(ParsedStatement.Parse("DELETE FROM Customers WHERE ID IN ('1', '2')").Statement());

			ParsedStatement call = ParsedStatement.Parse("{CALL CreateReportSchema(@ReportName = 'GL', @ReportType = 'GeneralLedger')}");
			Assert.True(call.IsProcedureCall());
			Assert.Equal("GeneralLedger", qB.ColumnValue(call.Statement().Columns(), "ReportType"));

			InsertStatement copy = ParsedStatement.Parse("INSERT INTO Customers (Name) SELECT Name FROM Vendors").AsInsert();
			Assert.Equal("SELECT Name FROM Vendors", copy.Source().Table().Name());
		}

		[Theory]
		[InlineData("SELECT * FROM")]
		[InlineData("INSERT INTO Customers (Name, Phone) VALUES ('a')")]
		[InlineData("SELECT * FROM Customers WHERE Name = 'x")]
		[InlineData("MERGE Customers")]
		public void RejectsMalformedStatements(string sql)
		{
			Assert.Throws<FormatException>(() => ParsedStatement.Parse(sql));
		}

		private static ScriptProvider Provider()
		{
			return new ScriptProvider(new ProviderConnection(new System.Collections.Generic.Dictionary<string, string> { { "Location", "/nonexistent" } }), null);
		}

		[Fact]
		public void CatalogServesTablesColumnsAndProceduresFromTheScripts()
		{
			ScriptProvider provider = Provider();
			TableInfo[] tables = provider.GetTables(null, null, null, null);
			Assert.Contains(tables, t => t.Name == "Customers" && t.Type == "TABLE");
			Assert.Contains(tables, t => t.Name == "BalanceSheetDetail" && t.Type == "VIEW");
			Assert.Empty(provider.GetTables(null, null, "Customers", new[] { "VIEW" }));

			ColumnInfo[] columns = provider.GetColumns(null, null, "Customers", null);
			ColumnInfo id = columns.Single(c => c.Name == "ID");
			Assert.True(id.IsKey && id.IsPrimaryKey && !id.IsNullable);
			Assert.Equal(41, columns.Single(c => c.Name == "Name").Size);
			Assert.Equal(3, ScriptDataTypes.O(columns.Single(c => c.Name == "Balance").SqlType));
			Assert.Equal("CustomerRet_Name", columns.Single(c => c.Name == "Name").OtherValue("other:property"));

			Assert.Contains(provider.GetProcedures(null, null, null), p => p.Name == "CreateReportSchema");
			ProcedureColumnInfo[] parameters = provider.GetProcedureColumns(null, null, "CreateReportSchema");
			Assert.Equal("IN", parameters.Single(p => p.Name == "ReportName").ParamType);
			Assert.Equal("RESULT_COLUMN", parameters.Single(p => p.Name == "Result").ParamType);
			Assert.Equal("IN", parameters.Single(p => p.Name == "FiscalYear").ParamType);
		}

		[Fact]
		public void ScriptInTheLocationFolderServesASelect()
		{
			string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sqltests-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(folder);
			try
			{
				System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Greeting.rsd"),
					"<api:script xmlns:api=\"http://apiscript.com/ns?v1\"><api:info title=\"Greeting\" other:version=\"20\">" +
					"<attr name=\"ID\" xs:type=\"int\" key=\"true\" readonly=\"true\"/><attr name=\"Text\" xs:type=\"string\"/>" +
					"<input name=\"Who\" default=\"World\"/></api:info>" +
					"<api:script method=\"GET\"><api:set attr=\"ID\" value=\"1\"/><api:set attr=\"Text\" value=\"[Who | def('nobody')]\"/><api:push/></api:script></api:script>");
				ScriptProvider provider = new ScriptProvider(new ProviderConnection(new System.Collections.Generic.Dictionary<string, string> { { "Location", folder } }), null);
				TableInfo table = provider.GetTables(null, null, "Greeting", null).Single();
				Assert.Equal("VIEW", table.Type);
				StatementResult result = provider.Execute(new StatementCommand("SELECT Text, ID FROM Greeting"), new ParameterValues(), 0);
				Assert.Equal(new[] { "Text", "ID" }, result.Columns.Select(c => c.Name));
				Assert.Equal(new object[] { "World", "1" }, result.Rows.Single());
				Assert.Equal("Ann", provider.Execute(new StatementCommand("SELECT * FROM Greeting WHERE Who = 'Ann'"), new ParameterValues(), 0).Rows.Single()[1]);
				Assert.Throws<OperationException>(() => provider.Execute(new StatementCommand("DELETE FROM Greeting WHERE ID = 1"), new ParameterValues(), 0));

				System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Echo.rsb"),
					"<api:script xmlns:api=\"http://apiscript.com/ns?v1\"><api:info title=\"Echo\"><input name=\"Text\"/><output name=\"Result\"/></api:info>" +
					"<api:set attr=\"Result\" value=\"[Text]\"/><api:push/></api:script>");
				StatementCommand call = new StatementCommand("{CALL Echo(?)}");
				call.Content().Statement().BindParameter(0, "hi");
				StatementResult echo = provider.Execute(call, new ParameterValues(), 0);
				Assert.Equal("Result", echo.Columns.Single().Name);
				Assert.Equal("hi", echo.Rows.Single()[0]);
			}
			finally
			{
				System.IO.Directory.Delete(folder, true);
			}
		}

		[Theory]
		[InlineData("INSERT INTO Things (Text) VALUES ('a')", 2)]
		[InlineData("UPDATE Things SET Text = 'b' WHERE ID = 1", 1)]
		[InlineData("DELETE FROM Things WHERE ID = 1", 0)]
		public void EachStatementKindRunsItsScriptMethod(string sql, int affected)
		{
			string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sqltests-" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(folder);
			try
			{
				System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Things.rsd"),
					"<api:script xmlns:api=\"http://apiscript.com/ns?v1\"><api:info title=\"Things\"><attr name=\"ID\" xs:type=\"int\" key=\"true\"/>" +
					"<attr name=\"Text\" xs:type=\"string\"/></api:info><api:script method=\"GET\"><api:push/></api:script>" +
					"<api:script method=\"POST\"><api:push/><api:push/></api:script><api:script method=\"MERGE\"><api:push/></api:script>" +
					"<api:script method=\"DELETE\"></api:script></api:script>");
				ScriptProvider provider = new ScriptProvider(new ProviderConnection(new System.Collections.Generic.Dictionary<string, string> { { "Location", folder } }), null);
				StatementResult result = provider.Execute(new StatementCommand(sql), new ParameterValues(), 0);
				Assert.Equal(affected, result.AffectedRows);
				Assert.Empty(result.Columns);
			}
			finally
			{
				System.IO.Directory.Delete(folder, true);
			}
		}

		// INSERT, SELECT (COUNT(*) too: lPh counts the page and the iterator's remaining count), UPDATE and DELETE on Customers run through ScriptProvider, the script, the executors (lan, bWb, bWR, biA),
		// the registry and the Customer operations to stubs/QuickBooks.
		[Fact]
		public void StatementsReachTheOperations()
		{
			using (var quickBooks = new OdbcTests.StandIn("alice", "secret"))
			{
				var connection = new ProviderConnection(quickBooks.Values());
				ScriptProvider provider = new ScriptProvider(connection, null);
				Func<string, StatementResult> run = sql => provider.Execute(new StatementCommand(sql), new ParameterValues(), 0);
				StatementCommand insert = new StatementCommand("INSERT INTO Customers (Name, Phone) VALUES (?, '555')");
				insert.Content().Statement().BindParameter(0, "Acme");
				Assert.Equal(1, provider.Execute(insert, new ParameterValues(), 0).AffectedRows);
				Assert.Equal(1, run("INSERT INTO Customers (Name, Phone, BillingCity) VALUES ('Bolt', '1', 'Oslo')").AffectedRows);
				Assert.Equal("2", run("SELECT COUNT(*) FROM Customers").Rows.Single()[0]);
				StatementResult all = run("SELECT ID, Name, BillingCity FROM Customers");
				Assert.Equal(new[] { "Acme", "Bolt" }, all.Rows.Select(r => (string)r[1]));
				Assert.Equal("Oslo", all.Rows[1][2]);
				string[] ids = all.Rows.Select(r => (string)r[0]).ToArray();
				Assert.Equal("1", run("SELECT Phone FROM Customers WHERE Name = 'Bolt'").Rows.Single()[0]);
				StatementCommand select = new StatementCommand("SELECT Name, Phone FROM Customers WHERE ID = ?");
				select.Content().Statement().BindParameter(0, ids[0]);
				Assert.Equal(new object[] { "Acme", "555" }, provider.Execute(select, new ParameterValues(), 0).Rows.Single());
				Assert.Equal(1, run("UPDATE Customers SET Phone = '999' WHERE ID = '" + ids[0] + "'").AffectedRows);
				Assert.Equal("999", run("SELECT Phone FROM Customers WHERE ID = '" + ids[0] + "'").Rows.Single()[0]);
				Assert.Equal(1, run("DELETE FROM Customers WHERE ID = '" + ids[1] + "'").AffectedRows);
				Assert.Equal(new[] { ids[0] }, run("SELECT ID FROM Customers").Rows.Select(r => (string)r[0]));
				// A List table (generic qbAdd, qbSearchEntities, qbGet, qbUpdate, qbDelete) and the deleted lists (GlG).
				Assert.Equal(1, run("INSERT INTO JobTypes (Name, ParentName) VALUES ('Big', 'Top')").AffectedRows);
				object[] jobRow = run("SELECT ID, ParentName FROM JobTypes").Rows.Single();
				Assert.Equal("Top", jobRow[1]);
				string jobType = (string)jobRow[0];
				Assert.Equal(1, run("UPDATE JobTypes SET Name = 'Huge' WHERE ID = '" + jobType + "'").AffectedRows);
				Assert.Equal("Huge", run("SELECT Name FROM JobTypes WHERE ID = '" + jobType + "'").Rows.Single()[0]);
				Assert.Equal(1, run("DELETE FROM JobTypes WHERE ID = '" + jobType + "'").AffectedRows);
				Assert.Equal(jobType, run("SELECT ID FROM DeletedEntities WHERE ListDelType = 'JobType'").Rows.Single()[0]);
				Assert.Equal("0", run("SELECT COUNT(*) FROM JobTypes").Rows.Single()[0]);
			}
		}

		[Fact]
		public void UnknownTableFailsWithTheDriversMessage()
		{
			Exception error = Assert.Throws<OperationException>(() => Provider().Execute(new StatementCommand("SELECT * FROM Nowhere WHERE ID = '1'"), new ParameterValues(), 0));
			Assert.Equal("<Nowhere> is not a valid table.", error.Message);
		}

		[Fact]
		public void TypeInfoListsEachTypeOnceInDataTypeOrder()
		{
			var rows = new ProviderConnection(null).Types().TypeInfo(0);
			Assert.Equal(rows.Count, rows.Select(r => (string)r[0]).Distinct().Count());
			Assert.True(rows.Select(r => (short)r[1]).SequenceEqual(rows.Select(r => (short)r[1]).OrderBy(x => x)));
			Assert.Single(new ProviderConnection(null).Types().TypeInfo(-9));
		}

		[Fact]
		public void DialectFormatsCreateTableFromAColumnList()
		{
			var dialect = new rqo200N.DoubleQuoteDialect();
			var columns = new System.Data.Common.ElementList<System.Data.Common.ColumnDefinition>();
			foreach (string text in new[] { "ID varchar(20) PRIMARY KEY", "Amount decimal(10, 2) NOT NULL", "Memo text" })
				columns.Add(dialect.ReadColumn(new System.Data.Common.Parser(text)));
			columns.Get(2).Name = "Me\"mo";
			string sql = dialect.CreateTable("Bills", new System.Data.Common.CreateTableStatement(columns, false));
			Assert.Equal("CREATE TABLE Bills ( \"ID\" varchar(20) NOT NULL, \"Amount\" decimal(10,2) NOT NULL, \"Me\"\"mo\" text, PRIMARY KEY(\"ID\"))", sql);

			var server = new rqo200N.SqlServerDialect();
			var serverColumns = new System.Data.Common.ElementList<System.Data.Common.ColumnDefinition>();
			serverColumns.Add(server.ReadColumn(new System.Data.Common.Parser("[Key]] 1] int PRIMARY KEY")));
			Assert.Equal("CREATE TABLE T ([Key]] 1] int, PRIMARY KEY([Key]] 1]))", server.CreateTable("T", new System.Data.Common.CreateTableStatement(serverColumns, false)));
			Assert.Equal(" ALTER COLUMN [Key]] 1] int", server.FormatAlterAction(server.ReadAlterAction(new System.Data.Common.Parser("ALTER COLUMN [Key]] 1] int"))));
			Assert.Equal(" ALTER COLUMN [Amount] decimal(10,2)", server.FormatAlterAction(server.ReadAlterAction(new System.Data.Common.Parser("ALTER COLUMN Amount decimal(10, 2)"))));
			Assert.Throws<System.Data.Common.DialectException>(() => new rqo200N.SqliteDialect().ReadAlterAction(new System.Data.Common.Parser("DROP COLUMN x")));
		}

		private static SqlRequestBuilder Where(string sql)
		{
			SqlRequestBuilder builder = new SqlRequestBuilder();
			builder.SetTableName("Invoice");
			builder.ReadSelect(ParsedStatement.Parse(sql).Statement(), new AttributeBag());
			return builder;
		}

		[Fact]
		public void WhereCriteriaBecomeQueryFilters()
		{
			Assert.Equal("A1", Where("SELECT * FROM Invoices WHERE ID = 'A1'").RecordId());
			Assert.True(Where("SELECT * FROM Invoices WHERE InvoiceId = 'A1'").IsTableId());
			SqlRequestBuilder name = Where("SELECT * FROM Invoices WHERE Name LIKE 'Ac%' AND ReferenceNumber = 'R-7'");
			Assert.Equal("STARTSWITH", name.NameMatch());
			Assert.Equal("Ac", name.NameValue());
			Assert.Equal("EXACT", name.RefNumberMatch());
			Assert.Equal("R-7", name.RefNumberValue());
			// What OR joins narrows no request: the rows are filtered afterwards.
			SqlRequestBuilder either = Where("SELECT * FROM Invoices WHERE Name = 'Ac' OR ReferenceNumber = 'R-7' OR ID = 'A1'");
			Assert.Null(either.NameValue());
			Assert.Null(either.RefNumberValue());
			Assert.Empty(either.RecordId());
			SqlRequestBuilder dates = Where("SELECT * FROM Invoices WHERE '2020-01-01' < TxnDate AND Date <= '2020-02-01' AND TimeModified > '2020-03-01T10:00:00'");
			Assert.Equal("2020-01-02", dates.DateFrom());
			Assert.Equal("2020-02-01", dates.DateTo());
			Assert.Equal("2020-03-01T10:00:01", dates.ModifiedFrom());
			SqlRequestBuilder balance = Where("SELECT * FROM Invoices WHERE Balance >= 10 AND Balance < 100 AND ActiveStatus = 'false' AND Type = 'A' AND Type = 'B'");
			Assert.Equal("10", balance.BalanceFrom());
			Assert.Equal("100", balance.BalanceTo());
			Assert.Equal("INACTIVE", balance.ActiveStatus());
			Assert.Equal("A,B", balance.Types());
			SqlRequestBuilder entity = Where("SELECT * FROM Invoices WHERE Entity LIKE 'Acme:%' AND ItemId = '8' AND NOT Name = 'x'");
			Assert.Equal("Acme", entity.EntityValue());
			Assert.Equal("NameWithChildren", entity.EntityFilterType());
			Assert.Equal("ID", entity.ItemFilterType());
			Assert.Null(entity.NameValue());
			Assert.Equal("CountOnly", Where("SELECT COUNT(*) FROM Invoices").CountModeName());
			Assert.Equal("InlineCount", Where("SELECT Name, COUNT(*) FROM Invoices").CountModeName());
			SqlRequestBuilder delete = new SqlRequestBuilder();
			delete.SetTableName("Invoice");
			delete.ReadDelete((DeleteStatement)ParsedStatement.Parse("DELETE FROM Invoices WHERE ID = 'A1' AND Memo = 'x' AND ClassName = 'y'").Statement());
			Assert.Equal("A1", delete.RecordId());
		}
	}
}
