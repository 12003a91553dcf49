/*
 * Builds a schema file for one report type by running the report once and turning its leading
 * title rows into named columns. QX returns the description of the inputs and outputs this
 * generator accepts, listing every report type in upper case. Ct maps the requested report type to
 * an operation name, checks the inputs that type needs, copies the given options onto p, calls DO
 * with the operation, and then reads the rows gathered in u, which CQ appends to. From the
 * TitleData rows it builds uniquely named columns, then writes a script that declares those
 * columns, lists the applied options as input defaults and calls the report op. Finally it reports
 * the file location and the column count.
 */
using System;
using System.Data.Common;

namespace rqo150S {
	/// <summary>
	/// Apart from its static text tables, the class works through p for report attributes and u for
	/// result rows. CQ is its one method that adds to u, and Ct reads u only after calling DO.
	/// </summary>
	internal class DDE : DDV, aMs, aDM {
		#region Constructors
		public DDE() {
		}
		#endregion
		/// <summary>
		/// Comma-separated report type names in mixed case, padded with spaces that every reader
		/// trims. QX upper-cases the whole string for the ReportType values list. Ct splits it to
		/// recover the mixed-case name, which it uses for the default report name and the column
		/// descriptions, and to find the index into reportDescriptions. No entry may contain a
		/// comma, because the comma is the only separator.
		/// </summary>
		private static string reportTypes = "1099Detail  , APAgingDetail    , APAgingSummary    , ARAgingDetail    , ARAgingSummary    , AuditTrail  , BalanceSheetBudgetOverview    , BalanceSheetBudgetVsActual , BalanceSheetDetail   , "
			+ "BalanceSheetPrevYearComp           , BalanceSheetStandard   , BalanceSheetSummary   , CheckDetail  , CollectionsReport  , CustomDetail , "
			+ " CustomerBalanceDetail   , CustomerBalanceSummary   , DepositDetail  , EmployeeEarningsSummary   , EmployeeStateTaxesDetail    , EstimatesByJob   , "
			+ "ExpenseByVendorDetail    , ExpenseByVendorSummary    , GeneralLedger  , IncomeByCustomerDetail    , IncomeByCustomerSummary    , IncomeTaxDetail   , "
			+ "IncomeTaxSummary   , InventoryStockStatusByItem     , InventoryStockStatusByVendor     , InventoryValuationDetail   , "
			+ "InventoryValuationSummary   , ItemEstimatesVsActuals    , ItemProfitability  , JobEstimatesVsActualsDetail     , JobEstimatesVsActualsSummary     , "
			+ "JobProfitabilityDetail   , JobProfitabilitySummary   , JobProgressInvoicesVsEstimates     , Journal , MissingChecks  , OpenInvoices  , OpenPOs              , OpenPOsByJob                , OpenSalesOrderByCustomer      , OpenSalesOrderByItem      , PayrollItemDetail   , PayrollLiabilityBalances   , PayrollReviewDetail   , PayrollSummary  , PayrollTransactionDetail   , PayrollTransactionsByPayee    , PendingSales  , PhysicalInventoryWorksheet   , ProfitAndLossBudgetOverview     , ProfitAndLossBudgetPerformance   , ProfitAndLossBudgetVsActual      , ProfitAndLossByClass   , ProfitAndLossByJob   , ProfitAndLossDetail  , ProfitAndLossPrevYearComp          , ProfitAndLossStandard  , ProfitAndLossYTDComp         , PurchaseByItemDetail    , PurchaseByItemSummary    , PurchaseByVendorDetail    , PurchaseByVendorSummary    , SalesByCustomerDetail    , SalesByCustomerSummary    , SalesByItemDetail    , SalesByItemSummary    , SalesByRepDetail    , SalesByRepSummary    , SalesTaxLiability   , SalesTaxRevenueSummary    , TimeByItem   , TimeByJobDetail    , TimeByJobSummary    , TimeByName   , TrialBalance  , TxnDetailByAccount    , TxnListByCustomer    , TxnListByDate    , TxnListByVendor    , UnbilledCostsByJob    , UnpaidBillsDetail   , VendorBalanceDetail   , VendorBalanceSummary";
		/// <summary>
		/// Descriptions parallel to reportTypes: entry i describes type i, so both lists must keep
		/// the same order and the same number of entries. For example, APAgingDetail is entry 1 in
		/// reportTypes and yields "A/P Aging Detail Report" from entry 1 here. Adding or removing a
		/// type in one list without the other shifts every later description onto the wrong type.
		/// </summary>
		private static string reportDescriptions = "Detail 1099 , A/P Aging Detail , A/P Aging Summary , A/R Aging Detail , A/R Aging Summary , Audit Trail , Balance Sheet Budget Overview , Budget vs. Actual          , Balance Sheet Detail , "
			+ "Balance Sheet Prev Year Comparison , Balance Sheet Standard , Balance Sheet Summary , Check Detail , Collections Report , Custom Detail , "
			+ "Customer Balance Detail , Customer Balance Summary , Deposit Detail , Employee Earnings Summary , Employee State Taxes Detail , Estimates By Job , "
			+ "Expense By Vendor Detail , Expense By Vendor Summary , General Ledger , Income By Customer Detail , Income By Customer Summary , Income Tax Detail , "
			+ "Income Tax Summary , Inventory Stock Status By Item , Inventory Stock Status By Vendor , Inventory Valuation Detail , Inventory Valuation Summary , "
			+ "Item Estimates Vs Actuals , Item Profitability , Job Estimates Vs Actuals Detail , Job Estimates Vs Actuals Summary , Job Profitability Detail , "
			+ "Job Profitability Summary , Job Progress Invoices Vs Estimates , Journal , Missing Checks , Open Invoices , Open Purchase Orders , Open Purchase Orders By Job , "
			+ "Open Sales Orders By Customer , Open Sales Orders By Item , Payroll Item Detail , Payroll Liability Balances , Payroll Review Detail , Payroll Summary , "
			+ "Payroll Transaction Detail , Payroll Transactions By Payee , Pending Sales , Physical Inventory Worksheet , Budget Overview (Profit & Loss) , Profit & Loss Budget Performance , "
			+ "Budget vs Actual (Profit & Loss) , Profit & Loss By Class , Profit & Loss By Job , Profit & Loss Detail , Profit & Loss Prev Year Comparison , Profit & Loss Standard , "
			+ "Profit & Loss YTD Comparison , Purchase By Item Detail , Purchase By Item Summary , Purchase By Vendor Detail , Purchase By Vendor Summary , Sales By Customer Detail , "
			+ "Sales By Customer Summary , Sales By Item Detail , Sales By Item Summary , Sales By Rep Detail , Sales By Rep Summary , Sales Tax Liability , "
			+ "Sales Tax Revenue Summary , Time By Item , Time By Job Detail , Time By Job Summary , Time By Name , Trial Balance , Txn Detail By Account , "
			+ "Txn List By Customer , Txn List By Date , Txn List By Vendor , Unbilled Costs By Job , Unpaid Bills Detail , Vendor Balance Detail , "
			+ "Vendor Balance Summary";
		/// <summary>
		/// Each input literal is one complete input tag that ends in " /&gt;" plus CRLF. AddDefault
		/// depends on that ending to splice in a default attribute, so any new literal must end the
		/// same way. Each literal is used twice: QX lists it with no default, and Ct writes it into
		/// the generated schema with the user's value as the default.
		/// </summary>
		private static string reportPeriodInput = 
			  "<input name=\"ReportPeriod\"               desc=\"Report date range in the format fromdate:todate where either value may be omitted for an open-ended range (e.g., 2009-12-25:). Supported date format: yyyy-MM-dd.\" />\r\n";
		/// <summary>
		/// Emitted into generated schemas for every operation except the budget one. It is left out
		/// for PHYSICALINVENTORYWORKSHEET, even though that type maps to the general summary
		/// operation.
		/// </summary>
		private static string reportDateRangeMacroInput =
			  "<input name=\"ReportDateRangeMacro\"       desc=\"A macro that can be specified for the report date range.\" value=\"ALL,TODAY,THISWEEK,THISWEEKTODATE,THISMONTH,THISMONTHTODATE,THISQUARTER,THISQUARTERTODATE,THISYEAR,THISYEARTODATE,YESTERDAY,LASTWEEK,LASTWEEKTODATE,LASTMONTH,LASTMONTHTODATE,LASTQUARTER,LASTQUARTERTODATE,LASTYEAR,LASTYEARTODATE,NEXTWEEK,NEXTFOURWEEKS,NEXTMONTH,NEXTQUARTER,NEXTYEAR\" />\r\n";
		/// <summary>
		/// The three account inputs (type, list and list type) are applied and emitted for every
		/// non-budget operation except qbReportTime.
		/// </summary>
		private static string accountTypeInput =
			  "<input name=\"AccountType\"                desc=\"The specific type of account to request in the report.\" value=\"NONE,ACCOUNTSPAYABLE,ACCOUNTSRECEIVABLE,ALLOWEDFOR1099,APANDSALESTAX,APORCREDITCARD,ARANDAP,ASSET,BALANCESHEET,BANK,BANKANDARANDAPANDUF,BANKANDUF,COSTOFSALES,CREDITCARD,CURRENTASSET,CURRENTASSETANDEXPENSE,CURRENTLIABILITY,EQUITY,EQUITYANDINCOMEANDEXPENSE,EXPENSEANDOTHEREXPENSE,FIXEDASSET,INCOMEANDEXPENSE,INCOMEANDOTHERINCOME,LIABILITY,LIABILITYANDEQUITY,LONGTERMLIABILITY,NONPOSTING,ORDINARYEXPENSE,ORDINARYINCOME,ORDINARYINCOMEANDCOGS,ORDINARYINCOMEANDEXPENSE,OTHERASSET,OTHERCURRENTASSET,OTHERCURRENTLIABILITY,OTHEREXPENSE,OTHERINCOME,OTHERINCOMEOREXPENSE\" />\r\n";
		/// <summary>
		/// Ct sets the list value on p under the plural name AccountLists, and the generated script
		/// copies a singular accountlist input into accountlists, so both paths end on the same
		/// attribute. The entity, item and class lists follow the same singular-to-plural pattern.
		/// </summary>
		private static string accountListInput =
			  "<input name=\"AccountList\"                desc=\"A comma separated list of account names or IDs. Also specify a value for AccountListType if specifying a value for this input.\" />\r\n";
		private static string accountListTypeInput =
			  "<input name=\"AccountListType\"            desc=\"Allows the user to query for specific list accounts.\" value=\"LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
		private static string entityTypeInput =
			  "<input name=\"EntityType\"                 desc=\"The specific type of entity to request in the report.\" value=\"NONE,CUSTOMER,EMPLOYEE,OTHERNAME,VENDOR\" />\r\n";
		/// <summary>
		/// Entity, item and class inputs apply to every non-budget operation, qbReportTime
		/// included.
		/// </summary>
		private static string entityListInput =
			  "<input name=\"EntityList\"                 desc=\"A comma separated list of entity names or IDs. Also specify a value for EntityListType if specifying a value for this input.\" />\r\n";
		private static string entityListTypeInput =
			  "<input name=\"EntityListType\"             desc=\"Allows the user to query for specific list of entities.\" value=\"LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
		private static string itemTypeInput =
			  "<input name=\"ItemType\"                   desc=\"The specific type of item to request in the report.\" value=\"NONE,ALLEXCEPTFIXEDASSET,ASSEMBLY,DISCOUNT,FIXEDASSET,INVENTORY,INVENTORYANDASSEMBLY,NONINVENTORY,OTHERCHARGE,PAYMENT,SALES,SALESTAX,SERVICE\" />\r\n";
		private static string itemListInput =
			  "<input name=\"ItemList\"                   desc=\"A comma separated list of item names or IDs. Also specify a value for ItemListType if specifying a value for this input.\" />\r\n";
		private static string itemListTypeInput =
			  "<input name=\"ItemListType\"               desc=\"Allows the user to query for specific list of items.\" value=\"LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
		private static string classListInput =
			  "<input name=\"ClassList\"                  desc=\"A comma separated list of class names or IDs. Also specify a value for ClassListType if specifying a value for this input.\" />\r\n";
		private static string classListTypeInput =
			  "<input name=\"ClassListType\"              desc=\"Allows the user to query for specific list of classes.\" value=\"LISTID,FULLNAME,LISTIDWITHCHILDREN,FULLNAMEWITHCHILDREN\" />\r\n";
		/// <summary>
		/// Emitted together with transaction types, the modified date range macro, detail level and
		/// posting status for every operation except qbReportTime and the budget one.
		/// </summary>
		private static string modifiedDateRangeInput =
			  "<input name=\"ModifiedDateRange\"          desc=\"Date modified range in the format fromdate:todate where either value may be omitted for an open-ended range (e.g., 2009-12-25:). Supported date format: yyyy-MM-dd.\" />\r\n";
		/// <summary>
		/// Offers the same macro names as the report date range macro.
		/// </summary>
		private static string modifiedDateRangeMacroInput =
			  "<input name=\"ModifiedDateRangeMacro\"     desc=\"A predefined date modified range.\" values=\"ALL,TODAY,THISWEEK,THISWEEKTODATE,THISMONTH,THISMONTHTODATE,THISQUARTER,THISQUARTERTODATE,THISYEAR,THISYEARTODATE,YESTERDAY,LASTWEEK,LASTWEEKTODATE,LASTMONTH,LASTMONTHTODATE,LASTQUARTER,LASTQUARTERTODATE,LASTYEAR,LASTYEARTODATE,NEXTWEEK,NEXTFOURWEEKS,NEXTMONTH,NEXTQUARTER,NEXTYEAR\" />\r\n";
		private static string detailLevelInput =
			  "<input name=\"DetailLevel\"                desc=\"The level of detail to include in the report.\" values=\"ALL, ALLEXCEPTSUMMARY, SUMMARYONLY\" />\r\n";
		/// <summary>
		/// Applied and emitted for the general summary, job, payroll detail, payroll summary and
		/// time operations.
		/// </summary>
		private static string summarizeColumnsByInput =
			  "<input name=\"SummarizeColumnsBy\"         desc=\"Determines which data the report calculates and how the columns will be labeled across the top of the report.\" value=\"NONE,ACCOUNT,BALANCESHEET,CLASS,CUSTOMER,CUSTOMERTYPE,DAY,EMPLOYEE,FOURWEEK,HALFMONTH,INCOMESTATEMENT,ITEMDETAIL,ITEMTYPE,MONTH,PAYEE,PAYMENTMETHOD,PAYROLLITEMDETAIL,QUARTER,SALESREP,SALESTAXCODE,SHIPMETHOD,TERMS,TOTALONLY,TWOWEEK,VENDOR,VENDORTYPE,WEEK,YEAR\" />\r\n";
		private static string includeSubColumnsInput =
			  "<input name=\"IncludeSubColumns\"          desc=\"A boolean indicating if subcolumns should be included.\" />\r\n";
		/// <summary>
		/// Used by the general detail, aging, payroll detail and custom detail operations.
		/// </summary>
		private static string includeColumnsInput =
			  "<input name=\"IncludeColumns\"             desc=\"A comma separated list of columns to include. Supported values include ACCOUNT,AGING,AMOUNT,AMOUNTDIFFERENCE,AVERAGECOST,BILLEDDATE,BILLINGSTATUS,CALCULATEDAMOUNT,CLASS,CLEAREDSTATUS,COSTPRICE,CREDIT,CURRENCY,DATE,DEBIT,DELIVERYDATE,DUEDATE,ESTIMATEACTIVE,EXCHANGERATE,FOB,INCOMESUBJECTTOTAX,INVOICED,ITEM,ITEMDESC,LASTMODIFIEDBY,LATESTORPRIORSTATE,MEMO,MODIFIEDTIME,NAME,NAMEACCOUNTNUMBER,NAMEADDRESS,NAMECITY,NAMECONTACT,NAMEEMAIL,NAMEFAX,NAMEPHONE,NAMESTATE,NAMEZIP,OPENBALANCE,ORIGINALAMOUNT,PAIDAMOUNT,PAIDSTATUS,PAIDTHROUGHDATE,PAYMENTMETHOD,PAYROLLITEM,PONUMBER,PRINTSTATUS,PROGRESSAMOUNT,PROGRESSPERCENT,QUANTITY,QUANTITYAVAILABLE,QUANTITYONHAND,QUANTITYONSALESORDER,RECEIVEDQUANTITY,REFNUMBER,RUNNINGBALANCE,SALESREP,SALESTAXCODE,SHIPDATE,SHIPMETHOD,SOURCENAME,SPLITACCOUNT,SSNORTAXID,TAXLINE,TAXTABLEVERSION,TERMS,TXNID,TXNNUMBER,TXNTYPE,UNITPRICE,USEREDIT,VALUEONHAND,WAGEBASE,WAGEBASETIPS\" />\r\n";
		/// <summary>
		/// Used by the general detail, payroll detail and custom detail operations.
		/// </summary>
		private static string includeAccountsInput =
			  "<input name=\"IncludeAccounts\"            desc=\"Indicates whether this report should include all accounts or just those that are currently in use.\" value=\"ALL,INUSE\" />\r\n";
		/// <summary>
		/// Used by the general detail, payroll detail and custom detail operations.
		/// </summary>
		private static string summarizeRowsByInput =
			  "<input name=\"SummarizeRowsBy\"            desc=\"Determines along with includecolumnlist, in most cases, what data is calculated for this report and controls how the rows are organized and labeled. For example, if you set the value to Account, the reports row labels might be Checking, Savings, and so on.\" value=\"NONE,ACCOUNT,BALANCESHEET,CLASS,CUSTOMER,CUSTOMERTYPE,DAY,EMPLOYEE,FOURWEEK,HALFMONTH,INCOMESTATEMENT,ITEMDETAIL,ITEMTYPE,MONTH,PAYEE,PAYMENTMETHOD,PAYROLLITEMDETAIL,QUARTER,SALESREP,SALESTAXCODE,SHIPMETHOD,TAXLINE,TERMS,TOTALONLY,TWOWEEK,VENDOR,VENDORTYPE,WEEK,YEAR\" />\r\n";
		/// <summary>
		/// Used by the general summary, payroll summary and time operations.
		/// </summary>
		private static string reportCalendarInput =
			  "<input name=\"ReportCalendar\"             desc=\"Specifies the type of year that will be used for this report.\" values=\"NONE,CALENDARYEAR,FISCALYEAR,TAXYEAR\" />\r\n";
		/// <summary>
		/// ReturnRows and ReturnColumns are both used by the general summary, payroll summary and
		/// time operations.
		/// </summary>
		private static string returnRowsInput =
			  "<input name=\"ReturnRows\"                 desc=\"Specifies whether you want the report to include only rows with active information, only rows with nonzero values, or all rows regardless of their content or active status.\" values=\"NONE,ACTIVEONLY,NONZERO,All\" />\r\n";
		private static string returnColumnsInput =
			  "<input name=\"ReturnColumns\"              desc=\"Specifies whether you want the report to include only columns with active information, only columns with nonzero values, or all columns regardless of their content or active status.\" values=\"NONE,ACTIVEONLY,NONZERO,All\" />\r\n";
		private static string postingStatusInput =
			  "<input name=\"PostingStatus\"              desc=\"Allows you to query for posting reports, nonposting reports, or reports that are either one.\" values=\"EITHER,NONPOSTING,POSTING\" />\r\n";
		/// <summary>
		/// Left out for qbReportPayrollSummary, qbReportTime and the budget operation; custom
		/// detail includes it.
		/// </summary>
		private static string reportAsOfInput =
			  "<input name=\"ReportAsOf\"                 desc=\"The report will return open balance information up to the reportopenbalanceasof date.\" value=\"REPORTENDDATE,TODAY\" />\r\n";
		private static string transactionTypesInput =
			  "<input name=\"TransactionTypes\"           desc=\"A comma separated list of the transaction types you want the report to cover. Values include ALL,ARREFUNDCREDITCARD,BILL,BILLPAYMENTCHECK,BILLPAYMENTCREDITCARD,BUILDASSEMBLY,CHARGE,CHECK,CREDITCARDCHARGE,CREDITCARDCREDIT,CREDITMEMO,DEPOSIT,ESTIMATE,INVENTORYADJUSTMENT,INVOICE,ITEMRECEIPT,JOURNALENTRY,LIABILITYADJUSTMENT,PAYCHECK,PAYROLLLIABILITYCHECK,PURCHASEORDER,RECEIVEPAYMENT,SALESORDER,SALESRECEIPT,SALESTAXPAYMENTCHECK,TRANSFER,VENDORCREDIT,YTDADJUSTMENT.\" />\r\n";
		/// <summary>
		/// Used by the general summary, general detail and custom detail operations.
		/// </summary>
		private static string reportBasisInput =
			  "<input name=\"ReportBasis\"                desc=\"If reportbasis is Cash, the report bases income and expenses on the dates when money changed hands. If Accrual, the report bases income on the dates when customers were invoiced and bases expenses on the dates when bills were entered. If None, the report uses the default report basis, which is either the QuickBooks preference setting or the QuickBooks default for a given type of report. In a report response, the SDK returns None for reports that do not support a report basis. (The 1099 report, for example, has its own basis for generation.)\" />\r\n";
		/// <summary>
		/// Required for the budget operation. Ct throws aHZ when aEr.Mh returns true for the fiscal
		/// year of any budget report type, before any option is set on p.
		/// </summary>
		private static string fiscalYearInput =
			  "<input name=\"FiscalYear\"                 desc=\"The fiscal year of the budget to be queried. For example, 2014.\" />\r\n";
		/// <summary>
		/// BudgetCriterion and the two budget summarize inputs apply only to the budget operation.
		/// </summary>
		private static string budgetCriterionInput =
			  "<input name=\"BudgetCriterion\"            desc=\"Specifies what this budget covers.\" value=\"NONE,ACCOUNTS,ACCOUNTSANDCLASSES,ACCOUNTSANDCUSTOMERS\" />\r\n";
		private static string summarizeBudgetColumnsByInput =
			  "<input name=\"SummarizeBudgetColumnsBy\"   desc=\"The data the report calculates and how the columns will be labeled across the top of the report.\" values=\"NONE,CLASS,CUSTOMER,DATE\" />\r\n";
		private static string summarizeBudgetRowsByInput =
			  "<input name=\"SummarizeBudgetRowsBy\"      desc=\"How rows are to be labeled in the report. For example, if you set the value to Account, the row labels of the report might be Checking, Savings, and so on.\" values=\"NONE,CLASS,CUSTOMER,ACCOUNT\" />\r\n";
		
