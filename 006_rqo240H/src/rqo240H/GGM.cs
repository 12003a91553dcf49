/*
 * Updates an existing item receipt. Run wraps the request in an ItemReceiptWrapper and calls
 * UpdateItemReceipt. That method needs an "id" input, queries that receipt, runs M, sends the mod
 * call, then runs s and p. Every remote call is logged before and after it runs, and exceptions
 * are rewrapped as OperationFailedException, once inside the update and again in Run.
 */
using System;
namespace rqo240H
{
    class GGM : ItemReceiptExecutorBase, Operation
    {
        // this call is used to modify an existing ItemReceipt in the company file.
        private void UpdateItemReceipt(OperationContext request, ItemReceiptWrapper record)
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
                // An empty id halts the update before any query, with code 500 and ItemReceipt
                // named in the message.
                throw CodedErrors.Create("500", "Please enter the ID of the {0} you want to update.", new object[] { "ItemReceipt" });
            }
            // process the query response to get the list id and edit sequence.
            LogRequest(request, "ItemReceiptQuery", null);
            try
            {
                // The three-argument overload of b is the query by id; the two-argument b further
                // down is the mod call, and overload resolution by argument count picks between
                // them.
                b(request, record, id);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "ItemReceiptQuery", record.HX());

            this.M(request, record);
            LogRequest(request, "ItemReceiptMod", null);
            try
            {
                b(request, record);
            }
            catch (Exception e)
            {
                throw new OperationFailedException(e);
            }
            finally
            {
                LogRequest(request, null, record.Hq());
            }

            LogResponse(request, "ItemReceiptMod", null);

            s(request, record);
            p(request, record);
        }

    public void Run(OperationContext request) 
    { 
        ItemReceiptWrapper record = new ItemReceiptWrapper(request);
        try 
        { 
            UpdateItemReceipt(request, record); 
        }
        catch (Exception e)
        {
            throw new OperationFailedException(e);
        }
    }

    #region MM Members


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
}
}
