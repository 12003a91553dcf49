/*
 * Adds a deposit. Run wraps the request in a DepositWrapper and passes it to AddDeposit.
 * AddDeposit fills the wrapper through h, logs, and then either writes the full request to the
 * writetofile target or executes the add. After a successful add, custom fields are applied
 * through F. A batch request then yields the DepositAddRq fragment in QBBatchRequestAggregate,
 * while a normal one is output through T.
 */
namespace rqo240H {
    internal class QBAddDepositCmd : DepositExecutorBase, Operation {
        public void Run(OperationContext request) {
            DepositWrapper deposit = new DepositWrapper(request);
            try {
                this.AddDeposit(request, deposit);
            } catch (System.Exception ex) {
                throw new OperationFailedException(ex);
            }
        }
        public string mj() {
            string description = "";
            return description;
        }
        private void AddDeposit(OperationContext request, DepositWrapper deposit) {
            h(request, deposit);
            if (TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true")) {
                deposit.Sd(1);
            }
            LogRequest(request, "DepositAdd", null);
            if (!TextHelper.IsEmpty(request.GetInput("writetofile"))) {
                deposit.Sk("FullRequest=True");
                deposit.Sd(1);
                this.ExecuteAdd(request, deposit);
                WriteRequestToFile(request, deposit.Hq());
            } else {
                try {
                    try {
                        this.ExecuteAdd(request, deposit);
                    } catch (System.Exception ex) {
                        throw new OperationFailedException(ex);
                    }
                } finally {
                    // This finally block logs the request text even when ExecuteAdd throws.
                    LogRequest(request, null, deposit.Hq());
                }
                LogResponse(request, "DepositAdd", null);
                // F reads the transaction id from the wrapper, so it must follow the add. It also
                // fetches the deposit again when custom field names are given.
                this.F(request, deposit);
                if (TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true")) {
                    string batchRequest = deposit.Hq();
                    batchRequest = StringParts.Between(batchRequest, batchRequest.IndexOf("<DepositAddRq>"), batchRequest.IndexOf("</QBXMLMsgsRq>"));
                    request.SetValue("QBBatchRequestAggregate", batchRequest);
                    request.EndRow();
                } else {
                    this.T(request, deposit);
                }
            }
        }
        protected internal override int EditMode() {
            // Returning 0 makes SetLineItems clear the existing lines and build one line per index
            // of the item* inputs.
            int mode = 0;
            return mode;
        }
    }
}
