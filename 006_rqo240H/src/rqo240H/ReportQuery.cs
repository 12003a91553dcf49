using System;
using System.Collections.Generic;
using System.Xml;

namespace rqo240H
{
	/// <summary>
	/// The report operations qbReportAging, qbReportBudgetSummary, qbReportTime, qbReportJob, qbReportPayrollDetail,
	/// qbReportPayrollSummary, qbReportGeneralSummary, qbReportCustomDetail, qbReportCustomSummary and
	/// qbReportGeneralDetail that laF (CreateReportSchema) and rqo150S/DDu (quickbooksadoDesktopExecuteReport) call by
	/// name. Not in the tree; written from those callers: the inputs laF sends (reporttype, ReportPeriod, the account,
	/// entity, item, class, transaction type and modified date filters, DetailLevel, PostingStatus, ReportAsOf and the
	/// family's own inputs) become the family's …ReportQueryRq, sent through the query component (QbxmlQueryWrapper over QbxmlQuery, whose
	/// document types name the report queries); each title row of the ReportRet answered (ColDesc/ColTitle) and each row
	/// of its ReportData is one row: rowtype (TitleData, then Text, Data, Subtotal or Total), column_value (one value a
	/// column) and, when includedatatypes is true, datatype (the ColDesc dataType of each column).
	/// </summary>
	internal abstract class ReportQuery : OperationBase, Operation
	{
		private readonly string family;
		private readonly string[] elements;

		/// <param name="family">The qbXML name of the family: GeneralSummary gives GeneralSummaryReportQueryRq.</param>
		/// <param name="elements">The elements of the request after the report type, in the family's order.</param>
		protected ReportQuery(string family, string elements)
		{
			this.family = family;
			this.elements = elements.Split(' ');
		}

		/// <summary>The filter elements the report families share, in qbXML order.</summary>
		protected const string Filters = "ReportPeriod ReportAccountFilter ReportEntityFilter ReportItemFilter ReportClassFilter ReportTxnTypeFilter ReportModifiedDateRangeFilter ReportDetailLevelFilter ReportPostingStatusFilter ";

		public void Run(OperationContext context)
		{
			QbxmlQueryWrapper component = new QbxmlQueryWrapper(context);
			try
			{
				component.M(SearchExecutorBase.h("OtherTransaction"));
				component.xr(family + "Report");
				component.Sk("RawSearchCriteriaXML=" + Criteria(context));
				ce(context, component);
				LogRequest(context, family + "ReportQuery", component.Sk("SearchAggregate"));
				cB(context, component);
				LogResponse(context, family + "ReportQuery", component.HX());
				Rows(context, component.HX());
			}
			catch (Exception ex)
			{
				throw new OperationFailedException(TextHelper.ErrorMessage(ex));
			}
			finally
			{
				CloseQuery(context, component);
			}
		}

		public string mj()
		{
			return "";
		}

		/// <summary>The report type, then each element of the family whose input is given.</summary>
		internal string Criteria(OperationContext context)
		{
			string type = context.GetInput("reporttype");
			// The only custom detail report type qbXML knows is CustomTxnDetail (laF's list names it CustomDetail).
			if (family == "CustomDetail" && TextHelper.EqualsIgnoreCase(type, "CustomDetail"))
			{
				type = "CustomTxnDetail";
			}
			string xml = ElementXml(family + "ReportType", TextHelper.XmlEscape(type));
			foreach (string element in elements)
			{
				xml += Element(context, element);
			}
			return xml;
		}

