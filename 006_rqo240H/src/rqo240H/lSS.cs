using System;


namespace rqo240H {
	class lSS : BillExecutorBase, Operation {

		public void Run(OperationContext idTable) {

			BillWrapper icRequest = new BillWrapper(idTable);


			try {

				//Build QBXML for Query
				AddBill(idTable, icRequest);

			} catch (Exception e) {
				throw new OperationFailedException(e);
			}
		}


		#region ~ GetResults - Generate ResultSet
		public string mj() {
			string returnValue = "";
			return returnValue;
		}
		#endregion


		private void AddBill(OperationContext idTable, BillWrapper icRequest) {

			base.F(idTable, icRequest);
			string aReturn;

			//*** Generic Insert Code END
			if ((TextHelper.EqualsIgnoreCase(idTable.GetInput("isBatchRequest"), "true"))) {
				// Batch mode is switched on before the request is built, so the generated text
				// takes the batched form that is cut apart further down.
				icRequest.Sd(1);
			}
			LogRequest(idTable, "BillAdd", null);

			// When TextHelper.IsEmpty holds for "writetofile", the request is built, sent and its results
			// returned. Otherwise the full request text is only written out and nothing is sent.
			if (TextHelper.IsEmpty(idTable.GetInput("writetofile"))) {
				try {
					try {
						O(idTable, icRequest);

					} catch (Exception e) {
						throw new OperationFailedException(e);
					}
				} finally {
					// Runs in finally, so the request text is handed to r even when O throws.
					LogRequest(idTable, null, icRequest.Hq());
				}

				//execute request
				LogResponse(idTable, "BillAdd", null);
				K(idTable, icRequest);
				if (TextHelper.EqualsIgnoreCase(idTable.GetInput("isBatchRequest"), "true")) {
					aReturn = icRequest.Hq();
					// Keeps only the text from the opening request tag up to, but not including,
					// the closing messages tag, so the request can be joined into a batch
					// aggregate. If either tag is missing, IndexOf returns -1.
					aReturn = StringParts.Between(aReturn, aReturn.IndexOf("<BillAddRq>"), aReturn.IndexOf("</QBXMLMsgsRq>"));
					idTable.SetValue("QBBatchRequestAggregate", aReturn);
					idTable.EndRow();
				}
				else {
					y(idTable, icRequest);
				}
			}
			else {
				//Write out the query to a file for functional tests
				icRequest.Sk("FullRequest=True");
				icRequest.Sd(1);
				O(idTable, icRequest);
				WriteRequestToFile(idTable, icRequest.Hq());
			}


		}

		protected internal override int EditMode() {
			int nIsFull = 0;
			return nIsFull;
		}
	}
}
