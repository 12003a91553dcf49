/*
 * Parses a string into a System.Uri once and returns its host, paths, port, scheme and
 * default-port flag on demand.
 */
namespace Infrastructure
{
    internal class StringUri
    {
        private System.Uri uri;

        public StringUri(string uriString)
        {
            // Parsing fails here for a null, malformed or relative string.
            uri = new System.Uri(uriString);
        }

        public string GetHost()
        {
            string host = uri.Host;
            return host;
        }

        public string GetAbsolutePath()
        {
            string absolutePath = uri.AbsolutePath;
            return absolutePath;
        }

        public string GetLocalPath()
        {
            // Unlike the absolute path, this is unescaped, so %20 becomes a space.
            string localPath = uri.LocalPath;
            return localPath;
        }

        public int GetPort()
        {
            // With no explicit port, this gives the scheme's default, such as 443 for https.
            int port = uri.Port;
            return port;
        }

        public string GetScheme()
        {
            string scheme = uri.Scheme;
            return scheme;
        }

        public bool IsDefaultPort()
        {
            bool isDefaultPort = uri.IsDefaultPort;
            return isDefaultPort;
        }
    }
}
