/*
 * Runs a status request through a session built from the operation context and writes the reply as
 * one output row, in the column qbfilestatus. An optional "conn" input is handed to the session
 * before the request is sent. Known connection-failure messages become coded 500 errors that carry
 * guidance for the user. Any other failure is wrapped in OperationFailedException.
 */
using System;

namespace rqo240H
{
/// <summary>
/// HANDLES ALL STORED PROCEDURE FUNCTIONS 
///
/// A stored procedure that returns the status of the company file.
/// </summary>
internal class CompanyFileStatus: OperationBase, Operation
{
   #region " mU() "
   /// <summary>
/// Executes Procedure on Behalf of Connector
/// </summary>
/// <param name="query">QueryImpl data</param>
   public void Run(OperationContext query)
   {
      RawRequestWrapper session = new RawRequestWrapper(query);
      try
      {
         string connection = query.GetInput("conn");
         // Sv is called only for a non-empty "conn" input, so an empty one leaves the session as
         // built.
         if (!TextHelper.IsEmpty(connection))
         {
            session.Sv(connection);
         }
         //Execute Status Request
         //
         string fileStatus = session.Sk("QBFileStatus");
         // An empty reply is reported as "-1", so the output column always holds a value.
         if (TextHelper.IsEmpty(fileStatus))
         {
            fileStatus = "-1";
         }
         query.SetValue("qbfilestatus", fileStatus);
         //Return OutputValues to the Response
         query.EndRow();
      }
      catch (System.Exception e)
      {
         string message = e.Message;
         // Matching is by substring, with two wordings per failure; an unmatched message falls
         // through to OperationFailedException.
         if (message.IndexOf("Connection timed out: connect") >= 0 || message.IndexOf("Connection failed: A connection attempt failed because the connected party did not properly respond after a period of time") >= 0)
         {
            throw CodedErrors.Create("500", "Could not connect to the remote machine. Please check the specified URL, the firewall configuration, and the remote machine.", new object[0]);
         }
         if (message.IndexOf("Connection refused: connect") >= 0 || message.IndexOf("Connection failed: No connection could be made because the target machine actively refused it") >= 0)
         {
            throw CodedErrors.Create("500", "Could not connect to the Remote Connector. Please make sure the Remote Connector is configured and running, and the connection string is correct.", new object[0]);
         }
         if (message.IndexOf("401 Authorization Required") >= 0)
         {
            throw CodedErrors.Create("500", "Authorization failed. Please specify the correct User and Password.", new object[0]);
         }
         throw new OperationFailedException(e);
      }
      finally
      {
         // Runs on both success and failure, but K is called only when T returns 0.
         if (session.T() == 0)
         {
            session.K();
         }
      }
   }
   #endregion " mU() "

   #region " mj() "
   /// <summary>
/// Gets the Where Clause SQL
/// </summary>
/// <returns></returns>
   public string mj()
   {
      // An empty clause means this operation adds no filter.
      string whereClause = "";
      return whereClause;
   }
   #endregion " mj() "
}
}