		private string Element(OperationContext context, string element)
		{
			switch (element)
			{
				case "ReportPeriod":
					return Range(context.GetInput("ReportPeriod"), "ReportPeriod", "FromReportDate", "ToReportDate", "ReportDateMacro");
				case "ReportModifiedDateRangeFilter":
					return Range(context.GetInput("ModifiedDateRange"), element, "FromReportModifiedDate", "ToReportModifiedDate", "ReportModifiedDateRangeMacro");
				case "ReportAccountFilter":
					return Filter(element, "AccountTypeFilter", context.GetInput("AccountType"), context.GetInput("AccountList"), context.GetInput("AccountListType"));
				case "ReportEntityFilter":
					return Filter(element, "EntityTypeFilter", context.GetInput("EntityType"), context.GetInput("EntityList"), context.GetInput("EntityListType"));
				case "ReportItemFilter":
					return Filter(element, "ItemTypeFilter", context.GetInput("ItemType"), context.GetInput("ItemList"), context.GetInput("ItemListType"));
				case "ReportClassFilter":
					return Filter(element, null, null, context.GetInput("ClassList"), context.GetInput("ClassListType"));
				case "ReportTxnTypeFilter":
					return List(element, "TxnTypeFilter", context.GetInput("TransactionTypes"));
				case "IncludeColumn":
					return List(null, element, context.GetInput("IncludeColumns"));
				case "IncludeSubcolumns":
					return TextHelper.IsEmpty(context.GetInput("IncludeSubColumns")) ? "" : ElementXml(element, TextHelper.ToBoolean(context.GetInput("IncludeSubColumns"), false) ? "true" : "false");
				case "ReportOpenBalanceAsOf":
				case "ReportAgingAsOf":
					return Single(element, context.GetInput("ReportAsOf"));
				case "ReportDetailLevelFilter":
					return Single(element, context.GetInput("DetailLevel"));
				case "ReportPostingStatusFilter":
					return Single(element, context.GetInput("PostingStatus"));
				default:
					// SummarizeColumnsBy, SummarizeRowsBy, ReportCalendar, ReturnRows, ReturnColumns, ReportBasis,
					// IncludeAccounts, FiscalYear, BudgetCriterion, SummarizeBudget…By: the input of the element's name.
					return Single(element, context.GetInput(element));
			}
		}

		private string Single(string element, string value)
		{
			return ElementXml(element, TextHelper.XmlEscape(Value(value)));
		}

		/// <summary>A period "from:to" (either may be empty) as its two dates, else a macro (THISYEAR gives ThisYear).</summary>
		private string Range(string value, string element, string from, string to, string macro)
		{
			if (TextHelper.IsEmpty(value))
			{
				return "";
			}
			int colon = value.IndexOf(':');
			if (colon < 0)
			{
				return ElementXml(macro, TextHelper.XmlEscape(Value(value.Trim())));
			}
			string first = value.Substring(0, colon).Trim(), last = value.Substring(colon + 1).Trim();
			return Wrap(element, ElementXml(from, TextHelper.XmlEscape(first)), ElementXml(to, TextHelper.XmlEscape(last)));
		}

		/// <summary>A list of names or ids (one element each, named by the list type: ListID, FullName…), else the type.</summary>
		private string Filter(string element, string typeElement, string type, string list, string listType)
		{
			string inner;
			if (!TextHelper.IsEmpty(list))
			{
				inner = List(null, Value(TextHelper.OrFallback(listType, "FULLNAME")), list);
			}
			else if (typeElement != null && !TextHelper.IsEmpty(type))
			{
				inner = ElementXml(typeElement, TextHelper.XmlEscape(Value(type)));
			}
			else
			{
				return "";
			}
			return Wrap(element, inner, "");
		}

		/// <summary>One element a value of a comma separated list, inside the element given (if any).</summary>
		private string List(string element, string itemElement, string list)
		{
			if (TextHelper.IsEmpty(list))
			{
				return "";
			}
			string inner = "";
			foreach (string value in list.Split(','))
			{
				inner += ElementXml(itemElement, TextHelper.XmlEscape(Value(value.Trim())));
			}
			return element == null ? inner : Wrap(element, inner, "");
		}

		/// <summary>The qbXML spelling of an enumerated input value given in any case (ACCOUNTSPAYABLE → AccountsPayable); other values stay.</summary>
		internal static string Value(string value)
		{
			string known;
			return value != null && Values.TryGetValue(value, out known) ? known : value;
		}

