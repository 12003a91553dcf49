/*
 * Runs a connection test. rv describes the inputs and the success output as rsb:info markup. UG
 * calls q with a fresh bz connection, then reports success=true and pushes it with context.mf.
 * Failures become dIz exceptions, and three known message patterns are mapped to plainer texts. X
 * is attempted on the same connection afterwards on every path.
 */
using System;


namespace dro150M{
  internal class dQF : dQK, gy {

    /// <summary>
    /// Gets the function information.
    /// </summary>
    /// <returns>The info.</returns>
    public string rv() {
      dXd utils = new dXd();
      utils.QD("<rsb:info                            desc='Test and verify the QuickBooks connection.'>");
      utils.QD(dQd.F);
      utils.QD("<input name='qbposxmlversion'        desc='The version of QBPOSXML used in the outgoing message.' />");
      utils.QD("<input name='conn'                   desc='The connection property.' />");
      utils.QD("<output name='success'               desc='Whether test success or not.'/>");
      utils.QD("</rsb:info>");

      return utils.ToString();
    }

    public void UG(dPz context) {
      bz connection = new bz();
      try {
        this.q(context, connection);
        context.EJ("success", "true");
        context.mf();
      } catch (Exception err) {
        string message = err.Message;
        // Matching is by substring of the exception message, and each case checks both listed
        // phrasings. Anything unmatched falls to the last branch and is wrapped whole.
        if (message.IndexOf("Connection timed out: connect") >= 0 || message.IndexOf("Connection failed: A connection attempt failed because the connected party did not properly respond after a period of time") >= 0) {
          throw new dIz("Could not connect to the remote machine. Please check the specified URL, the firewall configuration, and the remote machine.");
        }
        else if (message.IndexOf("Connection refused: connect") >= 0 || message.IndexOf("Connection failed: No connection could be made because the target machine actively refused it") >= 0) {
          throw new dIz("Could not connect to the Remote Connector. Please make sure the Remote Connector is configured and running, and the connection string is correct.");
        }
        else if (message.IndexOf("401 Authorization Required") >= 0) {
          throw new dIz("Authorization failed. Please specify the correct User and Password.");
        }
        else {
          throw new dIz(err);
        }
      } finally {
        // X runs in finally on both the success and failure paths. Any exception it throws is
        // swallowed, so it cannot replace the dIz already being thrown or turn a success into a
        // failure.
        try {
          this.X(context, connection);
        } catch (Exception) {
        }
      }
    }
  }
}
