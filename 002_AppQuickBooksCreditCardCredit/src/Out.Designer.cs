using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Web;
using Microsoft.Win32;
using System.Resources;
using System.Data.Common;
using rqo240H;
using ICommand = rqo240H.Operation;
using IRequestContext = rqo240H.OperationContext;
using PagedResultSet = rqo240H.QbxmlQueryWrapper;
using QbxmlRequestMessage = rqo240H.VendorWrapper;
using QbxmlWriter = rqo240H.RawRequestWrapper;
using RequestException = rqo240H.OperationFailedException;
using DescriptionBuilder = System.Text.StringBuilder;

namespace App.QuickBooks.CreditCardCredit {
	#region DataSource

	#region SearchTransactions

	internal class TransactionQueryHandler : InfoSections, ICommand 
	{

		private static String CommandName = "searchtransactions";

		public void Run(IRequestContext t) {

			QbxmlWriter cr = new QbxmlWriter();

			string qbversion = t.GetInput("qbxmlversion");

			// set the qbversion in the utility
			this.RequireVersion(qbversion, 4.0);

			string qry = "<?xml version=\"1.0\" ?><?qbxml version=\"" + TextHelper.XmlEscape(qbversion) + "\"?>";
			qry += "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><TransactionQueryRq>";

			try {
				// adds the request id
				ApplyConnectionSettings(t, cr);
				
				// filters
				string idFilter = t.GetInput("id");
				if (!TextHelper.IsEmpty(idFilter)) {
					qry += this.ElementXml("TxnID", TextHelper.XmlEscape(idFilter));
				} else {

					//get maxresults
					string maxResults = t.GetInput("maxresults");
					if (!TextHelper.IsEmpty(maxResults)) {
						qry += this.ElementXml("MaxReturned", TextHelper.XmlEscape(maxResults));
					}

					// gets the reference number filter 
					string refNumberFilter = t.GetInput("referencenumber");
					if (!TextHelper.IsEmpty(refNumberFilter)) {
						string refNumberCaseFilter = t.GetInput("referencenumbermatchtype");
						if (!TextHelper.IsEmpty(refNumberCaseFilter)) {
							refNumberCaseFilter = refNumberCaseFilter.ToUpper();
							if (refNumberCaseFilter.Equals("EXACT"))
								qry += this.ElementXml("RefNumberCaseSensitive", TextHelper.XmlEscape(refNumberFilter));
							else if (refNumberCaseFilter.Equals("STARTSWITH"))
								qry += this.Wrap("RefNumberFilter", this.ElementXml("MatchCriterion", "StartsWith"), this.ElementXml("RefNumber", TextHelper.XmlEscape(refNumberFilter)));
							else if (refNumberCaseFilter.Equals("ENDSWITH"))
								qry += this.Wrap("RefNumberFilter", this.ElementXml("MatchCriterion", "EndsWith"), this.ElementXml("RefNumber", TextHelper.XmlEscape(refNumberFilter)));
							else if (refNumberCaseFilter.Equals("CONTAINS"))
								qry += this.Wrap("RefNumberFilter", this.ElementXml("MatchCriterion", "Contains"), this.ElementXml("RefNumber", TextHelper.XmlEscape(refNumberFilter)));
							else if (refNumberCaseFilter.Equals("RANGE")) {
								// split it by ':'
								try {
									string[] range = refNumberFilter.Split(':');
									qry += this.Wrap("RefNumberRangeFilter", this.ElementXml("FromRefNumber", TextHelper.XmlEscape(range[0])), this.ElementXml("ToRefNumber", TextHelper.XmlEscape(range[1])));
								} catch (Exception e) {
									throw new RequestException("A matchtype of RANGE was specified, but an invalid range was specified in referencenumber: " + refNumberFilter);
								}
							} else
								throw new RequestException("An unknown matchtype was specified: " + refNumberCaseFilter);
						}
					}

					//gets the modified date filter
					string modDateMacroFilter = t.GetInput("modifieddatemacro");
					string modDateStart = this.FormatDateTime(t, t.GetInput("startmodifieddate"));
					string modDateEnd = this.FormatDateTime(t, t.GetInput("endmodifieddate"));

					if (!(TextHelper.IsEmpty(modDateStart) && TextHelper.IsEmpty(modDateEnd)) && TextHelper.EqualsIgnoreCase(modDateMacroFilter, "All")) {
						if (!TextHelper.IsEmpty(modDateStart) && !TextHelper.IsEmpty(modDateEnd))
							qry += this.Wrap("TransactionModifiedDateRangeFilter", this.ElementXml("FromModifiedDate", TextHelper.XmlEscape(modDateStart)), this.ElementXml("ToModifiedDate", TextHelper.XmlEscape(modDateEnd)));
						else if ( !TextHelper.IsEmpty(modDateStart) )
							qry += this.ElementXml("TransactionModifiedDateRangeFilter", this.ElementXml("FromModifiedDate", TextHelper.XmlEscape(modDateStart)));
						else
							qry += this.ElementXml("TransactionModifiedDateRangeFilter", this.ElementXml("ToModifiedDate", TextHelper.XmlEscape(modDateEnd)));
					}
					else {
						qry += this.ElementXml("TransactionModifiedDateRangeFilter", this.ElementXml("DateMacro", TextHelper.XmlEscape(modDateMacroFilter)));
					}


					//gets the txndate filter
					string txnDateMacroFilter = t.GetInput("transactiondatemacro");
					string txnDateStart =  FormatDate(t.GetInput("starttxndate"));
					string txnDateEnd = FormatDate(t.GetInput("endtxndate"));
					string daterange = (txnDateStart == null ? "" : txnDateStart) + ":" + (txnDateEnd == null ? "" : txnDateEnd);
					if (!(TextHelper.IsEmpty(daterange) || daterange.Equals(":")) && TextHelper.EqualsIgnoreCase(txnDateMacroFilter, "All")) {
						 //split daterange into a string[]
						try {
							string[] date = TextHelper.SplitAny(daterange, false, ":");
							qry += this.Wrap("TransactionDateRangeFilter", this.ElementXml("FromTxnDate", TextHelper.XmlEscape(date[0])), this.ElementXml("ToTxnDate", TextHelper.XmlEscape(date[1])));
						} catch (Exception ex) {
							throw new RequestException("A daterange was specified, but an invalid range was specified: " + daterange);
						}
					} else {
						qry += this.ElementXml("TransactionDateRangeFilter", this.ElementXml("DateMacro", TextHelper.XmlEscape(txnDateMacroFilter)));
					}

					//gets the remaining filters
					qry += this.BuildNameFilter(t, "Entity");
					qry += this.BuildNameFilter(t, "Account");
					qry += this.BuildNameFilter(t, "Item");
					qry += this.BuildNameFilter(t, "Class");
					string typeFilter = t.GetInput("type");
					if (!TextHelper.IsEmpty(typeFilter)) {
						qry += this.ElementXml("TransactionTypeFilter", this.ElementXml("TxnTypeFilter", TextHelper.XmlEscape(typeFilter)));
					}

					string postingFilter = t.GetInput("postingstatus");
					if (!TextHelper.IsEmpty(postingFilter)) {
						qry += this.ElementXml("TransactionPostingStatusFilter", TextHelper.XmlEscape(postingFilter));
					}

					string paidFilter = t.GetInput("paidstatus");
					if (!TextHelper.IsEmpty(paidFilter)) {
						if (paidFilter.ToUpper().Equals("ALL")) {
							qry += this.ElementXml("TransactionPaidStatusFilter", "Either");
						} else if (paidFilter.ToUpper().Equals("PAID")) {
							qry += this.ElementXml("TransactionPaidStatusFilter", "Closed");
						} else if (paidFilter.ToUpper().Equals("UNPAID")) {
							qry += this.ElementXml("TransactionPaidStatusFilter", "Open");
						}
					}
				}

				qry += "</TransactionQueryRq></QBXMLMsgsRq></QBXML>";

			} catch (Exception e) {
				if (!RethrowIfOwnError(e)) {
					throw new RequestException(e);
				}
			}

			// run the query with the filters
			this.MapResponseFields(t, cr.p(qry));
		}

