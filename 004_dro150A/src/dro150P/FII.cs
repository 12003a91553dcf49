/*
 * Tests a connection. vc describes the inputs and the single success output, and SD runs the check
 * and turns known network failures into readable Fje errors.
 */
namespace dro150P {
    using System;

    internal class FII: FIn, Tk {
        
        public String vc() {
            FwU results = new FwU();

            // FIU.H is inserted right after the opening tag, ahead of this operation's own inputs.
            results.kI("<rsb:info                            desc='Test and verify the QuickBooks connection.'>");
            results.kI(FIU.H);

            results.kI("<input name='qbposxmlversion'        desc='The version of QBPOSXML used in the outgoing message.' />");
            results.kI("<input name='conn'                   desc='The connection property.' />");

            results.kI("<output name='success'               desc='Whether test success or not.'/>");

            results.kI("</rsb:info>");

            String returnString = results.ToString();
            return returnString;
        }

        public void SD(FCe p) {

            nj msg = new nj();
            
            try {

                e(p, msg);

                p.EF("success", "true");
            
                p.HA();
            } catch (Exception ex) {

                string errText = ex.Message;
                // Messages are matched by substring in a fixed order: timeouts first, then
                // refusals, then HTTP 401; anything else is wrapped whole in Fje. For example,
                // text containing "Connection refused: connect" produces the Remote Connector
                // message.
                if (errText.IndexOf("Connection timed out: connect") >= 0 || errText.IndexOf("Connection failed: A connection attempt failed because the connected party did not properly respond after a period of time") >= 0)
                    throw new Fje("Could not connect to the remote machine. Please check the specified URL, the firewall configuration, and the remote machine.");
                if (errText.IndexOf("Connection refused: connect") >= 0 || errText.IndexOf("Connection failed: No connection could be made because the target machine actively refused it") >= 0)
                    throw new Fje("Could not connect to the Remote Connector. Please make sure the Remote Connector is configured and running, and the connection string is correct.");
                if (errText.IndexOf("401 Authorization Required") >= 0)
                    throw new Fje("Authorization failed. Please specify the correct User and Password.");

                throw new Fje(ex);        

            } finally {
                // s runs after success and after failure alike. Any exception it throws is
                // discarded, so it never replaces the outcome or the Fje raised above.
                try
                {
                    s(p, msg);
                }
                catch (Exception) { }
            }
            return;
        }
    }
}
