/*
 * Builds a credit card credit add request from the operation context and runs it, wrapping any
 * failure in OperationFailedException. With a writetofile input, the request is written to a file
 * instead of going through the logged base.l run. Batch requests store a trimmed request text in
 * the context rather than calling V.
 */
using System;

namespace rqo240H {
	internal class lFj : CreditCardCreditExecutorBase, Operation {
		public void Run(OperationContext context) {
			CreditCardCreditWrapper request = new CreditCardCreditWrapper(context);
			try {
				this.ProcessRequest(context, request);
			} catch (Exception ex) {
				throw new OperationFailedException(ex);
			}
		}

		public string mj() {
			string result = "";
			return result;
		}

		private void ProcessRequest(OperationContext context, CreditCardCreditWrapper request) {
			this.u(context, request);
			string requestXml;
			// condition is false only when isBatchRequest equals "true", ignoring case, so the
			// block runs just for batch requests.
			bool condition = !TextHelper.EqualsIgnoreCase(context.GetInput("isBatchRequest"), "true");
			if (!condition) {
				request.Sd(1);
			}
			this.LogRequest(context, "CreditCardCreditAdd", null);
			condition = !TextHelper.IsEmpty(context.GetInput("writetofile"));
			if (!condition) {
				try {
					try {
						base.l(context, request);
					} catch (Exception ex) {
						throw new OperationFailedException(ex);
					}
				} finally {
					// Being in finally, the request text is logged even when base.l throws.
					this.LogRequest(context, null, request.Hq());
				}
				this.LogResponse(context, "CreditCardCreditAdd", null);
				this.G(context, request);
				condition = !TextHelper.EqualsIgnoreCase(context.GetInput("isBatchRequest"), "true");
				if (!condition) {
					requestXml = request.Hq();
					// Keeps the text between the positions of the CreditCardCreditAddRq opening
					// tag and the QBXMLMsgsRq closing tag.
					requestXml = StringParts.Between(requestXml, requestXml.IndexOf("<CreditCardCreditAddRq>"), requestXml.IndexOf("</QBXMLMsgsRq>"));
					context.SetValue("QBBatchRequestAggregate", requestXml);
					context.EndRow();
				} else {
					this.V(context, request);
				}
			} else {
				// In write-to-file mode nothing is sent; the request is built unsent (Sd(1)) and its full
				// text is written to that file instead.
				request.Sk("FullRequest=True");
				request.Sd(1);
				base.l(context, request);
				this.WriteRequestToFile(context, request.Hq());
			}
		}

		protected internal override int EditMode() {
			int result = 0;
			return result;
		}
	}
}
