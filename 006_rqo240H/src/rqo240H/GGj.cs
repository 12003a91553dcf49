/*
 * Runs an operation that applies an optional connection string to a RawRequestWrapper. It calls G
 * when client.T() is 0 and otherwise stubs the traffic, then reports a single success row.
 * Failures whose messages match known timeout, refusal or 401 texts become coded 500 errors; any
 * other failure is wrapped in OperationFailedException. K is called in finally whenever T() is 0.
 */
using System;
using System.Data.Common;

namespace rqo240H {
  internal class GGj:OperationBase, Operation {
  public void Run(OperationContext rows) {
    /// Create a client instance.
    RawRequestWrapper client=new RawRequestWrapper(rows) ;

    /// Set connection properties.
    string connection, message ;
    bool skip ;
    try {
      connection=rows.GetInput("conn") ;
      // An empty "conn" input leaves the client's connection string as it was created.
      skip=TextHelper.IsEmpty(connection) ;
      if (!skip) {
        client.Sv(connection) ;
      }

      /// Open or Close the connection.
      skip=!(client.T() == 0) ;
      if (!skip) {
        client.G() ;
      } else {
        // Taken when T() is not 0, in place of calling G.
        OperationBase.StubTraffic(client,rows) ;
      }

      /// Indicate that the process was a success
      rows.SetValue("success","true") ;
      rows.EndRow() ;
    } catch (System.Exception ex) {
      message=ex.Message ;
      // Either of two timeout texts maps to the remote-machine message. A match here throws before
      // the refusal check runs.
      skip=message.IndexOf("Connection timed out: connect") < 0 && message.IndexOf("Connection failed: A connection attempt failed because the connected party did not properly respond after a period of time") < 0 ;
      if (!skip) {
        throw CodedErrors.Create("500","Could not connect to the remote machine. Please check the specified URL, the firewall configuration, and the remote machine.") ;
      }
      skip=message.IndexOf("Connection refused: connect") < 0 && message.IndexOf("Connection failed: No connection could be made because the target machine actively refused it") < 0 ;
      if (!skip) {
        throw CodedErrors.Create("500","Could not connect to the Remote Connector. Please make sure the Remote Connector is configured and running, and the connection string is correct.") ;
      }
      skip=message.IndexOf("401 Authorization Required") < 0 ;
      if (!skip) {
        throw CodedErrors.Create("500","Authorization failed. Please specify the correct User and Password.") ;
      }

      // Any message matching none of the three patterns is wrapped unchanged.
      throw new OperationFailedException(ex) ;
    }
    finally {
      /// Clean up open connection
      skip=!(client.T() == 0) ;
      // Re-checked in finally, so K runs after success and after any of the throws above.
      if (!skip) {
        client.K() ;
      }
    }
  }

  public string mj() {
    string result="" ;
    return result ;
  }
  }
}