		#region Schema Generator Methods
		/// <summary>
		/// Returns the description of this generator's own interface. It lists the fixed
		/// ReportName, ReportDescription, ReportType and IncludeRowtype inputs, then every shared
		/// input literal, then the Result, SchemaFile and Columns outputs. Each literal is passed
		/// to AddDefault with an empty value, so none of them gets a default here.
		/// </summary>
		public string QX() {
			atD info = new atD();
			info.OL("<rsb:info                     \t          desc='Creates a schema for the report.'/>");
			info.OL("<input name='ReportName'                 "
				+ "desc='The name of the report. If this is not specified the ReportType will be used as the name.'/>");
			info.OL("<input name='ReportDescription'          "
				+ "desc='A description for the report. If one is not specified, a description based on the ReportType will be selected.'/>");
			// The values list is the whole reportTypes string upper-cased, padding spaces
			// included. Ct compares reportType to upper-cased names, so the forms offered here are
			// the ones Ct recognises.
			info.OL("<input name='ReportType'                 "
				+ "desc='The type of report to create a schema for.'  "
				+ "values='" + reportTypes.ToUpper() + "' required='true' />");
			info.OL("<input name='IncludeRowtype'             "
				+ "desc='A boolean determining if the rowtype column should be included in the output schema.'  "
				+ "values='TRUE,FALSE' default='FALSE' />");
			info.OL(AddDefault(reportPeriodInput, ""));
			info.OL(AddDefault(reportDateRangeMacroInput, ""));
			info.OL(AddDefault(accountTypeInput, ""));
			info.OL(AddDefault(accountListInput, ""));
			info.OL(AddDefault(accountListTypeInput, ""));
			info.OL(AddDefault(entityTypeInput, ""));
			info.OL(AddDefault(entityListInput, ""));
			info.OL(AddDefault(entityListTypeInput, ""));
			info.OL(AddDefault(itemTypeInput, ""));
			info.OL(AddDefault(itemListInput, ""));
			info.OL(AddDefault(itemListTypeInput, ""));
			info.OL(AddDefault(classListInput, ""));
			info.OL(AddDefault(classListTypeInput, ""));
			info.OL(AddDefault(modifiedDateRangeInput, ""));
			info.OL(AddDefault(modifiedDateRangeMacroInput, ""));
			info.OL(AddDefault(detailLevelInput, ""));
			info.OL(AddDefault(summarizeColumnsByInput, ""));
			info.OL(AddDefault(includeSubColumnsInput, ""));
			info.OL(AddDefault(includeColumnsInput, ""));
			info.OL(AddDefault(includeAccountsInput, ""));
			info.OL(AddDefault(summarizeRowsByInput, ""));
			info.OL(AddDefault(reportCalendarInput, ""));
			info.OL(AddDefault(returnRowsInput, ""));
			info.OL(AddDefault(returnColumnsInput, ""));
			info.OL(AddDefault(postingStatusInput, ""));
			info.OL(AddDefault(reportAsOfInput, ""));
			info.OL(AddDefault(transactionTypesInput, ""));
			info.OL(AddDefault(reportBasisInput, ""));
			info.OL(AddDefault(budgetCriterionInput, ""));
			info.OL(AddDefault(summarizeBudgetColumnsByInput, ""));
			info.OL(AddDefault(summarizeBudgetRowsByInput, ""));
			info.OL(AddDefault(fiscalYearInput, ""));
			// These three outputs match the keys Ct sets on the request at the end: result,
			// schemafile and columns.
			info.OL("<output name=\"Result\" "
				+ "\t\t\t  "
				+ "desc=\"Success or Failure.\"/>");
			info.OL("<output name=\"SchemaFile\" "
				+ "\t\t"
				+ "desc=\"The generated schema file.\"/>");
			info.OL("<output name=\"Columns\" "
				+ "\t\t  "
				+ "desc=\"The number of columns found.\"/>");
			info.OL("</rsb:info>");

			string result = info.ToString();
			return result;
		}
		/// <summary>
		/// Generates the schema for one report type, and its steps must run in this order. Inputs
		/// are read and validated first, then the chosen options are set on p, then DO is called,
		/// and only after that are the rows in u turned into columns, because the column pass reads
		/// what the run left in u. Every validation failure throws aHZ before DO is called or the
		/// schema text is passed to aEr.A.
		/// </summary>
		public void Ct(aLH request) {
			// p is replaced with request.eu() at the start of every call. DDF.c and DDF.K receive
			// it before any option is copied onto it, so their work comes before the SetAttr calls
			// below.
			p = request.eu();

			DDF.c(request, p);
			DDF.K(request, p);
        
			// Both inputs are read as given. reportName may be rewritten below, while reportType
			// keeps its given form for every comparison that follows.
			string reportName = request.eA("ReportName");
			string reportType = request.eA("ReportType");
			string reportTypeName = reportType;
			// Looks up reportType among the trimmed, upper-cased entries. On a match, the
			// mixed-case name becomes reportTypeName, and it also becomes the default name when
			// aEr.Mh returns true for reportName; for example, TRIALBALANCE gives
			// "ReportTrialBalance". With no match, both stay as given, so reportTypeName is the
			// raw input.
			string[] typeNames = aFu.q(reportTypes, ",");
			for (int i = 0; (i < typeNames.Length); i++) {
				string candidate = typeNames[i].Trim().ToUpper();
				if (candidate.Equals(reportType)) {
					if (aEr.Mh(reportName)) {
						reportName = ("Report" + typeNames[i].Trim());
					}
					reportTypeName = typeNames[i].Trim();
					break;
				}
			}
			if ((reportName.IndexOf("%") > 0)) {
				reportName = reportName.Replace("%", "Percent");
			}
			if ((reportName.IndexOf("#") > 0)) {
				reportName = reportName.Replace("#", "Number");
			}
			// The result of aEr.Mz names both the .rsd file and the schema title.
			reportName = aEr.Mz(reportName);
			// Location is read from the _connection entry of the language.service object. When
			// aEr.Mh returns true for it, Ct throws before doing any report work.
			aNV languageService = ((aNV)(request.ew("language.service")));
			aVu connection = languageService.ee("_connection");
			string location = connection.GetAttr("location");
			if (aEr.Mh(location)) {
				throw new aHZ("Please set the Location connection string property. The Location is the folder where schema files are created and it must be specified to define new schemas.");
			}
			string fileName = (reportName + ".rsd");
			// aQi.c() is appended only when location does not already end with it, so exactly one
			// copy sits between the folder and fileName. The full location is only reported back;
			// it is fileName, not location, that is passed to aEr.A further down.
			if ((location.EndsWith(aQi.c()) == false)) {
				location = (location + aQi.c());
			}
			location = (location + fileName);
			// The report type is stored on p in the form it was given, before any option
			// attributes.
			p.SetAttr("reporttype", reportType);
			// Maps reportType to one of nine operation names. Matching is exact against the
			// upper-case form. Any value not named in a branch, including a type absent from
			// reportTypes, falls through to qbReportGeneralDetail.
			string operationName = "";
			if ((((reportType.Equals("APAGINGDETAIL") || reportType.Equals("APAGINGSUMMARY"))
				|| reportType.Equals("ARAGINGDETAIL"))
				|| reportType.Equals("ARAGINGSUMMARY"))
				|| reportType.Equals("COLLECTIONSREPORT")) {
				// The aging operation covers the A/P and A/R aging types plus COLLECTIONSREPORT.
				operationName = "qbReportAging";
			} else if ((((reportType.Equals("BALANCESHEETBUDGETOVERVIEW") || reportType.Equals("BALANCESHEETBUDGETVSACTUAL"))
				|| reportType.Equals("PROFITANDLOSSBUDGETOVERVIEW"))
				|| reportType.Equals("PROFITANDLOSSBUDGETPERFORMANCE"))
				|| reportType.Equals("PROFITANDLOSSBUDGETVSACTUAL")) {
				// The budget operation covers the five budget overview, performance and
				// versus-actual types. These need a fiscal year and take only the budget inputs.
				operationName = "qbReportBudgetSummary";
			} else if (((reportType.Equals("TIMEBYITEM") 
				|| reportType.Equals("TIMEBYJOBDETAIL"))
				|| reportType.Equals("TIMEBYJOBSUMMARY"))
				|| reportType.Equals("TIMEBYNAME")) {
				// The time operation covers the four time types, which take the narrowest set of
				// options among the shared operations.
				operationName = "qbReportTime";
			} else if (((((reportType.Equals("ITEMESTIMATESVSACTUALS") || reportType.Equals("ITEMPROFITABILITY"))
				|| reportType.Equals("JOBESTIMATESVSACTUALSDETAIL"))
				|| reportType.Equals("JOBESTIMATESVSACTUALSSUMMARY"))
				|| reportType.Equals("JOBPROFITABILITYDETAIL"))
				|| reportType.Equals("JOBPROFITABILITYSUMMARY")) {
				// The job operation covers item and job estimates-versus-actuals and the
				// profitability types.
				operationName = "qbReportJob";
			} else if ((((reportType.Equals("EMPLOYEESTATETAXESDETAIL") || reportType.Equals("PAYROLLITEMDETAIL"))
				|| reportType.Equals("PAYROLLREVIEWDETAIL"))
				|| reportType.Equals("PAYROLLTRANSACTIONDETAIL"))
				|| reportType.Equals("PAYROLLTRANSACTIONSBYPAYEE")) {
				// Payroll detail covers state taxes detail and the payroll item, review and
				// transaction detail types.
				operationName = "qbReportPayrollDetail";
			} else if ((reportType.Equals("EMPLOYEEEARNINGSSUMMARY") 
				|| reportType.Equals("PAYROLLLIABILITYBALANCES"))
				|| reportType.Equals("PAYROLLSUMMARY")) {
				operationName = "qbReportPayrollSummary";
			} else if (reportType.Equals("BALANCESHEETPREVYEARCOMP") 
				|| reportType.Equals("BALANCESHEETSTANDARD")
				|| reportType.Equals("BALANCESHEETSUMMARY")
				|| reportType.Equals("CUSTOMERBALANCESUMMARY")
				|| reportType.Equals("EXPENSEBYVENDORSUMMARY")
				|| reportType.Equals("INCOMEBYCUSTOMERSUMMARY")
				|| reportType.Equals("INVENTORYSTOCKSTATUSBYITEM")
				|| reportType.Equals("INVENTORYSTOCKSTATUSBYVENDOR")
				|| reportType.Equals("INCOMETAXSUMMARY")
				|| reportType.Equals("INVENTORYVALUATIONSUMMARY")
				|| reportType.Equals("PHYSICALINVENTORYWORKSHEET")
				|| reportType.Equals("PROFITANDLOSSBYCLASS")
				|| reportType.Equals("PROFITANDLOSSBYJOB")
				|| reportType.Equals("PROFITANDLOSSPREVYEARCOMP")
				|| reportType.Equals("PROFITANDLOSSSTANDARD")
				|| reportType.Equals("PROFITANDLOSSYTDCOMP")
				|| reportType.Equals("PURCHASEBYITEMSUMMARY")
				|| reportType.Equals("PURCHASEBYVENDORSUMMARY")
				|| reportType.Equals("SALESBYCUSTOMERSUMMARY")
				|| reportType.Equals("SALESBYITEMSUMMARY")
				|| reportType.Equals("SALESBYREPSUMMARY")
				|| reportType.Equals("SALESTAXLIABILITY")
				|| reportType.Equals("SALESTAXREVENUESUMMARY")
				|| reportType.Equals("TRIALBALANCE")
				|| reportType.Equals("VENDORBALANCESUMMARY")) {
				operationName = "qbReportGeneralSummary";
			} else if (reportType.Equals("CUSTOMDETAIL")) {
				operationName = "qbReportCustomDetail";
			} else {
				operationName = "qbReportGeneralDetail";
			}
            
			// Each option is taken from request.eA only when aEr.Mh returns false for it;
			// otherwise it is the empty string. Every later check therefore sees either a given
			// value or "", and the same strings serve both as SetAttr values and as schema
			// defaults.
			string transactionTypes = ((aEr.Mh(request.eA("TransactionTypes")) != true)
						? request.eA("TransactionTypes") : "");
			string summarizeColumnsBy = ((aEr.Mh(request.eA("SummarizeColumnsBy")) != true) 
						? request.eA("SummarizeColumnsBy") : "");
			string reportPeriod = ((aEr.Mh(request.eA("ReportPeriod")) != true)
						? request.eA("ReportPeriod") : "");
			string reportDateRangeMacro = ((aEr.Mh(request.eA("ReportDateRangeMacro")) != true)
						? request.eA("ReportDateRangeMacro") : "");
			string accountType = ((aEr.Mh(request.eA("AccountType")) != true)
						? request.eA("AccountType") : "");
			string accountList = ((aEr.Mh(request.eA("AccountList")) != true)
						? request.eA("AccountList") : "");
			string accountListType = ((aEr.Mh(request.eA("AccountListType")) != true)
						? request.eA("AccountListType") : "");
			string entityType = ((aEr.Mh(request.eA("EntityType")) != true)
						? request.eA("EntityType") : "");
			string entityList = ((aEr.Mh(request.eA("EntityList")) != true)
						? request.eA("EntityList") : "");
			string entityListType = ((aEr.Mh(request.eA("EntityListType")) != true)
						? request.eA("EntityListType") : "");
			string itemType = ((aEr.Mh(request.eA("ItemType")) != true)
						? request.eA("ItemType") : "");
			string itemList = ((aEr.Mh(request.eA("ItemList")) != true)
						? request.eA("ItemList") : "");
			string itemListType = ((aEr.Mh(request.eA("ItemListType")) != true)
						? request.eA("ItemListType") : "");
			string classList = ((aEr.Mh(request.eA("ClassList")) != true)
						? request.eA("ClassList") : "");
			string classListType = ((aEr.Mh(request.eA("ClassListType")) != true)
						? request.eA("ClassListType") : "");
			string modifiedDateRange = ((aEr.Mh(request.eA("ModifiedDateRange")) != true)
						? request.eA("ModifiedDateRange") : "");
			string modifiedDateRangeMacro = ((aEr.Mh(request.eA("ModifiedDateRangeMacro")) != true)
						? request.eA("ModifiedDateRangeMacro") : "");
			string detailLevel = ((aEr.Mh(request.eA("DetailLevel")) != true)
						? request.eA("DetailLevel") : "");
			string includeSubColumns = ((aEr.Mh(request.eA("IncludeSubColumns")) != true)
						? request.eA("IncludeSubColumns") : "");
			string includeColumns = ((aEr.Mh(request.eA("IncludeColumns")) != true)
						? request.eA("IncludeColumns") : "");
			string includeAccounts = ((aEr.Mh(request.eA("IncludeAccounts")) != true)
						? request.eA("IncludeAccounts") : "");
			string summarizeRowsBy = ((aEr.Mh(request.eA("SummarizeRowsBy")) != true)
						? request.eA("SummarizeRowsBy") : "");
			string reportCalendar = ((aEr.Mh(request.eA("ReportCalendar")) != true)
						? request.eA("ReportCalendar") : "");
			string returnRows = ((aEr.Mh(request.eA("ReturnRows")) != true)
						? request.eA("ReturnRows") : "");
			string returnColumns = ((aEr.Mh(request.eA("ReturnColumns")) != true)
						? request.eA("ReturnColumns") : "");
			string postingStatus = ((aEr.Mh(request.eA("PostingStatus")) != true)
						? request.eA("PostingStatus") : "");
			string reportAsOf = ((aEr.Mh(request.eA("ReportAsOf")) != true)
						? request.eA("ReportAsOf") : "");
			string reportBasis = ((aEr.Mh(request.eA("ReportBasis")) != true)
						? request.eA("ReportBasis") : "");
			string fiscalYear = ((aEr.Mh(request.eA("FiscalYear")) != true)
						? request.eA("FiscalYear") : "");
			string budgetCriterion = ((aEr.Mh(request.eA("BudgetCriterion")) != true)
						? request.eA("BudgetCriterion") : "");
			string summarizeBudgetColumnsBy = ((aEr.Mh(request.eA("SummarizeBudgetColumnsBy")) != true)
						? request.eA("SummarizeBudgetColumnsBy") : "");
			string summarizeBudgetRowsBy = ((aEr.Mh(request.eA("SummarizeBudgetRowsBy")) != true)
						? request.eA("SummarizeBudgetRowsBy") : "");

			///////// Validate required parameters ///////
			if ((reportType.Equals("JOBESTIMATESVSACTUALSDETAIL") || reportType.Equals("JOBPROFITABILITYDETAIL"))) {
				if (aEr.Mh(request.eA("EntityList")) && aEr.Mh(request.eA("EntityListType"))) {
					throw new aHZ("The EntityList and EntityListType inputs must be specified to execute the report " + reportType + ".");
				}
			} else {
				// MISSINGCHECKS follows the same both-missing rule with AccountList and
				// AccountListType.
				if ((reportType.Equals("MISSINGCHECKS") && aEr.Mh(request.eA("AccountList")) 
					&& aEr.Mh(request.eA("AccountListType")))) {
					throw new aHZ("The AccountList and AccountListType inputs must be specified to execute the report " + reportType + ".");
				}
			}
			// This check runs after the mapping, so it covers every type mapped to the budget
			// operation.
			if ((operationName.Equals("qbReportBudgetSummary") && aEr.Mh(fiscalYear))) {
				throw new aHZ("A default fiscal year must be specified for the report " + reportType + ".");
			}                                     

			///// Set the attributes in the report object based on user inputs /////////
			if ((((((((operationName.Equals("qbReportAging") 
				|| operationName.Equals("qbReportGeneralDetail"))
				|| operationName.Equals("qbReportGeneralSummary"))
				|| operationName.Equals("qbReportJob"))
				|| operationName.Equals("qbReportPayrollDetail"))
				|| operationName.Equals("qbReportPayrollSummary"))
				|| operationName.Equals("qbReportTime")) == true)) {
				// ReportPeriod applies to all seven operations in this branch.
				if ((aEr.Mh(reportPeriod) != true)) {
					p.SetAttr("ReportPeriod", reportPeriod);
				}
				// PHYSICALINVENTORYWORKSHEET never gets a date range macro, here or in the schema
				// text.
				if ((reportType.Equals("PHYSICALINVENTORYWORKSHEET") != true)) {
					if ((aEr.Mh(reportDateRangeMacro) != true)) {
						p.SetAttr("ReportDateRangeMacro", reportDateRangeMacro);
					}
				}
				// qbReportTime skips the account inputs here. Further down it also skips
				// transaction types, the modified range inputs, detail level, posting status and
				// ReportAsOf.
				if ((operationName.Equals("qbReportTime") != true)) {
					if ((aEr.Mh(accountType) != true)) {
						p.SetAttr("AccountType", accountType);
					}
					if ((aEr.Mh(accountList) != true)) {
						p.SetAttr("AccountLists", accountList);
					}
					if ((aEr.Mh(accountListType) != true)) {
						p.SetAttr("AccountListType", accountListType);
					}
				}
				if ((aEr.Mh(entityType) != true)) {
					p.SetAttr("EntityType", entityType);
				}
				if ((aEr.Mh(entityList) != true)) {
					p.SetAttr("EntityLists", entityList);
				}
				if ((aEr.Mh(entityListType) != true)) {
					p.SetAttr("EntityListType", entityListType);
				}
				if ((aEr.Mh(itemType) != true)) {
					p.SetAttr("ItemType", itemType);
				}
				if ((aEr.Mh(itemList) != true)) {
					p.SetAttr("ItemLists", itemList);
				}
				if ((aEr.Mh(itemListType) != true)) {
					p.SetAttr("ItemListType", itemListType);
				}
				if ((aEr.Mh(classList) != true)) {
					p.SetAttr("ClassLists", classList);
				}
				if ((aEr.Mh(classListType) != true)) {
					p.SetAttr("ClassListType", classListType);
				}
				if ((operationName.Equals("qbReportTime") != true)) {
					if ((aEr.Mh(transactionTypes) != true)) {
						p.SetAttr("TransactionTypes", transactionTypes);
					}
					if ((aEr.Mh(modifiedDateRange) != true)) {
						p.SetAttr("ModifiedDateRange", modifiedDateRange);
					}
					if ((aEr.Mh(modifiedDateRangeMacro) != true)) {
						p.SetAttr("ModifiedDateRangeMacro", modifiedDateRangeMacro);
					}
					if ((aEr.Mh(detailLevel) != true)) {
						p.SetAttr("DetailLevel", detailLevel);
					}
					if ((aEr.Mh(postingStatus) != true)) {
						p.SetAttr("PostingStatus", postingStatus);
					}
				}
				if (((operationName.Equals("qbReportPayrollSummary") || operationName.Equals("qbReportTime")) != true)) {
					if ((aEr.Mh(reportAsOf) != true)) {
						p.SetAttr("ReportAsOf", reportAsOf);
					}
				}

				// From here on, each operation adds its own options. The schema text written later
				// repeats the same per-operation choices, so a change to one list needs the
				// matching change in the other.
				if ((operationName.Equals("qbReportGeneralSummary") == true)) {
					if ((aEr.Mh(summarizeColumnsBy) != true)) {
						p.SetAttr("SummarizeColumnsBy", summarizeColumnsBy);
					}
					if ((aEr.Mh(includeSubColumns) != true)) {
						p.SetAttr("IncludeSubColumns", includeSubColumns);
					}
					if ((aEr.Mh(reportBasis) != true)) {
						p.SetAttr("ReportBasis", reportBasis);
					}
					if ((aEr.Mh(returnColumns) != true)) {
						p.SetAttr("ReturnColumns", returnColumns);
					}
					if ((aEr.Mh(returnRows) != true)) {
						p.SetAttr("ReturnRows", returnRows);
					}
					if ((aEr.Mh(reportCalendar) != true)) {
						p.SetAttr("ReportCalendar", reportCalendar);
					}
				} else {
					if ((operationName.Equals("qbReportGeneralDetail") == true)) {
						if ((aEr.Mh(includeAccounts) != true)) {
							p.SetAttr("IncludeAccounts", includeAccounts);
						}
						if ((aEr.Mh(reportBasis) != true)) {
							p.SetAttr("ReportBasis", reportBasis);
						}
						if ((aEr.Mh(includeColumns) != true)) {
							p.SetAttr("IncludeColumns", includeColumns);
						}
						if ((aEr.Mh(summarizeRowsBy) != true)) {
							p.SetAttr("SummarizeRowsBy", summarizeRowsBy);
						}
					} else {
						if ((operationName.Equals("qbReportJob") == true)) {
							if ((aEr.Mh(summarizeColumnsBy) != true)) {
								p.SetAttr("SummarizeColumnsBy", summarizeColumnsBy);
							}
							if ((aEr.Mh(includeSubColumns) != true)) {
								p.SetAttr("IncludeSubColumns", includeSubColumns);
							}
						} else {
							if ((operationName.Equals("qbReportAging") == true)) {
								if ((aEr.Mh(includeColumns) != true)) {
									p.SetAttr("IncludeColumns", includeColumns);
								}
							} else {
								if ((operationName.Equals("qbReportPayrollDetail") == true)) {
									if ((aEr.Mh(summarizeColumnsBy) != true)) {
										p.SetAttr("SummarizeColumnsBy", summarizeColumnsBy);
									}
									if ((aEr.Mh(includeColumns) != true)) {
										p.SetAttr("IncludeColumns", includeColumns);
									}
									if ((aEr.Mh(includeAccounts) != true)) {
										p.SetAttr("IncludeAccounts", includeAccounts);
									}
									if ((aEr.Mh(summarizeRowsBy) != true)) {
										p.SetAttr("SummarizeRowsBy", summarizeRowsBy);
									}
								} else {
									// Only qbReportPayrollSummary and qbReportTime reach this
									// branch, so the operation test is always true here and only
									// the value test decides.
									if ((((operationName.Equals("qbReportPayrollSummary") || operationName.Equals("qbReportTime")) == true)
											&& (aEr.Mh(summarizeColumnsBy) != true))) {
										p.SetAttr("SummarizeColumnsBy", summarizeColumnsBy);
									}
									if ((aEr.Mh(includeSubColumns) != true)) {
										p.SetAttr("IncludeSubColumns", includeSubColumns);
									}
									if ((aEr.Mh(reportCalendar) != true)) {
										p.SetAttr("ReportCalendar", reportCalendar);
									}
									if ((aEr.Mh(returnRows) != true)) {
										p.SetAttr("ReturnRows", returnRows);
									}
									if ((aEr.Mh(returnColumns) != true)) {
										p.SetAttr("ReturnColumns", returnColumns);
									}
								}
							}
						}
					}
				}
			} else {
				// The budget operation takes only these four options; none of the shared date,
				// account or entity inputs are set for it.
				if ((operationName.Equals("qbReportBudgetSummary") == true)) {
					if ((aEr.Mh(fiscalYear) != true)) {
						p.SetAttr("FiscalYear", fiscalYear);
					}
					if ((aEr.Mh(budgetCriterion) != true)) {
						p.SetAttr("BudgetCriterion", budgetCriterion);
					}
					if ((aEr.Mh(summarizeBudgetColumnsBy) != true)) {
						p.SetAttr("SummarizeBudgetColumnsBy", summarizeBudgetColumnsBy);
					}
					if ((aEr.Mh(summarizeBudgetRowsBy) != true)) {
						p.SetAttr("SummarizeBudgetRowsBy", summarizeBudgetRowsBy);
					}
				} else {
					if ((operationName.Equals("qbReportCustomDetail") == true)) {
						// For custom detail, ReportPeriod wins over ReportDateRangeMacro: the
						// macro is set only when aEr.Mh returns true for the period.
						if ((aEr.Mh(reportPeriod) != true)) {
							p.SetAttr("ReportPeriod", reportPeriod);
						} else {
							if ((aEr.Mh(reportDateRangeMacro) != true)) {
								p.SetAttr("ReportDateRangeMacro", reportDateRangeMacro);
							}
						}
						if ((aEr.Mh(accountType) != true)) {
							p.SetAttr("AccountType", accountType);
						}
						if ((aEr.Mh(accountListType) != true)) {
							p.SetAttr("AccountListType", accountListType);
						}
						if ((aEr.Mh(accountList) != true)) {
							p.SetAttr("AccountLists", accountList);
						}
						if ((aEr.Mh(entityType) != true)) {
							p.SetAttr("EntityType", entityType);
						}
						if ((aEr.Mh(entityListType) != true)) {
							p.SetAttr("EntityListType", entityListType);
						}
						if ((aEr.Mh(entityList) != true)) {
							p.SetAttr("EntityLists", entityList);
						}
						if ((aEr.Mh(itemType) != true)) {
							p.SetAttr("ItemType", itemType);
						}
						if ((aEr.Mh(itemListType) != true)) {
							p.SetAttr("ItemListType", itemListType);
						}
						if ((aEr.Mh(itemList) != true)) {
							p.SetAttr("ItemLists", itemList);
						}
						if ((aEr.Mh(classListType) != true)) {
							p.SetAttr("ClassListType", classListType);
						}
						if ((aEr.Mh(transactionTypes) != true)) {
							p.SetAttr("TransactionTypes", transactionTypes);
						}
						if ((aEr.Mh(modifiedDateRange) != true)) {
							p.SetAttr("ModifiedDateRange", modifiedDateRange);
						}
						if ((aEr.Mh(modifiedDateRangeMacro) != true)) {
							p.SetAttr("ModifiedDateRangeMacro", modifiedDateRangeMacro);
						}
						if ((aEr.Mh(detailLevel) != true)) {
							p.SetAttr("DetailLevel", detailLevel);
						}
						if ((aEr.Mh(postingStatus) != true)) {
							p.SetAttr("PostingStatus", postingStatus);
						}
						if ((aEr.Mh(summarizeRowsBy) != true)) {
							p.SetAttr("SummarizeRowsBy", summarizeRowsBy);
						}
						if ((aEr.Mh(includeColumns) != true)) {
							p.SetAttr("IncludeColumns", includeColumns);
						}
						if ((aEr.Mh(includeAccounts) != true)) {
							p.SetAttr("IncludeAccounts", includeAccounts);
						}
						if ((aEr.Mh(reportAsOf) != true)) {
							p.SetAttr("ReportAsOf", reportAsOf);
						}
						if ((aEr.Mh(reportBasis) != true)) {
							p.SetAttr("ReportBasis", reportBasis);
						}
					}
				}
			}

			////// do this so that the attributes added above are used
			((aLE)request).DO(DDV.U.c(operationName), p, this);

			/////// Create a schema for report columns ////////
			aQx columnNames = new aQx();
			aQx columns = new aQx();
			// Walks u from its first row and stops at the first row whose rowtype is not
			// TitleData. Only the leading run of title rows shapes the columns; title rows after a
			// data row are ignored.
			for (int i = 0; (i < u.q()); i++) {
				aVu row = ((aVu)(u.m(i)));
				string rowType = row.GetAttr("rowtype");
				if (rowType.Equals("TitleData")) {
					// Each column_value index becomes one column. Later title rows revisit the
					// same indexes and replace the entry there through SetColumn.
					for (int col = 0; (col < row.GetAttrCount("column_value")); col++) {
						string name = GetColumnName(i, col, columns, row);

						// For a non-empty name, n keeps the raw title text and CleanName prepares
						// W. A suffix starting at 2 is then added until the name is unused in
						// columnNames, for example Total, Total_2, Total_3.
						if (name.Equals("") != true) {
							DDi column = new DDi();
							column.n = name;
							name = CleanName(name);
							int suffix = 2;
							string uniqueName = name;
							for (; columnNames.Contains(uniqueName);
									suffix = (suffix + 1)) {
								uniqueName = (name + ("_" + suffix));
							}
							name = uniqueName;
							// B is the one-based position used later to read ColumnValueB from
							// each result row. g comes from the row's datatype at this column
							// through GetSchemaType, so an AMTTYPE column becomes a double
							// attribute.
							column.W = name;
							column.f = row.GetAttr("datatype", col);
							column.g = GetSchemaType(column.f);
							column.B = (col + 1);//column_number
							SetColumn(columns, columnNames, col, column);
						} else {
							DDi column = new DDi();
							// Empty names become Label, Label_2 and so on under the same suffix
							// rule. GetColumnName treats names starting with Label as unset, so a
							// later title row replaces them with its own value.
							name = "Label";
							int suffix = 2;
							string uniqueName = name;
							for (; columnNames.Contains(uniqueName);
									suffix = (suffix + 1)) {
								uniqueName = (name + ("_" + suffix));
							}
							name = uniqueName;
							column.W = name;
							column.f = row.GetAttr("datatype", col);
							column.g = GetSchemaType(column.f);
							column.B = (col + 1);//column_number
							SetColumn(columns, columnNames, col, column);
						}
					}
				} else {
					break;
				}
			}

			////// Create the schema ///////
			string description = request.eA("ReportDescription");
			if (aEr.Mh(description)) {
				string[] types = aFu.q(reportTypes, ",");
				string[] descriptions = aFu.q(reportDescriptions, ",");
				for (int i = 0; (i < types.Length); i++) {
					if (reportType.Equals(types[i].Trim().ToUpper())) {
						description = (descriptions[i].Trim() + " Report");//get the description
						break;
					}
				}
			}
			// The schema text is assembled in a single atD, in this order: the info block with the
			// title, the ID key, one attr per column and the optional RowType, then the input
			// definitions, the table settings and the GET script.
			atD schema = new atD();
			schema.OL("");
			schema.OL(("  <rsb:info title=\""//set up the information about the report
				+ (reportName + ("\" description=\""
				+ (aEr.AA(description) + ".\">\r\n")))));
			string indent = "    ";
			// ID always comes first and is the key, ahead of the report columns.
			schema.OL((indent
				+ ("<attr name=\"ID\" xs:type=\"integer\" readonly=\"true\" key=\"true\" desc=\"The row number.\" />"
				+ "\r\n")));
			// Column attributes are written in the order of columns, which is column index order.
			for (int i = 0; (i < columns.q()); i++) {
				DDi column = ((DDi)(columns.m(i)));
				schema.OL((indent
					+ ("<attr name=\"" + (column.W + ("\" xs:type=\"" 
						+ (column.g + ("\" readonly=\"true\" desc=\"The " + (column.W 
							+ (" column of the " + (reportTypeName + " report.\" />"
							+ "\r\n"))))))))));
			}

			// RowType is added only when aEr.QN returns true for IncludeRowtype; false is passed
			// as its second argument.
			if (aEr.QN(request.eA("IncludeRowtype"), false)) {
				schema.OL((indent + "<attr name=\"RowType\" xs:type=\"string\" readonly=\"true\" desc=\""
					+ "The type of data in the row. For example, Text, Data, Subtotal, or Total.\" />" + "\r\n"));
			}

			schema.OL("\r\n");
			// The input definitions follow the same per-operation choices made for p above. Each
			// is indent plus the shared literal, and AddDefault adds the value read earlier, or no
			// default when that value is empty.
			if ((((((operationName.Equals("qbReportAging") || operationName.Equals("qbReportGeneralDetail"))
				|| operationName.Equals("qbReportGeneralSummary"))
				|| operationName.Equals("qbReportJob"))
				|| operationName.Equals("qbReportPayrollDetail"))
				|| operationName.Equals("qbReportPayrollSummary"))
				|| operationName.Equals("qbReportTime")) {
				schema.OL(AddDefault((indent + reportPeriodInput), reportPeriod));
				if ((reportType.Equals("PHYSICALINVENTORYWORKSHEET") != true)) {
					schema.OL(AddDefault((indent + reportDateRangeMacroInput), reportDateRangeMacro));
				}
				if ((operationName.Equals("qbReportTime") != true)) {
					schema.OL(AddDefault((indent + accountTypeInput), accountType));
					schema.OL(AddDefault((indent + accountListInput), accountList));
					schema.OL(AddDefault((indent + accountListTypeInput), accountListType));
				}
				schema.OL(AddDefault((indent + entityTypeInput), entityType));
				schema.OL(AddDefault((indent + entityListInput), entityList));
				schema.OL(AddDefault((indent + entityListTypeInput), entityListType));
				schema.OL(AddDefault((indent + itemTypeInput), itemType));
				schema.OL(AddDefault((indent + itemListInput), itemList));
				schema.OL(AddDefault((indent + itemListTypeInput), itemListType));
				schema.OL(AddDefault((indent + classListInput), classList));
				schema.OL(AddDefault((indent + classListTypeInput), classListType));
				if ((operationName.Equals("qbReportTime") != true)) {
					schema.OL(AddDefault((indent + transactionTypesInput), transactionTypes));
					schema.OL(AddDefault((indent + modifiedDateRangeInput), modifiedDateRange));
					schema.OL(AddDefault((indent + modifiedDateRangeMacroInput), modifiedDateRangeMacro));
					schema.OL(AddDefault((indent + detailLevelInput), detailLevel));
					schema.OL(AddDefault((indent + postingStatusInput), postingStatus));
				}
				if (((operationName.Equals("qbReportPayrollSummary") || operationName.Equals("qbReportTime")) != true)) {
					schema.OL(AddDefault((indent + reportAsOfInput), reportAsOf));
				}
				if ((operationName.Equals("qbReportGeneralSummary") == true)) {
					schema.OL(AddDefault((indent + summarizeColumnsByInput), summarizeColumnsBy));
					schema.OL(AddDefault((indent + includeSubColumnsInput), includeSubColumns));
					schema.OL(AddDefault((indent + reportBasisInput), reportBasis));
					schema.OL(AddDefault((indent + returnColumnsInput), returnColumns));
					schema.OL(AddDefault((indent + returnRowsInput), returnRows));
					schema.OL(AddDefault((indent + reportCalendarInput), reportCalendar));
				} else {
					if ((operationName.Equals("qbReportGeneralDetail") == true)) {
						schema.OL(AddDefault((indent + includeAccountsInput), includeAccounts));
						schema.OL(AddDefault((indent + reportBasisInput), reportBasis));
						schema.OL(AddDefault((indent + includeColumnsInput), includeColumns));
						schema.OL(AddDefault((indent + summarizeRowsByInput), summarizeRowsBy));
					} else {
						if ((operationName.Equals("qbReportJob") == true)) {
							schema.OL(AddDefault((indent + summarizeColumnsByInput), summarizeColumnsBy));
							schema.OL(AddDefault((indent + includeSubColumnsInput), includeSubColumns));
						} else {
							if ((operationName.Equals("qbReportAging") == true)) {
								schema.OL(AddDefault(includeColumnsInput, includeColumns));
							} else {
								if ((operationName.Equals("qbReportPayrollDetail") == true)) {
									schema.OL(AddDefault((indent + summarizeColumnsByInput), summarizeColumnsBy));
									schema.OL(AddDefault((indent + includeColumnsInput), includeColumns));
									schema.OL(AddDefault((indent + includeAccountsInput), includeAccounts));
									schema.OL(AddDefault((indent + summarizeRowsByInput), summarizeRowsBy));
								} else {
									if (((operationName.Equals("qbReportPayrollSummary") || operationName.Equals("qbReportTime")) == true)) {
										schema.OL(AddDefault((indent + summarizeColumnsByInput), summarizeColumnsBy));
										schema.OL(AddDefault((indent + includeSubColumnsInput), includeSubColumns));
										schema.OL(AddDefault((indent + reportCalendarInput), reportCalendar));
										schema.OL(AddDefault((indent + returnRowsInput), returnRows));
										schema.OL(AddDefault((indent + returnColumnsInput), returnColumns));
									}
								}
							}
						}
					}
				}
			} else {
				if ((operationName.Equals("qbReportBudgetSummary") == true)) {
					schema.OL(AddDefault((indent + fiscalYearInput), fiscalYear));
					schema.OL(AddDefault((indent + budgetCriterionInput), budgetCriterion));
					schema.OL(AddDefault((indent + summarizeBudgetColumnsByInput), summarizeBudgetColumnsBy));
					schema.OL(AddDefault((indent + summarizeBudgetRowsByInput), summarizeBudgetRowsBy));
				} else {
					// For custom detail, both ReportPeriod and ReportDateRangeMacro are listed,
					// even though only one of them was set on p.
					if ((operationName.Equals("qbReportCustomDetail") == true)) {
						schema.OL(AddDefault((indent + detailLevelInput), detailLevel));
						schema.OL(AddDefault((indent + includeColumnsInput), includeColumns));
						schema.OL(AddDefault((indent + reportPeriodInput), reportPeriod));
						schema.OL(AddDefault((indent + reportDateRangeMacroInput), reportDateRangeMacro));
						schema.OL(AddDefault((indent + accountTypeInput), accountType));
						schema.OL(AddDefault((indent + accountListTypeInput), accountListType));
						schema.OL(AddDefault((indent + accountListInput), accountList));
						schema.OL(AddDefault((indent + entityTypeInput), entityType));
						schema.OL(AddDefault((indent + entityListTypeInput), entityListType));
						schema.OL(AddDefault((indent + entityListInput), entityList));
						schema.OL(AddDefault((indent + itemTypeInput), itemType));
						schema.OL(AddDefault((indent + itemListTypeInput), itemListType));
						schema.OL(AddDefault((indent + itemListInput), itemList));
						schema.OL(AddDefault((indent + classListTypeInput), classListType));
						schema.OL(AddDefault((indent + classListInput), classList));
						schema.OL(AddDefault((indent + transactionTypesInput), transactionTypes));
						schema.OL(AddDefault((indent + modifiedDateRangeInput), modifiedDateRange));
						schema.OL(AddDefault((indent + modifiedDateRangeMacroInput), modifiedDateRangeMacro));
						schema.OL(AddDefault((indent + postingStatusInput), postingStatus));
						schema.OL(AddDefault((indent + summarizeRowsByInput), summarizeRowsBy));
						schema.OL(AddDefault((indent + includeAccountsInput), includeAccounts));
						schema.OL(AddDefault((indent + reportAsOfInput), reportAsOf));
						schema.OL(AddDefault((indent + reportBasisInput), reportBasis));
					}
				}
			}
			schema.OL("\r\n");
			schema.OL("  </rsb:info>\r\n");

			//////////////// table specific definitions //////
		
			schema.OL("\r\n");
			schema.OL("  <!-- Table specific information -->\r\n");
			// These settings tie the schema to the operation and report type chosen above;
			// pushtitlecolumns is fixed to false.
			schema.OL("  <rsb:set attr=\"operationname\" value=\"" + operationName + "\"/>\r\n");
			schema.OL("  <rsb:set attr=\"reporttype\" value=\"" + reportType + "\"/>\r\n");
			schema.OL("  <rsb:set attr=\"pushtitlecolumns\" value=\"false\"/>\r\n");

			////////// Operation specific definitions 
			////////// No need to validate the input within the select method. 
			////////// The server will validate the input        
			schema.OL("\r\n");
			schema.OL("<!-- Operation definitions -->\r\n");
			schema.OL("<rsb:script method=\"GET\">\r\n");                
			//////// Copy singleton inputs to their list, index 0
			schema.OL("\r\n");
			// Each singular list input is copied into its plural attribute, using the same plural
			// names Ct set on p. A list given when the schema is used therefore ends on the same
			// attribute as one given at generation time.
			schema.OL("  <rsb:check attr=\"_input.accountlist\">\r\n");
			schema.OL("    <rsb:set attr=\"_input.accountlists\" value=\"[_input.accountlist]\"/>\r\n");
			schema.OL("  </rsb:check>\r\n");
			//////// Copy singleton inputs to their list, index 0
			schema.OL("  <rsb:check attr=\"_input.entitylist\">\r\n");
			schema.OL("    <rsb:set attr=\"_input.entitylists\" value=\"[_input.entitylist]\"/>\r\n");
			schema.OL("  </rsb:check>\r\n");
                                        
			//////// Copy singleton inputs to their list, index 0
			schema.OL("  <rsb:check attr=\"_input.itemlist\">\r\n");
			schema.OL("    <rsb:set attr=\"_input.itemlists\" value=\"[_input.itemlist]\"/>\r\n");
			schema.OL("  </rsb:check>\r\n");
           
			//////// Copy singleton inputs to their list, index 0
			schema.OL("  <rsb:check attr=\"_input.classlist\">\r\n");
			schema.OL("    <rsb:set attr=\"_input.classlists\" value=\"[_input.classlist]\"/>\r\n");
			schema.OL("  </rsb:check>\r\n");

			//////// Call quickbooks generations          
			schema.OL("\r\n");
			// Inside the call, each column attr is filled from ColumnValue plus its B. For
			// example, a column with B 3 reads [ColumnValue3 | def()], and then the row is pushed.
			schema.OL("  <rsb:call op=\"quickbooksadoDesktopExecuteReport\">\r\n");

			///// Set the response columns into the execute op
			for (int i = 0; (i < columns.q()); i++) {
				DDi column = ((DDi)(columns.m(i)));
				// W here matches the attr names in the info block, because both loops read the
				// same columns list.
				schema.OL("    <rsb:set attr=\"" + column.W + "\" value=\"[ColumnValue" + column.B + " | def()]\" />\r\n");
			}

			schema.OL("    <rsb:push />\r\n");
			schema.OL("  </rsb:call>\r\n");        
			schema.OL("</rsb:script>\r\n");

			schema.OL("\r\n");
			schema.OL("</rsb:script>");

			////////////// create the input file
			aEr.A(request, schema.ToString(), fileName, false);

			////////////// Create the output ///////
			request.tj("result", "success");
			request.tj("schemafile", location);
			request.tj("columns", (columns.q() + ""));
			request.tR(("Schema: " + (reportName + ".rsd")), ("The schema " + (location + " was created.")));
		}

