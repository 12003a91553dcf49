namespace nsoftware.ZenviRio
{
    /// <summary>
    /// One SSH reverse tunnel: the SSH server and its login, and the port it listens on for the
    /// connector.
    /// </summary>
    public class SSHReverseTunnelConfig
    {
        public string TunnelName { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public int AuthMode { get; set; }
        public bool AutoReconnect { get; set; }
        public int AutoRetryCount { get; set; }
        public int AutoRetryInterval { get; set; } = 5;
        public int ListeningPort { get; set; }
        public string User { get; set; } = "";
        public string Password { get; set; } = "";
        public string CertStore { get; set; } = "";
        public string CertStorePassword { get; set; } = "";
        public int CertStoreType { get; set; }
        public string CertSubject { get; set; } = "";
        public string SSHHost { get; set; } = "";
        public int SSHPort { get; set; } = 22;
    }
}
