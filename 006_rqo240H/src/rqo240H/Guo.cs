/*
 * Updates an existing received payment, but only after the "qbxmlversion" input passes
 * RequireVersion against 6. UpdateReceivePayment needs an "id" input and queries the payment with
 * r. It then runs K, sends the mod call w, and ends with C and with F given an empty third
 * argument. Each remote call is logged before and after it runs, and exceptions are rewrapped as
 * OperationFailedException, once inside the update and again in Run.
 */
using System;

namespace rqo240H
{
    class Guo : ReceivePaymentExecutorBase, Operation
    {
        #region MM Members

        public string mj()
        {
            string s = "";
            return s;
        }

        public void Run(OperationContext request)
        {
            ReceivePaymentWrapper record = new ReceivePaymentWrapper(request);
            try
            {
                string value = request.GetInput("qbxmlversion");
                // Checked before any update work, so a failed version check means no query or mod
                // call is made.
                RequireVersion(value, 6d);
                UpdateReceivePayment(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
        }

        
        #endregion
        protected internal override int EditMode()
        {
            int pagenum = 1;
            return pagenum;
        }

        private void UpdateReceivePayment(OperationContext request, ReceivePaymentWrapper record)
        {
            string id;
            bool isGreater;
            isGreater = TextHelper.IsEmpty(request.GetInput("includeretelements"));
            if (!isGreater)
            {
                record.Sk("IncludeRetElements=" + request.GetInput("includeretelements"));
            }
            id = request.GetInput("id");
            // check for id
            isGreater = !TextHelper.IsEmpty(id);
            if (!isGreater)
            {
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "ReceivePayment" });
            }
            // process the query response to get the list id and edit sequence.
            LogRequest(request, "ReceivePaymentQuery", OperationBase.ConnectionInput);
            // The log call before this try passes OperationBase.ConnectionInput as its third
            // argument, where the mod log below passes null.
            try
            {
                r(request, record, id);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                // The (string) cast fixes which LogRequest overload the null binds to, and base.
                // calls the inherited version directly; it still runs when r throws.
                base.LogRequest(request, (string)null, record.Hq());
            }
            LogResponse(request, "ReceivePaymentQuery", record.HX());

            this.K(request, record);
            LogRequest(request, "ReceivePaymentMod", null);
            try
            {
                w(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                base.LogRequest(request, (string)null, record.Hq());
            }

            LogResponse(request, "ReceivePaymentMod", null);

            C(request, record);
            this.F(request, record, "");
        }
    }
}