		//this will determine the rs builder type
		private string GetSchemaType(string dataType) {
			string type = "string";
			if (dataType.Equals("AMTTYPE")) {
				type = "double";
			} else if (dataType.Equals("DATETYPE")) {
				type = "date";
			}
			string result = type;
			return result;
		}

		//this will add the default value to the input definition
		private string AddDefault(string input, string value) {
			string result;
			if ((aEr.Mh(value) != true)) {
				input = (aFu.U(input, 0, input.Length - 4)
					+ (" default=\""
					+ (aEr.AA(value) + "\" />"
					+ "\r\n")));
			}
			result = input;
			return result;
		}
                
		/// <summary>
		/// Appends one result row to u. Ct's column pass reads u in the order the rows were added.
		/// </summary>
		public void CQ(aVu row) {
			this.u.Add(row);
		}
		#endregion 
        
		/// <summary>
		/// Decides a column's name for one title row. The first row, a column index beyond the
		/// existing columns, or an existing name starting with Label all take the row's raw value.
		/// Otherwise, when aEr.Mh returns false for the value, the existing name is extended, so
		/// Jan followed by Qty gives Jan_Qty.
		/// </summary>
		private string GetColumnName(int rowIndex, int col, aQx columns, aVu row) {
			string name = "";
			if ((rowIndex != 0) && (columns.q() > col)
					&& (((DDi)(columns.m(col))).W.StartsWith("Label") != true)) {
				//Title rows after the first extend the existing
				//column names with their own values
				if (aEr.Mh(row.GetAttr("column_value", col)) != true) {
					name = (((DDi)(columns.m(col))).W + ("_" 
						+ row.GetAttr("column_value", col)));
				}
			} else {
				name = row.GetAttr("column_value", col);
			}
			return name;
		}

