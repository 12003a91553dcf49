using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Web;
using Microsoft.Win32;
using System.Resources;
using System.Data.Common;
using rqo240H;
using ICommand = rqo240H.MM;
using IRequestContext = rqo240H.llT;
using PagedResultSet = rqo240H.Goo;
using QbxmlRequestMessage = rqo240H.Gui;
using QbxmlWriter = rqo240H.Goh;
using RequestException = rqo240H.iG;
using DescriptionBuilder = System.Text.StringBuilder;

namespace App.QuickBooks.CreditCardCredit {
	#region SearchVendors

	internal class VendorSearchHandler : lqc, ICommand
	{

		public VendorSearchHandler() : base() { }

		public void mU(IRequestContext t) {

			// num rows fetched
			int n = 0;

			// next token that signifies starting position based on last search
			string next = t.Wo("rows@next");

			// the connection guid
			string guid = t.Wo("connectionguid");

			// exception used later on for if an exception is thrown
			Exception exc = null;

			// build the query xml doc
			PagedResultSet qry = new PagedResultSet(t);

			// include ret elements
			string includeret = t.Wo("includeretelements");
			lTq<string> lret = new lTq<string>();
			lSy.cp(includeret, lret);

			try {
				// max rows to return (if set by caller)
				int maxrows = 0;

				// max rows per iteration
				int pagesize = 0;

				// qbxml version
				string qbversion = t.Wo("qbxmlversion");

				// match type criteria
				string mt = t.Wo("namematchtype");

				// max results to return (if set)
				string max = t.Wo("maxresults");

				// get the page size (if set)
				string pageSize = t.Wo("pagesize");
				if (!Ro.bo(pageSize)) {
					try {
						pagesize = (int) GuD.r(pageSize);
					}
					catch (Exception) {
						throw new RequestException("A non-integral value was specified for PageSize, which must be an integer.");
					}
				}

				// get version number - if pagesize is greater than 0, ensure that version number is high enough
				double vn = this.Q(qbversion);
				if (vn < 5) {
					pagesize = 0;
				}

				// set maxrows from max and pagesize
				if (pagesize > 0) {
					if (!Ro.bo(max)) {
						maxrows = (int) GuD.r(max);
					}
					if (maxrows <= 0 || maxrows > pagesize) {
						qry.F(pagesize);
					}
				}

				// if a valid next token is supplied, get query being iterated
				bool doIteration = true;
				if (!Ro.bo(next) && !Ro.bo(guid) && lSy.q.ContainsKey(guid)) {
					doIteration = false;
				} else {
					if (!Ro.bo(next)) {
						throw Goy.F("500", "Unable to retrieve next page of results from a closed connection.");
					} else if (!Ro.bo(guid) && lSy.q.ContainsKey(guid)) {
						throw Goy.F("500", "Attempted to retrieve next page of results without a starting point.");
					}
				}

				if (doIteration) {

					// get the vendor add request
					QbxmlRequestMessage root = new QbxmlRequestMessage();

					if (mt.Equals("EXACT")) {
						// exact match - fetch by full name

						// match criteria
						string startname = t.Wo("name");

						if (Ro.bo(startname)) {
							throw new RequestException("Please enter the vendor's fullname to search for in QuickBooks.");
						} else {
							try {
								// build xml doc
								cU(t, root);
								root.gX(startname);
								this.i(t, root, lret);
							}
							catch (Exception ex) {
								if (!InfoSections.N(ex)) {
									// wrap as request exception
									throw new RequestException(ex);
								}
							}
							return;
						}

					} else {

						// store the query vars
						lSy.q.y(guid, qry);

						// build xml doc
						this.ce(t, qry);

						// set request element
						qry.M(1);

						// have search with dates - default to min/max
						string StartDate = this.A(t.Wo("startdate"));
						string EndDate = this.A(t.Wo("enddate"));

						if (!Ro.bo(t.Wo("startmodifieddate"))) {
							StartDate = this.A(t.Wo("startmodifieddate"));
						}

						if (!Ro.bo(t.Wo("endmodifieddate"))) {
							EndDate = this.A(t.Wo("endmodifieddate"));
						}

						string minbalance = t.Wo("minbalance");
						string maxbalance = t.Wo("maxbalance");
						string totalbalance = t.Wo("totalbalance");

						if (!Ro.bo(totalbalance)) {
							qry.Sk("TotalBalance=" + totalbalance);
						}
						if (!Ro.bo(maxbalance)) {
							qry.xE(maxbalance);
						}
						if (!Ro.bo(minbalance)) {
							qry.xB(minbalance);
						}
						if (!Ro.bo(includeret)) {
							qry.Sk("IncludeRetElements=" + includeret);
						}
						
						this.V(t, qry, StartDate, EndDate, max);
						
						this.ca(t, qry);

						// if pagesize is supplied, ensure it is being used
						if (pagesize > 0 && (maxrows <= 0 || maxrows > pagesize)) {
							qry.F(pagesize);
						}

						// end query contents
						qry.N();

						// build ret rows
						for (int i = 0; (maxrows <= 0 || n < maxrows) && i < qry.K(); i++) {

							root = new QbxmlRequestMessage();
							root.Sk("EnforceMaxLength=False");

							// add this row
							root.SB(qry.K(i));

							// replace root on result to ensure element is present
							t.Wt(null);

							n++;

							// if this is the 'last' row (i.e.: positioned at the max, or there are no more) and there are more, add a row to put a 'next' link
							if (maxrows != n && qry.M() != 0) {
								t.aZ("rows@next", n.ToString());
							}

							// add the results
							this.i(t, root, lret);
						}

						// cleanup as this result is complete
						if ((maxrows == n && maxrows != 0) || qry.M() == 0) {
							this.on(t, qry, guid);
						}
					}
				} else {
					
					// continue
					qry = (PagedResultSet) lSy.q.D(guid);
					if ((pagesize > 0 && qry.M() > 0) && !(maxrows <= 0 || n < maxrows)) {
						this.on(t, qry, guid);
					} else if (pagesize > 0 && qry.M() > 0) {

						// add to the next starting position
						string rows = t.Wo("rows@next");
						n = int.Parse(rows);
						qry.y();
						
						for (int i = 0; (maxrows <= 0 || n < maxrows) && i < qry.K(); i++) {

							// build root element
							QbxmlRequestMessage root = new QbxmlRequestMessage();
							root.Sk("EnforceMaxLength=False");

							// add this row
							root.SB(qry.K(i));

							// replace root on result to ensure element is present
							t.Wt(null);

							n++;

							// if this is the 'last' row (i.e.: positioned at the max, or there are no more) and there are more, add a row to put a 'next' link
							if (maxrows != n && qry.M() != 0) {
								t.aZ("rows@next", n.ToString());
							}

							// add the results
							this.i(t, root, lret);
						}

						// cleanup as this result is complete
						if ((maxrows == n && maxrows != 0) || qry.M() == 0) {
							this.on(t, qry, guid);
						}
					} else {
						// remove the query just in case it was set to keep it
						this.on(t, qry, guid);
					}
				}

			} catch (Exception e) {
				exc = e;
			} finally {
				if (exc != null) {
					// close connection in case of exception
					this.on(t, qry, guid);

					// throw exception back to the caller
					throw new RequestException(Ro.qj(exc));
				}
			}

		}

