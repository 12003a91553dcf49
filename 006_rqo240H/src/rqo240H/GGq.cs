/*
 * Updates an existing item and can rename it. UpdateItem requires an "id" input, queries the item
 * with II, and applies a "newname" input if present. It then runs T, sends the mod call u, and
 * finishes with x and F. Every remote call is logged before and after it runs, and exceptions are
 * rewrapped as OperationFailedException, once inside the update and again in Run.
 */
using System;
namespace rqo240H
{
    class GGq : ItemExecutorBase, Operation
    {
        #region MM Members

        public void Run(OperationContext request)
        {
            ItemWrapper record = new ItemWrapper(request);
            try
            {
                UpdateItem(request, record);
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

        // this call is used to modify an existing item in the company file.
        private void UpdateItem(OperationContext request, ItemWrapper record)
        {
            string id;
            bool isGreater;
            isGreater = TextHelper.IsEmpty(request.GetInput("includeretelements"));
            if (!isGreater)
            {
                // Four fixed field names are appended to the caller's list, so input "Name"
                // becomes
                // "IncludeRetElements=Name,IncomeAccountRef,ExpenseAccount,SalesOrPurchase,SalesAndPurchase";
                // with an empty input nothing is sent at all.
                record.Sk("IncludeRetElements=" + request.GetInput("includeretelements") + ",IncomeAccountRef,ExpenseAccount,SalesOrPurchase,SalesAndPurchase");
            }
            id = request.GetInput("id");
            // check for id
            isGreater = !TextHelper.IsEmpty(id);
            if (!isGreater)
            {
                // An empty id halts the update before the query, with code 500 and Item in the
                // message.
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "Item" });
            }
            // process the query response to get the list id and edit sequence.
            LogRequest(request, "ItemQuery", null);
            try
            {
                II(request, record, id);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "ItemQuery", record.HX());
            // This test is against null only, unlike the IsEmpty checks above, so an empty but
            // present newname is still passed to SetName.
            isGreater = request.GetInput("newname") == null;
            if (!isGreater)
            {
                record.SetName(request.GetInput("newname"));
            }
            this.T(request, record);
            // do the modification
            LogRequest(request, "ItemMod", null);
            try
            {
                u(request, record);
            }
            catch (Exception t)
            {
                throw new OperationFailedException(t);
            }
            finally
            {
                // Runs even when u throws, so a failed mod's request text is logged.
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "ItemMod", null);

            this.x(request, record);
            this.F(request, record);
        }
    }
}
