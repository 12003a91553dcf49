using System;
using System.Data.Common;

namespace rqo240H
{
	 /// <summary>
	 ///  Helper class for JournalEntryAdd. 
	 /// </summary>
	internal class lFM : JournalEntryExecutorBase, Operation
	{
		#region QBObjectSchemaHelpers impl
		public void Run(OperationContext c) 
		{
			JournalEntryWrapper requestObject = new JournalEntryWrapper(c);
			try
			{
				request(c,requestObject);
			}
			catch (Exception exception)
			{
				throw new OperationFailedException (exception);
			}				
		}	
		public string mj()
		{
		    string returnValue = "";
            return returnValue;
        }
		#endregion 
	
		#region request helper
		//
		//	@ param	QBSchemaExecuteInfo			current request info such as name, connction etc.
		//	@param	QBJournalEntryAddObject	class contains request data.
		private void request(OperationContext paramExecuteInfo,JournalEntryWrapper paramObject)
		{
			// the order of following call is very important.
			F(paramExecuteInfo, paramObject);
			A(paramExecuteInfo, paramObject);
			bool isLogMode;

			isLogMode = (!TextHelper.EqualsIgnoreCase(paramExecuteInfo.GetInput("isBatchRequest"),"true"));
			if (!isLogMode)
			{
			    paramObject.Sd(1);
			}
			
			LogRequest(paramExecuteInfo, "JournalEntryAdd", null);
	
			// check writeToFile before routing the request.
			isLogMode = TextHelper.IsEmpty(paramExecuteInfo.GetInput("writetofile"));
			if (isLogMode)
			{
				// file only mode
				try
				{
					// build request
					h(paramExecuteInfo,paramObject);	
				}
				catch(Exception exception)
				{
					throw new OperationFailedException(exception);
				}
				finally
				{
					LogRequest(paramExecuteInfo,null,paramObject.Hq());
				}			
				LogResponse(paramExecuteInfo,"JournalEntryAdd",null);
				
				// set result
				p(paramExecuteInfo,paramObject);
				
				//add aggregate for QBXML in case of batch request
				isLogMode = (!TextHelper.EqualsIgnoreCase(paramExecuteInfo.GetInput("isBatchRequest"),"true"));
				if (!isLogMode) 
				{ 
				    string strQBXML = paramObject.Hq();
				    strQBXML = StringParts.Between(strQBXML,strQBXML.IndexOf("<JournalEntryAddRq>"),strQBXML.IndexOf("</QBXMLMsgsRq>"));
					paramExecuteInfo.SetValue("QBBatchRequestAggregate",strQBXML);
                    paramExecuteInfo.EndRow();
				}				
				else 
				{ 
					// add output params for resultTable.
					D(paramExecuteInfo,paramObject);	
				}
			}
			else
			{
				// with request mode
				paramObject.Sk("FullRequest=True");
				paramObject.Sd(1);
				h(paramExecuteInfo,paramObject);
				WriteRequestToFile(paramExecuteInfo, paramObject.Hq());
			}	
		}
		protected internal override int EditMode() 
		{
		    int returnValue = 0;
			return returnValue;
		}
		#endregion request helper
	}
}
