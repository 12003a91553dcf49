/*
 * Adds a customer. Run wraps the request in a CustomerWrapper, calls AddCustomer, and rethrows any
 * exception as OperationFailedException. AddCustomer first rejects a missing name. It then fills
 * the wrapper through the helper steps and both addresses, logs, and takes one of two paths. With
 * no writetofile input the request is executed, logged in a finally block and then output; a batch
 * request instead stores the CustomerAddRq fragment as a row. With writetofile set, the full
 * request text goes to that file.
 */
namespace rqo240H {
    internal class QBAddCustomerCmd : CustomerExecutorBase, Operation {
        public void Run(OperationContext request) {
            CustomerWrapper customer = new CustomerWrapper(request);
            customer.ce(null);
            try {
                this.AddCustomer(request, customer);
            } catch (System.Exception ex) {
                throw new OperationFailedException(ex);
            }
        }
        public string mj() {
            string description = "";
            return description;
        }
        private void AddCustomer(OperationContext request, CustomerWrapper customer) {
            string batchRequest;
            // check is true when a name is given, so the error below fires only for an empty name.
            bool check = !TextHelper.IsEmpty(request.GetInput("name"));
            if (!check) {
                throw CodedErrors.Create("500", "Customer name is missing.", new object[0]);
            }
            V(request, customer);
            s(request, customer);
            b(request, customer);
            p(request, customer);
            customer.SetBillAddress(this.BuildAddress(request, "billing", ""));
            customer.SetShipAddress(this.BuildAddress(request, "shipping", ""));
            // Batch mode is on only when isBatchRequest equals "true" in any letter case. The same
            // test is repeated after the exchange to choose the output path.
            check = !TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true");
            if (!check) {
                customer.Sd(1);
            }
            LogRequest(request, "CustomerAdd", null);
            // If writetofile is empty the request is sent; otherwise it is only built unsent (Sd(1))
            // and its full text (FullRequest=True) written to that file.
            check = !TextHelper.IsEmpty(request.GetInput("writetofile"));
            if (!check) {
                try {
                    try {
                        u(request, customer);
                    } catch (System.Exception ex) {
                        throw new OperationFailedException(ex);
                    }
                } finally {
                    // This finally block logs the request text even when the exchange throws, so a
                    // failed call still leaves a logged request.
                    LogRequest(request, null, customer.Hq());
                }
                LogResponse(request, "CustomerAdd", null);
                this.i(request, customer);
                check = !TextHelper.EqualsIgnoreCase(request.GetInput("isBatchRequest"), "true");
                if (!check) {
                    batchRequest = customer.Hq();
                    // The batch row holds only the span of the request text between the positions
                    // of <CustomerAddRq> and </QBXMLMsgsRq>, not the whole envelope.
                    batchRequest = StringParts.Between(batchRequest, batchRequest.IndexOf("<CustomerAddRq>"), batchRequest.IndexOf("</QBXMLMsgsRq>"));
                    request.SetValue("QBBatchRequestAggregate", batchRequest);
                    request.EndRow();
                } else {
                    e(request, customer);
                }
            } else {
                customer.Sk("FullRequest=True");
                customer.Sd(1);
                u(request, customer);
                WriteRequestToFile(request, customer.Hq());
            }
        }
        protected internal override int EditMode() {
            int mode = 0;
            return mode;
        }
        private static string commandName = "addcustomer";
    }
}
