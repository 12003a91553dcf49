/*
 * Holds a host, user name, database and token as four strings, set either from constructor
 * arguments or from values fetched through ErrorMessages.Get. Equality accepts a plain string,
 * matched through MatchesHost, or another instance, compared by user name and host. ToString
 * optionally prefixes the database, then writes the host and the token wrapped in a chosen quote
 * character.
 */
namespace Codec
{
    internal sealed class ConnectionSettings : MessageBase
    {
        internal string Host;
        internal string UserName;
        internal string Database;
        internal string Token;

        public ConnectionSettings(string host, string userName, string database, string token)
        {
            Host = host;
            UserName = userName;
            Database = database;
            Token = token;
        }

        /// <summary>
        /// Every field comes from ErrorMessages.Get, so an instance built this way carries no
        /// caller input.
        /// </summary>
        public ConnectionSettings()
        {
            Host = ErrorMessages.Get('U', 8, 2043365928, 7);
            UserName = ErrorMessages.Get('\u0014', 3, 2043365930, 5);
            Database = ErrorMessages.Get('©', 13, 2043365928, 7);
            Token = ErrorMessages.Get('ª', 0, 2043365933, 2);
        }

        public string GetHost()
        {
            return Host;
        }

        public string GetDatabase()
        {
            return Database;
        }

        public string GetToken()
        {
            return Token;
        }

        public bool MatchesHost(string e)
        {
            // The sign of this comparison picks the branch: zero or below means e must equal Host
            // exactly; otherwise e is matched against Database and Host joined by a decoded
            // separator.
            if (MessageBase.CompareText<string, string>(e, ChunkWriter.Decode(9L, 85628006, 8, 0), '͓', 879) <= 0)
            {
                return e.Equals(Host);
            }

            return ControlUtilities.TextMatches<string, string>(e, CertManagerBridge.BuildConcatenatedString<string, string, string>(Database, ChunkWriter.Decode(0L, 85628011, 5, 2), Host, 309, 263), 113, ';');
        }

        public override bool Equals(object e)
        {
            if (e is string)
            {
                return MatchesHost((string)e);
            }

            // Types other than string and ConnectionSettings fall back to MessageBase.Equals.
            if (!(e is ConnectionSettings))
            {
                return base.Equals(e);
            }

            // Database and Token play no part in instance equality; UserName is checked first,
            // then Host.
            ConnectionSettings p = (ConnectionSettings)e;
            if (!ControlUtilities.TextMatches<string, string>(UserName, p.UserName, 325, 'ď'))
            {
                return false;
            }

            return ControlUtilities.TextMatches<string, string>(Host, p.Host, 383, 'ĵ');
        }

        public override int GetHashCode()
        {
            int e = base.GetHashCode();
            return e;
        }

        public override string ToString()
        {
            TextBuilder e = new TextBuilder();
            if (ParameterKeyImporter.MeasureText<string>(Database, '\u0006', 19) > 0)
            {
                e.Append(ContentMessage.CombinePaths<string, string>(Database, ChunkWriter.Decode(2L, 85628011, 5, 3), 183, '\u0090'));
            }

            // A positive comparison of Token with the looked-up resource string selects a single
            // quote; zero or below selects a double quote.
            char p = MessageBase.CompareText<string, string>(Token, ResourceLookup.Find(1476010570, null, 8), '̾', 770) > 0 ? '\'' : '"';
            e.Append(string.Concat(new object[] { Host, ChunkWriter.Decode(9L, 85630555, 8, 26), p, Token, p }));
            return e.GetText() as string;
        }

        public override object Clone()
        {
            object e;
            // MemberwiseClone copies the four string references, and since strings are immutable
            // the copy cannot change the original through these fields.
            e = MemberwiseClone();
            return e;
        }

        [System.Security.SecuritySafeCritical]
        static ConnectionSettings()
        {
            // The static constructor runs once, before any constructor or other member of the type
            // executes.
            ResourceDecoder.RegisterResourceResolver();
        }
    }
}
