using System;

namespace rqo240H
{
/// <summary>
/// HANDLES ALL BUSINESS OBJECT FUNCTIONS 
/// EXPECTED BY THE CONSUMER OF THE CONNECTOR
/// </summary>
internal class lZc: VendorCreditExecutorBase, Operation
{
   #region " mU() "
   /// <summary>
/// Executes Query
/// </summary>
/// <param name="query">QueryImpl data</param>
   public void Run(OperationContext query)
   {
      //CREATE A NEW MODULE
      VendorCreditWrapper request = new VendorCreditWrapper(query);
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
/// Executes a query for Vendor Credit records
/// </summary>
/// <param name="query"></param>
/// <param name="request"></param>
   private void ExecuteRead(OperationContext query, VendorCreditWrapper request)
   {
      //Get the query parameters from the connector specification
      string id = query.GetInput("id");

      // Only an id is accepted. A missing id throws before any request is made.
      bool missing = TextHelper.IsEmpty(id);
      if (missing)
      {
         throw CodedErrors.Create("500",
                     "Please enter the ID of the {0} you want to retrieve.",
                     new object[] { "VendorCredit" });   //CR# 10386
      }
      // This opening call comes before the try, so the finally block always records the request's
      // Hq() value, even if the read throws.
      this.LogRequest(query, "VendorCreditQuery", null);
      try
      {
         //Execute Read Request
         //
         this.x(query, request, id);
      }
      catch (System.Exception e)
      {
         throw new OperationFailedException(e);
      }
      finally
      {
         this.LogRequest(query, null, request.Hq());
      }
      // This is reached only when the read succeeds, and responses are handled after it.
      this.LogResponse(query, "VendorCreditQuery", null);
      //Handle Responses returned from the PVAPI
      C(query, request);
   }
   #endregion " ExecuteRead() "
}
}
