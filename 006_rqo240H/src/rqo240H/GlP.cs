using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace rqo240H {
  internal class GlP:VendorCreditExecutorBase, Operation {
  public void Run(OperationContext rows) {
    int rowCount=0 ;
    string nextRow=rows.GetInput("rows@next") ;
    string connectionGuid=rows.GetInput("connectionguid") ;
    string outputItem=TextHelper.OrFallback(rows.GetInput("outputitem"),"transaction") ;
    System.Exception failure=null ;
    QbxmlQueryWrapper query=new QbxmlQueryWrapper(rows) ;
    query.Sk("WarningCodes=500") ;
    string retElements=rows.GetInput("includeretelements") ;
    SimpleList<string> retElementList=new SimpleList<string>() ;
    OperationBase.AddCommaSeparated(retElements,retElementList) ;
    int maxResults, pageSize ;
    VendorCreditWrapper bill ;

    try {
      /// Get the max results set by the user
      maxResults=0 ;
      pageSize=0 ;
      string version=rows.GetInput("qbxmlversion") ;
      string maxResultsText=rows.GetInput("maxresults") ;
      string pageSizeText=rows.GetInput("pagesize") ;
      bool skip=TextHelper.IsEmpty(pageSizeText) ;
      if (!skip) {
        /// The page size is compared with the max results once those are known below.
        try {
          pageSize=(int)InputParser.ToNumber(pageSizeText) ;
        } catch (System.Exception) {
          throw CodedErrors.Create("500","A non-integral value was specified for {0}, which must be an integer.","PageSize") ;
        }
      }

      double versionNumber=ParseNumber(version) ;
      skip=!(versionNumber < 5) ;
      if (!skip) {
        /// Do not attempt paging as query will fail
        pageSize=0 ;
      }

      skip=pageSize <= 0 ;
      if (!skip) {
        skip=TextHelper.IsEmpty(maxResultsText) ;
        if (!skip) {
          maxResults=(int)InputParser.ToNumber(maxResultsText) ;
        }
        /// Page only if max rows is unlimited or larger than the page size
        skip=maxResults > 0 && !(maxResults > pageSize) ;
        if (!skip) {
          query.F(pageSize) ;
        }
      }

      bool newQuery=true ;
      skip=TextHelper.IsEmpty(nextRow) || TextHelper.IsEmpty(connectionGuid) || !OperationBase.queriesById.ContainsKey(connectionGuid) ;
      if (!skip) {
        /// Next Page clicked - continue the stored query
        newQuery=false ;
      } else {
        skip=TextHelper.IsEmpty(nextRow) ;
        if (!skip) {
          throw CodedErrors.Create("500","Unable to retrieve next page of results from a closed connection.") ;
        }
        skip=TextHelper.IsEmpty(connectionGuid) || !OperationBase.queriesById.ContainsKey(connectionGuid) ;
        if (!skip) {
          throw CodedErrors.Create("500","Attempted to retrieve next page of results without a starting point.") ;
        }
      }
      skip=!newQuery ;
      if (!skip) {
        /// Register the query with the connection manager
        OperationBase.queriesById.Put(connectionGuid,query) ;

        /// Grab custom fields
        ce(rows,query) ;

        /// Type to execute
        query.M(6) ;

        /// Read the search arguments
        string referenceNumber=rows.GetInput("referencenumber") ;
        string vendorName=rows.GetInput("vendorname") ;
        string vendorId=rows.GetInput("vendorid") ;
        string accountsPayable=rows.GetInput("accountspayable") ;
        string accountsPayableId=rows.GetInput("accountspayableid") ;
        string startDate=OperationBase.FormatDate(rows.GetInput("startdate")) ;
        string endDate=OperationBase.FormatDate(rows.GetInput("enddate")) ;
        skip=TextHelper.IsEmpty(rows.GetInput("starttxndate")) ;
        if (!skip) {
          startDate=OperationBase.FormatDate(rows.GetInput("starttxndate")) ;
        }
        skip=TextHelper.IsEmpty(rows.GetInput("endtxndate")) ;
        if (!skip) {
          endDate=OperationBase.FormatDate(rows.GetInput("endtxndate")) ;
        }
        skip=TextHelper.IsEmpty(rows.GetInput("date")) || !TextHelper.IsEmpty(startDate) || !TextHelper.IsEmpty(endDate) ;
        if (!skip) {
          startDate=OperationBase.FormatDate(rows.GetInput("date")) ;
          endDate=OperationBase.FormatDate(rows.GetInput("date")) ;
        }

        string startModifiedDate=FormatDateTime(rows,rows.GetInput("startmodifieddate")) ;
        string endModifiedDate=FormatDateTime(rows,rows.GetInput("endmodifieddate")) ;

        /// Table specific arguments
        skip=TextHelper.IsEmpty(retElements) ;
        if (!skip) {
          query.Sk("IncludeRetElements=" + retElements) ;
        }

        this.ApplyTransactionFilters(rows,query,referenceNumber,vendorName,vendorId,accountsPayable,accountsPayableId,startDate,endDate,startModifiedDate,endModifiedDate,maxResultsText) ;
        string paidStatus=rows.GetInput("paidstatus").ToLower() ;
        skip=!paidStatus.Equals("all") ;
        if (!skip) {
          query.xy(1) ;
        } else {
          skip=!paidStatus.Equals("paid") ;
          if (!skip) {
            query.xy(2) ;
          } else {
            skip=!paidStatus.Equals("unpaid") ;
            if (!skip) {
              query.xy(3) ;
            } else {
              query.xy(0) ;
            }
          }
        }

        skip=pageSize <= 0 ;
        if (!skip) {
          /// Page only if max rows is unlimited or larger than the page size
          skip=maxResults > 0 && !(maxResults > pageSize) ;
          if (!skip) {
            query.F(pageSize) ;
          }
        }

        this.LogQueryRequest(rows,query) ;

        /// Perform the query to retrieve the first page of results...
        this.cB(rows,query) ;

        /// Loop for each row in the results collection and place it into the buffer.
        LogResponse(rows,rows.GetInput("entityname") + "Query",null) ;
        /// Start the counter at '0' to start with the first element in the list.
        for (int index=0 ; index < query.K() ; index++) {
          skip=maxResults <= 0 || rowCount < maxResults ;
          if (!skip) {
            /// Max rows for the table have been met - break out...
            break ;
          }

          /// Create a QBFCHandler instance.
          bill=new VendorCreditWrapper() ;
          bill.Sk("EnforceMaxLength=False") ;

          // Set the xml...
          bill.SB(query.K(index)) ;
          /// Clear the current buffer.
          rows.RestartRow(null) ;

          /// Add the row to the memory structure, but only according to outputitem
          /// For lines, check for presence of at least one item line, for expanses check for presence of at least one expense line
          bool include=outputItem.Equals("transaction")
            || (outputItem.Equals("lineitem") && bill.ItemLineCount() > 0)
            || (outputItem.Equals("expenseitem") && bill.ExpenseLineCount() > 0)
            || (outputItem.Equals("linkedtxn") && bill.LinkedTxnCount() > 0) ;

          skip=!include ;
          if (!skip) {
            rowCount++ ;
            skip=maxResults == rowCount || query.M() == 0 ;
            if (!skip) {
              /// Provide next link if there are more results to retrieve and the max rows for the table have not been hit.
              this.i(rows,bill,rowCount + "",retElementList) ;
            } else {
              this.i(rows,bill,"",retElementList) ;
            }
          } else {
            skip=query.M() > 0 ;
            if (!skip) {
              continue ;
            }
            /// This rowset has no next, but we still have to check of appended child tables in the RowInfoSet have a next link. We add a blank row to make sure this is detected.
            rows.SetValue("rows@next",rowCount + "") ;
            rows.EndRow() ;
          }
        }

        skip=(maxResults != rowCount || maxResults == 0) && query.M() != 0 ;
        if (!skip) {
          /// No more pages - release the query
          CloseQuery(rows,query,connectionGuid) ;
        }
      } else {
        /// Recall the paging query...
        /// No new query - get the stored data handle from the list of queries...
        query=(QbxmlQueryWrapper)OperationBase.queriesById.Get(connectionGuid) ;
        skip=pageSize <= 0 || !(query.M() > 0) ;
        if (!skip) {
          skip=maxResults <= 0 || rowCount < maxResults ;
          if (!skip) {
            /// Max rows for the table have been met - kill data properly to release memory
            CloseQuery(rows,query,connectionGuid) ;
          } else {
            /// Move the cursor to the next row of the obect to retrieve...
            string nextRowText=rows.GetInput("rows@next") ;
            rowCount=int.Parse(nextRowText) ;
            cN(query,rows) ;

            /// Loop from the start point...
            /// Start the counter at '0' to start with the first element in the list.
            for (int index=0 ; index < query.K() ; index++) {
              skip=maxResults <= 0 || rowCount < maxResults ;
              if (!skip) {
                /// Max rows for the table have been met - break out...
                break ;
              }

              /// Create a handler instance.
              bill=new VendorCreditWrapper() ;
              bill.Sk("EnforceMaxLength=False") ;

              // Set the xml...
              bill.SB(query.K(index)) ;
              /// Clear the current buffer.
              rows.RestartRow(null) ;

              /// Add the row to the memory structure, but only according to outputitem
              /// For lines, check for presence of at least one item line, for expanses check for presence of at least one expense line
              bool include=outputItem.Equals("transaction")
                || (outputItem.Equals("lineitem") && bill.ItemLineCount() > 0)
                || (outputItem.Equals("expenseitem") && bill.ExpenseLineCount() > 0)
                || (outputItem.Equals("linkedtxn") && bill.LinkedTxnCount() > 0) ;

              skip=!include ;
              if (!skip) {
                rowCount++ ;
                skip=maxResults == rowCount || query.M() == 0 ;
                if (!skip) {
                  /// Provide next link if there are more results to retrieve and the max rows for the table have not been hit.
                  this.i(rows,bill,rowCount + "",retElementList) ;
                } else {
                  this.i(rows,bill,"",retElementList) ;
                }
              } else {
                skip=query.M() > 0 ;
                if (!skip) {
                  continue ;
                }
                /// This rowset has no next, but we still have to check of appended child tables in the RowInfoSet have a next link. We add a blank row to make sure this is detected.
                rows.SetValue("rows@next",rowCount + "") ;
                rows.EndRow() ;
              }
            }

            skip=(maxResults != rowCount || maxResults == 0) && query.M() != 0 ;
            if (!skip) {
              /// No more pages - release the query
              CloseQuery(rows,query,connectionGuid) ;
            }
          }
        } else {
          /// No paging or recordset zero record count => kill recordset...
          CloseQuery(rows,query,connectionGuid) ;
        }
      }
    } catch (System.Exception ex) {
      /// Assign for finally
      failure=ex ;
    }
    finally {
      if (failure != null) {
        /// Do bahaviour to shut down master recordset properly, sometimes there was rows left open if excptions happened
        /// Fixed this to prevent error the next time the query is executed
        CloseQuery(rows,query,connectionGuid) ;
        /// Rethrow
        throw new OperationFailedException(TextHelper.ErrorMessage(failure)) ;
      }
    }
  }

  public string mj() {
    string result="" ;
    return result ;
  }
  }
}
