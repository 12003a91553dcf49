/*
 * Updates an existing time-tracking entry. UpdateTimeTracking needs an "id" input, queries the
 * entry with A, runs T, sends the mod call h, and ends with p and C. Run rewraps any exception as
 * OperationFailedException, so errors already wrapped inside the update arrive wrapped twice. Each
 * remote call is logged before and after it runs.
 */
using System;
namespace rqo240H
{
    class GuG : TimeTrackingExecutorBase, Operation
    {
        #region MM Members

        public void Run(OperationContext request)
        {
            TimeTrackingWrapper record = new TimeTrackingWrapper(request);
            try
            {
                UpdateTimeTracking(request, record);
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
        private void UpdateTimeTracking(OperationContext request, TimeTrackingWrapper record)
        {
            string id = request.GetInput("id");
            bool isGreater;
            // isGreater is true for an empty input, so the setting is sent only when given; input
            // "Duration" yields "IncludeRetElements=Duration".
            isGreater = TextHelper.IsEmpty(request.GetInput("includeretelements"));
            if (!isGreater)
            {
                record.Sk("IncludeRetElements=" + request.GetInput("includeretelements"));
            }
            isGreater = !TextHelper.IsEmpty(id);
            if (!isGreater)
            {
                // An empty id halts the update before the query, with code 500 and TimeTracking in
                // the message.
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "TimeTracking" });
            }
            // process the query response to get the list id and edit sequence.
            LogRequest(request, "TimeTrackingQuery", null);
            try
            {
                A(request, record, id);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "TimeTrackingQuery", record.HX());

            this.T(request, record);
            LogRequest(request, "TimeTrackingMod", null);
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
                // Runs even when h throws, so a failed mod's request text is logged.
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "TimeTrackingMod", null);

            p(request, record);
            C(request, record);
        }

    }
}