		public String mj() {
			DescriptionBuilder sb = new DescriptionBuilder();
			sb.Append("<rsb:info                desc='Searches Vendors in QuickBooks by name.'>");
			sb.Append(InfoSections.Y);
			sb.Append(InfoSections.p);
			sb.Append("<input name='name'                desc='Vendor name. This can be entered in the following formats: namestartswith*, *nameendswith, or just namecontains.'/>");
			sb.Append("<input name='namematchtype'       desc='Type of match to perform on name.' values='EXACT, STARTSWITH, ENDSWITH, CONTAINS' default='CONTAINS' />");
			sb.Append("<input name='maxresults'         desc='Maximum number of results to be returned from this search.'/>");
			sb.Append("<input name='activestatus'       desc='Whether or not the vendor is active in the company file.' values='ALL, ACTIVE, INACTIVE, NA' default='ACTIVE' />");
			sb.Append("<input name='isactive'            desc='Alternative method of specifying the active status. Insert true, t, 1, false, f, or 0.'/>");
			sb.Append("<input name='startdate'          desc='An alias for startmodifieddate. This input is deprecated and will be removed in the next version.'/>");
			sb.Append("<input name='enddate'            desc='An alias for endmodifieddate. This input is deprecated and will be removed in the next version.'/>");
			sb.Append("<input name='startmodifieddate'  desc='Earliest modified datetime to search for.'/>");
			sb.Append("<input name='endmodifieddate'    desc='Latest modified datetime to search for.'/>");
			sb.Append("<input name='totalbalance'       desc='A total balance which returned records should have. Limits the search to records with balances equal to TotalBalance.'/>");
			sb.Append("<input name='minbalance'         desc='A minimum balance which returned records should have. Limits the search to records with balances greater than or equal to MinBalance.'/>");
			sb.Append("<input name='maxbalance'         desc='A maximum balance which returned records should have. Limits the search to records with balances less than or equal to MaxBalance.'/>");
			sb.Append("<input name='pagesize'           desc='Page size used for retrieving results in multiple pages. Defaults to 0, which means results will be retrieved in one query. This requires QBXML Version 5.0 or higher to be used.' default='0'/>");
			sb.Append("<input name='includeretelements' desc='Elements to include in the response.' />");
			sb.Append("<input name='rows@next'          desc='Token identifying the next set of results.'/>");
			sb.Append("<input name='connectionguid'     desc='A unique guid used to identify an individual connection to QuickBooks.'/>");
			sb.Append(ConnectorBase.CommonOutputs);
			sb.Append("</rsb:info>");
			return sb.ToString();
		}
	}
	#endregion
}
