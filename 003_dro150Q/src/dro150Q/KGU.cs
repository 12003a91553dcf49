/*
 * Tests the connection. dR calls a with a fresh So and writes success=true if that returns. It
 * always calls T in finally, ignoring any exception T throws.
 */
namespace dro150Q
{
	using System;
	internal class KGU : KGA, SG
	{
		public string xP()
		{
			KNp info = new KNp();
			info.YK("<rsb:info                            desc='Test and verify the QuickBooks connection.'>");
			info.YK(KGD.P);
			info.YK("<input name='qbposxmlversion'        desc='The version of QBPOSXML used in the outgoing message.' />");
			info.YK("<input name='conn'                   desc='The connection property.' />");
			info.YK("<output name=success                 desc='Whether test success or not.'/>");
			info.YK("</rsb:info>");
			return info.ToString();
		}
		public void dR(KQB dataTransfer)
		{
			So connection = new So();
			try
			{
				this.a(dataTransfer, connection);
				dataTransfer.wO("success", "true");
				dataTransfer.NJ();
			}
			catch (System.Exception ex)
			{
				string message = ex.Message;
				// Known socket and HTTP error texts are matched by substring and replaced with
				// readable Ktp messages. For example, a message containing "Connection refused:
				// connect" yields the refused-connection hint, and any other failure is wrapped as
				// Ktp(ex).
				if (message.IndexOf("Connection timed out: connect") >= 0 || message.IndexOf("Connection failed: A connection attempt failed because the connected party did not properly respond after a period of time") >= 0)
				{
					throw new Ktp("Could not connect to the remote machine. Please check the specified URL, the firewall configuration, and the remote machine.");
				}
				if (message.IndexOf("Connection refused: connect") >= 0 || message.IndexOf("Connection failed: No connection could be made because the target machine actively refused it") >= 0)
				{
					throw new Ktp("Could not connect to the Remote Connector. Please make sure the Remote Connector is configured and running, and the connection string is correct.");
				}
				if (message.IndexOf("401 Authorization Required") >= 0)
				{
					throw new Ktp("Authorization failed. Please specify the correct User and Password.");
				}
				throw new Ktp(ex);
			}
			finally
			{
				// T's exceptions are swallowed because an exception thrown from finally would
				// replace the one already propagating from the catch block.
				try
				{
					this.T(dataTransfer, connection);
				}
				catch (System.Exception)
				{
				}
			}
		}
	}

}
