using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Web;
using Microsoft.Win32;
using System.Resources;
using System.Data.Common;

namespace App.QuickBooks.CreditCardCredit {
	#region DataSource

	#region SearchVendors

	internal class VendorSearchHandler : ResponseHandlerBase, ICommand
	{

		public VendorSearchHandler() : base() { }

		public void ProcessRequest(IRequestContext t) {

			// num rows fetched
			int n = 0;

			// next token that signifies starting position based on last search
			string next = t.vH("rows@next");

			// the connection guid
			string guid = t.vH("connectionguid");

			// exception used later on for if an exception is thrown
			Exception exc = null;

			// build the query xml doc
			PagedResultSet qry = new PagedResultSet();

			// include ret elements
			string includeret = t.vH("includeretelements");
			StringList<string> lret = new StringList<string>();
			InfoSections.Fc(includeret, lret);

			try {
				// max rows to return (if set by caller)
				int maxrows = 0;

				// max rows per iteration
				int pagesize = 0;

				// qbxml version
				string qbversion = t.vH("");

				// match type criteria
				string mt = t.vH("namematchtype");

				// max results to return (if set)
				string max = t.vH("maxresults");

				// get the page size (if set)
				string pageSize = t.vH("pagesize");
				if (!OptionParser.Bo(pageSize)) {
					try {
						pagesize = (int) IntParser.C(pageSize);
					}
					catch (Exception) {
						throw new RequestException("A non-integral value was specified for PageSize, which must be an integer.");
					}
				}

				// get version number - if pagesize is greater than 0, ensure that version number is high enough
				double vn = this.w(qbversion);
				if (vn < 5) {
					pagesize = 0;
				}

				// set maxrows from max and pagesize
				if (pagesize > 0) {
					if (!OptionParser.Bo(max)) {
						maxrows = (int) IntParser.C(max);
					}
					if (maxrows <= 0 || maxrows > pagesize) {
						qry.C(pagesize);
					}
				}

				// if a valid next token is supplied, get query being iterated
				bool doIteration = true;
				if (!OptionParser.Bo(next) && !OptionParser.Bo(guid) && InfoSections.cyn.ContainsKey(guid)) {
					doIteration = false;
				} else {
					if (!OptionParser.Bo(next)) {
						throw new ServiceException("500", "Unable to retrieve next page of results from a closed connection.");
					} else if (!OptionParser.Bo(guid) && InfoSections.cyn.ContainsKey(guid)) {
						throw new ServiceException("500", "Attempted to retrieve next page of results without a starting point.");
					}
				}

				if (doIteration) {

					// get the vendor add request
					QbxmlRequestMessage root = new QbxmlRequestMessage();

					if (mt.Equals("EXACT")) {
						// exact match - fetch by full name

						// match criteria
						string startname = t.vH("name");

						if (OptionParser.Bo(startname)) {
							throw new RequestException("Please enter the vendor's fullname to search for in QuickBooks.");
						} else {
							try {
								// build xml doc
								this.qL(t, root);
								root.yM(startname);
								this.w(t, root, lret);
							}
							catch (Exception ex) {
								if (!N(ex)) {
									// wrap as request exception
									throw new RequestException(ex);
								}
							}
							return;
						}

					} else {

						// store the query vars
						InfoSections.cyn.U(guid, qry);

						// build xml doc
						this.j(t, qry, guid);

						// set request element
						qry.d(1);

						// have search with dates - default to min/max
						string StartDate = this.f(t.vH("startdate"));
						string EndDate = this.f(t.vH("enddate"));

						if (!OptionParser.Bo(t.vH("startmodifieddate"))) {
							StartDate = this.f(t.vH("startmodifieddate"));
						}

						if (!OptionParser.Bo(t.vH("endmodifieddate"))) {
							EndDate = this.f(t.vH("endmodifieddate"));
						}

						string minbalance = t.vH("minbalance");
						string maxbalance = t.vH("maxbalance");
						string totalbalance = t.vH("totalbalance");

						if (!OptionParser.Bo(totalbalance)) {
							qry.lR("TotalBalance=" + totalbalance);
						}
						if (!OptionParser.Bo(maxbalance)) {
							qry.li(maxbalance);
						}
						if (!OptionParser.Bo(minbalance)) {
							qry.lq(minbalance);
						}
						if (!OptionParser.Bo(includeret)) {
							qry.lR("IncludeRetElements=" + includeret);
						}
						
						this.T(t, qry, StartDate, EndDate, max);
						
						this.kO(t, qry);

						// if pagesize is supplied, ensure it is being used
						if (pagesize > 0 && (maxrows <= 0 || maxrows > pagesize)) {
							qry.C(pagesize);
						}

						// end query contents
						qry.uK();

						// build ret rows
						for (int i = 0; (maxrows <= 0 || n < maxrows) && i < qry.uW(); i++) {

							root = new QbxmlRequestMessage();
							root.yV("EnforceMaxLength=False");

							// add this row
							root.Z(qry.h(i));

							// replace root on result to ensure element is present
							t.vc(null);

							n++;

							// if this is the 'last' row (i.e.: positioned at the max, or there are no more) and there are more, add a row to put a 'next' link
							if (maxrows != n && qry.uQ() != 0) {
								t.tQ("rows@next", n.ToString());
							}

							// add the results
							this.w(t, root, lret);
						}

						// cleanup as this result is complete
						if ((maxrows == n && maxrows != 0) || qry.uQ() == 0) {
							this.Wt(t, qry, guid);
						}
					}
				} else {
					
					// continue
					qry = (PagedResultSet) InfoSections.cyn.L(guid);
					if ((pagesize > 0 && qry.uQ() > 0) && !(maxrows <= 0 || n < maxrows)) {
						this.Wt(t, qry, guid);
					} else if (pagesize > 0 && qry.uQ() > 0) {

						// add to the next starting position
						string rows = t.vH("rows@next");
						n = int.Parse(rows);
						qry.uA();
						
						for (int i = 0; (maxrows <= 0 || n < maxrows) && i < qry.uW(); i++) {

							// build root element
							QbxmlRequestMessage root = new QbxmlRequestMessage();
							root.yV("EnforceMaxLength=False");

							// add this row
							root.Z(qry.h(i));

							// replace root on result to ensure element is present
							t.vc(null);

							n++;

							// if this is the 'last' row (i.e.: positioned at the max, or there are no more) and there are more, add a row to put a 'next' link
							if (maxrows != n && qry.uQ() != 0) {
								t.tQ("rows@next", n.ToString());
							}

							// add the results
							this.w(t, root, lret);
						}

						// cleanup as this result is complete
						if ((maxrows == n && maxrows != 0) || qry.uQ() == 0) {
							this.Wt(t, qry, guid);
						}
					} else {
						// remove the query just in case it was set to keep it
						this.Wt(t, qry, guid);
					}
				}

			} catch (Exception e) {
				exc = e;
			} finally {
				if (exc != null) {
					// close connection in case of exception
					this.Wt(t, qry, guid);

					// throw exception back to the caller
					throw new RequestException(OptionParser.ru(exc));
				}
			}

		}

