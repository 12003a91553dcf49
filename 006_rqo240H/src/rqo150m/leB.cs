/*
 * Serves one page of an inventory adjustment search, as its eM text describes it. oi turns request
 * values from page into a zm query of type 21 with reference, customer, account, date,
 * modified-date and paid-status filters, then hands each result row to a new QQ and writes it
 * through S. Paging carries across calls: the query is stored in lup.c under the connectionguid
 * value, and a later call that carries both rows@next and a stored guid resumes with O instead of
 * building a new query. The running row count travels between calls in rows@next. a is called with
 * the guid once the last page or the maxresults limit is reached, and also when a Tfw is caught.
 */
using System;

namespace rqo150m
{
    class leB : lgp, Tyi
    {
        public void oi(Tfl page)
        {
            // Rows written by this call; on a resumed page it restarts from the number carried in
            // rows@next.
            int count = 0;
            string nextToken = page.KQ("rows@next");
            string connectionGuid = page.KQ("connectionguid");
            Exception error = null;

            zm query = new zm();

            // Read before the try, so first and resumed pages hand the same retElements list to
            // every S call after lup.kc has been given the raw value.
            string includeRetElements = page.KQ("includeretelements");
            TJw<string> retElements = new TJw<string>();
            lup.kc(includeRetElements, retElements);

            try
            {
                int maxResults = 0;
                int pageSize = 0;
                string versionValue = page.KQ("qbxmlversion");

                string maxResultsValue = page.KQ("maxresults");
                string pageSizeValue = page.KQ("pagesize");
                // pagesize is optional and an empty value leaves pageSize at 0; any exception from
                // lff.u becomes a Tar naming PageSize, for example with pagesize=abc.
                if (!TaO.LG(pageSizeValue))
                {
                    try
                    {
                        pageSize = (int)lff.u(pageSizeValue);
                    }
                    catch (Exception)
                    {
                        throw new Tar("A non-integral value was specified for PageSize, which must be an integer.");
                    }
                }

                // Paging is switched off below qbxmlversion 5: with version 4.1, pageSize becomes
                // 0 and maxResults is never parsed, so the raw maxresults text only reaches i.
                double version = m(versionValue);
                if (version < 5) {
                    pageSize = 0;
                }

                // maxResults is parsed only when paging is on, and b gets the page size only when
                // no limit is set or the limit exceeds the page. pagesize=100 with maxresults=250
                // calls b(100), while maxresults=50 skips b and leaves the 50-row stop to the loop
                // below.
                if (pageSize > 0) {
                    if (!TaO.LG(maxResultsValue))
                    {
                        maxResults = (int)lff.u(maxResultsValue);
                    }

                    if (maxResults <= 0 || maxResults > pageSize)
                    {
                        query.b(pageSize);
                    }
                }

                // A call resumes only when rows@next is set and connectionguid names a query
                // already in lup.c; every other call builds a fresh query.
                bool isFirstPage = true;
                if (!TaO.LG(nextToken) && !TaO.LG(connectionGuid) && lup.c.ContainsKey(connectionGuid))
                {
                    isFirstPage = false;
                }
                else
                {
                    // A rows@next value without a stored query for the guid means the paging state
                    // is gone, so the call fails instead of starting over.
                    if (!TaO.LG(nextToken))
                    {
                        throw new Tfw("500", "Unable to retrieve next page of results from a closed connection.");
                    }

                    // The guid is stored but no rows@next was given, so there is no position to
                    // resume from and the call fails.
                    if (!(TaO.LG(connectionGuid) || !lup.c.ContainsKey(connectionGuid)))
                    {
                        throw new Tfw("500", "Attempted to retrieve next page of results without a starting point.");
                    }
                }

                if (isFirstPage)
                {
                    // The new query is stored under the guid before it runs, so a later call with
                    // the same guid and a rows@next value can fetch its further pages.
                    lup.c.x(connectionGuid, query);

                    m(page, query, connectionGuid);
                    // This handler passes 21 to v where the estimate handler in leJ passes 13.
                    query.v(21);

                    string referenceNumber = page.KQ("referencenumber");
                    string customerName = page.KQ("customername");
                    string customerId = page.KQ("customerid");

                    string account = page.KQ("account");
                    string accountId = page.KQ("accountid");
                    
                    string startDate = v(page.KQ("startdate"));
                    string endDate = v(page.KQ("enddate"));

                    if (!TaO.LG(page.KQ("")))
                    {
                        startDate = v(page.KQ(""));
                    }

                    if (!TaO.LG(page.KQ("")))
                    {
                        endDate = v(page.KQ(""));
                    }

                    // Modified dates go through pI together with page, not through v as the
                    // transaction dates do.
                    string startModified = pI(page, page.KQ("startmodifieddate"));
                    string endModified = pI(page, page.KQ("endmodifieddate"));

                    if (!TaO.LG(includeRetElements))
                    {
                        query.om("IncludeRetElements=" + includeRetElements);
                    }

                    // All text filters and the raw maxresults value reach i in a single call;
                    // empty values are passed as they are.
                    i(page, query, referenceNumber, customerName, customerId, account, accountId, startDate, endDate, startModified, endModified, maxResultsValue);

                    // paidstatus is lower-cased first, so Paid and PAID both give 2; all gives 1,
                    // unpaid gives 3, and any other text gives 0.
                    string paidStatus = page.KQ("paidstatus").ToLower();
                    if (paidStatus.Equals("all")) {
                        query.oq(1);
                    } else if (paidStatus.Equals("paid")) {
                        query.oq(2);
                    } else if (paidStatus.Equals("unpaid")) {
                        query.oq(3);
                    } else {
                        query.oq(0);
                    }

                    // ispaid is applied after paidstatus, so it wins: paidstatus=all with ispaid=t
                    // ends at 2. Its values are compared without lower-casing, so True or F leaves
                    // the paidstatus result in place.
                    if (!TaO.LG(page.KQ("ispaid"))) {
                        string isPaid = page.KQ("ispaid");
                        if (isPaid.Equals("true") || isPaid.Equals("t") || isPaid.Equals("1")) {
                            query.oq(2);
                        }
                        if (isPaid.Equals("false") || isPaid.Equals("f") || isPaid.Equals("0")) {
                            query.oq(3);
                        }
                    }

                    pz(page, query);

                    // The page-size rule runs again after i and pz, so the last b call before E
                    // still carries the page size under the same limit test.
                    if (pageSize > 0)
                    {
                        if (maxResults <= 0 || maxResults > pageSize) {
                            query.b(pageSize);
                        }
                    }

                    query.E();

                    // The maxResults stop only acts when paging is on, since maxResults stays 0
                    // otherwise.
                    for (int index = 0; index < query.C(); index++)
                    {
                        if (maxResults > 0 && count >= maxResults)
                        {
                            break;
                        }

                        // Each row string from query.t goes to a new QQ through gd, after gb has
                        // set EnforceMaxLength=False.
                        QQ adjustment = new QQ();
                        adjustment.gb("EnforceMaxLength=False");
                        adjustment.gd(query.t(index));

                        page.KV(null);

                        // With outputitem=lineitem, a row counts only when adjustment.a() is above
                        // zero; with transaction, every row counts. A row that does not count is
                        // not written, and when query.I() is above zero the current count is put
                        // back into rows@next and page.KA is called.
                        if ((page.KQ("outputitem").Equals("lineitem") && adjustment.a() > 0) ||
                            page.KQ("outputitem").Equals("transaction"))
                        {

                            count++;

                            // The count becomes the row's next-page token only while the limit is
                            // unmet and query.I() is nonzero. The row that reaches maxresults, or
                            // any row written when query.I() is zero, gets an empty token: with
                            // maxresults=3 the tokens are "1", "2", then "".
                            if (maxResults != count && query.I() != 0)
                            {
                                S(page, adjustment, ""+count, retElements);
                            }
                            else
                            {
                                S(page, adjustment, "", retElements);
                            }
                        }
                        else
                        {
                            if (query.I() > 0)
                            {
                                page.iH("rows@next", ""+count);
                                page.KA();
                            }
                        }
                    }

                    // a is called when the limit is met exactly or query.I() is zero; otherwise
                    // the stored query stays in lup.c for the next call.
                    if ((maxResults == count && maxResults != 0) || query.I() == 0)
                    {
                        a(page, query, connectionGuid);
                    }
                }
                else
                {
                    // A resumed call uses the query stored under the guid, and the filters in this
                    // request are not applied to it.
                    query = (zm) lup.c.q(connectionGuid);
                    // Without paging, or with query.I() at zero, the branch goes straight to a for
                    // the guid.
                    if (pageSize > 0 && query.I() > 0)
                    {
                        if (maxResults > 0 && count >= maxResults) {
                            a(page, query, connectionGuid);
                        } else {
                            string rowsNext = page.KQ("rows@next");
                            // Counting continues from rows@next, so tokens keep rising across
                            // pages: if the first page ended at 100, the next row written here
                            // carries 101.
                            count = Int32.Parse(rowsNext);

                            query.O();
                            for (int index = 0; index < query.C(); index++)
                            {
                                if (maxResults > 0 && count >= maxResults)
                                {
                                    break;
                                }

                                QQ adjustment = new QQ();
                                adjustment.gb("EnforceMaxLength=False");
                                adjustment.gd(query.t(index));

                                page.KV(null);

                                if ((page.KQ("outputitem").Equals("lineitem") && adjustment.a() > 0) ||
                                    page.KQ("outputitem").Equals("transaction"))
                                {

                                    count++;

                                    if (maxResults != count && query.I() != 0) {
                                        S(page, adjustment, ""+count, retElements);
                                    } else {
                                        S(page, adjustment, "", retElements);
                                    }
                                }
                                else
                                {
                                    if (query.I() > 0)
                                    {
                                        page.iH("rows@next", ""+count);
                                        page.KA();
                                    }
                                }
                            }

                            if ((maxResults == count && maxResults != 0) || query.I() == 0)
                            {
                                a(page, query, connectionGuid);
                            }

                        }
                    }
                    else
                    {
                        a(page, query, connectionGuid);
                    }
                }
            }
            catch(Tfw ex)
            {
                // The caught Tfw is kept so the finally block can act on it after the try ends.
                error = ex;
            }
            finally
            {
                // On a caught Tfw, a is called for the guid before a Tar built from TaO.vt(error)
                // is thrown.
                if (error != null) {
                    a(page, query, connectionGuid);
                    throw new Tar(TaO.vt(error));
                }
            }
        }

