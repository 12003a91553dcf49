// Report answers of the QuickBooks stand-in (see Program.cs): the …ReportQueryRq requests, computed from the records the
// stand-in keeps. Each transaction is posted to its accounts (invoices, sales receipts and credit memos to the income
// accounts of their items and to Accounts Receivable; bills, vendor credits, checks and credit card charges/credits to
// the expense accounts of their lines and to Accounts Payable or the paying account; payments and journal entries to
// theirs); an account's type is the one of its Account record, else the one its place implies. General summary:
// ProfitAndLossStandard, BalanceSheetStandard, BalanceSheetSummary, TrialBalance; general detail: ProfitAndLossDetail,
// BalanceSheetDetail, GeneralLedger, TxnDetailByAccount; aging: AR/AP aging summary and detail (open amount: the
// transaction less the payments applied to it); budget summary: ProfitAndLossBudgetVsActual (there are no budget
// records: budget 0); payroll detail: the five payroll detail reports (payroll transactions cannot be added through
// qbXML, so they have no rows). Filters read: the report period (dates or macro), account and entity full names,
// transaction types. The answer has the ReportRet QuickBooks sends: ColDesc titles, then TextRow, DataRow, SubtotalRow
// and TotalRow rows. Other report types get an error status.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace QuickBooksStandIn
{
	public static partial class Program
	{
		/// <summary>One line of a transaction posted to an account; Amount is a debit when positive.</summary>
		class Posting
		{
			public DateTime Date;
			public string Type, Number, Name, Memo, Account, Split, Kind;
			public decimal Amount;
		}

		/// <summary>Transactions with lines: type, sign of the lines (+ debit), the other account (element, default, type), the lines' type, the name.</summary>
		static readonly string[][] LineTransactions = {
			new[] { "Invoice", "-", "ARAccountRef", "Accounts Receivable", "AccountsReceivable", "Income", "CustomerRef" },
			new[] { "SalesReceipt", "-", "DepositToAccountRef", "Undeposited Funds", "OtherCurrentAsset", "Income", "CustomerRef" },
			new[] { "CreditMemo", "+", "ARAccountRef", "Accounts Receivable", "AccountsReceivable", "Income", "CustomerRef" },
			new[] { "Bill", "+", "APAccountRef", "Accounts Payable", "AccountsPayable", "Expense", "VendorRef" },
			new[] { "VendorCredit", "-", "APAccountRef", "Accounts Payable", "AccountsPayable", "Expense", "VendorRef" },
			new[] { "Check", "+", "AccountRef", "Checking", "Bank", "Expense", "PayeeEntityRef" },
			new[] { "CreditCardCharge", "+", "AccountRef", "Credit Card", "CreditCard", "Expense", "PayeeEntityRef" },
			new[] { "CreditCardCredit", "-", "AccountRef", "Credit Card", "CreditCard", "Expense", "PayeeEntityRef" },
		};

		/// <summary>Payments: type, the debited account (element, default, type), the credited one, the name.</summary>
		static readonly string[][] Payments = {
			new[] { "ReceivePayment", "DepositToAccountRef", "Undeposited Funds", "OtherCurrentAsset", "ARAccountRef", "Accounts Receivable", "AccountsReceivable", "CustomerRef" },
			new[] { "BillPaymentCheck", "APAccountRef", "Accounts Payable", "AccountsPayable", "BankAccountRef", "Checking", "Bank", "PayeeEntityRef" },
			new[] { "BillPaymentCreditCard", "APAccountRef", "Accounts Payable", "AccountsPayable", "CreditCardAccountRef", "Credit Card", "CreditCard", "PayeeEntityRef" },
		};

		static readonly string[] IncomeTypes = { "Income", "CostOfGoodsSold", "Expense", "OtherIncome", "OtherExpense" };
		static readonly string[] CreditTypes = { "Income", "OtherIncome", "AccountsPayable", "CreditCard", "OtherCurrentLiability", "LongTermLiability", "Equity" };
		static readonly string[][] BalanceSections = {
			new[] { "ASSETS", "Bank", "AccountsReceivable", "OtherCurrentAsset", "FixedAsset", "OtherAsset" },
			new[] { "LIABILITIES", "AccountsPayable", "CreditCard", "OtherCurrentLiability", "LongTermLiability" },
			new[] { "EQUITY", "Equity" },
		};
		static readonly string[] AgingBuckets = { "Current", "1 - 30", "31 - 60", "61 - 90", "> 90" };

		/// <summary>The detail columns: IncludeColumn value, title, data type.</summary>
		static readonly string[][] DetailColumns = {
			new[] { "TxnType", "Type", "STRTYPE" }, new[] { "Date", "Date", "DATETYPE" }, new[] { "RefNumber", "Num", "STRTYPE" },
			new[] { "Name", "Name", "STRTYPE" }, new[] { "Memo", "Memo", "STRTYPE" }, new[] { "Account", "Account", "STRTYPE" },
			new[] { "SplitAccount", "Split", "STRTYPE" }, new[] { "Amount", "Amount", "AMTTYPE" }, new[] { "RunningBalance", "Balance", "AMTTYPE" },
			new[] { "DueDate", "Due Date", "DATETYPE" }, new[] { "Aging", "Aging", "INTTYPE" }, new[] { "OpenBalance", "Open Balance", "AMTTYPE" },
			new[] { "SourceName", "Source Name", "STRTYPE" }, new[] { "PayrollItem", "Payroll Item", "STRTYPE" }, new[] { "WageBase", "Wage Base", "AMTTYPE" },
			new[] { "SSNOrTaxID", "SSN/Tax ID", "STRTYPE" }, new[] { "ClearedStatus", "Clr", "STRTYPE" },
		};

		static readonly Dictionary<string, string> PayrollColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
			{ "EmployeeStateTaxesDetail", "Name SSNOrTaxID Date PayrollItem WageBase Amount" },
			{ "PayrollItemDetail", "TxnType Date RefNumber Name SourceName PayrollItem WageBase Amount" },
			{ "PayrollReviewDetail", "TxnType Date Name PayrollItem WageBase Amount" },
			{ "PayrollTransactionDetail", "Date RefNumber TxnType Name Memo Account PayrollItem WageBase Amount" },
			{ "PayrollTransactionsByPayee", "TxnType Date RefNumber Memo Account ClearedStatus SplitAccount Amount" },
		};

		/// <summary>Answers the …ReportQueryRq of a family (GeneralSummary, GeneralDetail, Aging, BudgetSummary, PayrollDetail).</summary>
		static XElement Report(XElement rq, string family, string rsName)
		{
			string type = (string)rq.Element(family + "ReportType") ?? "";
			DateTime from, to;
			string subtitle = Period(rq, out from, out to);
			var columns = new List<XElement>();
			var rows = new List<XElement>();
			int titleRows = 1;
			if (family == "GeneralSummary" && Regex.IsMatch(type, "^(ProfitAndLossStandard|BalanceSheetStandard|BalanceSheetSummary|TrialBalance)$", RegexOptions.IgnoreCase))
				Summary(type.ToLowerInvariant(), Filtered(rq), from, to, columns, rows);
			else if (family == "GeneralDetail" && Regex.IsMatch(type, "^(ProfitAndLossDetail|BalanceSheetDetail|GeneralLedger|TxnDetailByAccount)$", RegexOptions.IgnoreCase))
				Detail(rq, type.ToLowerInvariant(), Filtered(rq), from, to, columns, rows);
			else if (family == "Aging" && Regex.IsMatch(type, "^(AR|AP)Aging(Summary|Detail)$", RegexOptions.IgnoreCase))
				Aging(rq, type.Substring(0, 2).ToUpperInvariant() == "AR", type.EndsWith("Detail", StringComparison.OrdinalIgnoreCase), (string)rq.Element("ReportAgingAsOf") == "Today" || to == DateTime.MaxValue ? DateTime.Today : to, columns, rows);
			else if (family == "BudgetSummary" && type.Equals("ProfitAndLossBudgetVsActual", StringComparison.OrdinalIgnoreCase))
			{
				titleRows = 2;
				Budget(Filtered(rq), from, to, columns, rows);
			}
			else if (family == "PayrollDetail" && PayrollColumns.ContainsKey(type))
				Columns(rq, PayrollColumns[type], false, columns);
			else
				return Status(rsName, rq, 3250, "The report type \"" + type + "\" of " + family + "ReportQueryRq is not supported.");
			for (int n = 0; n < rows.Count; n++) rows[n].SetAttributeValue("rowNumber", n + 1);
			var report = new XElement("ReportRet", new XElement("ReportTitle", Regex.Replace(type, "(?<=[a-z])(?=[A-Z])", " ")),
				new XElement("ReportSubtitle", subtitle), new XElement("ReportBasis", "Accrual"), new XElement("NumRows", rows.Count),
				new XElement("NumColumns", columns.Count), new XElement("NumColTitleRows", titleRows), columns, new XElement("ReportData", rows));
			return Status(rsName, rq, 0, "Status OK", report);
		}

		/// <summary>The ReportPeriod dates or the ReportDateMacro range; no period is every date. Gives the subtitle.</summary>
		static string Period(XElement rq, out DateTime from, out DateTime to)
		{
			from = DateTime.MinValue;
			to = DateTime.MaxValue;
			var period = rq.Element("ReportPeriod");
			string macro = (string)rq.Element("ReportDateMacro");
			if (period != null)
			{
				if (period.Element("FromReportDate") != null) from = DateTime.Parse((string)period.Element("FromReportDate"), CultureInfo.InvariantCulture);
				if (period.Element("ToReportDate") != null) to = DateTime.Parse((string)period.Element("ToReportDate"), CultureInfo.InvariantCulture);
			}
			else if (macro != null && macro != "All")
			{
				DateTime today = DateTime.Today;
				var m = Regex.Match(macro, "^(This|Last|Next)(Week|Month|Quarter|Year)(ToDate)?$");
				if (macro == "Today" || macro == "Yesterday") from = to = macro == "Today" ? today : today.AddDays(-1);
				else if (macro == "NextFourWeeks") { from = today; to = today.AddDays(27); }
				else if (m.Success)
				{
					int shift = m.Groups[1].Value == "Last" ? -1 : m.Groups[1].Value == "Next" ? 1 : 0;
					DateTime start;
					int months;
					switch (m.Groups[2].Value)
					{
						case "Week": start = today.AddDays(-(int)today.DayOfWeek); from = start.AddDays(7 * shift); to = from.AddDays(6); break;
						case "Month": months = 1; start = new DateTime(today.Year, today.Month, 1); from = start.AddMonths(shift); to = from.AddMonths(months).AddDays(-1); break;
						case "Quarter": months = 3; start = new DateTime(today.Year, (today.Month - 1) / 3 * 3 + 1, 1); from = start.AddMonths(3 * shift); to = from.AddMonths(months).AddDays(-1); break;
						default: start = new DateTime(today.Year, 1, 1); from = start.AddYears(shift); to = from.AddYears(1).AddDays(-1); break;
					}
					// …ToDate: as far into the period as today is into the current one.
					if (m.Groups[3].Success && from.Add(today - start) < to) to = from.Add(today - start);
				}
			}
			if (from == DateTime.MinValue && to == DateTime.MaxValue) return "All Transactions";
			if (from == DateTime.MinValue) return "As of " + to.ToString("MMMM d, yyyy", CultureInfo.InvariantCulture);
			return from.ToString("MMMM d, yyyy", CultureInfo.InvariantCulture) + " through " + (to == DateTime.MaxValue ? "" : to.ToString("MMMM d, yyyy", CultureInfo.InvariantCulture));
		}

		static IEnumerable<XElement> Recs(string type)
		{
			List<XElement> list;
			return Records.TryGetValue(type, out list) ? list : Enumerable.Empty<XElement>();
		}

		static string Ref(XElement e, string name) { return (string)e.Element(name)?.Element("FullName"); }

		static decimal Number(XElement e, string name)
		{
			decimal d;
			return decimal.TryParse((string)e.Element(name), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0m;
		}

		static string Money(decimal d) { return d.ToString("0.00", CultureInfo.InvariantCulture); }

		static DateTime TxnDate(XElement txn)
		{
			DateTime d;
			return DateTime.TryParse((string)txn.Element("TxnDate") ?? (string)txn.Element("TimeCreated"), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.Date : DateTime.Today;
		}

		/// <summary>A line's amount: Amount, else quantity times rate (or cost).</summary>
		static decimal LineAmount(XElement line)
		{
			if (line.Element("Amount") != null) return Number(line, "Amount");
			return (line.Element("Quantity") != null ? Number(line, "Quantity") : 1m) * Number(line, line.Element("Rate") != null ? "Rate" : "Cost");
		}

		/// <summary>The income (or expense) account of the line's item, from its Item record.</summary>
		static string ItemAccount(XElement line, bool income)
		{
			string item = Ref(line, "ItemRef");
			var record = item == null ? null : Records.Where(p => p.Key.StartsWith("Item")).SelectMany(p => p.Value)
				.FirstOrDefault(r => (string)r.Element("FullName") == item || (string)r.Element("Name") == item);
			if (record == null) return null;
			foreach (string name in income ? new[] { "IncomeAccountRef", "AccountRef" } : new[] { "ExpenseAccountRef", "COGSAccountRef", "AccountRef" })
			{
				string account = record.Descendants(name).Select(e => (string)e.Element("FullName")).FirstOrDefault(n => n != null);
				if (account != null) return account;
			}
			return null;
		}

		static Posting Post(XElement txn, string type, string account, string kind, decimal amount, string split, string nameRef, string memo)
		{
			return new Posting { Date = TxnDate(txn), Type = Regex.Replace(type, "(?<=[a-z])(?=[A-Z])", " "), Number = (string)txn.Element("RefNumber") ?? "",
				Name = Ref(txn, nameRef) ?? "", Memo = memo ?? (string)txn.Element("Memo") ?? "", Account = account, Split = split, Kind = kind, Amount = amount };
		}

		/// <summary>Every stored transaction posted to its accounts.</summary>
		static List<Posting> Postings()
		{
			var list = new List<Posting>();
			foreach (var t in LineTransactions)
				foreach (var txn in Recs(t[0]))
				{
					int sign = t[1] == "+" ? 1 : -1;
					string other = Ref(txn, t[2]) ?? t[3];
					var lines = txn.Elements().Where(e => e.Name.LocalName.EndsWith("LineRet") && !e.Name.LocalName.Contains("Group")).Select(l => new {
						Account = Ref(l, "AccountRef") ?? ItemAccount(l, t[5] == "Income") ?? (t[5] == "Income" ? "Uncategorized Income" : "Uncategorized Expenses"),
						Amount = LineAmount(l), Memo = (string)l.Element("Desc") ?? (string)l.Element("Memo") }).ToList();
					string split = lines.Select(l => l.Account).Distinct().Count() == 1 ? lines[0].Account : "-SPLIT-";
					list.Add(Post(txn, t[0], other, t[4], -sign * lines.Sum(l => l.Amount), split, t[6], null));
					foreach (var l in lines) list.Add(Post(txn, t[0], l.Account, t[5], sign * l.Amount, other, t[6], l.Memo));
				}
			foreach (var p in Payments)
				foreach (var txn in Recs(p[0]))
				{
					decimal amount = txn.Element("TotalAmount") != null ? Number(txn, "TotalAmount") : txn.Elements("AppliedToTxnRet").Sum(a => Number(a, "PaymentAmount"));
					string debit = Ref(txn, p[1]) ?? p[2], credit = Ref(txn, p[4]) ?? p[5];
					list.Add(Post(txn, p[0], debit, p[3], amount, credit, p[7], null));
					list.Add(Post(txn, p[0], credit, p[6], -amount, debit, p[7], null));
				}
			foreach (var txn in Recs("JournalEntry"))
			{
				var lines = txn.Elements().Where(e => e.Name.LocalName.StartsWith("JournalDebitLine") || e.Name.LocalName.StartsWith("JournalCreditLine")).ToList();
				foreach (var l in lines)
				{
					bool debit = l.Name.LocalName.StartsWith("JournalDebitLine");
					var others = lines.Where(o => o.Name.LocalName.StartsWith("JournalDebitLine") != debit).Select(o => Ref(o, "AccountRef")).Distinct().ToList();
					var posting = Post(txn, "General Journal", Ref(l, "AccountRef") ?? "", "Equity", (debit ? 1 : -1) * Number(l, "Amount"), others.Count == 1 ? others[0] : "-SPLIT-", "EntityRef", (string)l.Element("Memo"));
					posting.Name = Ref(l, "EntityRef") ?? "";
					list.Add(posting);
				}
			}
			foreach (var posting in list)
			{
				var account = Recs("Account").FirstOrDefault(a => (string)a.Element("FullName") == posting.Account || (string)a.Element("Name") == posting.Account);
				if (account != null && account.Element("AccountType") != null) posting.Kind = (string)account.Element("AccountType");
			}
			return list;
		}

		/// <summary>The postings the request's account, entity and transaction type filters keep.</summary>
		static List<Posting> Filtered(XElement rq)
		{
			var accounts = rq.Element("ReportAccountFilter")?.Elements("FullName").Select(e => (string)e).ToList();
			var names = rq.Element("ReportEntityFilter")?.Elements("FullName").Select(e => (string)e).ToList();
			var types = rq.Element("ReportTxnTypeFilter")?.Elements("TxnTypeFilter").Select(e => Regex.Replace((string)e, "(?<=[a-z])(?=[A-Z])", " ")).ToList();
			return Postings().Where(p => (accounts == null || accounts.Count == 0 || accounts.Contains(p.Account))
				&& (names == null || names.Count == 0 || names.Contains(p.Name)) && (types == null || types.Contains("All") || types.Contains(p.Type))).ToList();
		}

		/// <summary>An account's amount as reports show it: a debit for debit accounts, a credit for credit accounts.</summary>
		static decimal Shown(Posting p) { return CreditTypes.Contains(p.Kind) ? -p.Amount : p.Amount; }

		static string SectionTitle(string kind) { return Regex.Replace(kind, "(?<=[a-z])(?=[A-Z])", " "); }

		static XElement Column(int id, string type, string colType, params string[] titles)
		{
			var column = new XElement("ColDesc", new XAttribute("colID", id), new XAttribute("dataType", type));
			for (int n = 0; n < titles.Length; n++)
				column.Add(titles[n] == "" ? new XElement("ColTitle", new XAttribute("titleRow", n + 1)) : new XElement("ColTitle", new XAttribute("titleRow", n + 1), new XAttribute("value", titles[n])));
			column.Add(new XElement("ColType", colType));
			return column;
		}

		/// <summary>A row of the given kind (DataRow, SubtotalRow, TotalRow) with its values by column (null leaves a column out).</summary>
		static XElement Line(string kind, string rowType, string label, params string[] values)
		{
			var row = new XElement(kind);
			if (rowType != null) row.Add(new XElement("RowData", new XAttribute("rowType", rowType), new XAttribute("value", label)));
			for (int n = 0; n < values.Length; n++)
				if (values[n] != null) row.Add(new XElement("ColData", new XAttribute("colID", n + 1), new XAttribute("value", values[n])));
			return row;
		}

		static XElement Text(string value) { return new XElement("TextRow", new XAttribute("value", value)); }

		/// <summary>Profit and loss (income statement accounts over the period), balance sheet (balances at its end), trial balance.</summary>
		static void Summary(string type, List<Posting> postings, DateTime from, DateTime to, List<XElement> columns, List<XElement> rows)
		{
			columns.Add(Column(1, "STRTYPE", "Label", ""));
			if (type == "trialbalance")
			{
				columns.Add(Column(2, "AMTTYPE", "Debit", "Debit"));
				columns.Add(Column(3, "AMTTYPE", "Credit", "Credit"));
				decimal debits = 0, credits = 0;
				foreach (var account in postings.Where(p => p.Date <= to).GroupBy(p => p.Account).OrderBy(g => g.Key))
				{
					decimal balance = account.Sum(p => p.Amount);
					if (balance == 0) continue;
					rows.Add(Line("DataRow", "account", account.Key, account.Key, balance > 0 ? Money(balance) : "", balance < 0 ? Money(-balance) : ""));
					if (balance > 0) debits += balance; else credits -= balance;
				}
				rows.Add(Line("TotalRow", null, null, "TOTAL", Money(debits), Money(credits)));
				return;
			}
			columns.Add(Column(2, "AMTTYPE", "Total", "TOTAL"));
			if (type == "profitandlossstandard")
			{
				ProfitAndLoss(postings.Where(p => p.Date >= from && p.Date <= to).ToList(), rows, (label, amount) => new[] { label, Money(amount) });
				return;
			}
			// Balance sheet: every posting up to the end; the income statement accounts give the net income in equity.
			var until = postings.Where(p => p.Date <= to).ToList();
			decimal netIncome = -until.Where(p => IncomeTypes.Contains(p.Kind)).Sum(p => p.Amount);
			foreach (var section in BalanceSections)
			{
				rows.Add(Text(section[0]));
				decimal total = 0;
				foreach (string kind in section.Skip(1))
				{
					var accounts = until.Where(p => p.Kind == kind).GroupBy(p => p.Account).OrderBy(g => g.Key).Select(g => new { g.Key, Amount = g.Sum(Shown) }).Where(a => a.Amount != 0).ToList();
					if (type == "balancesheetsummary" && accounts.Count > 0) rows.Add(Line("DataRow", "account", SectionTitle(kind), SectionTitle(kind), Money(accounts.Sum(a => a.Amount))));
					else foreach (var a in accounts) rows.Add(Line("DataRow", "account", a.Key, a.Key, Money(a.Amount)));
					total += accounts.Sum(a => a.Amount);
				}
				if (section[0] == "EQUITY")
				{
					rows.Add(Line("DataRow", "account", "Net Income", "Net Income", Money(netIncome)));
					total += netIncome;
				}
				rows.Add(Line("SubtotalRow", null, null, "TOTAL " + section[0], Money(total)));
			}
		}

		/// <summary>The income statement sections (a text row, one data row an account, a subtotal each) and the net income.</summary>
		static void ProfitAndLoss(List<Posting> postings, List<XElement> rows, Func<string, decimal, string[]> values)
		{
			foreach (string kind in IncomeTypes)
			{
				var accounts = postings.Where(p => p.Kind == kind).GroupBy(p => p.Account).OrderBy(g => g.Key).Select(g => new { g.Key, Amount = g.Sum(Shown) }).ToList();
				if (accounts.Count == 0) continue;
				rows.Add(Text(SectionTitle(kind)));
				foreach (var a in accounts) rows.Add(Line("DataRow", "account", a.Key, values(a.Key, a.Amount)));
				rows.Add(Line("SubtotalRow", null, null, values("Total " + SectionTitle(kind), accounts.Sum(a => a.Amount))));
			}
			rows.Add(Line("TotalRow", null, null, values("Net Income", -postings.Where(p => IncomeTypes.Contains(p.Kind)).Sum(p => p.Amount))));
		}

		/// <summary>The label column, then the IncludeColumn columns asked for (else those given); gives their keys.</summary>
		static List<string> Columns(XElement rq, string defaults, bool label, List<XElement> columns)
		{
			var keys = rq.Elements("IncludeColumn").Select(e => (string)e).ToList();
			if (keys.Count == 0) keys = defaults.Split(' ').ToList();
			if (label) columns.Add(Column(1, "STRTYPE", "Blank", ""));
			foreach (string key in keys)
			{
				var known = DetailColumns.FirstOrDefault(c => c[0] == key) ?? new[] { key, key, "STRTYPE" };
				columns.Add(Column(columns.Count + 1, known[2], key, known[1]));
			}
			return keys;
		}

		/// <summary>The value of a detail column for one posting.</summary>
		static string Cell(string key, Posting p, decimal amount, decimal balance)
		{
			switch (key)
			{
				case "TxnType": return p.Type;
				case "Date": return p.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				case "RefNumber": return p.Number;
				case "Name": return p.Name;
				case "Memo": return p.Memo;
				case "Account": return p.Account;
				case "SplitAccount": return p.Split;
				case "Amount": return Money(amount);
				case "RunningBalance": return Money(balance);
				default: return "";
			}
		}

		/// <summary>The transactions of each account (income statement, balance sheet or all accounts), with a subtotal each.</summary>
		static void Detail(XElement rq, string type, List<Posting> postings, DateTime from, DateTime to, List<XElement> columns, List<XElement> rows)
		{
			var keys = Columns(rq, "TxnType Date RefNumber Name Memo SplitAccount Amount RunningBalance", true, columns);
			bool income = type == "profitandlossdetail", balance = type == "balancesheetdetail";
			var kept = postings.Where(p => p.Date <= to && (balance || p.Date >= from) && (income ? IncomeTypes.Contains(p.Kind) : !balance || !IncomeTypes.Contains(p.Kind))).ToList();
			decimal total = (income ? -1 : 1) * kept.Sum(p => p.Amount);
			foreach (var account in kept.GroupBy(p => p.Account).OrderBy(g => g.Key))
			{
				rows.Add(Text(account.Key));
				decimal running = 0;
				foreach (var p in account.OrderBy(p => p.Date))
				{
					running += Shown(p);
					rows.Add(Line("DataRow", "account", account.Key, new[] { "" }.Concat(keys.Select(k => Cell(k, p, Shown(p), running))).ToArray()));
				}
				rows.Add(Line("SubtotalRow", "account", account.Key, new[] { "Total " + account.Key }.Concat(keys.Select(k => k == "Amount" || k == "RunningBalance" ? Money(running) : null)).ToArray()));
			}
			string[] last = new[] { income ? "Net Income" : "TOTAL" }.Concat(keys.Select(k => k == "Amount" || k == "RunningBalance" ? Money(total) : null)).ToArray();
			rows.Add(Line("TotalRow", null, null, last));
		}

		/// <summary>An open invoice or bill: what is left of it, its due date and days past due at the report date.</summary>
		class OpenItem
		{
			public Posting Txn;
			public DateTime Due;
			public int Days, Bucket;
			public decimal Open;
		}

		/// <summary>Open invoices (AR) or bills (AP) at the date: the amount less the payments applied, by days past due.</summary>
		static void Aging(XElement rq, bool receivable, bool detail, DateTime asOf, List<XElement> columns, List<XElement> rows)
		{
			string type = receivable ? "Invoice" : "Bill";
			var payments = (receivable ? Recs("ReceivePayment") : Recs("BillPaymentCheck").Concat(Recs("BillPaymentCreditCard")))
				.Where(p => TxnDate(p) <= asOf).SelectMany(p => p.Elements("AppliedToTxnRet")).ToList();
			var open = new List<OpenItem>();
			foreach (var t in Recs(type).Where(t => TxnDate(t) <= asOf))
			{
				decimal amount = t.Elements().Where(e => e.Name.LocalName.EndsWith("LineRet") && !e.Name.LocalName.Contains("Group")).Sum(LineAmount);
				decimal paid = payments.Where(a => (string)a.Element("TxnID") == (string)t.Element("TxnID")).Sum(a => Number(a, "PaymentAmount"));
				DateTime due = t.Element("DueDate") != null ? DateTime.Parse((string)t.Element("DueDate"), CultureInfo.InvariantCulture) : TxnDate(t);
				int days = (asOf - due).Days;
				if (amount != paid)
					open.Add(new OpenItem { Txn = Post(t, type, "", "", 0m, "", receivable ? "CustomerRef" : "VendorRef", null), Due = due, Days = days, Open = amount - paid,
						Bucket = days <= 0 ? 0 : days <= 30 ? 1 : days <= 60 ? 2 : days <= 90 ? 3 : 4 });
			}
			if (!detail)
			{
				columns.Add(Column(1, "STRTYPE", "Label", ""));
				for (int n = 0; n < AgingBuckets.Length; n++) columns.Add(Column(n + 2, "AMTTYPE", "Amount", AgingBuckets[n]));
				columns.Add(Column(AgingBuckets.Length + 2, "AMTTYPE", "Total", "TOTAL"));
				Func<IEnumerable<OpenItem>, string, string[]> amounts = (items, label) => new[] { label }
					.Concat(Enumerable.Range(0, AgingBuckets.Length).Select(b => Money(items.Where(o => o.Bucket == b).Sum(o => o.Open))))
					.Concat(new[] { Money(items.Sum(o => o.Open)) }).ToArray();
				foreach (var name in open.GroupBy(o => o.Txn.Name).OrderBy(g => g.Key)) rows.Add(Line("DataRow", "name", name.Key, amounts(name, name.Key)));
				rows.Add(Line("TotalRow", null, null, amounts(open, "TOTAL")));
				return;
			}
			var keys = Columns(rq, "TxnType Date RefNumber Name DueDate Aging OpenBalance", true, columns);
			Func<OpenItem, string, string> cell = (o, key) => key == "DueDate" ? o.Due.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
				: key == "Aging" ? (o.Days > 0 ? o.Days.ToString(CultureInfo.InvariantCulture) : "") : key == "OpenBalance" ? Money(o.Open) : Cell(key, o.Txn, o.Open, o.Open);
			for (int b = 0; b < AgingBuckets.Length; b++)
			{
				var items = open.Where(o => o.Bucket == b).OrderBy(o => o.Due).ToList();
				if (items.Count == 0) continue;
				rows.Add(Text(AgingBuckets[b]));
				foreach (var o in items) rows.Add(Line("DataRow", "name", o.Txn.Name, new[] { "" }.Concat(keys.Select(k => cell(o, k))).ToArray()));
				rows.Add(Line("SubtotalRow", null, null, new[] { "Total " + AgingBuckets[b] }.Concat(keys.Select(k => k == "OpenBalance" ? Money(items.Sum(o => o.Open)) : null)).ToArray()));
			}
			rows.Add(Line("TotalRow", null, null, new[] { "TOTAL" }.Concat(keys.Select(k => k == "OpenBalance" ? Money(open.Sum(o => o.Open)) : null)).ToArray()));
		}

		/// <summary>The income statement against the budget (none is stored: 0), under the period title (two title rows).</summary>
		static void Budget(List<Posting> postings, DateTime from, DateTime to, List<XElement> columns, List<XElement> rows)
		{
			string period = from == DateTime.MinValue || to == DateTime.MaxValue ? "TOTAL"
				: from.ToString("MMM yy", CultureInfo.InvariantCulture) + " - " + to.ToString("MMM yy", CultureInfo.InvariantCulture);
			columns.Add(Column(1, "STRTYPE", "Label", "", ""));
			columns.Add(Column(2, "AMTTYPE", "Actual", period, "Actual"));
			columns.Add(Column(3, "AMTTYPE", "Budget", "", "Budget"));
			columns.Add(Column(4, "AMTTYPE", "BudgetDiff", "", "$ Over Budget"));
			columns.Add(Column(5, "PERCENTTYPE", "BudgetPct", "", "% of Budget"));
			ProfitAndLoss(postings.Where(p => p.Date >= from && p.Date <= to).ToList(), rows, (label, amount) => new[] { label, Money(amount), Money(0), Money(amount), "" });
		}
	}
}