		public String mj() {
			DescriptionBuilder sb = new DescriptionBuilder();
			sb.Append("<rsb:info                     desc='Performs a generic Transaction Query in QuickBooks. Allows broad searches, but does not return fully populated transactions. Not supported when using QuickBooks Online Edition.'>");
			sb.Append(InfoSections.Y);
			sb.Append(InfoSections.cyp);
			sb.Append("<input name=qbxmlversion       desc='The version of QBXML used. It is recommended that you set the QBXMLVersion property to correspond to the version of QuickBooks you are interacting with. The default value is 4.0.'  def='4.0' />");
			sb.Append("<input name=id             \t\tdesc='Quickbooks-assigned ID for a single transaction. Overrides all other search criteria. Will return only 1 result.'/>");
			sb.Append("<input name=referencenumber       \t\tdesc='The number for transaction (e.g.: Invoice #, PO #, etc.). Case sensitive. Use a colon (ex: 501:505) to input the referencenumber as a range.'/>");
			sb.Append("<input name=referencenumbermatchtype       \t\tdesc='The type of match to perform with referencenumber. If setting RANGE, referencenumber should be in the form (from:to), and either value may be omitted for an open ended range (e.g. 5:).' values='EXACT,STARTSWITH,ENDSWITH,CONTAINS,RANGE' default='EXACT' />");
			sb.Append("<input name=transactiondatemacro   desc='Filters results based on date of transaction.' values='All, LastCalendarQuarter, LastCalendarQuarterToDate, LastCalendarYear, LastCalendarYearToDate, LastFiscalQuarterToDate, LastFiscalYearToDate, LastMonthToDate, LastWeekToDate, NextCalendarQuarter, NextCalendarYear, NextFiscalQuarter, NextFiscalYear, NextFourWeeks, NextMonth, NextWeek, ThisCalendarQuarter, ThisCalendarQuarterToDate, ThisCalendarYear, ThisCalendarYearToDate, ThisFiscalQuarter, ThisFiscalYear, ThisMonth, ThisWeek, ThisWeekToDate, Today, Yesterday' default='All' />");
			sb.Append("<input name=modifieddatemacro    \tdesc='Filters results based on the last modified date of transaction in Quickbooks. Overrides moddaterange.' values='All, LastCalendarQuarter, LastCalendarQuarterToDate, LastCalendarYear, LastCalendarYearToDate, LastFiscalQuarterToDate, LastFiscalYearToDate, LastMonthToDate, LastWeekToDate, NextCalendarQuarter, NextCalendarYear, NextFiscalQuarter, NextFiscalYear, NextFourWeeks, NextMonth, NextWeek, ThisCalendarQuarter, ThisCalendarQuarterToDate, ThisCalendarYear, ThisCalendarYearToDate, ThisFiscalQuarter, ThisFiscalYear, ThisMonth, ThisWeek, ThisWeekToDate, Today, Yesterday' default='All' />");
			sb.Append("<input name=entity          \t\tdesc='The customer, employee, vendor, or other name associated with the transaction. '/>");
			sb.Append("<input name=entitytype      \t\tdesc='The type of match to perform with entity. ID refers to Quickbooks-assigned ListID for entity. WithChildren returns results matching children of the entity as well (i.e., matches a customer and the jobs for that customer).' values='Name, ID, NameWithChildren, IDWithChildren' default='Name' />");
			sb.Append("<input name=account         \t\tdesc='The account associated with the transaction. '/>");
			sb.Append("<input name=accounttype     \t\tdesc='The type of match to perform with account.' values='Name, ID, NameWithChildren, IDWithChildren' default='Name' />");
			sb.Append("<input name=item            \t\tdesc='An item appearing on the transaction. '/>");
			sb.Append("<input name=itemtype        \t\tdesc='The type of match to perform with item.' values='Name, ID, NameWithChildren, IDWithChildren' default='Name' />");
			sb.Append("<input name=class           \t\tdesc='The class applied to the transaction. '/>");
			sb.Append("<input name=classtype       \t\tdesc='The type of match to perform with class.' values='Name, ID, NameWithChildren, IDWithChildren' default='Name' />");
			sb.Append("<input name=maxresults     \t\tdesc='Maximum number of results to be returned from this search.'/>");
			sb.Append("<input name=type         \t\t  desc='Type of transaction to return.' values='All, ARRefundCreditCard, Bill, BillPaymentCheck, BillPaymentCreditCard, BuildAssembly, Charge, Check, CreditCardCharge, CreditCardCredit, CreditMemo, Deposit, Estimate, InventoryAdjustment, Invoice, ItemReceipt, JournalEntry, LiabilityAdjustment, Paycheck, PayrollLiabilityCheck, PurchaseOrder, ReceivePayment, SalesOrder, SalesReceipt, SalesTaxPaymentCheck, Transfer, VendorCredit, YTDAdjustment' default='All'/>");
			sb.Append("<input name=postingstatus   \t\tdesc='Posting status of transactions to return.' values='Either, NonPosting, Posting' default='Either' />");
			sb.Append("<input name=paidstatus      \t\tdesc='Paid status of transactions to return.' values='ALL, PAID, UNPAID' default='ALL' />");
			sb.Append("<input name=endmodifieddate     \tdesc='Latest modified date to search for. Limits the search to records modified on or before this date. Supported date format: yyyy-MM-dd.'/>");
			sb.Append("<input name=startmodifieddate   \tdesc='Earliest modified date to search for. Limits the search to records modified on or after this date. Supported date format: yyyy-MM-dd.'/>");
			sb.Append("<input name=endtxndate  \t      desc='Latest transaction date to search for. Limits the search to transactions with a date on or before TransactionDateEnd. Supported date format: yyyy-MM-dd.'/>");
			sb.Append("<input name=starttxndate  \t    desc='Earliest transaction date to search for. Limits the search to transactions with a date on or after TransactionDateStart. Supported date format: yyyy-MM-dd.'/>");
			sb.Append("<output name=type        \t\t  desc='The transaction type of the result.' />");
			sb.Append("<output name=id          \t\t  desc='The Quickbooks-assigned unique ID of the transaction.' />");
			sb.Append("<output name=timecreated       desc='The date the transaction was created in Quickbooks.' />");
			sb.Append("<output name=timemodified      desc='The time the transaction was last modified in Quickbooks.' />");
			sb.Append("<output name=entity        \t\tdesc='The name of the entity (customer, vendor, employee, other name) appearing on the transaction.' />");
			sb.Append("<output name=entityid       \t\tdesc='The Quickbooks-assigned unique ID of the transaction entity.' />");
			sb.Append("<output name=accountname    \t\tdesc='The name of the account appearing on the transaction.' />");
			sb.Append("<output name=accountid      \t\tdesc='The Quickbooks-assigned unique ID of the transaction account.' />");
			sb.Append("<output name=date        \t   \tdesc='The date of the transaction.' />");
			sb.Append("<output name=referencenumber      \t\tdesc='The reference number (Invoice #, PO #, etc.) of the transaction.' />");
			sb.Append("<output name=amount         \t\tdesc='The amount of the transaction.' />");
			sb.Append("<output name=memo           \t\tdesc='The memo appearing on the transaction.' />");
			sb.Append("</rsb:info>");
			return sb.ToString();
		}

