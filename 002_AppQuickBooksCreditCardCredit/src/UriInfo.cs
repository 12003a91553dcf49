/*
 * Parses a URI string once into a Uri and exposes its host, paths, port, scheme and default-port
 * flag.
 */
using System;

namespace App.QuickBooks.CreditCardCredit
{
    internal class UriInfo
    {
        private Uri uri;

        public UriInfo(string uriString)
        {
            // A null string throws ArgumentNullException; a relative or malformed one throws
            // UriFormatException.
            this.uri = new Uri(uriString);
        }

        public string GetHost() => this.uri.Host;

        public string GetAbsolutePath() => this.uri.AbsolutePath;

        public string GetLocalPath() => this.uri.LocalPath;

        public int GetPort() => this.uri.Port;

        public string GetScheme() => this.uri.Scheme;

        public bool IsDefaultPort() => this.uri.IsDefaultPort;
    }

}
