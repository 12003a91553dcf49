using System;

namespace rqo240H
{
/// <summary>
/// HANDLES ALL BUSINESS OBJECT FUNCTIONS 
/// EXPECTED BY THE CONSUMER OF THE CONNECTOR
/// </summary>
internal class lZB: SalesOrderExecutorBase, Operation
{
   #region " mU() "
   /// <summary>
/// Executes Query
/// </summary>
/// <param name="query">QueryImpl data</param>
   public void Run(OperationContext query)
   {
      SalesOrderWrapper request = new SalesOrderWrapper(query);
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
/// Executes a query for SalesOrder records
/// </summary>
/// <param name="query">QueryImpl data</param>
/// <param name="request">RecordSetWriter class</param>
   private void ExecuteRead(OperationContext query, SalesOrderWrapper request)
   {
      //Get the query parameters from the connector specification
      string id = query.GetInput("id");

      // Only an id is accepted. A missing id throws before any request is made.
      bool missing = TextHelper.IsEmpty(id);
      if (missing)
      {
         throw CodedErrors.Create("500",
                     "Please enter the ID of the {0} you want to retrieve.",
                     new object[] { "SalesOrder" });   //CR# 10386
      }
      // This opening call comes before the try, so the finally block always records the request's
      // Hq() value, including on failure.
      this.LogRequest(query, "SalesOrderQuery", null);
      try
      {
         //Execute Read Request
         //
         u(query, request, id);
      }
      catch (System.Exception e)
      {
         throw new OperationFailedException(e);
      }
      finally
      {
         this.LogRequest(query, null, request.Hq());
      }
      // This is reached only when the read succeeds, and response handling follows it.
      this.LogResponse(query, "SalesOrderQuery", null);
      //Handle Responses returned from the PVAPI
      this.G(query, request);
   }
   #endregion " ExecuteRead() "
}
}
