using System;

namespace rqo240H
{
/// <summary>
/// HANDLES ALL BUSINESS OBJECT FUNCTIONS 
/// EXPECTED BY THE CONSUMER OF THE CONNECTOR
/// </summary>
internal class lZu: ReceivePaymentExecutorBase, Operation
{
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

   #region " mU() "
   /// <summary>
/// Executes Query
/// </summary>
/// <param name="query">QueryImpl data</param>
   public void Run(OperationContext query)
   {
      //CREATE A NEW MODULE
      ReceivePaymentWrapper request = new ReceivePaymentWrapper(query);
      request.Sk("WarningCodes=500");
      ExecuteRead(query, request);
   }
   #endregion " mU() "

   #region " ExecuteRead() "
   /// <summary>
/// Executes a query for ReceivePayment records
/// </summary>
/// <param name="query"></param>
/// <param name="request"></param>
   private void ExecuteRead(OperationContext query, ReceivePaymentWrapper request)
   {
      //Get the query parameters from the connector specification
      string id = query.GetInput("id");

      // Only an id is accepted. A missing id throws before any request is made.
      bool missing = TextHelper.IsEmpty(id);
      if (missing)
      {
         throw CodedErrors.Create("500",
                     "Please enter the ID of the {0} you want to retrieve.",
                     new object[] { "ReceivePayment" });   //CR# 10386
      }
      // This opening call comes before the try, so the finally block always records the request's
      // Hq() value, even when the read fails.
      this.LogRequest(query, "ReceivePaymentQuery", null);
      try
      {
         //Execute Read Request
         //
         this.r(query, request, id);
      }
      catch (System.Exception e)
      {
         throw new OperationFailedException(e);
      }
      finally
      {
         base.LogRequest(query, (string)null, request.Hq());
      }
      // This runs only after a successful read. The response step receives a success message.
      this.LogResponse(query, "ReceivePaymentQuery", null);
      //Handle Responses returned from the PVAPI
      this.F(query, request, "Get ReceivePayment Success.");
   }
   #endregion " ExecuteRead() "
}
}
