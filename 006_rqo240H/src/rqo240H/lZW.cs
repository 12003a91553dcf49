using System;

namespace rqo240H
{
/// <summary>
/// HANDLES ALL BUSINESS OBJECT FUNCTIONS 
/// EXPECTED BY THE CONSUMER OF THE CONNECTOR
/// </summary>
internal class lZW: JournalEntryExecutorBase, Operation
{
   #region " mU() "
   /// <summary>
/// Executes Query
/// </summary>
/// <param name="query">QueryImpl data</param>
   public void Run(OperationContext query)
   {
      JournalEntryWrapper request = new JournalEntryWrapper(query);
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
/// Executes a query for JournalEntry records
/// </summary>
/// <param name="query"></param>
/// <param name="request"></param>
   private void ExecuteRead(OperationContext query, JournalEntryWrapper request)
   {
      //Get the query parameters from the connector specification
      string id = query.GetInput("id");

      // Only an id is accepted here. A missing id throws before any request is made.
      bool missing = TextHelper.IsEmpty(id);
      if (missing)
      {
         throw CodedErrors.Create("500",
                     "Please enter the ID of the {0} you want to retrieve.",
                     new object[] { "JournalEntry" });   //CR# 10386
      }
      // This opening call comes before the try, so the finally block can always pair it with the
      // request's Hq() value.
      this.LogRequest(query, "JournalEntryQuery", null);
      try
      {
         //Execute Read Request
         //
         this.T(query, request, id);
      }
      catch (System.Exception e)
      {
         throw new OperationFailedException(e);
      }
      finally
      {
         this.LogRequest(query, null, request.Hq());
      }
      // This is reached only when the read did not throw. Response handling follows it.
      this.LogResponse(query, "JournalEntryQuery", null);
      //Handle Responses returned from the PVAPI
      this.D(query, request);
   }
   #endregion " ExecuteRead() "
}
}
