using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using rqo240H;
using Xunit;

namespace Tests
{
	// Reports through the SQL engine as the driver runs them: CreateReportSchema (laF) writes a report's .rsd into the
	// Location folder, and a SELECT runs it through quickbooksadoDesktopExecuteReport and the qbReport… operation of its
	// family, against stubs/QuickBooks holding two invoices and two bills.
	public class ReportTests : IClassFixture<ReportTests.Company>
	{
		readonly Company company;

		public ReportTests(Company company)
		{
			this.company = company;
		}

		// stubs/QuickBooks on a free port with the records added, and a provider whose Location is a new folder.
		public class Company : IDisposable
		{
			readonly OdbcTests.StandIn quickBooks = new OdbcTests.StandIn();
			public readonly string Folder = Path.Combine(Path.GetTempPath(), "reporttests-" + Guid.NewGuid().ToString("N"));
			internal readonly ScriptProvider Provider;

			public Company()
			{
				Directory.CreateDirectory(Folder);
				var values = quickBooks.Values();
				values["Location"] = Folder;
				Provider = new ScriptProvider(new ProviderConnection(values), null);
				Run("INSERT INTO Invoices (CustomerName, Date, DueDate, ItemName, ItemQuantity, ItemRate, ItemAmount) VALUES ('Acme', '2024-03-05', '2024-04-04', 'Consulting', 2, 50, 100)");
				Run("INSERT INTO Invoices (CustomerName, Date, DueDate, ItemName, ItemQuantity, ItemRate, ItemAmount) VALUES ('Bolt Ltd', '2024-05-10', '2024-06-09', 'Consulting', 5, 50, 250)");
				Run("INSERT INTO Bills (VendorName, Date, DueDate, ExpenseAccount, ExpenseAmount) VALUES ('Paper Co', '2024-03-06', '2024-04-05', 'Supplies', 42)");
				Run("INSERT INTO Bills (VendorName, Date, DueDate, ExpenseAccount, ExpenseAmount) VALUES ('Paper Co', '2024-06-01', '2024-07-01', 'Rent', 300)");
			}

			internal StatementResult Run(string sql)
			{
				return Provider.Execute(new StatementCommand(sql), new ParameterValues(), 0);
			}

			// The values of the first row whose first column is label.
			internal string[] Row(StatementResult result, string label)
			{
				return result.Rows.First(r => Convert.ToString(r[0]) == label).Select(Convert.ToString).ToArray();
			}

			public void Dispose()
			{
				quickBooks.Dispose();
				Directory.Delete(Folder, true);
			}
		}

		// General summary: the profit and loss of the period from the invoices' lines and the bills' expense lines, as a
		// report CreateReportSchema made and as the shipped view; a missing ReportType gives laF's own message.
		[Fact]
		public void GeneralSummaryReportSumsTheAccountsOfThePeriod()
		{
			StatementResult created = company.Run("EXEC CreateReportSchema @ReportName='PL', @ReportType='ProfitAndLossStandard', @ReportPeriod='2024-01-01:2024-12-31'");
			Assert.Equal(Path.Combine(company.Folder, "PL.rsd"), Convert.ToString(created.Rows.Single()[1]));
			StatementResult report = company.Run("SELECT * FROM PL");
			Assert.Equal(new[] { "Label", "TOTAL" }, report.Columns.Select(c => c.Name));
			Assert.Equal(new[] { "Total Income", "350.00" }, company.Row(report, "Total Income"));
			Assert.Equal(new[] { "Rent", "300.00" }, company.Row(report, "Rent"));
			Assert.Equal(new[] { "Net Income", "8.00" }, company.Row(report, "Net Income"));
			StatementResult spring = company.Run("SELECT * FROM ProfitAndLossStandard WHERE ReportPeriod = '2024-01-01:2024-04-30'");
			Assert.Equal(new[] { "Net Income", "58.00" }, company.Row(spring, "Net Income"));
			// A period macro: ALL takes in the 2024 records, THISYEAR none of them.
			company.Run("EXEC CreateReportSchema @ReportName='PLAll', @ReportType='ProfitAndLossStandard', @ReportPeriod='ALL'");
			Assert.Equal(new[] { "Net Income", "8.00" }, company.Row(company.Run("SELECT * FROM PLAll"), "Net Income"));
			company.Run("EXEC CreateReportSchema @ReportName='PLThisYear', @ReportType='ProfitAndLossStandard', @ReportPeriod='THISYEAR'");
			Assert.Contains("default=\"THISYEAR\"", File.ReadAllText(Path.Combine(company.Folder, "PLThisYear.rsd")));
			Assert.DoesNotContain(company.Run("SELECT * FROM PLThisYear").Rows, r => Convert.ToString(r[0]) == "Total Income");
			Exception missing = Assert.ThrowsAny<Exception>(() => company.Run("EXEC CreateReportSchema @ReportName='Nothing'"));
			Assert.Contains("The ReportType is missing", missing.Message);
		}

