/*
 * Updates an existing statement charge through a ChargeWrapper. UpdateStatementCharge needs an
 * "id" input and runs the query i under the "ChargeQuery" log label. It then runs V, sends the mod
 * call M under "ChargeMod", and finishes with b and p. Run rewraps any exception as
 * OperationFailedException, so errors already wrapped inside the update arrive wrapped twice. Each
 * remote call is logged before and after it runs.
 */
using System;
namespace rqo240H
{
    class Gul : StatementChargeExecutorBase, Operation
    {
        #region MM Members

        public void Run(OperationContext request)
        {
            ChargeWrapper record = new ChargeWrapper(request);
            try
            {
                UpdateStatementCharge(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
        }

        #endregion
        #region MM Members


        public string mj()
        {
            string s = "";
            return s;
        }

        #endregion

        private void UpdateStatementCharge(OperationContext request, ChargeWrapper record)
        {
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
                // The id check comes after the IncludeRetElements setting, so that setting is
                // applied even when this error follows.
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "StatementCharge" });
            }
            // process the query response to get the list id and edit sequence.
            LogRequest(request, "ChargeQuery", null);
            try
            {
                this.i(request, record, id);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                // Runs even when i throws, so the query's request text is logged either way.
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "ChargeQuery", record.HX());

            V(request, record);
            LogRequest(request, "ChargeMod", null);
            try
            {
                // M runs only after V has completed, and its failure is wrapped and logged the
                // same way as the query's.
                this.M(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "ChargeMod", null);

            b(request, record);
            p(request, record);
        }
        /// <summary>
        /// Overrides the base edit mode with the constant 1.
        /// </summary>
        protected internal override int EditMode()
        {
            int pagenum = 1;
            return pagenum;
        }
    }
}