        /// <summary>
        /// Builds the rsb:info text listing the inputs oi reads; lup.cwx, lup.e and lgp.o are
        /// inserted as they stand between the fixed input lines.
        /// </summary>
        public string eM()
        {
            TBe builder = new TBe();
            builder.NU("<rsb:info                        desc='Searches InventoryAdjustments in QuickBooks by ref number, payment status, transaction dates, and/or customer name.'>");
            builder.NU(lup.cwx);
            builder.NU(lup.e);
            builder.NU("<input name='referencenumber'    desc='Full or partial inventory adjustments reference number. This can be entered in the following formats: refstartswith*, *refendswith, *refcontains*, or refrange:range.' />");
            builder.NU("<input name='customername'       desc='Customer name inventory adjustment(s) are recorded under.'/>");
            builder.NU("<input name='customerid'         desc='Customer id inventory adjustment(s) are recorded under.'/>");
            builder.NU("<input name='account'            desc='Account name referencing the accounts recievable account.'/>");
            builder.NU("<input name='accountid'          desc='Account id referencing the accounts recievable account.'/>");

            builder.NU("<input name='startdate'          desc='An alias for starttxndate. This input is deprecated and will be removed in the next version.'/>");
            builder.NU("<input name='enddate'            desc='An alias for endtxndate. This input is deprecated and will be removed in the next version.'/>");
            builder.NU("<input name='starttxndate'       desc='Earliest transaction date to search for (ex: 2011-01-01).'/>");
            builder.NU("<input name='endtxndate'         desc='Latest transaction date to search for (ex: 2011-03-03).'/>");

            builder.NU("<input name='startmodifieddate'  desc='Earliest modified datetime to search for.'/>");
            builder.NU("<input name='endmodifieddate'    desc='Latest modified datetime to search for.'/>");

            builder.NU("<input name='paidstatus'         desc='Limits the search to paid or unpaid transactions only. Possible values to be entered: All, Paid, Unpaid.' default = 'All'/>");
            builder.NU("<input name='ispaid'              desc='Alternative method of specifying the paid status. Insert true, t, 1, false, f, or 0.'/>");

            builder.NU("<input name='maxresults'         desc='Maximum number of results to be returned from this search.'/>");

            builder.NU("<input name='includelinkedtxns'  desc='Whether or not to include linked transactions in the response. Set to either true or false.' default='true'/>");
            builder.NU("<input name='includelineitems'   desc='Whether or not to include line items in the response. Set to either true or false.' default='true'/>");
            builder.NU("<input name='pagesize'           desc='Page size used for retrieving results in multiple pages. Defaults to 0, which means results will be retrieved in one query. This requires QBXML Version 5.0 or higher to be used.' default='0'/>");
            builder.NU("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, each output item will be a transaction.' default='transaction' values='transaction,lineitem'/>");

            builder.NU("<input name='includeretelements' desc='Elements to include in the response.' />");

            builder.NU("<input name='rows@next'          desc='Token identifying the next set of results.'/>");
            builder.NU("<input name='connectionguid'     desc='A unique guid used to identify an individual connection to QuickBooks.'/>");
            builder.NU(lgp.o);

            builder.NU("</rsb:info>");

            string info = builder.ToString();

            return info;
        }
    }
}
