/*
 * Builds a credit memo request for a customer found by name or id, then either sends it or writes
 * it to a file. Run wraps the context in a CreditMemoWrapper and calls AddCreditMemo, which
 * queries the customer and copies its billing and shipping addresses onto the memo. Any exception
 * is rethrown as OperationFailedException. When the "isBatchRequest" input is "true", the request
 * fragment is stored in the context under "QBBatchRequestAggregate" and the row is ended, instead
 * of calling base T.
 */
using System;

namespace rqo240H {
    internal class lFG : CreditMemoExecutorBase, Operation {
        public void Run(OperationContext context) {
            CreditMemoWrapper creditMemo = new CreditMemoWrapper(context);
            try {
                AddCreditMemo(context, creditMemo);
            } catch (Exception E) {
                throw new OperationFailedException(E);
            }
        }
        public string mj() {
            string result = "";
            return result;
        }
        private void AddCreditMemo(OperationContext context, CreditMemoWrapper creditMemo) {
            CustomerWrapper customerQuery = new CustomerWrapper(context);
            string customerName = context.GetInput("customername");
            string customerId = context.GetInput("customerid");
            // Either input is enough; the coded error "500" is raised only when both are empty.
            if (TextHelper.IsEmpty(customerName) && TextHelper.IsEmpty(customerId)) {
                throw CodedErrors.Create("500", "Customer name or id is missing.");
            }
            if (TextHelper.EqualsIgnoreCase(context.GetInput("isBatchRequest"), "true")) {
                UseLookupResponse(customerQuery, context, TextHelper.OrFallback(customerId, customerName));
            }
            LogRequest(context, "CustomerQuery", null);
            try {
                // The name wins when both are given: with name "Acme" and id "12", the lookup is
                // by name and the memo gets only the name.
                if (!TextHelper.IsEmpty(customerName)) {
                    oV(context, customerQuery, customerName);
                    creditMemo.SetCustomerName(customerName);
                } else {
                    oQ(context, customerQuery, customerId);
                    creditMemo.SetCustomerId(customerId);
                }
            } catch (Exception E) {
                throw new OperationFailedException(E);
            } finally {
                // Because this sits in finally, the customer query's Hq() text is logged even when
                // the lookup throws.
                LogRequest(context, null, customerQuery.Hq());
            }
            LogResponse(context, "CustomerQuery", customerQuery.HX());
            creditMemo.SetBillAddress(BuildAddress(context, "billing", customerQuery.GetBillAddress()));
            creditMemo.SetShipAddress(BuildAddress(context, "shipping", customerQuery.GetShipAddress()));
            l(context, creditMemo);
            G(context, creditMemo);
            // The batch flag is compared case-insensitively, so "TRUE" also counts.
            if (TextHelper.EqualsIgnoreCase(context.GetInput("isBatchRequest"), "true")) {
                creditMemo.Sd(1);
            }
            LogRequest(context, "CreditMemoAdd", null);
            // Any non-empty "writetofile" value, even "false", selects the file branch.
            if (TextHelper.IsEmpty(context.GetInput("writetofile"))) {
                try {
                    V(context, creditMemo);
                } catch (Exception E) {
                    throw new OperationFailedException(E);
                } finally {
                    LogRequest(context, null, creditMemo.Hq());
                }
                LogResponse(context, "CreditMemoAdd", null);
                u(context, creditMemo);
                if (TextHelper.EqualsIgnoreCase(context.GetInput("isBatchRequest"), "true")) {
                    string requestXml = creditMemo.Hq();
                    // Keeps only the text between the positions of "<CreditMemoAddRq>" and
                    // "</QBXMLMsgsRq>", so several memos can be aggregated into one request.
                    requestXml = StringParts.Between(requestXml, requestXml.IndexOf("<CreditMemoAddRq>"), requestXml.IndexOf("</QBXMLMsgsRq>"));
                    context.SetValue("QBBatchRequestAggregate", requestXml);
                    context.EndRow();
                } else {
                    base.T(context, creditMemo);
                }
            } else {
                // This branch always sets "FullRequest=True" and Sd(1), whatever the batch flag,
                // and skips response logging and the call to u.
                creditMemo.Sk("FullRequest=True");
                creditMemo.Sd(1);
                V(context, creditMemo);
                WriteRequestToFile(context, creditMemo.Hq());
            }
        }
        protected internal override int EditMode() {
            int result = 0;
            return result;
        }
    }
}