		internal string BuildNameFilter(IRequestContext t, string name) {
			string nameFilter = t.GetInput(name.ToLower());
			string toReturn = "";
			if (!TextHelper.IsEmpty(nameFilter)) {
				nameFilter = TextHelper.XmlEscape(nameFilter);
				String nameType = t.GetInput(name.ToLower() + "type");
				if (!TextHelper.IsEmpty(nameType)) {
					nameType = nameType.ToUpper();
					if (nameType.Equals("ID")) {
						toReturn = this.ElementXml("Transaction" + name + "Filter", this.ElementXml("ListID", nameFilter));
					} else if (nameType.Equals("IDWITHCHILDREN")) {
						toReturn = this.ElementXml("Transaction" + name + "Filter", this.ElementXml("ListIDWithChildren", nameFilter));
					} else if (nameType.Equals("NAME")) {
						toReturn = this.ElementXml("Transaction" + name + "Filter", this.ElementXml("FullName", nameFilter));
					} else if (nameType.Equals("NAMEWITHCHILDREN")) {
						toReturn = this.ElementXml("Transaction" + name + "Filter", this.ElementXml("FullNameWithChildren", nameFilter));
					} else {
						throw new RequestException("An unknown " + name.ToUpper() + "type was specified: " + nameType);
					}
				}
			}
			return toReturn;
		}

