using System;

namespace rqo240H
{
/// <summary>
/// HANDLES ALL BUSINESS OBJECT FUNCTIONS 
/// EXPECTED BY THE CONSUMER OF THE CONNECTOR
/// </summary>
internal class lZV: StatementChargeExecutorBase, Operation
{
   #region " mU() "
   /// <summary>
/// Executes Query
/// </summary>
/// <param name="query">QueryImpl data</param>
   public void Run(OperationContext query)
   {
      ChargeWrapper request = new ChargeWrapper(query);
      request.Sk("WarningCodes=500");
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
/// Executes a query for StatementCharge records
/// </summary>
/// <param name="query"></param>
/// <param name="request"></param>
   private void ExecuteRead(OperationContext query, ChargeWrapper request)
   {
      //Get the query parameters from the connector specification
      string id = query.GetInput("id");

      // Only an id is accepted. A missing id throws before any request is made.
      bool missing = TextHelper.IsEmpty(id);
      if (missing)
      {
         throw CodedErrors.Create("500",
                     "Please enter the ID of the {0} you want to retrieve.",
                     new object[] { "StatementCharge" });
      }
      // The query label used here is "ChargeQuery", and the closing call below repeats it. The
      // finally block always records the request's Hq() value.
      this.LogRequest(query, "ChargeQuery", null);
      try
      {
         //Execute Read Request
         //
         this.i(query, request, id);
      }
      catch (System.Exception e)
      {
         throw new OperationFailedException(e);
      }
      finally
      {
         this.LogRequest(query, null, request.Hq());
      }
      // This runs only after a successful read, and response handling follows it.
      this.LogResponse(query, "ChargeQuery", null);
      //Handle Responses returned from the PVAPI
      base.p(query, request);
   }
   #endregion " ExecuteRead() "
}
}
