/*
 * Runs a customer search with two modes. With namematchtype EXACT, Run looks up one customer by
 * name through a CustomerWrapper and returns. Otherwise it builds a paged list query on a
 * QbxmlQueryWrapper stored in OperationBase.queriesById, writing rows through w. A call carrying
 * rows@next and a registered connectionguid resumes that stored query with cN and continues
 * numbering from rows@next. Rows with a non-empty PO() are dropped unless includeJobs is true, and
 * the query closes when maxresults is met, when M() reaches zero, or on any exception.
 */
using System;
using System.Data.Odbc;

namespace rqo240H
{
	internal class Gll: CustomerExecutorBase,Operation
	{
		private static string searchName="searchcustomers";
		public void Run(OperationContext rsMetaData)
		{
			int iEnteredRows = 0;
			string rowsNext=rsMetaData.GetInput("rows@next");
			string connectionGuid=rsMetaData.GetInput("connectionguid");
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
				// Holds the qbxmlversion input; a version below 5 turns paging off by forcing
				// iPageSize to zero.
				string sFromModifiedDate=rsMetaData.GetInput("qbxmlversion");				
				string maxResults=rsMetaData.GetInput("maxresults");
				string pageSize=rsMetaData.GetInput("pagesize");
				if (!TextHelper.IsEmpty(pageSize))
				{
					try
					{
						iPageSize=(int)InputParser.ToNumber(pageSize);
					}
					catch (System.Exception ex)
					{	
						throw CodedErrors.Create("500","A non-integral value was specified for {0}, which must be an integer.","PageSize");
					}
				}
				double dfmdver=ParseNumber(sFromModifiedDate);
				if (dfmdver<5)
				{
					iPageSize=0;
				}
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
				// Read before the branch so that the first call and any continuation filter rows
				// the same way.
				bool includeJobs=InputParser.ToBoolean(rsMetaData.GetInput("includeJobs"));
				if (bExecute)
				{
					string tpmt=TextHelper.OrFallback(rsMetaData.GetInput("namematchtype"),"");
					CustomerWrapper rrMD5=new CustomerWrapper(rsMetaData);
					// Set warning codes
					rrMD5.Sk("WarningCodes=500");
					rrMD5.SP(rsMetaData.GetInput(""));
					// The match is case-sensitive, so only "EXACT" takes this path. A missing name
					// raises a coded error before any lookup.
					if (tpmt.Equals("EXACT"))
					{
						string entityFullName=rsMetaData.GetInput("name");
						if (TextHelper.IsEmpty(entityFullName))
						{
							throw CodedErrors.Create("500","Please enter the {0} fullname to search for in QuickBooks.","Customer");
						}
						try
						{
							oV(rsMetaData,rrMD5,entityFullName);
						}
						finally
						{
							// Runs even when oV throws, so the request is logged for failed
							// lookups too.
							LogRequest(rsMetaData,"Customer Get Request:",rrMD5.Hq());
						}	
						e(rsMetaData,rrMD5);
						// The exact-name path returns before queriesById.Put, so it never
						// registers a query and cannot be continued with rows@next.
						return;
					}
					OperationBase.queriesById.Put(connectionGuid,rrMD4);
					ce(rsMetaData,rrMD4);							
					// Set the Modified Qualifiers
					rrMD4.M(12);
					// Set include RetElements
					if (!TextHelper.IsEmpty(includeRetElements))
					{
						rrMD4.Sk("IncludeRetElements="+includeRetElements);
					}
					string dStartDate=FormatDateTime(rsMetaData.GetInput("startdate"));
					string dEndDate=FormatDateTime(rsMetaData.GetInput("enddate"));
					// startmodifieddate and endmodifieddate replace startdate and enddate, and
					// these two values become the date bounds passed to ApplyListFilters.
					if (!TextHelper.IsEmpty(rsMetaData.GetInput("startmodifieddate")))
					{
						dStartDate=FormatDateTime(rsMetaData.GetInput("startmodifieddate"));
					}
					if (!TextHelper.IsEmpty(rsMetaData.GetInput("endmodifieddate")))
					{
						dEndDate=FormatDateTime(rsMetaData.GetInput("endmodifieddate"));
					}
					string smint=rsMetaData.GetInput("minbalance");
					string smaxt=rsMetaData.GetInput("maxbalance");
					string stbt=rsMetaData.GetInput("totalbalance");
					// totalbalance, maxbalance and minbalance are each applied only when given,
					// through Sk, xE and xB respectively.
					if (!TextHelper.IsEmpty(stbt))
					{
						rrMD4.Sk("TotalBalance="+stbt);
					}
					if (!TextHelper.IsEmpty(smaxt))
					{
						rrMD4.xE(smaxt);
					}
					if (!TextHelper.IsEmpty(smint))
					{
						rrMD4.xB(smint);
					}
					ApplyListFilters(rsMetaData,rrMD4,dStartDate,dEndDate,maxResults);
					// Although we're paging, we might not have reached our MaxResults yet
					if (iPageSize>0)
					{
						if (iMaxResults<=0 || iMaxResults>iPageSize)
						{
						   rrMD4.F(iPageSize);
						}
					}
					this.LogQueryRequest(rsMetaData,rrMD4);
					this.cB(rsMetaData,rrMD4);
					LogResponse(rsMetaData,"CustomerQuery",null);
					// Defaults to entity. shipto, note and contact select a customer only when the
					// matching count read through Sk, converted by TextHelper.ToInt, is above
					// zero.
					string outputItem=TextHelper.OrFallback(rsMetaData.GetInput("outputitem"),"entity");
					int i=0;
					while (i< rrMD4.K())
					{
						if (iMaxResults>0 && iEnteredRows>=iMaxResults)
						{
							break;
						}
						CustomerWrapper rrRow=new CustomerWrapper();
						rrRow.SP(rsMetaData.GetInput(""));
						rrRow.Sk("EnforceMaxLength=False");
						rrRow.SB(rrMD4.K(i));
						rsMetaData.RestartRow(null);					
						// Skipped rows are neither counted nor given a rows@next value, so
						// dropping them never uses up maxresults.
						if (!rrRow.PO().Equals("") && includeJobs==false)
						{
							i++;
							continue;
						}
						if (outputItem.Equals("entity") || (outputItem.Equals("shipto") && TextHelper.ToInt(rrRow.Sk("ShipToAddressCount"))>0) || (outputItem.Equals("note") && TextHelper.ToInt(rrRow.Sk("AdditionalNotesCount"))>0) || (outputItem.Equals("contact") && TextHelper.ToInt(rrRow.Sk("ContactsRetCount"))>0))
						{
							iEnteredRows++;						
							// The row that meets iMaxResults, or any row once M() is zero, gets an
							// empty string. Other rows get the running count, for example "2" for
							// the second counted row.
							if (iMaxResults==iEnteredRows || rrMD4.M()==0)
							{
								w(rsMetaData,rrRow,"",listIncludeRetElements);
							}
							else
							{
								w(rsMetaData,rrRow,""+iEnteredRows,listIncludeRetElements);
							}
						}
						else
						{
							// A row that fails the outputItem test, while M() is above zero, still
							// ends a row whose rows@next holds the current count.
							if (rrMD4.M()>0)
							{
								rsMetaData.SetValue("rows@next",""+iEnteredRows);											
								rsMetaData.EndRow();
							}
						}
						i++;
					}
					// Closes when a nonzero iMaxResults equals the count or M() returns zero;
					// otherwise the query stays stored under connectionguid.
					if ((iMaxResults==iEnteredRows && iMaxResults!=0)  || rrMD4.M()==0)
					{
						CloseQuery(rsMetaData,rrMD4,connectionGuid);						
					}
				}
				else
				{
						rrMD4=(QbxmlQueryWrapper)OperationBase.queriesById.Get(connectionGuid);							
						// This call's pagesize and qbxmlversion decide whether another page is
						// read, so a continuation sent without them closes the stored query.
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
									CustomerWrapper rrRow=new CustomerWrapper();
									rrRow.SP(rsMetaData.GetInput(""));
									rrRow.Sk("EnforceMaxLength=False");
									rrRow.SB(rrMD4.K(i));
									rsMetaData.RestartRow(null);				
							        // Read again for each row here, with the same entity default
							        // as on the first call.
							        string outputItem=TextHelper.OrFallback(rsMetaData.GetInput("outputitem"),"entity");
							        if (!rrRow.PO().Equals("") && includeJobs==false)
							        {
								        i++;
								        continue;
							        }				
									if (outputItem.Equals("entity") || (outputItem.Equals("shipto") && TextHelper.ToInt(rrRow.Sk("ShipToAddressCount"))>0) || (outputItem.Equals("note") && TextHelper.ToInt(rrRow.Sk("AdditionalNotesCount"))>0) || (outputItem.Equals("contact") && TextHelper.ToInt(rrRow.Sk("ContactsRetCount"))>0))
									{
										iEnteredRows++;				
										if (iMaxResults==iEnteredRows || rrMD4.M()==0)
										{
											w(rsMetaData,rrRow,"",listIncludeRetElements);
										}
										else
										{
											w(rsMetaData,rrRow,""+iEnteredRows,listIncludeRetElements);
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
			catch (System.Exception ex)
			{
				caughtError = ex;
			}
			finally
			{
				// On success nothing happens here, because the branches above decide when to
				// close.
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
