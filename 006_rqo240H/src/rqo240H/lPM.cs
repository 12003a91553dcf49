using System;

namespace rqo240H
{
internal class lPM: ItemExecutorBase, Operation
{
   #region " mU() "
   /// <summary>
/// Executes Query
/// </summary>
/// <param name="query">QueryImpl data</param>
   public void Run(OperationContext query)
   {
      // The warning code is set on the request before the read, so it applies to the whole item
      // query.
      ItemWrapper request = new ItemWrapper(query);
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
/// Executes a query for Item records
/// </summary>
/// <param name="query"></param>
/// <param name="request"></param>
   private void ExecuteRead(OperationContext query, ItemWrapper request)
   {
      string id = query.GetInput("id");
      string name = query.GetInput("name");

      // The query fails only when both id and name are missing. If either one is given, the read
      // goes ahead.
      bool missing = (TextHelper.IsEmpty(id) && TextHelper.IsEmpty(name));
      if (missing)
      {
         throw CodedErrors.Create("500", "Either id or name must be provided.", new object[0]);   //CR# 10386
      }
      // This opening call comes before the try. The finally block below then always pairs it with
      // the request's Hq() value, even when the read throws.
      this.LogRequest(query, "ItemQuery", null);
      try
      {
         //Execute Read Request
         //
         missing = !TextHelper.IsEmpty(id);
         // The id wins when both are given, so the name is used only when the id is missing.
         if (missing)
         {
            II(query, request, id);
         }
         else
         {
            IY(query, request, name);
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
      // This runs only after a successful read. Responses are handled after it.
      this.LogResponse(query, "ItemQuery", null);
      //Handle Responses returned from the PVAPI
      this.F(query, request);
   }
   #endregion " ExecuteRead() "
}

}
