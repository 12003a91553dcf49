/*
 * Turns colon-separated text records into typed field lists and back into a single string, and
 * holds the binding types that import key material through a Codec. ParseRecord and BuildKey both
 * work on a ListSerializer of FrameReader children. ParseRecord stores a code in each child with
 * SetLimit, and BuildKey picks a prefix from each child's CurrentNibble. ConfigurableBinding's
 * segment fields must be set before Initialize runs, which fills the Record and Section fields
 * inherited from BindingBase.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Hashing
{
    sealed partial class CryptoHelper
    {
        public static ListSerializer ParseRecord(string text)
        {
            ListSerializer result = new ListSerializer();
            // Each separated piece becomes one FrameReader; nothing here trims the pieces or skips
            // empty ones.
            string[] lines = Transcoder.SplitText(text, ErrorMessages.Get(null, 92633085, 4));
            for (int index = 0; index < lines.Length; index++)
            {
                string line = lines[index];
                int colon = IndexFinder.IndexOf<string>(line, ':', 464, 458);
                // A line must have a colon after its first character (so a name is never empty)
                // and before the bound returned by ComputeKey, or the whole parse fails.
                if (colon <= 0 || colon >= ChunkWriter.ComputeKey<string>(line, 'ĩ', 303))
                {
                    throw new AppException(ByteStringFactory.GetString(null, 3, null, 755722675));
                }
                // The name is lower-cased before the prefix tests, so they are matched against
                // lower-case text.
                string name = TextBuilder.ToLowerText<string>(Transcoder.SafeSubstring(line, 0, colon), 'κ', 999);
                string value = Transcoder.SubstringFrom(line, colon + 1);
                int flags;
                FrameReader field = new FrameReader();
                field.Payload = value;
                // The prefixes are tested in this order and the first match wins, so a name that
                // starts with two of them gets the earlier code.
                if (StreamWrapper.StartsWithText<string, string>(name, ExceptionText.GetString(typeof(Launcher), 4L, 2089787839, 1), 721, 'ʱ'))
                {
                    flags = 1;
                }
                else if (StreamWrapper.StartsWithText<string, string>(name, StringTable.DecodeString(6, null, 730695983), 799, 'Ϳ'))
                {
                    flags = 6;
                }
                else if (StreamWrapper.StartsWithText<string, string>(name, ErrorMessages.Get(null, 92632726, 1), 765, 'ʝ'))
                {
                    flags = 2;
                }
                else if (StreamWrapper.StartsWithText<string, string>(name, CbcCipher.DecodeString(1, '3', 1103845520), 973, 'έ'))
                {
                    flags = 8;
                }
                else if (StreamWrapper.StartsWithText<string, string>(name, BlobReaderBase.GetString(1284320203, 2, text), 765, 'ʝ'))
                {
                    flags = 7;
                }
                else if (StreamWrapper.StartsWithText<string, string>(name, ErrorMessages.Get(null, 92632730, 7), 527, 'ɯ'))
                {
                    // These two recognised prefixes are rejected with the name in the message,
                    // rather than mapped to a code.
                    throw new AppException(NodeListBase.JoinValues<string, string>(name, ErrorMessages.Lookup(null, 1655472562, 5), 844, 888));
                }
                else if (StreamWrapper.StartsWithText<string, string>(name, AlgorithmInitializer.GetString(1728602071, typeof(TypeRegistry.Entry), null, 3), 23, 'w'))
                {
                    throw new AppException(NodeListBase.JoinValues<string, string>(name, ErrorMessages.Lookup(null, 1655472575, 8), 560, 516));
                }
                else
                {
                    // Any name matching no prefix also aborts the parse, so one bad line discards
                    // all lines read before it.
                    throw new AppException(name + ErrorMessages.Lookup(null, 1655472567, 0));
                }
                // Bit 128 is always added to the chosen code, so for example code 6 is stored as
                // 134.
                field.SetLimit(flags | 128);
                result.AddChild(field);
            }
            return result;
        }

        public static string BuildKey(byte[] data)
        {
            ListSerializer list = new ListSerializer();
            // The list is rebuilt from the raw bytes, and its children are then read back in
            // order.
            list.Consume(data);
            string text = CbcCipher.DecodeString(7, 'd', 1103844203);
            for (int index = 0; index < list.GetFinal(); index++)
            {
                FrameReader field = (FrameReader)list.GetChild(index);
                // Fields without a payload add neither a separator nor a prefix.
                if (field.Payload == null)
                {
                    continue;
                }
                // A separator goes in only once text already has content, so none comes before the
                // first field.
                if (ChunkWriter.ComputeKey<string>(text, '̓', 837) > 0)
                {
                    text = NodeListBase.JoinValues<string, string>(text, ErrorMessages.Get(null, 92633081, 0), 97, 85);
                }
                // The prefix depends on CurrentNibble. Values 3 and 5 are refused, and 1 or any
                // value not listed falls back to the same prefix.
                switch (field.CurrentNibble)
                {
                    case 2:
                        text = NodeListBase.JoinValues<string, string>(text, ArgumentHelper.GetString(null, 6, 1027069282), 578, 630);
                        break;
                    case 3:
                    case 5:
                        throw new AppException(NativeHandle.DecodeString(1883258650, null, 1));
                    case 4:
                        text = NodeListBase.JoinValues<string, string>(text, CbcCipher.DecodeString(2, '\u0084', 1103845517), 642, 694);
                        break;
                    case 6:
                        text = NodeListBase.JoinValues<string, string>(text, ErrorMessages.Lookup(null, 1655472519, 2), 699, 655);
                        break;
                    case 7:
                        text = NodeListBase.JoinValues<string, string>(text, StringTable.DecodeString(7, null, 730695976), 80, 100);
                        break;
                    case 8:
                        text = NodeListBase.JoinValues<string, string>(text, AlgorithmInitializer.GetString(1728602095, typeof(CounterRecord), null, 4), 232, 220);
                        break;
                    case 1:
                    default:
                        text = NodeListBase.JoinValues<string, string>(text, AlgorithmInitializer.GetString(1728602086, typeof(CounterTableLayout), null, 6), 665, 685);
                        break;
                }
                // The payload follows its prefix directly, so the result alternates prefix and
                // payload for each kept field.
                text = text + field.Payload;
            }
            return text;
        }
    }

    /// <summary>
    /// Base for bindings that expose an imported key either as a Section or as a Record, plus an
    /// integer Flags value.
    /// </summary>
    abstract class BindingBase
    {
        protected internal OwnerRecord Section = null;
        protected internal Item Record = null;
        protected internal int Flags = 0;

        protected BindingBase()
        {
        }

        [System.Security.SecuritySafeCritical]
        static BindingBase()
        {
            // The type initializer installs the resource hook before any binding is used.
            ControlPropertySetters.HookResourceResolve();
        }

        public abstract int GetCode();

        public OwnerRecord AsSection()
        {
            return Section as OwnerRecord;
        }

        public Item AsItem()
        {
            return Record;
        }

        public int GetFlags()
        {
            return Flags;
        }

        /// <summary>
        /// An empty or null provider falls back to the provider-less GetInstance overload.
        /// </summary>
        protected internal static Codec Create(string name, string provider)
        {
            Codec codec;
            if (provider == null || ChunkWriter.ComputeKey<string>(provider, 'ȝ', 539) <= 0)
            {
                codec = Codec.GetInstance(name);
            }
            else
            {
                codec = Codec.GetInstance(name, provider);
            }
            return codec;
        }

        [System.Security.SecuritySafeCritical]
        internal static void ApplyKeySize<T0>(T0 algorithm, int keySize, char check, short key) where T0 : SymmetricAlgorithm
        {
            // KeySize is only set when key XOR check equals 8; for example check 'A' (65) with key
            // 73 gives 65^73 = 8.
            if ((key ^ check) - 8 == 0)
            {
                algorithm.KeySize = keySize;
            }
        }

        [System.Security.SecuritySafeCritical]
        internal static string[] ReadLines<T0>(T0 textBox, char check, int key) where T0 : TextBoxBase
        {
            string[] lines = null;
            // Lines is only read when key XOR check equals 13, as with check 'A' (65) and key 76.
            // Otherwise the method returns null.
            if ((key ^ check) - 13 == 0)
            {
                lines = textBox.Lines;
            }
            return lines;
        }
    }

    /// <summary>
    /// Holds up to eight segments of key material. Initialize imports them into Record, Section or
    /// both.
    /// </summary>
    abstract class ConfigurableBinding : BindingBase
    {
        protected internal ISegment Modulus = null;
        protected internal ISegment Body = null;
        protected internal ISegment Footer = null;
        protected internal ISegment Prefix = null;
        protected internal ISegment Suffix = null;
        protected internal ISegment Origin = null;
        protected internal ISegment Target = null;
        protected internal ISegment Marker = null;

        protected internal ConfigurableBinding()
        {
            // Derived bindings start with Flags set to 1.
            base.Flags = 1;
        }

        protected internal void Initialize(string provider)
        {
            // Modulus is mandatory. Body without Footer is also refused, so a Body-only binding
            // never reaches the import.
            if (Modulus == null)
            {
                throw new AppException(280, NativeHandle.DecodeString(1883255120, null, 2));
            }
            if (Body != null && Footer == null)
            {
                throw new AppException(280, AlgorithmInitializer.GetString(1728601315, typeof(EncodingProvider.WriterWrapper), null, 6));
            }
            try
            {
                Codec codec = BindingBase.Create(AlgorithmInitializer.GetString(1728600310, typeof(CertificateManager), null, 5), provider);
                if (Body != null)
                {
                    // Modulus with Body gives the Record, which is filled whenever Body is
                    // present.
                    base.Record = codec.ImportPublicKey(new ConnectionPair(Modulus, Body));
                }
                if (Footer != null)
                {
                    // With Footer but any of Body, Prefix or Suffix missing, only Modulus and
                    // Footer are imported into Section.
                    if (Body == null || Prefix == null || Suffix == null)
                    {
                        base.Section = codec.ImportPrivateKey(new EndpointBase(Modulus, Footer));
                    }
                    else
                    {
                        if (Origin == null)
                        {
                            // Missing derived values are filled in and kept in the fields. For
                            // example Footer 103 and Prefix 11 give Origin 103 mod 10 = 3, and
                            // Suffix 13 gives Target 103 mod 12 = 7.
                            Origin = Footer.Mod(Prefix.Subtract(ISegment.One));
                        }
                        if (Target == null)
                        {
                            Target = Footer.Mod(Suffix.Subtract(ISegment.One));
                        }
                        if (this.Marker == null)
                        {
                            this.Marker = Suffix.ModInverse(Prefix);
                        }
                        base.Section = codec.ImportPrivateKey(new RoutedConnection(Modulus, Body, Footer, Prefix, Suffix, Origin, Target, this.Marker));
                    }
                }
            }
            catch (Exception)
            {
                // Any failure during codec lookup, derivation or import is replaced by error 280,
                // and the original exception is not attached.
                throw new AppException(280, ErrorMessages.Get(null, 92632980, 3));
            }
        }

        public override int GetCode()
        {
            // The code is the bit length of Modulus, or 0 before Modulus is set.
            return Modulus != null ? Modulus.BitLength() : 0;
        }
    }
}
