using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace rqo240H {
  internal class GlK:VendorExecutorBase, Operation {
  public void Run(OperationContext rows) {
    int rowCount=0 ;
    string nextRow=rows.GetInput("rows@next") ;
    string connectionGuid=rows.GetInput("connectionguid") ;
    System.Exception failure=null ;
    QbxmlQueryWrapper query=new QbxmlQueryWrapper(rows) ;
    query.Sk("WarningCodes=500") ;
    string retElements=rows.GetInput("includeretelements") ;
    SimpleList<string> retElementList=new SimpleList<string>() ;
    OperationBase.AddCommaSeparated(retElements,retElementList) ;
    int maxResults, pageSize ;
    VendorWrapper handler ;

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
        handler=new VendorWrapper(rows) ;
        string nameMatchType=TextHelper.OrFallback(rows.GetInput("namematchtype"),"") ;
        handler.Sk("WarningCodes=500") ;
        /// An exact name match looks the vendor up by its full name
        skip=!nameMatchType.Equals("EXACT") ;
        if (!skip) {
          string name=rows.GetInput("name") ;
          skip=!TextHelper.IsEmpty(name) ;
          if (!skip) {
            throw CodedErrors.Create("500","Please enter the {0} fullname to search for in QuickBooks.","Vendor") ;
          }
          /// Call an API to get vendor by its fullname
          try {
            oS(rows,handler,name) ;
          } finally {
            LogRequest(rows,"Vendor Get Request:",handler.Hq()) ;
          }
          this.i(rows,handler,retElementList) ;
          return ;
        }

        /// Register the query with the connection manager
        OperationBase.queriesById.Put(connectionGuid,query) ;

        /// Grab custom fields
        ce(rows,query) ;

        /// Type to execute
        query.M(1) ;

        /// Use Query methods to set the relevant search arguments.
        string startDate=FormatDateTime(rows.GetInput("startdate")) ;
        string endDate=FormatDateTime(rows.GetInput("enddate")) ;
        skip=TextHelper.IsEmpty(rows.GetInput("startmodifieddate")) ;
        if (!skip) {
          startDate=FormatDateTime(rows.GetInput("startmodifieddate")) ;
        }
        skip=TextHelper.IsEmpty(rows.GetInput("endmodifieddate")) ;
        if (!skip) {
          endDate=FormatDateTime(rows.GetInput("endmodifieddate")) ;
        }

        /// Table specific...
        string minBalance=rows.GetInput("minbalance") ;
        string maxBalance=rows.GetInput("maxbalance") ;
        string totalBalance=rows.GetInput("totalbalance") ;
        skip=TextHelper.IsEmpty(totalBalance) ;
        if (!skip) {
          query.Sk("TotalBalance=" + totalBalance) ;
        }
        skip=TextHelper.IsEmpty(maxBalance) ;
        if (!skip) {
          query.xE(maxBalance) ;
        }
        skip=TextHelper.IsEmpty(minBalance) ;
        if (!skip) {
          query.xB(minBalance) ;
        }
        skip=TextHelper.IsEmpty(retElements) ;
        if (!skip) {
          query.Sk("IncludeRetElements=" + retElements) ;
        }

        // Set the rest of the search critera
        ApplyListFilters(rows,query,startDate,endDate,maxResultsText) ;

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
          handler=new VendorWrapper() ;
          handler.Sk("EnforceMaxLength=False") ;

          // Set the xml...
          handler.SB(query.K(index)) ;
          /// Clear the current buffer.
          rows.RestartRow(null) ;

          /// Add the row to the memory structure.
          rowCount++ ;
          skip=maxResults == rowCount || query.M() == 0 ;
          if (!skip) {
            /// Only provide a next link if there are more results to retrieve and the max rows for the table have not been hit.
            rows.SetValue("rows@next",rowCount + "") ;
          }

          /// Add the row to the buffer.
          this.i(rows,handler,retElementList) ;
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
              handler=new VendorWrapper() ;
              handler.Sk("EnforceMaxLength=False") ;

              // Set the xml...
              handler.SB(query.K(index)) ;
              /// Clear the current buffer.
              rows.RestartRow(null) ;

              /// Add the row to the memory structure.
              rowCount++ ;
              skip=maxResults == rowCount || query.M() == 0 ;
              if (!skip) {
                /// Only provide a next link if there are more results to retrieve and the max rows for the table have not been hit.
                rows.SetValue("rows@next",rowCount + "") ;
              }

              /// Add the row to the buffer.
              this.i(rows,handler,retElementList) ;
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
