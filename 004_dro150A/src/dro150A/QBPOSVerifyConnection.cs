/*
 * Checks a QBPOS connection by opening it through OpenConnection and reporting success = true.
 * Known connection failures are turned into readable OperationFailedException messages by
 * substring matching on the exception text: timeouts, refused connections and 401 responses. Any
 * other failure is wrapped as it is. CloseConnection is attempted afterwards whether or not the
 * open succeeded.
 */
using System;
using rqo240H;

namespace dro150A {
internal class QBPOSVerifyConnection : QBPOSConnectionManager, Operation {

	public string mj() {

		TextAppender sb = new TextAppender();
		sb.Append("<rsb:info" + 
                            "                            " + 
                            "desc='Test and verify the QuickBooks connection.'>");
		sb.Append(QBPOSOperationLogger.NamespaceDeclaration);
		sb.Append("<input name='qbposxmlversion'        " + 
                            "desc='The version of QBPOSXML used in the outgoing message.' />");
		sb.Append("<input name='conn'                   " + 
                            "desc='The connection property.' />");
		sb.Append("<output name='success'               " + 
                            "desc='Whether test success or not.'/>");
		sb.Append("</rsb:info>");
		return sb.ToString();

	}

	public void Run(OperationContext rb) {

		GPB xmlG = new GPB(null, new object());

		try {

			// Success is written only if OpenConnection returns without throwing.
			OpenConnection(rb, xmlG);
			rb.SetValue("success", "true");
			rb.EndRow();

		} catch (Exception ex) {

			string exMsg = ex.Message;
			// Either wording of a timeout maps to the same message about the URL, firewall and
			// remote machine.
			if (exMsg.IndexOf("Connection timed out: connect") >= 0 
                        || exMsg.IndexOf("Connection failed: A connection attempt failed because the connected party did not properly respond after a period of time") >= 0) {
				throw new OperationFailedException("Could not connect to the remote machine. Please check the specified URL, the firewall configuration, and the remote machine.");
			}

			// A refused connection points to the Remote Connector not running or a wrong
			// connection string.
			if (exMsg.IndexOf("Connection refused: connect") >= 0 
                        || exMsg.IndexOf("Connection failed: No connection could be made because the target machine actively refused it") >= 0) {
				throw new OperationFailedException("Could not connect to the Remote Connector. Please make sure the Remote Connector is configured and running, and the connection string is correct.");
			}

			if (exMsg.IndexOf("401 Authorization Required") >= 0) {
				throw new OperationFailedException("Authorization failed. Please specify the correct User and Password.");
			}

			// An unrecognized failure is wrapped with the original exception.
			throw new OperationFailedException(ex);

		} finally {

			// Errors while closing are swallowed, so they cannot replace the success row or the
			// error thrown above.
			try {

				CloseConnection(rb, xmlG);

			} catch (Exception ex) {

			}

		}

	}

}
}
