/*
 * Turns connection objects into key holders that store big-number values and can compare or export
 * them. CreateResult accepts only a ConnectionPair and returns a two-value holder. CreateSource
 * accepts an EndpointBase: a RoutedConnection gives an eight-value holder, and any other endpoint
 * gives a two-value holder. Any other input type throws. The pair and routed holders export their
 * values as nested DER structures: an algorithm identifier followed by the encoded integers.
 */
namespace Hashing
{
    using System;

    internal sealed class KeyBuilder : ProviderBase
    {
        /// <summary>
        /// Passes null to the base constructor, where the string overload passes its argument on.
        /// </summary>
        internal KeyBuilder() : base(null)
        {
        }

        internal KeyBuilder(string e) : base(e)
        {
        }

        /// <summary>
        /// A null argument fails the type test as well, so it reaches the throw rather than a cast.
        /// </summary>
        public override IKeyPair CreateResult(ConnectionBase e)
        {
            if (e is ConnectionPair)
            {
                return new PairKeySource((ConnectionPair) e);
            }
            throw new Exception(DecodedStrings.Get(null, 2, null, 755723480));
        }

        /// <summary>
        /// The RoutedConnection test sits inside the EndpointBase test, so a RoutedConnection
        /// reaches FullKeySource only when it is also an EndpointBase.
        /// </summary>
        public override IKeySet CreateSource(ConnectionBase e)
        {
            if (e is EndpointBase)
            {
                if (e is RoutedConnection)
                {
                    return new FullKeySource((RoutedConnection) e);
                }
                return new SingleKeySource((EndpointBase) e);
            }
            throw new Exception(DecodedStrings.Get(null, 7, null, 755723485));
        }

        /// <summary>
        /// Runs once, before the first use of KeyBuilder, so the hook is in place before any
        /// factory call.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        static KeyBuilder()
        {
            ControlPropertySetters.HookResourceResolve();
        }

        /// <summary>
        /// Fills the buffer only when seed XOR key equals 63; otherwise the buffer is left as it
        /// was. For example, seed 0 and key 63 give 0 ^ 63 - 63 = 0, so GetBytes runs.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal static void FillWithRandom<T0>(T0 generator, byte[] buffer, short seed, int key) where T0: System.Security.Cryptography.RandomNumberGenerator
        {
            if (((seed ^ key) - 63) == 0)
            {
                generator.GetBytes(buffer);
            }
        }

        /// <summary>
        /// Returns the parsed text only when key XOR seed equals 121, and returns 7 in every other
        /// case. For example, seed '\0' and key 121 take the parse branch. The text must be a
        /// string or the cast throws, and int.Parse throws on text it cannot read.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal static int ParseCount<T0>(T0 text, System.Globalization.NumberStyles styles, char seed, short key) where T0: class
        {
            int result;
            if (((key ^ seed) - 121) == 0)
            {
                result = int.Parse((string) (object) text, styles);
            }
            else
            {
                result = 7;
            }
            return result;
        }

        /// <summary>
        /// Holds the two values of a ConnectionPair in a Snapshot: the primary value in Key and the
        /// secondary value in Value.
        /// </summary>
        private sealed class PairKeySource : IBufferedStream, IKeyPair, IBufferHolder, ISyncable
        {
            private AlgorithmInitializer.Snapshot state;

            internal PairKeySource(ConnectionPair e)
            {
                this.state = new AlgorithmInitializer.Snapshot();
                this.state.Key = null;
                this.state.Value = null;
                // The `as` casts leave a slot null when the connection returns something other
                // than a BigNumber.
                object primary = e.GetPrimary();
                this.state.Key = primary as BigNumber;
                object secondary = e.GetSecondary();
                this.state.Value = secondary as BigNumber;
            }

            public BigNumber GetSecondKey()
            {
                return this.state.Value;
            }

            public BigNumber GetStateKey()
            {
                return this.state.Key;
            }