		private static readonly Dictionary<string, string> Values = Known(
			"All Today Yesterday ThisWeek ThisWeekToDate ThisMonth ThisMonthToDate ThisQuarter ThisQuarterToDate ThisYear ThisYearToDate " +
			"LastWeek LastWeekToDate LastMonth LastMonthToDate LastQuarter LastQuarterToDate LastYear LastYearToDate NextWeek NextFourWeeks " +
			"NextMonth NextQuarter NextYear None ListID FullName ListIDWithChildren FullNameWithChildren " +
			"AccountsPayable AccountsReceivable AllowedFor1099 APAndSalesTax APOrCreditCard ARAndAP Asset BalanceSheet Bank BankAndARAndAPAndUF " +
			"BankAndUF CostOfSales CreditCard CurrentAsset CurrentAssetAndExpense CurrentLiability Equity EquityAndIncomeAndExpense " +
			"ExpenseAndOtherExpense FixedAsset IncomeAndExpense IncomeAndOtherIncome Liability LiabilityAndEquity LongTermLiability NonPosting " +
			"OrdinaryExpense OrdinaryIncome OrdinaryIncomeAndCOGS OrdinaryIncomeAndExpense OtherAsset OtherCurrentAsset OtherCurrentLiability " +
			"OtherExpense OtherIncome OtherIncomeOrExpense Customer Employee OtherName Vendor AllExceptFixedAsset Assembly Discount Inventory " +
			"InventoryAndAssembly NonInventory OtherCharge Payment Sales SalesTax Service AllExceptSummary SummaryOnly Either Posting " +
			"Account Class CustomerType Day FourWeek HalfMonth IncomeStatement ItemDetail ItemType Month Payee PaymentMethod PayrollItemDetail " +
			"Quarter SalesRep SalesTaxCode ShipMethod TaxLine Terms TotalOnly TwoWeek VendorType Week Year InUse CalendarYear FiscalYear " +
			"TaxYear ActiveOnly NonZero ReportEndDate Accrual Cash Accounts AccountsAndClasses AccountsAndCustomers Date " +
			"Aging Amount AmountDifference AverageCost BilledDate BillingStatus CalculatedAmount ClearedStatus CostPrice Credit Currency Debit " +
			"DeliveryDate DueDate EstimateActive ExchangeRate FOB IncomeSubjectToTax Invoiced Item ItemDesc LastModifiedBy LatestOrPriorState " +
			"Memo ModifiedTime Name NameAccountNumber NameAddress NameCity NameContact NameEmail NameFax NamePhone NameState NameZip OpenBalance " +
			"OriginalAmount PaidAmount PaidStatus PaidThroughDate PayrollItem PONumber PrintStatus ProgressAmount ProgressPercent Quantity " +
			"QuantityAvailable QuantityOnHand QuantityOnSalesOrder ReceivedQuantity RefNumber RunningBalance ShipDate SourceName SplitAccount " +
			"SSNOrTaxID TaxTableVersion TxnID TxnNumber TxnType UnitPrice UserEdit ValueOnHand WageBase WageBaseTips " +
			"ARRefundCreditCard Bill BillPaymentCheck BillPaymentCreditCard BuildAssembly Charge Check CreditCardCharge CreditCardCredit " +
			"CreditMemo Deposit Estimate InventoryAdjustment Invoice ItemReceipt JournalEntry LiabilityAdjustment Paycheck " +
			"PayrollLiabilityCheck PurchaseOrder ReceivePayment SalesOrder SalesReceipt SalesTaxPaymentCheck Transfer VendorCredit YTDAdjustment");

		private static Dictionary<string, string> Known(string names)
		{
			Dictionary<string, string> known = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string name in names.Split(' '))
			{
				known[name] = name;
			}
			return known;
		}

