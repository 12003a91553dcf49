using System;

namespace rqo240H
{
/// <summary>
/// HANDLES ALL BUSINESS OBJECT FUNCTIONS 
/// EXPECTED BY THE CONSUMER OF THE CONNECTOR
/// </summary>
internal class lZo: ItemReceiptExecutorBase, Operation
{
   #region " mU() "
   /// <summary>
/// Executes Query
/// </summary>
/// <param name="query">QueryImpl data</param>
   public void Run(OperationContext query)
   {
      ItemReceiptWrapper request = new ItemReceiptWrapper(query);
      request.Sk("WarningCodes=500");
      // This flag is set on the request before the read, so the read uses it.
      request.p(true);
      ExecuteRead(query, request);
   }
   #endregion " mU() "

   #region " mj() "
   /// <summary>
/// Gets the Where Clause SQL
/// </summary>
/// <returns></returns>
   public string mj()
   {
      string whereClause = "";
      return whereClause;
   }
   #endregion " mj() "

   #region " ExecuteRead() "
   /// <summary>
/// Executes a query for Item Receipts
/// </summary>
/// <param name="query"></param>
/// <param name="request"></param>
   private void ExecuteRead(OperationContext query, ItemReceiptWrapper request)
   {
      //Get the query parameters from the connector specification
      string id = query.GetInput("id");

      // Only an id is accepted here, and a missing id fails before anything is sent.
      bool missing = TextHelper.IsEmpty(id);
      if (missing)
      {
         throw CodedErrors.Create("500",
                     "Please enter the ID of the {0} you want to retrieve.",
                     new object[] { "ItemReceipt" });
      }
      // This opening call comes before the try. The finally block always records the request's
      // Hq() value, even if the read fails.
      this.LogRequest(query, "ItemReceiptQuery", null);
      try
      {
         //Execute Read Request
         //
         b(query, request, id);
      }
      catch (System.Exception e)
      {
         throw new OperationFailedException(e);
      }
      finally
      {
         this.LogRequest(query, null, request.Hq());
      }
      // This runs only after a successful read, and only then are the responses handled.
      this.LogResponse(query, "ItemReceiptQuery", null);
      //Handle Responses returned from the PVAPI
      this.p(query, request);
   }
   #endregion " ExecuteRead() "
}
}
