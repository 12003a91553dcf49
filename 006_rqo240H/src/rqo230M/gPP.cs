namespace rqo230M {
	internal class gPP : gPW, dR {
		/// <summary>
		/// Any exception from building the credit memo, including a QH thrown inside it, reaches
		/// the caller wrapped in a new QH.
		/// </summary>
		public void sr(mdY request) {
			gYJ builder = new gYJ(request);
			try {
				this.BuildCreditMemo(request, builder);
			} catch (System.Exception ex) {
				throw new QH(ex);
			}
		}
		public string kW() {
			string result = "";
			return result;
		}
		private void BuildCreditMemo(mdY request, gYJ builder) {
			gYs customerQuery = new gYs(request);
			string customerName = request.yO("customername");
			string customerId = request.yO("customerid");
			// Only one identifier is needed; the error is thrown only when eV.Kc holds for both
			// name and id.
			bool hasCustomer = !eV.Kc(customerName) || !eV.Kc(customerId);
			if (!hasCustomer) {
				throw gHd.b("500", "Customer name or id is missing.", new object[0]);
			}
			bool notBatch = !eV.wo(request.yO("isBatchRequest"), "true");
			if (!notBatch) {
				// In batch mode, bA also gets a key combined from the id and name.
				this.bA(customerQuery, request, eV.we(customerId, customerName));
			}
			// This call and the one in finally bracket the customer query, so the second call runs
			// with the query's XML even when the lookup fails.
			base.C(request, "CustomerQuery", null);
			try {
				bool nameMissing = eV.Kc(customerName);
				// When both are given, the name wins and the id is ignored.
				if (!nameMissing) {
					this.bT(request, customerQuery, customerName);
					builder.U(customerName);
				} else {
					this.bb(request, customerQuery, customerId);
					builder.g(customerId);
				}
			} catch (System.Exception ex) {
				throw new QH(ex);
			} finally {
				base.C(request, null, customerQuery.rz());
			}
			base.P(request, "CustomerQuery", customerQuery.JQ());
			builder.x(base.i(request, "billing", customerQuery.b()));
			builder.Ty(base.i(request, "shipping", customerQuery.hK()));
			base.g(request, builder);
			base.R(request, builder);
			bool notBatchRequest = !eV.wo(request.yO("isBatchRequest"), "true");
			if (!notBatchRequest) {
				builder.Lp(1);
			}
			base.C(request, "CreditMemoAdd", null);
			bool writeToFile = !eV.Kc(request.yO("writetofile"));
			// This branch is taken when no writetofile value is set.
			if (!writeToFile) {
				try {
					this.l(request, builder);
				} catch (System.Exception ex) {
					throw new QH(ex);
				} finally {
					base.C(request, null, builder.rz());
				}
				base.P(request, "CreditMemoAdd", null);
				base.b(request, builder);
				bool notBatchSend = !eV.wo(request.yO("isBatchRequest"), "true");
				if (!notBatchSend) {
					string requestXml = builder.rz();
					// ggK.F gets the XML and the offsets of "<CreditMemoAddRq>" and
					// "</QBXMLMsgsRq>". Its result is queued under QBBatchRequestAggregate instead
					// of being sent through e.
					requestXml = ggK.F(requestXml, requestXml.IndexOf("<CreditMemoAddRq>"), requestXml.IndexOf("</QBXMLMsgsRq>"));
					request.Op("QBBatchRequestAggregate", requestXml);
					request.Lh();
				} else {
					this.e(request, builder);
				}
			} else {
				// With writetofile set, the full request is built and passed to Pm, and nothing is
				// sent.
				builder.LG("FullRequest=True");
				builder.Lp(1);
				this.l(request, builder);
				this.Pm(request, builder.rz());
			}
		}
		protected internal override int JE() {
			int value = 0;
			return value;
		}
	}
}
