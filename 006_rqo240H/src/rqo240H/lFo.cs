/*
 * Builds and submits a credit card charge add request. Run wraps the context in a request and
 * calls ExecuteAdd, rethrowing any failure as OperationFailedException. ExecuteAdd either writes
 * the request text to a file and stops, or sends it through C, logs both sides, then stores a
 * batch fragment or calls b.
 */
using System;
namespace rqo240H {
	internal class lFo : CreditCardChargeExecutorBase, Operation {
		public void Run(OperationContext context) {
			CreditCardChargeWrapper request = new CreditCardChargeWrapper(context);
			try {
				ExecuteAdd(context, request);
			} catch (Exception ex) {
				throw new OperationFailedException(ex);
			}
		}
		
		public string mj() {
			string result = "";
			return result;
		}
		
		private void ExecuteAdd(OperationContext context, CreditCardChargeWrapper request) {
			V(context, request);
			string text;
			if (TextHelper.EqualsIgnoreCase(context.GetInput("isBatchRequest"), "true")) {
				request.Sd(1);
			}
			LogRequest(context, "CreditCardChargeAdd", null);
			// When writetofile is set, nothing is sent: the request is built unsent (Sd(1)) and its
			// full text is written to that file.
			if (!TextHelper.IsEmpty(context.GetInput("writetofile"))) {
				request.Sk("FullRequest=True");
				request.Sd(1);
				C(context, request);
				WriteRequestToFile(context, request.Hq());
				return;
			}
			try {
				C(context, request);
			} catch (Exception ex) {
				throw new OperationFailedException(ex);
			} finally {
				// In finally, so the request text is logged even when C throws.
				LogRequest(context, null, request.Hq());
			}
			LogResponse(context, "CreditCardChargeAdd", null);
			G(context, request);
			if (TextHelper.EqualsIgnoreCase(context.GetInput("isBatchRequest"), "true")) {
				text = request.Hq();
				// In batch mode, only the text from the opening CreditCardChargeAddRq tag to the
				// closing QBXMLMsgsRq tag is kept, and it is stored for this row instead of
				// calling b.
				text = StringParts.Between(text, text.IndexOf("<CreditCardChargeAddRq>"), text.IndexOf("</QBXMLMsgsRq>"));
				context.SetValue("QBBatchRequestAggregate", text);
				context.EndRow();
				return;
			}
			b(context, request);
		}
		
		protected internal override int EditMode() {
			int result = 0;
			return result;
		}
	}
}
