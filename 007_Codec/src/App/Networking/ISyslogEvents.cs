namespace App.Networking
{
    /// <summary>
    /// What the syslog component reports to its owner: received packets, errors, and the state of
    /// its stream connection.
    /// </summary>
    public interface ISyslogEvents
    {
        void FireError(int errorCode, string description);
        void FirePacketIn(int facilityCode, string facility, int severityCode, string severity, string timestamp, string hostname, string message, bool conforms, byte[] packet, string sourceAddress, int sourcePort);
        void FireConnected(string remoteAddress, int remotePort, int statusCode, string description);
        void FireDisconnected(string remoteAddress, int remotePort, int statusCode, string description);
        void FireConnectionStatus(string connectionEvent, int statusCode, string description);
        void FireSSLServerAuthentication(string remoteAddress, int remotePort, byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept);
        void FireSSLClientAuthentication(string remoteAddress, int remotePort, byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept);
        void FireSSLStatus(string remoteAddress, int remotePort, string message);
    }
}