		public String GetDescription() {
			DescriptionBuilder sb = new DescriptionBuilder();
			sb.bv("<rsb:info                desc='Searches Vendors in QuickBooks by name.'>");
			sb.bv(InfoSections.Y);
			sb.bv(InfoSections.p);
			sb.bv("<input name='name'                desc='Vendor name. This can be entered in the following formats: namestartswith*, *nameendswith, or just namecontains.'/>");
			sb.bv("<input name='namematchtype'       desc='Type of match to perform on name.' values='EXACT, STARTSWITH, ENDSWITH, CONTAINS' default='CONTAINS' />");
			sb.bv("<input name='maxresults'         desc='Maximum number of results to be returned from this search.'/>");
			sb.bv("<input name='activestatus'       desc='Whether or not the vendor is active in the company file.' values='ALL, ACTIVE, INACTIVE, NA' default='ACTIVE' />");
			sb.bv("<input name='isactive'            desc='Alternative method of specifying the active status. Insert true, t, 1, false, f, or 0.'/>");
			sb.bv("<input name='startdate'          desc='An alias for startmodifieddate. This input is deprecated and will be removed in the next version.'/>");
			sb.bv("<input name='enddate'            desc='An alias for endmodifieddate. This input is deprecated and will be removed in the next version.'/>");
			sb.bv("<input name='startmodifieddate'  desc='Earliest modified datetime to search for.'/>");
			sb.bv("<input name='endmodifieddate'    desc='Latest modified datetime to search for.'/>");
			sb.bv("<input name='totalbalance'       desc='A total balance which returned records should have. Limits the search to records with balances equal to TotalBalance.'/>");
			sb.bv("<input name='minbalance'         desc='A minimum balance which returned records should have. Limits the search to records with balances greater than or equal to MinBalance.'/>");
			sb.bv("<input name='maxbalance'         desc='A maximum balance which returned records should have. Limits the search to records with balances less than or equal to MaxBalance.'/>");
			sb.bv("<input name='pagesize'           desc='Page size used for retrieving results in multiple pages. Defaults to 0, which means results will be retrieved in one query. This requires QBXML Version 5.0 or higher to be used.' default='0'/>");
			sb.bv("<input name='includeretelements' desc='Elements to include in the response.' />");
			sb.bv("<input name='rows@next'          desc='Token identifying the next set of results.'/>");
			sb.bv("<input name='connectionguid'     desc='A unique guid used to identify an individual connection to QuickBooks.'/>");
			sb.bv(ResponseHandlerBase.czk);
			sb.bv("</rsb:info>");
			return sb.ToString();
		}
	}
	#endregion