		/// <summary>
		/// Keeps columns and columnNames aligned by index. When index col already exists, both
		/// lists receive the new entry at col through I; otherwise both append. Appending lands at
		/// col because title columns are visited left to right, so col equals the current count
		/// whenever it is not below it.
		/// </summary>
		private void SetColumn(aQx columns, aQx columnNames, int col, DDi column) {
			if ((columns.q() > col)) {
				columns.I(column, col);
				columnNames.I(column.W, col);
			} else {
				columns.Add(column);
				columnNames.Add(column.W);
			}
		}

		/// <summary>
		/// Spells out #, %, and a spaced &gt; or &lt; before calling aEr.Mz, so "% Margin" becomes
		/// "Percent Margin" and "Days &gt; 90" becomes "Days Greater Than 90". The &gt; and &lt;
		/// replacements need a space on both sides; a bare &gt; or &lt; passes to aEr.Mz unchanged.
		/// </summary>
		private string CleanName(string name) {
			if ((name.IndexOf("#") > -1)) {
				name = name.Replace("#", "Number");
			}
			if ((name.IndexOf("%") > -1)) {
				name = name.Replace("%", "Percent");
			}
			if ((name.IndexOf(" > ") > -1)) {
				name = name.Replace(" > ", " Greater Than ");
			}
			if ((name.IndexOf(" < ") > -1)) {
				name = name.Replace(" < ", " Less Than ");
			}
			name = aEr.Mz(name);
			return name;
		}
	}
}
