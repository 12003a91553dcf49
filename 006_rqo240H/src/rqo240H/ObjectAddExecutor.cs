using System;

namespace rqo240H
{
	/// <summary>
	/// Insert executor for generic objects. It tries a raw or file request first and builds one
	/// from properties only when none was given.
	/// </summary>
	internal class ObjectAddExecutor : ObjectExecutorBase, Operation
	{
		///<Summary>Represents the logic for the Insert operation.</Summary>
		///<Param name=com>The Command that contains the content to perform the operation with.</Param>
		public void Run(OperationContext com)
		{
			p(com);
			RawRequestWrapper qbResult = new RawRequestWrapper(com);

			// Call the Insert stuff
			try
			{
				bool success = F(qbResult);

				if (!success)
				{
					AddObject(command, qbResult);
				}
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

		private void AddObject(OperationContext com, RawRequestWrapper qbResult) {
			A(qbResult);

			// The batch flag must be set before the add is logged and submitted.
			if (TextHelper.EqualsIgnoreCase(com.GetInput("isBatchRequest"), "true"))
			{
				qbResult.Sd(1);
			}
			LogRequest(com, qbResult.M() + "Add", null);

			//#region Submit unless WriteToFile was specified
			if (TextHelper.IsEmpty(com.GetInput("writetofile")))
			{
				try
				{
					SubmitAdd(com, qbResult);
				}
				catch (Exception e)
				{
					throw new OperationFailedException(e);
				}
				finally
				{
					// The request text is logged even when the submit throws.
					LogRequest(com, null, qbResult.Hq());
				}
				G(com, qbResult, false, "Add");
				if (TextHelper.EqualsIgnoreCase(com.GetInput("isBatchRequest"), "true"))
				{
					// Reports the part of the request from the AddRq element up to the end of the
					// message block. The substring assumes both tags are present.
					string rawParse = qbResult.Hq();
					int startIdx = rawParse.IndexOf("<" + qbResult.M() + "AddRq>");
					rawParse = rawParse.Substring(startIdx, rawParse.IndexOf("</QBXMLMsgsRq>") - startIdx);
					com.SetValue("QBBatchRequestAggregate", rawParse);
					com.EndRow();
				}
			}
			else
			{
				// With writetofile set, nothing is submitted: the add is built unsent (Sd(1)) and the
				// full request text is written to that file instead.
				qbResult.Sk("FullRequest=True");
				qbResult.Sd(1);
				SubmitAdd(com, qbResult);
				WriteRequestToFile(com, qbResult.Hq());
			}
			//#endregion
		}

		/// <summary>
		/// 0 selects add naming in A and FormatPropertyValue.
		/// </summary>
		protected internal override int EditMode() {
			int resultCode =  0;
			return resultCode;
		}
	}
}