	#region SearchTransactions

	internal class TransactionQueryHandler : InfoSections, ICommand 
	{

		private static String CommandName = "searchtransactions";

		public void ProcessRequest(IRequestContext t) {

			QbxmlWriter cr = new QbxmlWriter();

			string qbversion = t.vH("");

			// set the qbversion in the utility
			this.kV(qbversion, 4.0);

			string qry = "<?xml version=\"1.0\" ?><?qbxml version=\"" + OptionParser.BN(qbversion) + "\"?>";
			qry += "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><TransactionQueryRq>";

			try {
				// adds the request id
				qA(t, cr);
				
				// filters
				string idFilter = t.vH("id");
				if (!OptionParser.Bo(idFilter)) {
					qry += this.h("TxnID", OptionParser.BN(idFilter));
				} else {

					//get maxresults
					string maxResults = t.vH("maxresults");
					if (!OptionParser.Bo(maxResults)) {
						qry += this.h("MaxReturned", OptionParser.BN(maxResults));
					}

					// gets the reference number filter 
					string refNumberFilter = t.vH("referencenumber");
					if (!OptionParser.Bo(refNumberFilter)) {
						string refNumberCaseFilter = t.vH("referencenumbermatchtype");
						if (!OptionParser.Bo(refNumberCaseFilter)) {
							refNumberCaseFilter = refNumberCaseFilter.ToUpper();
							if (refNumberCaseFilter.Equals("EXACT"))
								qry += this.h("RefNumberCaseSensitive", OptionParser.BN(refNumberFilter));
							else if (refNumberCaseFilter.Equals("STARTSWITH"))
								qry += this.q("RefNumberFilter", this.h("MatchCriterion", "StartsWith"), this.h("RefNumber", OptionParser.BN(refNumberFilter)));
							else if (refNumberCaseFilter.Equals("ENDSWITH"))
								qry += this.q("RefNumberFilter", this.h("MatchCriterion", "EndsWith"), this.h("RefNumber", OptionParser.BN(refNumberFilter)));
							else if (refNumberCaseFilter.Equals("CONTAINS"))
								qry += this.q("RefNumberFilter", this.h("MatchCriterion", "Contains"), this.h("RefNumber", OptionParser.BN(refNumberFilter)));
							else if (refNumberCaseFilter.Equals("RANGE")) {
								// split it by ':'
								try {
									string[] range = refNumberFilter.Split(':');
									qry += this.q("RefNumberRangeFilter", this.h("FromRefNumber", OptionParser.BN(range[0])), this.h("ToRefNumber", OptionParser.BN(range[1])));
								} catch (Exception e) {
									throw new RequestException("A matchtype of RANGE was specified, but an invalid range was specified in referencenumber: " + refNumberFilter);
								}
							} else
								throw new RequestException("An unknown matchtype was specified: " + refNumberCaseFilter);
						}
					}

					//gets the modified date filter
					string modDateMacroFilter = t.vH("modifieddatemacro");
					string modDateStart = this.kU(t, t.vH("startmodifieddate"));
					string modDateEnd = this.kU(t, t.vH("endmodifieddate"));

					if (!(OptionParser.Bo(modDateStart) && OptionParser.Bo(modDateEnd)) && TextUtil.q(modDateMacroFilter, "All")) {
						if (!OptionParser.Bo(modDateStart) && !OptionParser.Bo(modDateEnd))
							qry += this.q("TransactionModifiedDateRangeFilter", this.h("FromModifiedDate", OptionParser.BN(modDateStart)), this.h("ToModifiedDate", OptionParser.BN(modDateEnd)));
						else if ( !OptionParser.Bo(modDateStart) )
							qry += this.h("TransactionModifiedDateRangeFilter", this.h("FromModifiedDate", OptionParser.BN(modDateStart)));
						else
							qry += this.h("TransactionModifiedDateRangeFilter", this.h("ToModifiedDate", OptionParser.BN(modDateEnd)));
					}
					else {
						qry += this.h("TransactionModifiedDateRangeFilter", this.h("DateMacro", OptionParser.BN(modDateMacroFilter)));
					}


					//gets the txndate filter
					string txnDateMacroFilter = t.vH("transactiondatemacro");
					string txnDateStart =  V(t.vH(""));
					string txnDateEnd = V(t.vH(""));
					string daterange = (txnDateStart == null ? "" : txnDateStart) + ":" + (txnDateEnd == null ? "" : txnDateEnd);
					if (!(OptionParser.Bo(daterange) || daterange.Equals(":")) && TextUtil.q(txnDateMacroFilter, "All")) {
						 //split daterange into a string[]
						try {
							string[] date = OptionParser.Y(daterange, false, ":");
							qry += this.q("TransactionDateRangeFilter", this.h("FromTxnDate", OptionParser.BN(date[0])), this.h("ToTxnDate", OptionParser.BN(date[1])));
						} catch (Exception ex) {
							throw new RequestException("A daterange was specified, but an invalid range was specified: " + daterange);
						}
					} else {
						qry += this.h("TransactionDateRangeFilter", this.h("DateMacro", OptionParser.BN(txnDateMacroFilter)));
					}

					//gets the remaining filters
					qry += this.BuildNameFilter(t, "Entity");
					qry += this.BuildNameFilter(t, "Account");
					qry += this.BuildNameFilter(t, "Item");
					qry += this.BuildNameFilter(t, "Class");
					string typeFilter = t.vH("type");
					if (!OptionParser.Bo(typeFilter)) {
						qry += this.h("TransactionTypeFilter", this.h("TxnTypeFilter", OptionParser.BN(typeFilter)));
					}

					string postingFilter = t.vH("postingstatus");
					if (!OptionParser.Bo(postingFilter)) {
						qry += this.h("TransactionPostingStatusFilter", OptionParser.BN(postingFilter));
					}

					string paidFilter = t.vH("paidstatus");
					if (!OptionParser.Bo(paidFilter)) {
						if (paidFilter.ToUpper().Equals("ALL")) {
							qry += this.h("TransactionPaidStatusFilter", "Either");
						} else if (paidFilter.ToUpper().Equals("PAID")) {
							qry += this.h("TransactionPaidStatusFilter", "Closed");
						} else if (paidFilter.ToUpper().Equals("UNPAID")) {
							qry += this.h("TransactionPaidStatusFilter", "Open");
						}
					}
				}

				qry += "</TransactionQueryRq></QBXMLMsgsRq></QBXML>";

			} catch (Exception e) {
				if (!N(e)) {
					throw new RequestException(e);
				}
			}

			// run the query with the filters
			this.MapResponseFields(t, cr.V(qry));
		}

