/*
 * Holds static lookup data and helpers for a codec: a static constructor fills a name table, four
 * RegexPattern instances and the Lookup Hashtable, and Parse uses that table to turn
 * comma-separated key=value text into a ChunkProcessor of entries. Parse passes each raw key to
 * FindMatch, which does a reverse lookup in Lookup, and then to CountFields to choose the entry
 * mode. FormatDate picks between two formatted forms of a date by year. ExportKeyPair and
 * ExportKeyBlob read a Session's key records, drop either record when the session says it is
 * absent, and hand the rest to a converter, with BuildRsaParameters filling an RSAParameters
 * structure.
 */
using System;
using System.Collections;
using System.Security;
using System.Security.Cryptography;
namespace Codec
{
    internal sealed partial class StringDecoder
    {
        /// <summary>
        /// Single-bit masks from the most significant bit down, so index 0 is 128 and index 7 is 1.
        /// </summary>
        public static int[] BitMasks;
        public static string[] Names;
        public static string CachedValue;
        public static string KeyName;
        public static string ValueName;
        public static string OtherName;
        /// <summary>
        /// Each of these four patterns is built in the static constructor from one of the strings
        /// above, always with the same second argument, 6.
        /// </summary>
        public static RegexPattern PrimaryKeyword;
        public static RegexPattern SecondaryKeyword;
        public static RegexPattern Cache;
        public static RegexPattern QuaternaryKeyword;
        /// <summary>
        /// Maps a canonical key to the text it matches. FindMatch reads it backwards, from matched
        /// text to key.
        /// </summary>
        protected internal static Hashtable Lookup;
        public static int Position;

        [SecuritySafeCritical]
        static StringDecoder()
        {
            // Called before any string in this constructor is produced.
            ResourceDecoder.RegisterResourceResolver();
            BitMasks = new int[] { 128, 64, 32, 16, 8, 4, 2, 1 };
            string[] names = new string[8];
            names[ 0 ] = HostResolver.DecodeString( typeof( CallbackRegistry.KeyHandler ), 1792542185, 4, null );
            names[ 1 ] = StringFactory.GetString( 0, 766305176, null );
            names[ 2 ] = HostResolver.DecodeString( typeof( MessageEncoder ), 1792542200, 0, null );
            names[ 3 ] = StringFactory.GetString( 0, 766305197, null );
            names[ 4 ] = HostResolver.DecodeString( typeof( MimeMessageParser ), 1792542080, 7, null );
            names[ 5 ] = StringFactory.GetString( 4, 766305207, null );
            names[ 6 ] = HostResolver.DecodeString( typeof( KeyBlock ), 1792542096, 7, null );
            names[ 7 ] = StringFactory.GetString( 8, 766305229, null );
            Names = names;
            // Alternates strings and integers: strings at even indexes 0 to 8, integers at odd
            // indexes 1 to 7.
            object[] parts = new object[ 9 ];
            parts[ 0 ] = StringFactory.GetString( 0, 766305259, null );
            parts[ 1 ] = 2;
            parts[ 2 ] = PacketSerializer.LookupString( 'C', 5, 60406645, 2 );
            parts[ 3 ] = 2;
            parts[ 4 ] = ResourceLoader.DecryptString( 7, null, 22, 813306979 );
            parts[ 5 ] = 3;
            parts[ 6 ] = ArgumentErrors.GetString( null, 8, 1955132389, 'U' );
            parts[ 7 ] = 2;
            parts[ 8 ] = ChunkWriter.GetString( 11L, 85629301, 7, 1 );
            CachedValue = LegacyChunkDecoder.JoinParts( parts, 'Ύ', 945 );
            KeyName = HostResolver.DecodeString( typeof( StringFactory ), 1792542124, 5, null );
            ValueName = HostResolver.DecodeString( typeof( KeyRecord ), 1792541814, 1, null );
            OtherName = HostResolver.DecodeString( typeof( ByteArrayKeyImporter ), 1792541728, 2, null );
            // CachedValue, KeyName, ValueName and OtherName are all assigned above, so each
            // pattern gets a value that is already set.
            PrimaryKeyword = new RegexPattern( CachedValue, 6 );
            SecondaryKeyword = new RegexPattern( KeyName, 6 );
            Cache = new RegexPattern( ValueName, 6 );
            QuaternaryKeyword = new RegexPattern( OtherName, 6 );
            // Ten key/value pairs are stored below. If two calls produce the same key, the later
            // value replaces the earlier one.
            Lookup = new Hashtable();
            Position = 0;
            RuntimeUtils.SetItem( Lookup, ResourceLoader.DecryptString( 4, null, 6, 813306582 ),
                   ErrorMessages.GetString( '&', 8, 2043366611, 1 ) );
            RuntimeUtils.SetItem( Lookup, StringHelper.GetString( 695702714, 4, '\u0096', 6 ),
                   PacketSerializer.LookupString( 'Ç', 6, 60406481, 10 ) );
            RuntimeUtils.SetItem( Lookup, ResourceLookup.GetString( 1476010632, null, 8 ),
                   ChunkWriter.GetString( 11L, 85629290, 5, 22 ) );
            RuntimeUtils.SetItem( Lookup, ResourceLoader.DecryptString( 0, null, 29, 813306906 ),
                   ArrayHelper.GetString( 1387975573, 7, 1 ) );
            RuntimeUtils.SetItem( Lookup, HostResolver.DecodeString( typeof( BigNumberHelper ), 1792543303, 2, null ),
                   StringFactory.GetString( 3, 766307385, null ) );
            RuntimeUtils.SetItem( Lookup, ErrorMessages.GetString( 'V', 7, 2043366608, 6 ),
                   ArgumentErrors.GetString( null, 6, 1955132401, 'Ì' ) );
            RuntimeUtils.SetItem( Lookup, PacketSerializer.LookupString( 'Z', 3, 60406483, 10 ),
                   StringHelper.GetString( 695702656, 0, '\u0099', 6 ) );
            RuntimeUtils.SetItem( Lookup, ChunkWriter.GetString( 0L, 85629291, 0, 20 ),
                   ResourceLookup.GetString( 1476010633, null, 3 ) );
            RuntimeUtils.SetItem( Lookup, ArrayHelper.GetString( 1387975575, 16, 7 ),
                   ResourceLoader.DecryptString( 8, null, 0, 813306884 ) );
            RuntimeUtils.SetItem( Lookup, StringFactory.GetString( 4, 766307386, null ),
                   HostResolver.DecodeString( typeof( Logger ), 1792543322, 1, null ) );
        }
        /// <summary>
        /// Plain lookup in Lookup by key. It does not use FindMatch, so a key is not resolved from
        /// its matched text here.
        /// </summary>
        public static string GetValue ( string key )
        {
            string value = (string) RuntimeUtils.GetItem( Lookup, key );
            return value;
        }

