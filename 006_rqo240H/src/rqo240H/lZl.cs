using System;

namespace rqo240H
{
/// <summary>
/// HANDLES ALL BUSINESS OBJECT FUNCTIONS 
/// EXPECTED BY THE PROVIDER OF THE CONNECTOR
/// </summary>
internal class lZl: PurchaseOrderExecutorBase, Operation
{
   #region " mU() "
   /// <summary>
/// Executes Query
/// </summary>
/// <param name="query">QueryImpl data</param>
   public void Run(OperationContext query)
   {
      PurchaseOrderWrapper request = new PurchaseOrderWrapper(query);
      request.Sk("WarningCodes=500");
      // This flag is set before the read so that the read uses it.
      request.SetIncludeLineItems(true);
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
/// Executes a query for PurchaseOrder records
/// </summary>
/// <param name="query"></param>
/// <param name="request"></param>
   private void ExecuteRead(OperationContext query, PurchaseOrderWrapper request)
   {
      //Get the query parameters from the connector specification
      string id = query.GetInput("id");

      // Only an id is accepted. A missing id throws before any request is made.
      bool missing = TextHelper.IsEmpty(id);
      if (missing)
      {
         throw CodedErrors.Create("500",
                     "Please enter the ID of the {0} you want to retrieve.",
                     new object[] { "PurchaseOrder" });   //CR# 10386
      }

      // This opening call comes before the try, so the finally block always records the request's
      // Hq() value, even if the read throws.
      this.LogRequest(query, "PurchaseOrderQuery", null);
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
      // This is reached only on success, and response handling follows it.
      this.LogResponse(query, "PurchaseOrderQuery", null);
      //Handle Responses returned from the PVAPI
      e(query, request);
   }
   #endregion " ExecuteRead() "
}
}
