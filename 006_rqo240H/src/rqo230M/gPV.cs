/*
 * Runs a credit card credit add against the context and rewraps any failure in QH. ExecuteAdd
 * chooses among three outcomes: batching, handing the request to n, or writing the full request
 * via Pm.
 */
namespace rqo230M {
	using System;

	internal class gPV : gPt, dR {

		#region Action Implementation
		public void sr(mdY context) {
			gfd builder = new gfd(context);
			try {
				ExecuteAdd(context, builder);
			} catch(Exception ex) {
				// Every exception from ExecuteAdd, including a QH thrown inside it, is wrapped in
				// a new QH.
				throw new QH(ex);
			}
		}

		#endregion

		public string kW() {
			 string result = "";
			return result;
		}
		

		protected internal override int JE() {
			 int result = 0;
			return result;
		}
		#region Private

		private void ExecuteAdd(mdY context, gfd builder) {
			o(context, builder);

			if (eV.wo(context.yO("isBatchRequest"), "true")) {
				builder.Lp(1);
			}

			C(context, "CreditCardCreditAdd", (string)null);

			// An empty writetofile sends or batches the request; otherwise it is built unsent (Lp(1))
			// and written out as a full request.
			if (eV.Kc(context.yO("writetofile"))) {
				try {
					try {
						q(context, builder);
					} catch(Exception ex) {
						throw new QH(ex);
					}
				} finally {
					// Being in finally, C still receives builder.rz() when q throws.
					C(context, (string)null, builder.rz());
				}
				this.P(context, "CreditCardCreditAdd", (string)null);
				g(context, builder);

				if (eV.wo(context.yO("isBatchRequest"), "true")) {
					String requestXml = builder.rz();
					// The start index is the opening CreditCardCreditAddRq tag and the end index
					// is the QBXMLMsgsRq closing tag; IndexOf gives -1 for an absent tag.
					requestXml = ggK.F(requestXml, requestXml.IndexOf("<CreditCardCreditAddRq>"), requestXml.IndexOf("</QBXMLMsgsRq>"));
					// In batch mode the fragment is stored in the context instead of going to n.
					context.Op("QBBatchRequestAggregate", requestXml);
					context.Lh();
				} else {
					n(context, builder);
				}
			} else {
				builder.LG("FullRequest=True");
				builder.Lp(1);
				q(context, builder);
				this.Pm(context, builder.rz());
			}
		}

		#endregion
	}	//end class
}	//end namespace
