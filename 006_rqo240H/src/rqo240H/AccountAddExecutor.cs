using System;

namespace rqo240H
{
	/// <summary>
	/// Insert executor for accounts. A name is required, and every other input is optional.
	/// </summary>
	internal class AccountAddExecutor : AccountExecutorBase, Operation
	{
		///<Summary>Represents the logic for the Insert operation.</Summary>
		///<Param name=com>The Command that contains the content to perform the operation with.</Param>
		public void Run(OperationContext com)
		{
			AccountWrapper account = new AccountWrapper(com);

			// Call the Insert stuff
			try
			{
				AddAccount(com, account);
			}
			catch (Exception e)
			{
				throw new OperationFailedException(e);
			}
		}




		///<Summary>Gets the list of command names handled by this class, which is empty.</Summary>
		public string mj()
		{
			string pipeList = "";
			return pipeList;
		}



		private void AddAccount(OperationContext com, AccountWrapper account)
		{
			if (TextHelper.IsEmpty(com.GetInput("name")))
			{
				//#region Mandatory Fields
				throw CodedErrors.Create("500", "Account name is missing.");
			}
			l(com, account);

			if (TextHelper.EqualsIgnoreCase(com.GetInput("isBatchRequest"), "true"))
			{
				account.Sd(1);
			}
			LogRequest(com, "AccountAdd", null);

			//#region Submit unless WriteToFile was specified
			if (TextHelper.IsEmpty(com.GetInput("writetofile")))
			{
				try
				{
					SubmitAdd(com, account);
				}
				catch (Exception e)
				{
					throw new OperationFailedException(e);
				}
				finally
				{
					// The request is logged whether or not the submit succeeded.
					LogRequest(com, null, account.Hq());
				}
				LogResponse(com, "AccountAdd", null);
				// Batch mode returns the AccountAddRq fragment for later combining, so no account
				// columns are written.
				if (TextHelper.EqualsIgnoreCase(com.GetInput("isBatchRequest"), "true"))
				{
					string rawParse = account.Hq();
					int startIdx = rawParse.IndexOf("<AccountAddRq>");
					rawParse = rawParse.Substring(startIdx, rawParse.IndexOf("</QBXMLMsgsRq>") - startIdx);
					com.SetValue("QBBatchRequestAggregate", rawParse);
					com.EndRow();
				}
				else
				{
					this.G(com, account);
				}
			}
			else
			{
				// With writetofile set, nothing is sent: the add is built unsent (Sd(1)) and the full
				// request text is written to that file.
				account.Sk("FullRequest=True");
				account.Sd(1);
				SubmitAdd(com, account);
				WriteRequestToFile(com, account.Hq());
			}
			//#endregion
		}
		/// <summary>
		/// 0 marks this executor as an add.
		/// </summary>
		protected internal override int EditMode() {
			int resultCode =  0;
			return resultCode;
		}
	}
}
