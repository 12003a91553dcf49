/*
 * Updates an existing vendor through a VendorWrapper. UpdateVendor needs an "id" input, queries
 * that vendor with ow, runs Q, sends the mod call O, and ends with w and y. Run rewraps any
 * exception as OperationFailedException, so errors already wrapped inside the update arrive
 * wrapped twice. Each remote call is logged before it runs and again with the wrapper's Hq text
 * afterwards, even on failure, and then its response is logged.
 */
using System;
namespace rqo240H
{
    class Guu : VendorExecutorBase, Operation
    {
        #region MM Members

        public void Run(OperationContext request)
        {
            VendorWrapper record = new VendorWrapper(request);
            try
            {
                UpdateVendor(request, record);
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
        private void UpdateVendor(OperationContext request, VendorWrapper record)
        {
            // id is read first but only validated after the IncludeRetElements setting is applied.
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
                // An empty id halts the update before the query, with code 500 and Vendor named in
                // the message.
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "Vendor" });
            }
            // process the query response to get the list id and edit sequence.
            LogRequest(request, "VendorQuery", null);
            try
            {
                ow(request, record, id);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "VendorQuery", record.HX());

            Q(request, record);
            LogRequest(request, "VendorMod", null);
            try
            {
                O(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "VendorMod", null);

            w(request, record);
            y(request, record);
        }
    }
}