            /// <summary>
            /// Encodes the algorithm identifier as an OID and a NULL, then a sequence of the two
            /// integers. That sequence goes into a bit string, and both parts are wrapped in an
            /// outer sequence. Both stored values must be non-null, or ToByteArray fails on the
            /// null one.
            /// </summary>
            public byte[] ExportBytes()
            {
                DerCodec codec = new DerCodec();
                codec.WriteOid(DecodedStrings.Get(null, 2, null, 755724129));
                codec.WriteNull();
                byte[] algorithm = (byte[]) codec.ReadPayload();
                codec = new DerCodec();
                codec.WriteByteArray(this.state.Key.ToByteArray(), 2);
                codec.WriteByteArray(this.state.Value.ToByteArray(), 2);
                codec.WriteSequenceTag();
                byte[] key = (byte[]) codec.ReadPayload();
                // Makes the bit string one byte longer than the encoded key, so the key can be
                // copied in after a leading byte.
                byte[] bitString = new byte[key.Length + 1];
                NetworkInterop.CopyBytes<Array, Array>(key, 0, bitString, 1, key.Length, 'ķ', 'ř');
                // The leading zero is the unused-bits count of a DER BIT STRING, so every bit of
                // the key counts.
                bitString[0] = 0;
                codec = new DerCodec();
                // The second argument is the DER tag: 48 is a constructed SEQUENCE, 3 is a BIT
                // STRING and 2 is an INTEGER.
                codec.WriteByteArray(algorithm, 48);
                codec.WriteByteArray(bitString, 3);
                codec.WriteSequenceTag();
                return (byte[]) codec.ReadPayload();
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Matches any IBufferedStream, not just another PairKeySource. It compares the state
            /// keys first, then the second keys, and stops at the first mismatch.
            /// </summary>
            public override bool Equals(object e)
            {
                if (!(e is IBufferedStream))
                {
                    return false;
                }
                ISyncable other = (IBufferedStream) e;
                if (!RecordWriter2.AreEqual<object, object>(((IBufferedStream) other).GetStateKey(), this.state.Key, 531, 593))
                {
                    return false;
                }
                return RecordWriter2.AreEqual<object, object>(((IBufferedStream) other).GetSecondKey(), this.state.Value, 907, 969);
            }

            [System.Security.SecuritySafeCritical]
            static PairKeySource()
            {
                ControlPropertySetters.HookResourceResolve();
            }
        }

        /// <summary>
        /// Holds the endpoint's local value in a ResetTable.Holder and its remote value in
        /// primaryKey.
        /// </summary>
        private sealed class SingleKeySource : IDuplexStream, IKeySet, IBufferHolder, ISyncable
        {
            private BigNumber primaryKey;
            private ResetTable.Holder state;

            internal SingleKeySource(EndpointBase e)
            {
                this.state = new ResetTable.Holder();
                this.state.Item = null;
                this.primaryKey = null;
                object local = e.GetLocal();
                this.state.Item = local as BigNumber;
                // This value is stored without a cast, unlike the local value, which becomes null
                // if it is not a BigNumber.
                this.primaryKey = e.GetRemote();
            }

            public BigNumber GetPrimaryKey()
            {
                return this.primaryKey;
            }

            public BigNumber GetStateKey()
            {
                return (this.state.Item as BigNumber);
            }

            public byte[] ExportBytes()
            {
                return null;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Matches any IDuplexStream. It compares the state key first, then the primary key.
            /// </summary>
            public override bool Equals(object e)
            {
                if (!(e is IDuplexStream))
                {
                    return false;
                }
                IBufferHolder other = (IDuplexStream) e;
                if (!RecordWriter2.AreEqual<object, object>(((IDuplexStream) other).GetStateKey(), this.state.Item, 404, 470))
                {
                    return false;
                }
                return RecordWriter2.AreEqual<object, object>(((IDuplexStream) other).GetPrimaryKey(), this.primaryKey, 248, 186);
            }

            [System.Security.SecuritySafeCritical]
            static SingleKeySource()
            {
                ControlPropertySetters.HookResourceResolve();
            }
        }

        /// <summary>
        /// Holds eight values from a RoutedConnection: six in its own fields and three in a
        /// BlobReaderBase.Fields slot, whose Key, First and Second take the local, tertiary and
        /// fallback values.
        /// </summary>
        private sealed class FullKeySource : IFullStream, IDuplexStream, IKeySet, IBufferHolder, ISyncable
        {
            private BigNumber primaryKey;
            private BigNumber secondKey;
            private BigNumber thirdKey;
            private BigNumber fourthKey;
            private BigNumber fifthKey;
            private BlobReaderBase.Fields state;

            internal FullKeySource(RoutedConnection e)
            {
                this.state = new BlobReaderBase.Fields();
                this.state.Key = null;
                this.primaryKey = null;
                this.secondKey = null;
                this.thirdKey = null;
                this.fourthKey = null;
                this.fifthKey = null;
                this.state.First = null;
                this.state.Second = null;
                object local = e.GetLocal();
                this.state.Key = local as BigNumber;
                this.primaryKey = e.GetRemote();
                this.secondKey = e.GetPairTarget();
                this.thirdKey = e.GetInboundEndpoint();
                this.fourthKey = e.GetOutboundEndpoint();
                this.fifthKey = e.GetProxyEndpoint();
                object tertiary = e.GetTertiaryEndpoint();
                // A hard cast, so a tertiary value that is not a BigNumber throws
                // InvalidCastException. The local and fallback values instead become null.
                this.state.First = (BigNumber) tertiary;
                object fallback = e.GetFallbackEndpoint();
                this.state.Second = fallback as BigNumber;
            }