		/// <summary>One row a title row (ColTitle values by titleRow) and one a ReportData row (ColData values by colID).</summary>
		private static void Rows(OperationContext context, string response)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(response);
			XmlElement report = document.SelectSingleNode("//ReportRet") as XmlElement;
			if (report == null)
			{
				return;
			}
			XmlNodeList columns = report.SelectNodes("ColDesc");
			string[] types = new string[columns.Count];
			for (int n = 0; n < columns.Count; n++)
			{
				types[n] = ((XmlElement)columns[n]).GetAttribute("dataType");
			}
			bool withTypes = TextHelper.ToBoolean(context.GetInput("includedatatypes"), false);
			int titleRows = TextHelper.ToInt(report.SelectSingleNode("NumColTitleRows")?.InnerText, 1);
			for (int row = 1; row <= titleRows; row++)
			{
				string[] values = new string[columns.Count];
				for (int n = 0; n < columns.Count; n++)
				{
					XmlElement title = columns[n].SelectSingleNode("ColTitle[@titleRow='" + row + "']") as XmlElement;
					values[n] = title == null ? "" : title.GetAttribute("value");
				}
				Row(context, "TitleData", values, withTypes ? types : null);
			}
			XmlNode data = report.SelectSingleNode("ReportData");
			foreach (XmlNode node in data == null ? (System.Collections.IEnumerable)new XmlNode[0] : data.ChildNodes)
			{
				XmlElement line = node as XmlElement;
				if (line == null)
				{
					continue;
				}
				string[] values = new string[columns.Count];
				if (line.Name == "TextRow" && values.Length > 0)
				{
					values[0] = line.GetAttribute("value");
				}
				foreach (XmlElement cell in line.SelectNodes("ColData"))
				{
					int column = TextHelper.ToInt(cell.GetAttribute("colID"), 0) - 1;
					if (column >= 0 && column < values.Length)
					{
						values[column] = cell.GetAttribute("value");
					}
				}
				string type = line.Name.EndsWith("Row") ? line.Name.Substring(0, line.Name.Length - 3) : line.Name;
				Row(context, type, values, withTypes ? types : null);
			}
		}

		private static void Row(OperationContext context, string rowType, string[] values, string[] types)
		{
			context.SetValue("rowtype", rowType);
			for (int n = 0; n < values.Length; n++)
			{
				context.SetValue("column_value#", values[n] ?? "");
				if (types != null)
				{
					context.SetValue("datatype#", types[n]);
				}
			}
			context.EndRow();
		}
	}

	internal class GeneralSummaryReport : ReportQuery
	{
		public GeneralSummaryReport() : base("GeneralSummary", Filters + "SummarizeColumnsBy IncludeSubcolumns ReportCalendar ReturnRows ReturnColumns ReportBasis") { }
	}

	internal class GeneralDetailReport : ReportQuery
	{
		public GeneralDetailReport() : base("GeneralDetail", Filters + "SummarizeRowsBy IncludeColumn IncludeAccounts ReportOpenBalanceAsOf ReportBasis") { }
	}

	internal class AgingReport : ReportQuery
	{
		public AgingReport() : base("Aging", Filters + "IncludeColumn ReportAgingAsOf") { }
	}

	internal class BudgetSummaryReport : ReportQuery
	{
		public BudgetSummaryReport() : base("BudgetSummary", "FiscalYear BudgetCriterion ReportPeriod ReportClassFilter SummarizeBudgetColumnsBy SummarizeBudgetRowsBy") { }
	}

	internal class JobReport : ReportQuery
	{
		public JobReport() : base("Job", Filters + "SummarizeColumnsBy IncludeSubcolumns ReportCalendar ReturnRows ReturnColumns ReportBasis") { }
	}

	internal class TimeReport : ReportQuery
	{
		public TimeReport() : base("Time", "ReportPeriod ReportEntityFilter ReportItemFilter ReportClassFilter SummarizeColumnsBy IncludeSubcolumns ReportCalendar ReturnRows ReturnColumns") { }
	}

	internal class PayrollDetailReport : ReportQuery
	{
		public PayrollDetailReport() : base("PayrollDetail", Filters + "SummarizeRowsBy IncludeColumn IncludeAccounts ReportOpenBalanceAsOf") { }
	}

	internal class PayrollSummaryReport : ReportQuery
	{
		public PayrollSummaryReport() : base("PayrollSummary", Filters + "SummarizeColumnsBy IncludeSubcolumns ReportCalendar ReturnRows ReturnColumns") { }
	}

	internal class CustomDetailReport : ReportQuery
	{
		public CustomDetailReport() : base("CustomDetail", Filters + "SummarizeRowsBy IncludeColumn IncludeAccounts ReportOpenBalanceAsOf ReportBasis") { }
	}

	internal class CustomSummaryReport : ReportQuery
	{
		public CustomSummaryReport() : base("CustomSummary", Filters + "SummarizeColumnsBy SummarizeRowsBy IncludeSubcolumns ReportCalendar ReturnRows ReturnColumns ReportBasis") { }
	}
}
