using System;
using System.Data.Common;

namespace rqo240H
{
	 /// <summary>
	 ///  Helper class for table RQO240H.QBItemReceiptAdd. 
	 /// </summary>
	internal class lFF : ItemReceiptExecutorBase, Operation
	{
		#region QBObjectSchemaHelpers impl
		public void Run(OperationContext c) 
		{
			ItemReceiptWrapper requestObject = new ItemReceiptWrapper(c);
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
		//	@param	QBItemReceiptAddObject	class contains request data.
		private void request(OperationContext paramExecuteInfo,ItemReceiptWrapper paramObject)
		{
            base.M(paramExecuteInfo, paramObject);
			bool isLogMode;

			isLogMode = (!TextHelper.EqualsIgnoreCase (paramExecuteInfo.GetInput("isBatchRequest"),"true"));
			if (!isLogMode)
			{
			    paramObject.Sd(1);
			}
			
			LogRequest(paramExecuteInfo, "ItemReceiptAdd", null);
			
			// check writeToFile before routing the request.
			isLogMode = TextHelper.IsEmpty(paramExecuteInfo.GetInput("writetofile"));
			if (isLogMode)
			{
				// file only mode
				try
				{
					// build request
					K(paramExecuteInfo,paramObject);	
				}
				catch(Exception exception)
				{
					throw new OperationFailedException(exception);
				}
				finally
				{
					LogRequest(paramExecuteInfo,null,paramObject.Hq());
				}			
				LogResponse(paramExecuteInfo,"ItemReceiptAdd",null);
				
				// set result
				s(paramExecuteInfo,paramObject);
				
				//add aggregate for QBXML in case of batch request
				isLogMode = (!TextHelper.EqualsIgnoreCase(paramExecuteInfo.GetInput("isBatchRequest"),"true"));
				if (!isLogMode) 
				{ 
				    string strQBXML = paramObject.Hq();
				    strQBXML = StringParts.Between(strQBXML,strQBXML.IndexOf("<ItemReceiptAddRq>"),strQBXML.IndexOf("</QBXMLMsgsRq>"));
					paramExecuteInfo.SetValue("QBBatchRequestAggregate",strQBXML);
                    paramExecuteInfo.EndRow();
				}				
				else 
				{ 
					// add output params for resultTable.
					p(paramExecuteInfo,paramObject);	
				}
			}
			else
			{
				// with request mode
				paramObject.Sk("FullRequest=True");
				paramObject.Sd(1);
				K(paramExecuteInfo,paramObject);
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