        /// <summary>
        /// Reads text as a small state machine. While isKey is set, characters up to '=' form the
        /// key and spaces are skipped. After that, characters form the value until a ',' outside
        /// quotes. Inside double quotes, commas are kept and the quote marks are dropped. For
        /// example, a="x,y",b=z yields key a with value x,y and key b with value z. If the loop
        /// runs no iterations, the result is returned with no items.
        /// </summary>
        public static ChunkProcessor Parse(string text)
        {
            ChunkProcessor result = new ChunkProcessor();
            TextBuilder key = new TextBuilder();
            TextBuilder value = new TextBuilder();
            bool isKey = true;
            bool inQuotes = false;
            bool complete = false;

            for (int i = 0; i < ParameterKeyImporter.MeasureText<string>(text, '\u0382', 919); i++)
            {
                char c = CharAccess.CharAt<string>(text, i, 591, 'Ʉ');

                if (isKey)
                {
                    if (c == '=') { isKey = false; }
                    else if (c != ' ') { key.Append(c); }
                }
                else if (inQuotes)
                {
                    if (c == '"') { inQuotes = false; }
                    else { value.Append(c); }
                }
                else
                {
                    if (c == '"') { inQuotes = true; }
                    else if (c == ',')
                    {
                        isKey = true;
                        complete = true;
                    }
                    else { value.Append(c); }
                }

                // Flushes the pair at the last index, so the final pair needs no trailing comma. A
                // trailing comma has already set complete at that index, so it adds no extra empty
                // entry.
                if (i == ParameterKeyImporter.MeasureText<string>(text, 'Ϣ', 1015) - 1)
                    complete = true;

                if (complete)
                {
                    CompositeProcessor entry = new CompositeProcessor();
                    // The raw key is replaced by the Lookup key whose value matches it, or kept as
                    // is when nothing matches.
                    string name = FindMatch(key.GetText());
                    ((TextBlock)entry.Primary).Text = name;
                    // The mode comes from the resolved name, not the raw key, so keys that map to
                    // the same Lookup entry get the same mode.
                    entry.Secondary.mode = CountFields(name);
                    entry.Secondary.buffer = ByteEncoder.Encode(value.GetText());

                    DateParseProcessor wrapper = new DateParseProcessor();
                    wrapper.AddItem(entry);
                    result.AddItem(wrapper);

                    complete = false;
                    // The builders are replaced, not cleared, so the next pair starts empty. Any
                    // key that was still waiting for '=' at a flush is dropped.
                    key = new TextBuilder();
                    value = new TextBuilder();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first Lookup key that the enumerator yields whose stored value matches text.
        /// If no value matches, text is returned unchanged, so unknown keys pass through.
        /// </summary>
        private static string FindMatch ( string text )
        {
            IEnumerator keys = (IEnumerator) RuntimeUtils.GetDictionaryEnumerator( Lookup );
            while ( keys.MoveNext() )
            {
                string key = (string) keys.Current;
                string value = (string) RuntimeUtils.GetItem( Lookup, key );
                if ( ControlUtilities.TextMatches<string, string>( text, value, 153, 'Ó' ) )
                    return key;
            }
            return text;
        }
        /// <summary>
        /// Returns 22 when name matches any of the four strings below, and 19 otherwise.
        /// </summary>
        private static int CountFields ( string name )
        {
            if ( ControlUtilities.TextMatches<string, string>( name, ResourceLoader.DecryptString( 5, name, 4, 813306583 ), 936, 'Ϣ' )
                || ControlUtilities.TextMatches<string, string>( name, StringFactory.GetString( 8, 766307389, null ), 232, '¢' )
                || ControlUtilities.TextMatches<string, string>( name, ResourceLookup.GetString( 1476010677, null, 2 ), 701, '˷' )
                || ControlUtilities.TextMatches<string, string>( name, ResourceLookup.GetString( 1476011913, null, 5 ), 638, 'ȴ' ) )
                return 22;
            return 19;
        }
        /// <summary>
        /// Both forms are always built. Each formats the date with its own format string and
        /// culture, then combines the result with a further string. Dates in year 2050 or later get
        /// longForm, and earlier years get shortForm.
        /// </summary>
        public static string FormatDate ( DateTime date )
        {
            string shortForm = ContentMessage.CombinePaths<string, string>(
                date.ToString( ArrayHelper.GetString( 1387975580, 31, 7 ), (IFormatProvider) nsoftware.ZenviRio.UIBinder.GetCulture( 219, 217 ) ),
                ResourceLoader.DecryptString( 7, null, 31, 813306895 ), 897, 'Φ' );
            string longForm = ContentMessage.CombinePaths<string, string>(
                date.ToString( PacketSerializer.LookupString( '\u000B', 5, 60406466, 15 ), (IFormatProvider) nsoftware.ZenviRio.UIBinder.GetCulture( 544, 546 ) ),
                ResourceLoader.DecryptString( 7, null, 20, 813306895 ), 585, 'ɮ' );
            if ( MessageBase.GetYear( ref date, 558, 'ɑ' ) >= 2050 )
                return longForm;
            return shortForm;
        }

        /// <summary>
        /// The public record is discarded when BuildString measures as 0 or less. The private
        /// record is discarded when HasEntry is false. BuildRsaParameters then returns null if both
        /// were discarded.
        /// </summary>
        public static object ExportKeyPair(Session session)
        {
            IExtendedEntry privateKey = (IExtendedEntry)session.GetRecord();
            ICommittable publicKey = (ICommittable)session.GetChildRecord();
            if (!(ParameterKeyImporter.MeasureText<string>(session.BuildString(), 'ʦ', 691) > 0))
                publicKey = null;
            if (!session.HasEntry())
                privateKey = null;
            return BuildRsaParameters(privateKey, publicKey);
        }
        /// <summary>
        /// Returns a boxed RSAParameters. The public key supplies Modulus and Exponent. When a
        /// private key is present, its Modulus overwrites the public one. Exponent is replaced only
        /// when the private key also implements ITransferJob, which adds the P, Q, DP, DQ and
        /// InverseQ fields. Otherwise any Exponent set from the public key is kept.
        /// </summary>
        public static object BuildRsaParameters ( IExtendedEntry privateKey, ICommittable publicKey )
        {
            if ( privateKey == null && publicKey == null ) return null;
            RSAParameters parameters = new RSAParameters();
            if ( publicKey != null )
            {
                parameters.Modulus = ReadKeyBytes( publicKey.Reset() );
                parameters.Exponent = ReadKeyBytes( publicKey.Commit() );
            }
            if ( privateKey != null )
            {
                parameters.Modulus = ReadKeyBytes( privateKey.Reset() );
                parameters.D = ReadKeyBytes( privateKey.Rollback() );
                ITransferJob crtKey = privateKey as ITransferJob;
                if ( crtKey != null )
                {
                    parameters.Exponent = ReadKeyBytes( crtKey.Begin() );
                    parameters.P = ReadKeyBytes( crtKey.End() );
                    parameters.Q = ReadKeyBytes( crtKey.Pause() );
                    parameters.DP = ReadKeyBytes( crtKey.Resume() );
                    parameters.DQ = ReadKeyBytes( crtKey.Cancel() );
                    parameters.InverseQ = ReadKeyBytes( crtKey.Finish() );
                }
            }
            return parameters;
        }
        /// <summary>
        /// Applies the same presence checks as ExportKeyPair to the record-sink and record-source
        /// views of the session, then passes both to ConvertToDsa.
        /// </summary>
        public static object ExportKeyBlob(Session session)
        {
            IRecordSink privateKey = (IRecordSink)session.GetRecord();
            IRecordSource publicKey = (IRecordSource)session.GetChildRecord();
            if (!(ParameterKeyImporter.MeasureText<string>(session.BuildString(), '͗', 834) > 0))
                publicKey = null;
            if (!session.HasEntry())
                privateKey = null;
            return ConvertToDsa(privateKey, publicKey);
        }
    }
}
