/*
 * Updates an existing journal entry. Run wraps the request in a JournalEntryWrapper and calls
 * UpdateJournalEntry. That method needs an "id" input, queries that entry, runs F and A, sends the
 * mod call V, then runs p and D. Each remote call is logged before and after it runs. Any
 * exception is rewrapped as OperationFailedException, and Run rewraps it again, so failures inside
 * the update reach the caller wrapped twice.
 */
using System;
namespace rqo240H
{
    class GGK : JournalEntryExecutorBase, Operation
    {
        #region MM Members

        public void Run(OperationContext request)
        {
            JournalEntryWrapper record = new JournalEntryWrapper(request);
            try
            {
                UpdateJournalEntry(request, record);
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
        private void UpdateJournalEntry(OperationContext request, JournalEntryWrapper record)
        {
            string id;
            bool isGreater;
            // isGreater is true for an empty input, so the setting is sent only when a value is
            // given; input "TxnID" yields "IncludeRetElements=TxnID".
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
                // A missing or empty id halts the update before any query, with code 500 and
                // JournalEntry named in the message.
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "JournalEntry" });
            }
            // process the query response to get the list id and edit sequence.
            LogRequest(request, "JournalEntryQuery", null);
            try
            {
                this.T(request, record, id);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                // Runs even when T throws, so the wrapper's Hq text is logged for failed queries
                // too.
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "JournalEntryQuery", record.HX());

            this.F(request, record);
            A(request, record);
            LogRequest(request, "JournalEntryMod", null);
            try
            {
                V(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "JournalEntryMod", null);

            p(request, record);
            D(request, record);
        }
    }
}
