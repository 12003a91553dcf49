/*
 * Runs a credit memo search whose results can be read over several calls. On a first call, Run
 * registers a new QbxmlQueryWrapper under connectionguid in OperationBase.queriesById, applies the
 * customer, receivables-account and date filters, runs cB and writes each selected row through l.
 * A follow-up call that sends rows@next with the same guid takes the stored wrapper, sets the row
 * count from rows@next and reads one more page via cN. The query is closed when maxresults is met,
 * when M() returns zero, or after any exception, which is rethrown as an OperationFailedException.
 */
using System;
using System.Data.Odbc;
using EvdeFen.ODBCm;

namespace rqo240H
{
	internal class Glj: CreditMemoExecutorBase,Operation
	{
		private static string searchName="searchcreditmemos";
		public void Run(OperationContext rsMetaData)
		{
			int iEnteredRows = 0;
			string rowsNext=rsMetaData.GetInput("rows@next");
			string connectionGuid=rsMetaData.GetInput("connectionguid");
			string outputItem=TextHelper.OrFallback(rsMetaData.GetInput("outputitem"),"transaction");
			System.Exception caughtError=null;
			QbxmlQueryWrapper rrMD4=new QbxmlQueryWrapper(rsMetaData);
			rrMD4.Sk("WarningCodes=500");
			string includeRetElements = rsMetaData.GetInput("includeretelements");
			SimpleList<string> listIncludeRetElements = new SimpleList<string>();
			OperationBase.AddCommaSeparated(includeRetElements,listIncludeRetElements);			
			try
			{
				int iMaxResults=0;
				int iPageSize=0;
				// Holds the qbxmlversion input, not a date. Any version below 5 sets iPageSize to
				// zero, which disables both F(iPageSize) and the continuation path.
				string sFromModifiedDate=rsMetaData.GetInput("qbxmlversion");				
				string maxResults=rsMetaData.GetInput("maxresults");
				string pageSize=rsMetaData.GetInput("pagesize");
				if (!TextHelper.IsEmpty(pageSize))
				{
					try
					{
						iPageSize=(int)InputParser.ToNumber(pageSize);
					}
					catch (System.Exception e)
					{	
						throw CodedErrors.Create("500","A non-integral value was specified for {0}, which must be an integer.","PageSize");
					}
				}
				double dfmdver=ParseNumber(sFromModifiedDate);
				if (dfmdver<5)
				{
					iPageSize=0;
				}
				// maxresults is read only when paging is active, so a non-paged search leaves
				// iMaxResults at zero and writes every returned row.
				if (iPageSize>0)
				{
					if (!TextHelper.IsEmpty(maxResults))
					{
						iMaxResults=(int)InputParser.ToNumber(maxResults);
					}
					if (iMaxResults<=0 || iMaxResults>iPageSize)
					{
						rrMD4.F(iPageSize);
					}
				}
				bool bExecute=true;
				// Example: a call with rows@next but whose connectionguid is not in queriesById
				// fails with the closed-connection error. A registered guid sent without rows@next
				// fails with the missing starting point error.
				if (!TextHelper.IsEmpty(rowsNext) && !TextHelper.IsEmpty(connectionGuid) && OperationBase.queriesById.ContainsKey(connectionGuid))
				{
					bExecute=false;
				}
				else
				{
					if (!TextHelper.IsEmpty(rowsNext))
					{
						throw CodedErrors.Create("500","Unable to retrieve next page of results from a closed connection.");
					}
					if (!TextHelper.IsEmpty(connectionGuid) && OperationBase.queriesById.ContainsKey(connectionGuid))
					{
						throw CodedErrors.Create("500","Attempted to retrieve next page of results without a starting point.");
					}
				}		
				if (bExecute)
				{	
					// Stored before cB runs, so the wrapper is already registered when the first
					// page is written.
					OperationBase.queriesById.Put(connectionGuid,rrMD4);
					ce(rsMetaData,rrMD4);							
					// Set the Modified Qualifiers
					rrMD4.M(5);
						string referencenumber=rsMetaData.GetInput("referencenumber");
						string customername=rsMetaData.GetInput("customername");
						string customerid=rsMetaData.GetInput("customerid");
						string accountsreceivable=rsMetaData.GetInput("accountsreceivable");
						string accountsreceivableid=rsMetaData.GetInput("accountsreceivableid");
						string dStartDate=OperationBase.FormatDate(rsMetaData.GetInput("startdate"));
						string dEndDate=OperationBase.FormatDate(rsMetaData.GetInput("enddate"));
						// starttxndate and endtxndate take precedence over startdate and enddate.
						// A single date input sets both bounds, but only when both are still
						// empty.
						if (!TextHelper.IsEmpty(rsMetaData.GetInput("starttxndate")))
						{
							dStartDate=OperationBase.FormatDate(rsMetaData.GetInput("starttxndate"));
						}
						if (!TextHelper.IsEmpty(rsMetaData.GetInput("endtxndate")))
						{
							dEndDate=OperationBase.FormatDate(rsMetaData.GetInput("endtxndate"));
						}
					    if (!TextHelper.IsEmpty(rsMetaData.GetInput("date")) && TextHelper.IsEmpty(dStartDate) && TextHelper.IsEmpty(dEndDate))
					    {
						    dStartDate = OperationBase.FormatDate(rsMetaData.GetInput("date"));
						    dEndDate   = OperationBase.FormatDate(rsMetaData.GetInput("date"));
					    }
						string startModifiedDate=FormatDateTime(rsMetaData,rsMetaData.GetInput("startmodifieddate"));
						string endModifiedDate=FormatDateTime(rsMetaData,rsMetaData.GetInput("endmodifieddate"));
					    // Set include RetElements
					    if (!TextHelper.IsEmpty(includeRetElements))
					    {
						    rrMD4.Sk("IncludeRetElements="+includeRetElements);
					    }
					    this . ApplyTransactionFilters(rsMetaData,rrMD4,referencenumber,customername,customerid,accountsreceivable,accountsreceivableid,dStartDate,dEndDate,startModifiedDate,
						endModifiedDate,maxResults);
						// Although we're paging, we might not have reached our MaxResults yet
						if (iPageSize>0)
						{
							// Repeats the earlier page-size choice after ApplyTransactionFilters,
							// which also received maxResults. For example, maxresults 50 with
							// pagesize 20 ends at F(20), while maxresults 10 with pagesize 20 does
							// not call F here.
							if (iMaxResults<=0 || iMaxResults>iPageSize)
							{
							   rrMD4.F(iPageSize);
							}
						}
						this.LogQueryRequest(rsMetaData,rrMD4);
						this.cB(rsMetaData,rrMD4);
						LogResponse(rsMetaData,"CreditMemoQuery",null);
						int i=0;
						while (i< rrMD4.K())
						{
							if (iMaxResults>0 && iEnteredRows>=iMaxResults)
							{
								break;
							}
							CreditMemoWrapper rrRow=new CreditMemoWrapper();
							rrRow.Sk("EnforceMaxLength=False");
							rrRow.SB(rrMD4.K(i));
							rsMetaData.RestartRow(null);							
							// A row is counted for transaction output always, for lineitem only
							// when LineCount() is above zero, and for linkedtxn only when
							// LinkedTxnCount() is above zero.
							if ((outputItem.Equals("transaction") || (outputItem.Equals("lineitem") && rrRow.LineCount()>0) || (outputItem.Equals("linkedtxn") && rrRow.LinkedTxnCount()>0)))
							{
								iEnteredRows++;						
								// The final counted row gets an empty string, either because it
								// reaches iMaxResults or because M() is zero. Every other row gets
								// its running count as text.
								if (iMaxResults==iEnteredRows || rrMD4.M()==0)
								{
									l(rsMetaData,rrRow,"",listIncludeRetElements);
								}
								else
								{
									l(rsMetaData,rrRow,""+iEnteredRows,listIncludeRetElements);
								}
							}
							else
							{
							    // An uncounted row ends a row with rows@next set to the current
							    // count, but only while M() is above zero.
							    if (rrMD4.M()>0)
							    {
								    rsMetaData.SetValue("rows@next",""+iEnteredRows);											
								    rsMetaData.EndRow();
							    }
							}
							i++;
						}
						// Closes once a nonzero iMaxResults equals the count or M() returns zero;
						// otherwise the wrapper stays registered for the next call.
						if ((iMaxResults==iEnteredRows && iMaxResults!=0)  || rrMD4.M()==0)
						{
							CloseQuery(rsMetaData,rrMD4,connectionGuid);						
						}
				}
				else
				{
						rrMD4=(QbxmlQueryWrapper)OperationBase.queriesById.Get(connectionGuid);							
						// Reading on requires a positive iPageSize from this call's own inputs and
						// M() above zero; otherwise the stored query is closed.
						if (iPageSize>0 && rrMD4.M()>0)
						{
							if (iMaxResults>0 && iEnteredRows>=iMaxResults)
							{	
								// If we've entered all max results, close this query
								CloseQuery(rsMetaData,rrMD4,connectionGuid);
							}
							else
							{
								string srwn=rsMetaData.GetInput("rows@next");
								// Pick up where the start of our last querystring ended
								iEnteredRows=int.Parse(srwn);
								cN(rrMD4,rsMetaData);
								int i=0;
								while (i< rrMD4.K())
								{
									if (iMaxResults>0 && iEnteredRows>=iMaxResults)
									{
										break;
									}
									CreditMemoWrapper rrRow=new CreditMemoWrapper();
									rrRow.Sk("EnforceMaxLength=False");
									rrRow.SB(rrMD4.K(i));
									rsMetaData.RestartRow(null);							
									if ((outputItem.Equals("transaction") || (outputItem.Equals("lineitem") && rrRow.LineCount()>0) || (outputItem.Equals("linkedtxn") && rrRow.LinkedTxnCount()>0)))
									{
										iEnteredRows++;				
										if (iMaxResults==iEnteredRows || rrMD4.M()==0)
										{
											l(rsMetaData,rrRow,"",listIncludeRetElements);
										}
										else
										{
											l(rsMetaData,rrRow,""+iEnteredRows,listIncludeRetElements);
										}
									}
									else
									{
										if (rrMD4.M()>0)
										{
											rsMetaData.SetValue("rows@next",""+iEnteredRows);											
											rsMetaData.EndRow();
										}
									}
									i++;
								}
								if ((iMaxResults==iEnteredRows && iMaxResults!=0)  || rrMD4.M()==0)
								{
									CloseQuery(rsMetaData,rrMD4,connectionGuid);						
								}								
							}
						}
						else
						{
							CloseQuery(rsMetaData,rrMD4,connectionGuid);
						}
				}			
			}
			catch (System.Exception e)
			{
				caughtError = e;
			}
			finally
			{
				// Only a caught exception closes the query here, after which the message is
				// rethrown.
				if (caughtError!=null)
				{
					CloseQuery(rsMetaData,rrMD4,connectionGuid);
					throw new OperationFailedException(TextHelper.ErrorMessage(caughtError));
				}
			}   		
		}

		public string mj()
		{
			string rs="";
			return rs;
		}
	}


}