		// General detail: each transaction line of an income statement account, with its running balance and subtotal.
		[Fact]
		public void GeneralDetailReportListsTheTransactionsOfEachAccount()
		{
			company.Run("EXEC CreateReportSchema @ReportName='PLDetail', @ReportType='ProfitAndLossDetail'");
			StatementResult report = company.Run("SELECT * FROM PLDetail");
			Assert.Equal(new[] { "Label", "Type", "Date", "Num", "Name", "Memo", "Split", "Amount", "Balance" }, report.Columns.Select(c => c.Name));
			var income = report.Rows.Select(r => r.Select(Convert.ToString).ToArray()).Where(r => r[1] == "Invoice").ToList();
			Assert.Equal(new[] { "Acme", "Bolt Ltd" }, income.Select(r => r[4]));
			Assert.Equal(new[] { "100.00", "250.00" }, income.Select(r => r[7]));
			Assert.Equal(new[] { "100.00", "350.00" }, income.Select(r => r[8]));
			Assert.Equal("Accounts Payable", report.Rows.Single(r => Convert.ToString(r[7]) == "300.00" && Convert.ToString(r[1]) == "Bill")[6]);
			Assert.Equal("300.00", company.Row(report, "Total Rent")[7]);
			Assert.Equal(new[] { "Net Income", "8.00" }, company.Row(report, "Net Income").Where(v => v != "").Take(2));
		}

		// Aging: the open invoices by days past due at the end of the period.
		[Fact]
		public void AgingReportPutsOpenInvoicesInTheirBuckets()
		{
			company.Run("EXEC CreateReportSchema @ReportName='ARAging', @ReportType='ARAgingSummary', @ReportPeriod='2024-06-30:2024-06-30'");
			Assert.Contains("default=\"2024-06-30:2024-06-30\"", File.ReadAllText(Path.Combine(company.Folder, "ARAging.rsd")));
			StatementResult report = company.Run("SELECT * FROM ARAging");
			Assert.Equal(new[] { "Label", "Current", "1___30", "31___60", "61___90", "__90", "TOTAL" }, report.Columns.Select(c => c.Name));
			Assert.Equal(new[] { "Acme", "0.00", "0.00", "0.00", "100.00", "0.00", "100.00" }, company.Row(report, "Acme"));
			Assert.Equal(new[] { "Bolt Ltd", "0.00", "250.00", "0.00", "0.00", "0.00", "250.00" }, company.Row(report, "Bolt Ltd"));
			Assert.Equal(new[] { "TOTAL", "0.00", "250.00", "0.00", "100.00", "0.00", "350.00" }, company.Row(report, "TOTAL"));
		}

		// laF's title rows: a later title row's caption is added to the one above it, replaces a Label, and an empty cell
		// under a Label keeps it the Label; # % $ and spaces are cleaned; each column reads the value of its position.
		[Fact]
		public void TitleRowsMergeIntoColumnNames()
		{
			company.Run("EXEC CreateReportSchema @ReportName='Budget', @ReportType='ProfitAndLossBudgetVsActual', @ReportPeriod='2024-01-01:2024-12-31', @FiscalYear='2024'");
			string script = File.ReadAllText(Path.Combine(company.Folder, "Budget.rsd"));
			Assert.Contains("<attr name=\"Label\" xs:type=\"string\"", script);
			Assert.Contains("<attr name=\"Jan_24___Dec_24_Actual\" xs:type=\"double\"", script);
			Assert.Contains("<api:set attr=\"Budget\" value=\"[ColumnValue3 | def()]\" />", script);
			Assert.Contains("<api:set attr=\"Percent_of_Budget\" value=\"[ColumnValue5 | def()]\" />", script);
			StatementResult report = company.Run("SELECT * FROM Budget");
			Assert.Equal(new[] { "Label", "Jan_24___Dec_24_Actual", "Budget", "__Over_Budget", "Percent_of_Budget" }, report.Columns.Select(c => c.Name));
			Assert.Equal(new[] { "Net Income", "8.00", "0.00", "8.00", "" }, company.Row(report, "Net Income"));
		}
	}
}