		public String GetDescription() {
			DescriptionBuilder sb = new DescriptionBuilder();
			sb.bv("<rsb:info                     desc='Performs a generic Transaction Query in QuickBooks. Allows broad searches, but does not return fully populated transactions. Not supported when using QuickBooks Online Edition.'>");
			sb.bv(InfoSections.Y);
			sb.bv(InfoSections.cyp);
			sb.bv("<input name=qbxmlversion       desc='The version of QBXML used. It is recommended that you set the QBXMLVersion property to correspond to the version of QuickBooks you are interacting with. The default value is 4.0.'  def='4.0' />");
			sb.bv("<input name=id             \t\tdesc='Quickbooks-assigned ID for a single transaction. Overrides all other search criteria. Will return only 1 result.'/>");
			sb.bv("<input name=referencenumber       \t\tdesc='The number for transaction (e.g.: Invoice #, PO #, etc.). Case sensitive. Use a colon (ex: 501:505) to input the referencenumber as a range.'/>");
			sb.bv("<input name=referencenumbermatchtype       \t\tdesc='The type of match to perform with referencenumber. If setting RANGE, referencenumber should be in the form (from:to), and either value may be omitted for an open ended range (e.g. 5:).' values='EXACT,STARTSWITH,ENDSWITH,CONTAINS,RANGE' default='EXACT' />");
			sb.bv("<input name=transactiondatemacro   desc='Filters results based on date of transaction.' values='All, LastCalendarQuarter, LastCalendarQuarterToDate, LastCalendarYear, LastCalendarYearToDate, LastFiscalQuarterToDate, LastFiscalYearToDate, LastMonthToDate, LastWeekToDate, NextCalendarQuarter, NextCalendarYear, NextFiscalQuarter, NextFiscalYear, NextFourWeeks, NextMonth, NextWeek, ThisCalendarQuarter, ThisCalendarQuarterToDate, ThisCalendarYear, ThisCalendarYearToDate, ThisFiscalQuarter, ThisFiscalYear, ThisMonth, ThisWeek, ThisWeekToDate, Today, Yesterday' default='All' />");
			sb.bv("<input name=modifieddatemacro    \tdesc='Filters results based on the last modified date of transaction in Quickbooks. Overrides moddaterange.' values='All, LastCalendarQuarter, LastCalendarQuarterToDate, LastCalendarYear, LastCalendarYearToDate, LastFiscalQuarterToDate, LastFiscalYearToDate, LastMonthToDate, LastWeekToDate, NextCalendarQuarter, NextCalendarYear, NextFiscalQuarter, NextFiscalYear, NextFourWeeks, NextMonth, NextWeek, ThisCalendarQuarter, ThisCalendarQuarterToDate, ThisCalendarYear, ThisCalendarYearToDate, ThisFiscalQuarter, ThisFiscalYear, ThisMonth, ThisWeek, ThisWeekToDate, Today, Yesterday' default='All' />");
			sb.bv("<input name=entity          \t\tdesc='The customer, employee, vendor, or other name associated with the transaction. '/>");
			sb.bv("<input name=entitytype      \t\tdesc='The type of match to perform with entity. ID refers to Quickbooks-assigned ListID for entity. WithChildren returns results matching children of the entity as well (i.e., matches a customer and the jobs for that customer).' values='Name, ID, NameWithChildren, IDWithChildren' default='Name' />");
			sb.bv("<input name=account         \t\tdesc='The account associated with the transaction. '/>");
			sb.bv("<input name=accounttype     \t\tdesc='The type of match to perform with account.' values='Name, ID, NameWithChildren, IDWithChildren' default='Name' />");
			sb.bv("<input name=item            \t\tdesc='An item appearing on the transaction. '/>");
			sb.bv("<input name=itemtype        \t\tdesc='The type of match to perform with item.' values='Name, ID, NameWithChildren, IDWithChildren' default='Name' />");
			sb.bv("<input name=class           \t\tdesc='The class applied to the transaction. '/>");
			sb.bv("<input name=classtype       \t\tdesc='The type of match to perform with class.' values='Name, ID, NameWithChildren, IDWithChildren' default='Name' />");
			sb.bv("<input name=maxresults     \t\tdesc='Maximum number of results to be returned from this search.'/>");
			sb.bv("<input name=type         \t\t  desc='Type of transaction to return.' values='All, ARRefundCreditCard, Bill, BillPaymentCheck, BillPaymentCreditCard, BuildAssembly, Charge, Check, CreditCardCharge, CreditCardCredit, CreditMemo, Deposit, Estimate, InventoryAdjustment, Invoice, ItemReceipt, JournalEntry, LiabilityAdjustment, Paycheck, PayrollLiabilityCheck, PurchaseOrder, ReceivePayment, SalesOrder, SalesReceipt, SalesTaxPaymentCheck, Transfer, VendorCredit, YTDAdjustment' default='All'/>");
			sb.bv("<input name=postingstatus   \t\tdesc='Posting status of transactions to return.' values='Either, NonPosting, Posting' default='Either' />");
			sb.bv("<input name=paidstatus      \t\tdesc='Paid status of transactions to return.' values='ALL, PAID, UNPAID' default='ALL' />");
			sb.bv("<input name=endmodifieddate     \tdesc='Latest modified date to search for. Limits the search to records modified on or before this date. Supported date format: yyyy-MM-dd.'/>");
			sb.bv("<input name=startmodifieddate   \tdesc='Earliest modified date to search for. Limits the search to records modified on or after this date. Supported date format: yyyy-MM-dd.'/>");
			sb.bv("<input name=endtxndate  \t      desc='Latest transaction date to search for. Limits the search to transactions with a date on or before TransactionDateEnd. Supported date format: yyyy-MM-dd.'/>");
			sb.bv("<input name=starttxndate  \t    desc='Earliest transaction date to search for. Limits the search to transactions with a date on or after TransactionDateStart. Supported date format: yyyy-MM-dd.'/>");
			sb.bv("<output name=type        \t\t  desc='The transaction type of the result.' />");
			sb.bv("<output name=id          \t\t  desc='The Quickbooks-assigned unique ID of the transaction.' />");
			sb.bv("<output name=timecreated       desc='The date the transaction was created in Quickbooks.' />");
			sb.bv("<output name=timemodified      desc='The time the transaction was last modified in Quickbooks.' />");
			sb.bv("<output name=entity        \t\tdesc='The name of the entity (customer, vendor, employee, other name) appearing on the transaction.' />");
			sb.bv("<output name=entityid       \t\tdesc='The Quickbooks-assigned unique ID of the transaction entity.' />");
			sb.bv("<output name=accountname    \t\tdesc='The name of the account appearing on the transaction.' />");
			sb.bv("<output name=accountid      \t\tdesc='The Quickbooks-assigned unique ID of the transaction account.' />");
			sb.bv("<output name=date        \t   \tdesc='The date of the transaction.' />");
			sb.bv("<output name=referencenumber      \t\tdesc='The reference number (Invoice #, PO #, etc.) of the transaction.' />");
			sb.bv("<output name=amount         \t\tdesc='The amount of the transaction.' />");
			sb.bv("<output name=memo           \t\tdesc='The memo appearing on the transaction.' />");
			sb.bv("</rsb:info>");
			return sb.ToString();
		}

