/*
 * Updates an existing price level, but only after the "qbxmlversion" input passes RequireVersion
 * against 4. UpdatePriceLevel requires an "id" input and queries that price level. It then runs b
 * and i, sends the mod call C, and finishes with M given an empty third argument. Every remote
 * call is logged before and after it runs, and exceptions are rewrapped as
 * OperationFailedException, once inside the update and again in Run.
 */
using System;
namespace rqo240H
{
    class GGP : PriceLevelExecutorBase, Operation
    {

        #region MM Members

        public void Run(OperationContext request)
        {
            PriceLevelWrapper record = new PriceLevelWrapper(request);
            try
            {
                string value = request.GetInput("qbxmlversion");
                // Called before the update starts, so if this check throws, no query or mod call
                // is made and the error is wrapped like any other.
                RequireVersion(value, 4d);
                UpdatePriceLevel(request, record);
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

        protected internal override int EditMode()
        {
            int pagenum = 1;
            return pagenum;
        }

        private void UpdatePriceLevel(OperationContext request, PriceLevelWrapper record)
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
                // An empty id halts the update before any query, with code 500 and PriceLevel in
                // the message.
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "PriceLevel" });
            }
            // process the query response to get the list id and edit sequence.
            LogRequest(request, "PriceLevelQuery", null);
            try
            {
                y(request, record, id);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                // Runs even when y throws, so the query's request text is logged either way.
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "PriceLevelQuery", record.HX());
            b(request, record);
            this.i(request, record);
            LogRequest(request, "PriceLevelMod", null);
            try
            {
                C(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "PriceLevelMod", null);

            this.M(request, record, "");
        }
    }
}