		//reads the value at the given path, or an empty string if it
		//cannot be read
		internal string TryReadValue(QbxmlWriter genRq, string prefix) {
			try {
				genRq.Q(prefix);
				return genRq.D();
			} catch (Exception) {
				return "";
			}
		}

		//maps each transaction in the response to an output row
		internal void MapResponseFields(IRequestContext t, string xml) {
			QbxmlWriter genRq = new QbxmlWriter();
			genRq.Sk("EnforceMaxLength=False");
			genRq.SB(xml);

			string prefix = "/QBXML/QBXMLMsgsRs/TransactionQueryRs/";
			genRq.Q(prefix);

			//process the results
			for (int i = 1; i <= genRq.N(); i++) {
				t.SetValue("id", TryReadValue(genRq, prefix + "[" + i + "]/TxnID"));
				t.SetValue("timecreated", TryReadValue(genRq, prefix + "[" + i + "]/TimeCreated"));
				t.SetValue("timemodified", TryReadValue(genRq, prefix + "[" + i + "]/TimeModified"));
				String type = TryReadValue(genRq, prefix + "[" + i + "]/TxnType");
				t.SetValue("type", type);
				t.SetValue("entity", TryReadValue(genRq, prefix + "[" + i + "]/EntityRef/FullName"));
				t.SetValue("entityid", TryReadValue(genRq, prefix + "[" + i + "]/EntityRef/ListID"));
				t.SetValue("accountname", TryReadValue(genRq, prefix + "[" + i + "]/AccountRef/FullName"));
				t.SetValue("accountid", TryReadValue(genRq, prefix + "[" + i + "]/AccountRef/ListID"));
				t.SetValue("date", TryReadValue(genRq, prefix + "[" + i + "]/TxnDate"));
				String refNumber = TryReadValue(genRq, prefix + "[" + i + "]/RefNumber");
				t.SetValue("referencenumber", refNumber);
				t.SetValue("amount", TryReadValue(genRq, prefix + "[" + i + "]/Amount"));
				t.SetValue("currencyname", TryReadValue(genRq, prefix + "[" + i + "]/CurrencyRef/FullName"));
				t.SetValue("currencyid", TryReadValue(genRq, prefix + "[" + i + "]/CurrencyRef/ListID"));
				t.SetValue("exchangerate", TryReadValue(genRq, prefix + "[" + i + "]/ExchangeRate"));
				t.SetValue("memo", TryReadValue(genRq, prefix + "[" + i + "]/Memo"));

				//insert the row
				t.EndRow(); 
			}
		}
	}

	#endregion

	#endregion

}
