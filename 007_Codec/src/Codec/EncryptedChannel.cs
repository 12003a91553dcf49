/*
 * Parses a BER-encoded key blob into the ChannelBase fields and then hands it to Initialize. It
 * reads the version and the three parameter integers, in an algorithm sequence or inline, and then
 * the key integers, which may be wrapped in an octet string. One trailing integer means only
 * PrimaryKey is present. Two integers mean DerivedKey followed by PrimaryKey.
 */
using System;

namespace Codec
{
    internal sealed class EncryptedChannel : ChannelBase
    {
        internal EncryptedChannel(byte[] e, string p)
        {
            try
            {
                BerStream reader = new BerStream(e);
                // The parameters come from the outer stream unless an algorithm sequence is found.
                // In that case they are read from its nested contents.
                BerStream parameters = reader;
                int version;
                try
                {
                    reader.TrimBuffer();
                    version = reader.ReadBase128();
                }
                catch (Exception)
                {
                    string text = (string)ListHandle.GetText(24, 415822036, 5, typeof(MatchCursor));
                    throw new ProtocolException(280, text);
                }
                byte[] contents = reader.ReadContents();
                // Tag bit 0x10 marks a SEQUENCE. Its contents are an algorithm identifier: an OID,
                // then a parameter sequence whose first element becomes SecretKey.
                bool isSequence = (reader.ReadTag() & 16) == 16;
                if (isSequence)
                {
                    BerStream algorithm = new BerStream(contents);
                    algorithm.ReadOid();
                    parameters = new BerStream(algorithm.ReadContents());
                    contents = parameters.ReadContents();
                }
                // The first parameter must carry the INTEGER bit, 0x02. The two elements after it
                // are then read as SessionKey and NonceKey.
                bool isInteger = (parameters.ReadTag() & 2) == 2;
                if (!isInteger)
                {
                    string text2 = (string)nsoftware.ZenviRio.UIBinder.GetText(1397095639, typeof(DialogHelper), 4);
                    throw new ProtocolException(280, text2);
                }
                this.SecretKey = new DataSection(1, (byte[])contents);
                this.SessionKey = new DataSection(1, parameters.ReadContents());
                this.NonceKey = new DataSection(1, parameters.ReadContents());
                contents = reader.ReadContents();
                // Tag bit 0x04 marks an OCTET STRING around the key integers. The reader is
                // replaced with one over its contents, and the outer stream is not read further.
                bool isOctetString = (reader.ReadTag() & 4) == 4;
                if (isOctetString)
                {
                    reader = new BerStream(contents);
                    contents = reader.ReadContents();
                }
                bool isKeyInteger = (reader.ReadTag() & 2) == 2;
                if (!isKeyInteger)
                {
                    string text3 = (string)nsoftware.ZenviRio.UIBinder.GetText(1397095643, typeof(CertificateSource), 8);
                    throw new ProtocolException(280, text3);
                }
                // If data remains after the first key integer, that integer is DerivedKey and the
                // next one is PrimaryKey. If nothing remains, the lone integer is PrimaryKey, and
                // Initialize derives DerivedKey from it.
                bool isLast = !reader.HasContent();
                if (!isLast)
                {
                    this.DerivedKey = new DataSection(1, (byte[])contents);
                    contents = reader.ReadContents();
                    bool isNextInteger = (reader.ReadTag() & 2) == 2;
                    if (!isNextInteger)
                    {
                        string text4 = (string)nsoftware.ZenviRio.UIBinder.GetText(1397095635, typeof(ValueMath), 0);
                        throw new ProtocolException(280, text4);
                    }
                }
                this.PrimaryKey = new DataSection(1, (byte[])contents);
            }
            catch (Exception)
            {
                string text5 = (string)ListHandle.GetText(14, 415822041, 8, typeof(SessionSource));
                throw new ProtocolException(280, text5);
            }
            // Initialize runs outside the try block, so its own ProtocolExceptions reach the
            // caller unchanged.
            this.Initialize(p);
        }

        internal sealed class ConnectionState
        {
            internal int Count;

            internal ByteTable Session;

            internal ConnectionState()
            {
            }
        }
    }
}