		internal string BuildNameFilter(IRequestContext t, string name) {
			string nameFilter = t.vH(name.ToLower());
			string toReturn = "";
			if (!OptionParser.Bo(nameFilter)) {
				nameFilter = OptionParser.BN(nameFilter);
				String nameType = t.vH(name.ToLower() + "type");
				if (!OptionParser.Bo(nameType)) {
					nameType = nameType.ToUpper();
					if (nameType.Equals("ID")) {
						toReturn = this.h("Transaction" + name + "Filter", this.h("ListID", nameFilter));
					} else if (nameType.Equals("IDWITHCHILDREN")) {
						toReturn = this.h("Transaction" + name + "Filter", this.h("ListIDWithChildren", nameFilter));
					} else if (nameType.Equals("NAME")) {
						toReturn = this.h("Transaction" + name + "Filter", this.h("FullName", nameFilter));
					} else if (nameType.Equals("NAMEWITHCHILDREN")) {
						toReturn = this.h("Transaction" + name + "Filter", this.h("FullNameWithChildren", nameFilter));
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
				genRq.d(prefix);
				return genRq.M();
			} catch (Exception) {
				return "";
			}
		}

		//maps each transaction in the response to an output row
		internal void MapResponseFields(IRequestContext t, string xml) {
			QbxmlWriter genRq = new QbxmlWriter();
			genRq.q("EnforceMaxLength=False");
			genRq.P(xml);

			string prefix = "/QBXML/QBXMLMsgsRs/TransactionQueryRs/";
			genRq.d(prefix);

			//process the results
			for (int i = 1; i <= genRq.j(); i++) {
				t.tQ("id", TryReadValue(genRq, prefix + "[" + i + "]/TxnID"));
				t.tQ("timecreated", TryReadValue(genRq, prefix + "[" + i + "]/TimeCreated"));
				t.tQ("timemodified", TryReadValue(genRq, prefix + "[" + i + "]/TimeModified"));
				String type = TryReadValue(genRq, prefix + "[" + i + "]/TxnType");
				t.tQ("type", type);
				t.tQ("entity", TryReadValue(genRq, prefix + "[" + i + "]/EntityRef/FullName"));
				t.tQ("entityid", TryReadValue(genRq, prefix + "[" + i + "]/EntityRef/ListID"));
				t.tQ("accountname", TryReadValue(genRq, prefix + "[" + i + "]/AccountRef/FullName"));
				t.tQ("accountid", TryReadValue(genRq, prefix + "[" + i + "]/AccountRef/ListID"));
				t.tQ("date", TryReadValue(genRq, prefix + "[" + i + "]/TxnDate"));
				String refNumber = TryReadValue(genRq, prefix + "[" + i + "]/RefNumber");
				t.tQ("referencenumber", refNumber);
				t.tQ("amount", TryReadValue(genRq, prefix + "[" + i + "]/Amount"));
				t.tQ("currencyname", TryReadValue(genRq, prefix + "[" + i + "]/CurrencyRef/FullName"));
				t.tQ("currencyid", TryReadValue(genRq, prefix + "[" + i + "]/CurrencyRef/ListID"));
				t.tQ("exchangerate", TryReadValue(genRq, prefix + "[" + i + "]/ExchangeRate"));
				t.tQ("memo", TryReadValue(genRq, prefix + "[" + i + "]/Memo"));

				//insert the row
				t.vr(); 
			}
		}
	}

	#endregion

	#endregion

}
