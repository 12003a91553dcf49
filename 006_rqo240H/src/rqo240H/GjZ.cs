/*
 * Runs one page of a query whose records are read into CheckWrapper objects, logged as
 * "CheckQuery", and writes each kept record as a row through b. The first call creates a
 * QbxmlQueryWrapper, registers it in OperationBase.queriesById under connectionguid, sets filters
 * and sends it. A later call passing rows@next and the same connectionguid reuses the registered
 * query and resumes counting from rows@next. CloseQuery runs when a limit is met, when query.M()
 * is zero, or on any error.
 */
using System;
using System.Data.Common;
using System.Security;
using System.Xml.XPath;

namespace rqo240H {
    internal class GjZ : CheckExecutorBase, Operation {
        /// <summary>
        /// All work sits in one try. Failures, including the coded errors raised for bad inputs,
        /// are collected by the catch and turned into OperationFailedException in the finally block
        /// after the query is closed.
        /// </summary>
        public void Run(OperationContext c) {
            int rowCount = 0;
            string nextRows = c.GetInput("rows@next");
            string connectionGuid = c.GetInput("connectionguid");
            string outputItem = TextHelper.OrFallback(c.GetInput("outputitem"), "transaction");
            Exception error = null;
            QbxmlQueryWrapper query = new QbxmlQueryWrapper(c);
            query.Sk("WarningCodes=500");
            string includeRetElements = c.GetInput("includeretelements");
            SimpleList<string> retElements = new SimpleList<string>();
            OperationBase.AddCommaSeparated(includeRetElements, retElements);
            try {
                int maxResults = 0;
                int pageSize = 0;
                string versionText = c.GetInput("qbxmlversion");
                string maxResultsText = c.GetInput("maxresults");
                string pageSizeText = c.GetInput("pagesize");
                bool flag = TextHelper.IsEmpty(pageSizeText);
                if (!flag) {
                    try {
                        // A pagesize that ToNumber rejects becomes a coded 500 error; an empty
                        // pagesize leaves pageSize at 0.
                        pageSize = (int)InputParser.ToNumber(pageSizeText);
                    } catch (Exception) {
                        throw CodedErrors.Create("500", "A non-integral value was specified for {0}, which must be an integer.", new object[] { "PageSize" });
                    }
                }
                double min;
                min = ParseNumber(versionText);
                // For qbxmlversion below 5, the page size is cleared, which also keeps maxresults
                // unread and so leaves the row count unlimited.
                flag = !(min < 5);
                if (!flag) {
                    pageSize = 0;
                }
                flag = pageSize <= 0;
                if (!flag) {
                    flag = TextHelper.IsEmpty(maxResultsText);
                    if (!flag) {
                        maxResults = (int)InputParser.ToNumber(maxResultsText);
                    }
                    // query.F(pageSize) runs unless 0 < maxResults <= pageSize. With pageSize 25,
                    // maxResults 10 skips it and maxResults 30 runs it.
                    flag = maxResults > 0 && !(maxResults > pageSize);
                    if (!flag) {
                        query.F(pageSize);
                    }
                }
                bool newQuery = true;
                // Continuation requires all three: rows@next, connectionguid, and a queriesById
                // entry for that connectionguid.
                flag = TextHelper.IsEmpty(nextRows) || TextHelper.IsEmpty(connectionGuid) || !OperationBase.queriesById.ContainsKey(connectionGuid);
                if (!flag) {
                    newQuery = false;
                } else {
                    flag = TextHelper.IsEmpty(nextRows);
                    if (!flag) {
                        throw CodedErrors.Create("500", "Unable to retrieve next page of results from a closed connection.", new object[0]);
                    }
                    // With rows@next empty, a connectionguid already in queriesById is an error
                    // rather than a fresh start.
                    flag = TextHelper.IsEmpty(connectionGuid) || !OperationBase.queriesById.ContainsKey(connectionGuid);
                    if (!flag) {
                        throw CodedErrors.Create("500", "Attempted to retrieve next page of results without a starting point.", new object[0]);
                    }
                }
                flag = !newQuery;
                if (!flag) {
                    OperationBase.queriesById.Put(connectionGuid, query);
                    ce(c, query);
                    query.M(9);
                    string referenceNumber = c.GetInput("referencenumber");
                    string payee = c.GetInput("payee");
                    string payeeId = c.GetInput("payeeid");
                    string account = c.GetInput("account");
                    string accountId = c.GetInput("accountid");
                    // startdate and enddate are the defaults, starttxndate and endtxndate win when
                    // present, and date is used for both ends only if both are still empty. For
                    // example, date alone sets both ends to that same day.
                    string startDate = OperationBase.FormatDate(c.GetInput("startdate"));
                    string endDate = OperationBase.FormatDate(c.GetInput("enddate"));
                    flag = TextHelper.IsEmpty(c.GetInput("starttxndate"));
                    if (!flag) {
                        startDate = OperationBase.FormatDate(c.GetInput("starttxndate"));
                    }
                    flag = TextHelper.IsEmpty(c.GetInput("endtxndate"));
                    if (!flag) {
                        endDate = OperationBase.FormatDate(c.GetInput("endtxndate"));
                    }
                    flag = TextHelper.IsEmpty(c.GetInput("date")) || !TextHelper.IsEmpty(startDate) || !TextHelper.IsEmpty(endDate);
                    if (!flag) {
                        startDate = OperationBase.FormatDate(c.GetInput("date"));
                        endDate = OperationBase.FormatDate(c.GetInput("date"));
                    }
                    string startModifiedDate = FormatDateTime(c, c.GetInput("startmodifieddate"));
                    string endModifiedDate = FormatDateTime(c, c.GetInput("endmodifieddate"));
                    flag = TextHelper.IsEmpty(includeRetElements);
                    if (!flag) {
                        query.Sk("IncludeRetElements=" + includeRetElements);
                    }
                    this.ApplyTransactionFilters(c, query, referenceNumber, payee, payeeId, account, accountId, startDate, endDate, startModifiedDate, endModifiedDate, maxResultsText);
                    query.x(false);
                    flag = pageSize <= 0;
                    if (!flag) {
                        flag = maxResults > 0 && !(maxResults > pageSize);
                        if (!flag) {
                            query.F(pageSize);
                        }
                    }
                    this.LogQueryRequest(c, query);
                    this.cB(c, query);
                    LogResponse(c, "CheckQuery", null);
                    // The loop stops as soon as a positive maxResults has been reached; results
                    // past that point stay unread in this call.
                    for (int i = 0; i < query.K(); i++) {
                        flag = maxResults <= 0 || rowCount < maxResults;
                        if (!flag) {
                            break;
                        }
                        CheckWrapper check = new CheckWrapper(c);
                        check.Sk("EnforceMaxLength=False");
                        check.SB(query.K(i));
                        c.RestartRow(null);
                        // outputitem "transaction" keeps every check, "lineitem" keeps checks
                        // whose D() is above zero, and "expenseitem" keeps those whose V() is
                        // above zero; any other value keeps none.
                        flag = !outputItem.Equals("transaction") && (!outputItem.Equals("lineitem") || !(check.D() > 0)) && (!outputItem.Equals("expenseitem") || !(check.V() > 0));
                        if (!flag) {
                            rowCount++;
                            // b gets the running count as text, or "" for the row that reaches
                            // maxResults and for all rows while query.M() is zero. With query.M()
                            // non-zero, maxResults 2 gives "1" then "".
                            flag = maxResults == rowCount || query.M() == 0;
                            if (!flag) {
                                this.b(c, check, rowCount.ToString(), retElements);
                            } else {
                                this.b(c, check, "", retElements);
                            }
                        } else {
                            // When query.M() is positive, a skipped check still ends a row holding
                            // rows@next with the current count.
                            flag = query.M() <= 0;
                            if (!flag) {
                                c.SetValue("rows@next", rowCount.ToString());
                                c.EndRow();
                            }
                        }
                    }
                    // The query closes once query.M() is zero or rowCount equals a non-zero
                    // maxResults; otherwise the entry in queriesById stays for the next page.
                    flag = (maxResults != rowCount || maxResults == 0) && query.M() != 0;
                    if (!flag) {
                        CloseQuery(c, query, connectionGuid);
                    }
                } else {
                    query = (QbxmlQueryWrapper)OperationBase.queriesById.Get(connectionGuid);
                    // The stored query is continued only with a positive pageSize in this call and
                    // query.M() above zero; otherwise it is closed at once.
                    flag = pageSize <= 0 || !(query.M() > 0);
                    if (!flag) {
                        flag = maxResults <= 0 || rowCount < maxResults;
                        if (!flag) {
                            CloseQuery(c, query, connectionGuid);
                        } else {
                            string nextRowsText = c.GetInput("rows@next");
                            // rowCount restarts from rows@next, so with "15" the next kept check
                            // is numbered 16; text that is not an integer throws and reaches the
                            // error path.
                            rowCount = int.Parse(nextRowsText);
                            cN(query, c);
                            // Mirrors the first-page loop, so filtering, numbering and closing
                            // match across pages.
                            for (int i = 0; i < query.K(); i++) {
                                flag = maxResults <= 0 || rowCount < maxResults;
                                if (!flag) {
                                    break;
                                }
                                CheckWrapper check = new CheckWrapper(c);
                                check.Sk("EnforceMaxLength=False");
                                check.SB(query.K(i));
                                c.RestartRow(null);
                                flag = !outputItem.Equals("transaction") && (!outputItem.Equals("lineitem") || !(check.D() > 0)) && (!outputItem.Equals("expenseitem") || !(check.V() > 0));
                                if (!flag) {
                                    rowCount++;
                                    flag = maxResults == rowCount || query.M() == 0;
                                    if (!flag) {
                                        this.b(c, check, rowCount.ToString(), retElements);
                                    } else {
                                        this.b(c, check, "", retElements);
                                    }
                                } else {
                                    flag = query.M() <= 0;
                                    if (!flag) {
                                        c.SetValue("rows@next", rowCount.ToString());
                                        c.EndRow();
                                    }
                                }
                            }
                            flag = (maxResults != rowCount || maxResults == 0) && query.M() != 0;
                            if (!flag) {
                                CloseQuery(c, query, connectionGuid);
                            }
                        }
                    } else {
                        CloseQuery(c, query, connectionGuid);
                    }
                }
            } catch (Exception e) {
                error = e;
            } finally {
                // Runs on success too but acts only on failure. The query it closes is whichever
                // one the variable holds at that point.
                bool succeeded = error == null;
                if (!succeeded) {
                    CloseQuery(c, query, connectionGuid);
                    throw new OperationFailedException(TextHelper.ErrorMessage(error));
                }
            }
        }
        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public string mj() {
            string result = "";
            return result;
        }
    }
}
