using System;

namespace rqo240H
{
/// <summary>
/// HANDLES ALL BUSINESS OBJECT FUNCTIONS 
/// EXPECTED BY THE PROVIDER OF THE CONNECTOR
/// </summary>
internal class lZj: PriceLevelExecutorBase, Operation
{
   #region " mU() "
   /// <summary>
/// Executes Query
/// </summary>
/// <param name="query">QueryImpl data</param>
   public void Run(OperationContext query)
   {
      PriceLevelWrapper request = new PriceLevelWrapper(query);
      request.Sk("WarningCodes=500");
      this.ExecuteRead(query, request);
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
/// Executes a query for PriceLevel records
/// </summary>
///	<param name="query"></param>
/// <param name="request"></param>
   private void ExecuteRead(OperationContext query, PriceLevelWrapper request)
   {
      //Get the query parameters from the connector specification
      string id = query.GetInput("id");
      string name = query.GetInput("name");

      // Either id or name is enough. The error message mentions only the id even though a name is
      // also accepted.
      bool missing = (TextHelper.IsEmpty(id) && TextHelper.IsEmpty(name));
      if (missing)
      {
         throw CodedErrors.Create("500",
                     "Please enter the ID of the {0} you want to retrieve.",
                     new object[] { "PriceLevel" });
      }
      // This opening call comes before the try, so the finally block always records the request's
      // Hq() value, including on failure.
      this.LogRequest(query, "PriceLevelQuery", null);
      try
      {
         //Execute Read Request
         //
         missing = !TextHelper.IsEmpty(id);
         // The id takes precedence, so the name is used only when no id was given.
         if (missing)
         {
            this.y(query, request, id);
         }
         else
         {
            this.O(query, request, name);
         }
      }
      catch (System.Exception e)
      {
         throw new OperationFailedException(e);
      }
      finally
      {
         this.LogRequest(query, null, request.Hq());
      }
      // This runs only after a successful read. The response step is given an empty message.
      this.LogResponse(query, "PriceLevelQuery", null);
      //Handle Responses returned from the PVAPI
      this.M(query, request, "");
   }
   #endregion " ExecuteRead() "
}
}
