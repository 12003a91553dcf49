/*
 * Updates an existing vendor credit. UpdateVendorCredit needs an "id" input, queries that credit
 * with x, runs G, sends the mod call h, and then runs A and C. Run only wraps the request and
 * rewraps any exception as OperationFailedException, so errors already wrapped inside the update
 * arrive wrapped twice. Each remote call is logged before and after it runs.
 */
using System;
namespace rqo240H
{
    class GuB : VendorCreditExecutorBase, Operation
    {
        #region MM Members

        public void Run(OperationContext request)
        {
            VendorCreditWrapper record = new VendorCreditWrapper(request);
            try
            {
                this.UpdateVendorCredit(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
        }

        public string mj()
        {
            string s = "";
            return s;
        }

        #endregion


        /// <summary>
        /// Overrides the base edit mode with the constant 1.
        /// </summary>
        protected internal override int EditMode()
        {
            int pagenum = 1;
            return pagenum;
        }

        private void UpdateVendorCredit(OperationContext request, VendorCreditWrapper record)
        {
            // id is read before the IncludeRetElements setting is applied but checked only
            // afterwards, so the setting is sent even when the update then fails for a missing id.
            string id = request.GetInput("id");
            bool isGreater;
            isGreater = TextHelper.IsEmpty(request.GetInput("includeretelements"));
            if (!isGreater)
            {
                record.Sk("IncludeRetElements=" + request.GetInput("includeretelements"));
            }
            isGreater = !TextHelper.IsEmpty(id);
            if (!isGreater)
            {
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "VendorCredit" });
            }
            // process the query response to get the list id and edit sequence.
            LogRequest(request, "VendorCreditQuery", null);
            try
            {
                this.x(request, record, id);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                // Runs even when x throws, so the query's request text is logged either way.
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "VendorCreditQuery", record.HX());

            this.G(request, record);
            LogRequest(request, "VendorCreditMod", null);
            try
            {
                h(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "VendorCreditMod", null);

            A(request, record);
            C(request, record);
        }
    }
}
