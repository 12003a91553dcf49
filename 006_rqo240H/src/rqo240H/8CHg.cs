/*
 * Two operations look up one bill payment by the "id" input. Each builds a BillPaymentWrapper from
 * the request context, sets the "WarningCodes=500" configuration and runs the same Retrieve steps;
 * lPV also calls SetPaymentMethod(1) first, and the two log different query labels. Retrieve
 * rejects an empty id, logs the request label, runs Q, always logs the last request text, and then
 * logs the response label and calls A with a success message.
 */
using System;

namespace rqo240H
{

    internal class lPT : lSF, Operation
    {
        /// <summary>
        /// Returns an empty string, as does mj() in lPV.
        /// </summary>
        public string mj()
        {
            string result = "";
            return result;
        }

        public void Run(OperationContext request)
        {
            BillPaymentWrapper client = new BillPaymentWrapper(request);
            client.Sk("WarningCodes=500");
            Retrieve(request, client);
        }

        private void Retrieve(OperationContext request, BillPaymentWrapper client)
        {
            string id = request.GetInput("id");
            bool hasId = !TextHelper.IsEmpty(id);
            if (!hasId)
            {
                // Fails before any logging or component work; the error code is "500", and
                // "BillPayment" fills the {0} placeholder.
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", "BillPayment");
            }

            LogRequest(request, "BillPaymentCheckQuery", null);
            try
            {
                Q(request, client, id);
            }
            catch (Exception ex)
            {
                // An exception of any type from Q is wrapped, so callers only ever see
                // OperationFailedException from this step.
                throw new OperationFailedException(ex);
            }
            finally
            {
                // Runs on both success and failure, so the last request text is logged even when Q
                // throws.
                LogRequest(request, null, client.Hq());
            }

            LogResponse(request, "BillPaymentCheckQuery", null);
            // Reached only when Q returned normally.
            A(request, client, "Get BillPayment Success.");
        }
    }

    internal class lPV : lSF, Operation
    {
        public string mj()
        {
            string result = "";
            return result;
        }

        public void Run(OperationContext request)
        {
            BillPaymentWrapper client = new BillPaymentWrapper(request);
            // Set before Config and Retrieve, so the payment method is already in place when Q
            // runs.
            client.SetPaymentMethod(1);
            client.Sk("WarningCodes=500");
            Retrieve(request, client);
        }

        private void Retrieve(OperationContext request, BillPaymentWrapper client)
        {
            string id = request.GetInput("id");
            bool hasId = !TextHelper.IsEmpty(id);
            if (!hasId)
            {
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to retrieve.", "BillPayment");
            }

            LogRequest(request, "BillPaymentCreditCardQuery", null);
            try
            {
                Q(request, client, id);
            }
            catch (Exception ex)
            {
                throw new OperationFailedException(ex);
            }
            finally
            {
                LogRequest(request, null, client.Hq());
            }

            LogResponse(request, "BillPaymentCreditCardQuery", null);
            A(request, client, "Get BillPayment Success.");
        }
    }
}
