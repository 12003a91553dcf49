using System;

namespace rqo240H
{
        /// <summary>
        /// This type turns input rows into a vendor-credit add request. It can write the request
        /// out, add it to a batch aggregate, or send it.
        /// </summary>
        internal class lqx : VendorCreditExecutorBase, Operation
        {
			public void Run(OperationContext c)
			{
				VendorCreditWrapper workrequest = new VendorCreditWrapper(c);
				try {
					addRowsToWorkRequest(c, workrequest);
				} catch (Exception e) {
					// Any failure while building rows is rethrown wrapped in iG, so callers only
					// ever see one exception type from mU.
					throw new OperationFailedException(e);
				}				
			}
	
			public String mj() {
				String s = "";								
				return s;
			}
				
			private void addRowsToWorkRequest(OperationContext handlemap, VendorCreditWrapper workrequest)
			{
				G(handlemap, workrequest);
				
				// The batch flag is compared against the literal "true", so any other value,
				// including a different case or an empty string, leaves the request unbatched.
				if (TextHelper.EqualsIgnoreCase(handlemap.GetInput("isBatchRequest"), "true")) {
					// Sd(1) has to run before any request text is produced, because the aggregate
					// extracted below is read from the text that Hq() returns.
					workrequest.Sd(1);
				} 

				// This first call passes the request name with a null body, and the call in the
				// finally block below passes a null name with the built text. The order of these
				// two calls should be kept.
				LogRequest(handlemap, "VendorCreditAdd", null);
				
				// The writetofile setting decides between two paths. The first builds the request
				// here and either stores or sends it. The other path builds it unsent (Sd(1)) and
				// writes its full request text to that file.
				if (TextHelper.IsEmpty(handlemap.GetInput("writetofile"))) {
					try {
						J(handlemap, workrequest);
					} catch (Exception e) {
						throw new OperationFailedException(e);
					} finally {
						// This runs in the finally block, so the request text is passed on even
						// when J throws. The exception is still rethrown wrapped in iG afterwards.
						LogRequest(handlemap, null, workrequest.Hq());
					}
					
					//FINAL ADD
					LogResponse(handlemap, "VendorCreditAdd", null);
					// A runs only after the final b call for VendorCreditAdd, so it sees the
					// complete request.
					A(handlemap, workrequest);
					
					if (TextHelper.EqualsIgnoreCase(handlemap.GetInput("isBatchRequest"), "true")) {
						String aggregateRequest = workrequest.Hq();
						// This keeps only the text from "<VendorCreditAddRq>" up to just before
						// "</QBXMLMsgsRq>", so many requests can be joined inside one envelope. If
						// either tag is missing, IndexOf returns -1 and the slice bounds become
						// invalid.
						aggregateRequest = StringParts.Between(aggregateRequest, aggregateRequest.IndexOf("<VendorCreditAddRq>"), aggregateRequest.IndexOf("</QBXMLMsgsRq>"));
						// The extracted fragment is stored under QBBatchRequestAggregate and the
						// row is committed with SY. In batch mode nothing is sent from here.
						handlemap.SetValue("QBBatchRequestAggregate", aggregateRequest);
						handlemap.EndRow();
					} else {
						C(handlemap, workrequest);
					} 
				} else {
					// In this branch the work request is built unsent and asked for the full
					// request text instead of sending anything.
					workrequest.Sk("FullRequest=True");
					workrequest.Sd(1);
					J(handlemap, workrequest);
					WriteRequestToFile(handlemap, workrequest.Hq());
				}
			}

			protected internal override int EditMode()
			{
				int Hg = 0;																
				return Hg;
			}
        }
}
