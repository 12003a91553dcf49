/*
 * Deletes one ReceivePayment selected by the "id" input. Run builds a ReceivePaymentWrapper, and
 * DeleteRecord rejects an empty id, runs the inherited r step with the id and then the inherited G
 * step on the same wrapper. Each step is logged before and after. A single row with id and success
 * "true" is written only when both steps succeed.
 */
using System;
using System.Data.Common;
namespace rqo240H {
    internal class lKx : ReceivePaymentExecutorBase, Operation {
        public void Run(OperationContext request) {
            ReceivePaymentWrapper operation = new ReceivePaymentWrapper(request);
            try {
                DeleteRecord(request, operation);
            } catch (Exception ex) {
                throw new OperationFailedException(ex);
            }
        }
        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public string mj() {
            string result = "";
            return result;
        }
        private void DeleteRecord(OperationContext request, ReceivePaymentWrapper operation) {
            string id = request.GetInput("id");
            bool hasId = !TextHelper.IsEmpty(id);
            // An empty id stops the delete with code "500" and "ReceivePayment" filling {0},
            // before any step runs.
            if (!hasId) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to delete.";
                object[] args = new object[1];
                args[0] = "ReceivePayment";
                throw CodedErrors.Create(code, message, args);
            }
            LogRequest(request, "ReceivePaymentQuery", null);
            try {
                r(request, operation, id);
            } catch (Exception ex) {
                throw new OperationFailedException(ex);
            } finally {
                // The (string) cast only types the null label for overload resolution; like the
                // other after-step log entries, it runs from finally so operation.Hq() is logged
                // even if the step throws.
                base.LogRequest(request, (string)null, operation.Hq());
            }
            LogResponse(request, "ReceivePaymentQuery", operation.HX());
            LogRequest(request, "TxnDel", null);
            try {
                this.G(request, operation);
            } catch (Exception ex) {
                throw new OperationFailedException(ex);
            } finally {
                base.LogRequest(request, (string)null, operation.Hq());
            }
            LogResponse(request, "TxnDel", operation.HX());
            // Reached only when both steps succeed, so no row is written for a failed delete.
            request.SetValue("id", id);
            request.SetValue("success", "true");
            request.EndRow();
        }
    }
}
