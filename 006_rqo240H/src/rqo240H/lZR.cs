using System;

namespace rqo240H
{
/// <summary>
/// HANDLES ALL BUSINESS OBJECT FUNCTIONS 
/// EXPECTED BY THE CONSUMER OF THE CONNECTOR
/// </summary>
internal class lZR: VendorExecutorBase, Operation
{
   #region " mU() "
   /// <summary>
/// Executes Query
/// </summary>
/// <param name="query">QueryImpl data</param>
   public void Run(OperationContext query)
   {
      VendorWrapper request = new VendorWrapper(query);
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
/// Executes a query for Vendor records
/// </summary>
/// <param name="query"></param>
/// <param name="request"></param>
   private void ExecuteRead(OperationContext query, VendorWrapper request)
   {
      //Get the query parameters from the connector specification

      string id = query.GetInput("id");
      string name = query.GetInput("name");

      // The query fails only when both id and name are missing. Either one alone is enough.
      bool missing = (TextHelper.IsEmpty(id) && TextHelper.IsEmpty(name));
      if (missing)
      {
         throw CodedErrors.Create("500", "Either id or name must be provided.", new object[0]);   //CR# 10386
      }
      // This opening call comes before the try, so the finally block always records the request's
      // Hq() value, including on failure.
      this.LogRequest(query, "VendorQuery", null);
      try
      {
         //Execute Read Request
         //
         missing = !TextHelper.IsEmpty(id);
         // The id takes precedence, so the name is used only when no id was given.
         if (missing)
         {
            ow(query, request, id);
         }
         else
         {
            oS(query, request, name);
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
      // This runs only after a successful read. Response handling follows it.
      this.LogResponse(query, "VendorQuery", null);
      //Handle Responses returned from the PVAPI
      this.y(query, request);
   }
   #endregion " ExecuteRead() "
}
}