            public BigNumber GetSecondKey()
            {
                return this.secondKey;
            }

            public BigNumber GetThirdKey()
            {
                return this.thirdKey;
            }

            public BigNumber GetFourthKey()
            {
                return this.fourthKey;
            }

            public BigNumber GetFifthKey()
            {
                return this.fifthKey;
            }

            public BigNumber GetStateFirst()
            {
                return (this.state.First as BigNumber);
            }

            public BigNumber GetStateSecond()
            {
                return (this.state.Second as BigNumber);
            }

            public BigNumber GetPrimaryKey()
            {
                return this.primaryKey;
            }

            public BigNumber GetStateKey()
            {
                return this.state.Key;
            }

            /// <summary>
            /// Writes the integers in a fixed order: state key, second, primary, third, fourth,
            /// fifth, state First, state Second. The second key comes before the primary key.
            /// Reordering these calls changes the exported layout, so they must stay matched with
            /// whatever reads the bytes. Every value must be non-null.
            /// </summary>
            public byte[] ExportBytes()
            {
                DerCodec codec = new DerCodec();
                codec.WriteOid(DecodedStrings.Get(null, 2, null, 755724129));
                codec.WriteNull();
                byte[] algorithm = (byte[]) codec.ReadPayload();
                codec = new DerCodec();
                // The inner sequence starts with an integer 0, ahead of the eight values.
                codec.WriteInt(0);
                codec.WriteByteArray(this.state.Key.ToByteArray(), 2);
                codec.WriteByteArray(this.secondKey.ToByteArray(), 2);
                codec.WriteByteArray(this.primaryKey.ToByteArray(), 2);
                codec.WriteByteArray(this.thirdKey.ToByteArray(), 2);
                codec.WriteByteArray(this.fourthKey.ToByteArray(), 2);
                codec.WriteByteArray(this.fifthKey.ToByteArray(), 2);
                codec.WriteByteArray(this.state.First.ToByteArray(), 2);
                codec.WriteByteArray(this.state.Second.ToByteArray(), 2);
                codec.WriteSequenceTag();
                byte[] key = (byte[]) codec.ReadPayload();
                codec = new DerCodec();
                // The outer sequence also starts with 0, then the algorithm sequence, then the
                // inner encoding under tag 4, a DER OCTET STRING.
                codec.WriteInt(0);
                codec.WriteByteArray(algorithm, 48);
                codec.WriteByteArray(key, 4);
                codec.WriteSequenceTag();
                return (byte[]) codec.ReadPayload();
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Matches any IFullStream. It checks the values in the same order as ExportBytes and
            /// returns false at the first difference.
            /// </summary>
            public override bool Equals(object e)
            {
                if (!(e is IFullStream))
                {
                    return false;
                }
                IDuplexStream other = (IFullStream) e;
                if (!RecordWriter2.AreEqual<object, object>(((IFullStream) other).GetStateKey(), this.state.Key, 95, 29))
                {
                    return false;
                }
                if (!RecordWriter2.AreEqual<object, object>(((IFullStream) other).GetSecondKey(), this.secondKey, 13, 79))
                {
                    return false;
                }
                if (!RecordWriter2.AreEqual<object, object>(((IFullStream) other).GetPrimaryKey(), this.primaryKey, 134, 196))
                {
                    return false;
                }
                if (!RecordWriter2.AreEqual<object, object>(((IFullStream) other).GetThirdKey(), this.thirdKey, 583, 517))
                {
                    return false;
                }
                if (!RecordWriter2.AreEqual<object, object>(((IFullStream) other).GetFourthKey(), this.fourthKey, 501, 439))
                {
                    return false;
                }
                if (!RecordWriter2.AreEqual<object, object>(((IFullStream) other).GetFifthKey(), this.fifthKey, 1012, 950))
                {
                    return false;
                }
                // Unlike the earlier checks, the last two call Equals on the other instance's
                // value instead of going through RecordWriter2.AreEqual.
                if (!((IFullStream) other).GetStateFirst().Equals((object) this.state.First))
                {
                    return false;
                }
                return ((IFullStream) other).GetStateSecond().Equals((object) this.state.Second);
            }

            [System.Security.SecuritySafeCritical]
            static FullKeySource()
            {
                ControlPropertySetters.HookResourceResolve();
            }
        }
    }
}
