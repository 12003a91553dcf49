namespace rqo240H
{
	/// <summary>
	/// The events a transport reports to its owner: a status text, and the server certificate to
	/// accept (accept[0] set to true accepts it).
	/// </summary>
	internal interface TransportEvents
	{
		void OnStatus(string text);

		void OnServerCertificate(byte[] certificate, string subject, string issuer, string status, bool[] accept);
	}
}
