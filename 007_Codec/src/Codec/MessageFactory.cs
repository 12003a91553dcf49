/*
 * Wraps request arguments in objects that hold big-number values and can turn them into DER-style
 * byte structures. ResolveToken accepts a ChainedPair and wraps its two values in a BinaryEncoder.
 * ResolveHandle accepts a ForwardingNode and builds a SequenceEncoder when the node is also an
 * ExtendedNode, or an EmptyEncoder otherwise. Each wrapper copies its values out of the argument
 * once, in its constructor, and returns them through accessors that its Equals compares against
 * another object of the same interface. Any other argument type ends in a thrown Exception, and
 * each type's static constructor runs EnsureInitialized before the type is first used.
 */
using System;
using System.ComponentModel;

namespace Codec
{
    internal sealed class MessageFactory : LoaderBase
    {
        /// <summary>
        /// The parameterless form passes null as the name to LoaderBase.
        /// </summary>
        internal MessageFactory()
            : base(null)
        {
        }

        internal MessageFactory(string name)
            : base(name)
        {
        }

        public override IEntryInfo ResolveToken(IRequestArgs args)
        {
            IEntryInfo entryInfo;
            // Only a ChainedPair is accepted; any other IRequestArgs, and null (for which the is
            // test is false), goes to the throw.
            if (args is ChainedPair)
            {
                entryInfo = new BinaryEncoder((ChainedPair)args);
            }
            else
            {
                throw new Exception(ErrorFormatter.Ⴅ(null, 915544025, 0));
            }
            return entryInfo;
        }

        public override Handle ResolveHandle(IRequestArgs args)
        {
            Handle handle;
            // A null argument also fails this test and goes to the throw.
            if (args is ForwardingNode)
            {
                // ExtendedNode is tested only inside the ForwardingNode branch. An ExtendedNode
                // that is not also a ForwardingNode is rejected, and one that is gets the
                // eight-value SequenceEncoder rather than the two-value EmptyEncoder.
                if (args is ExtendedNode)
                {
                    handle = new SequenceEncoder((ExtendedNode)args);
                }
                else
                {
                    handle = new EmptyEncoder((ForwardingNode)args);
                }
            }
            else
            {
                throw new Exception(ErrorFormatter.Ⴅ(null, 915544030, 7));
            }
            return handle;
        }

        static MessageFactory()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        /// <summary>
        /// The constraint lets any CancelEventArgs subtype be passed without a cast, and its Cancel
        /// flag is set to the given value.
        /// </summary>
        internal static void SetCancel<T>(T args, bool cancel, int key1, int key2) where T : CancelEventArgs
        {
            args.Cancel = cancel;
        }

        /// <summary>
        /// Holds the two values of a ChainedPair: GetFirst is returned by Node() and GetSecond by
        /// Successor().
        /// </summary>
        private sealed class BinaryEncoder : ISuccessorNode, IEntryInfo, IByteSource, INodeProvider
        {
            private BigNumber firstValue;

            /// <summary>
            /// The second value is kept in the holder's Context. The as cast in the constructor
            /// leaves it null when GetSecond yields something that is not a BigNumber.
            /// </summary>
            private TextFileWriter.ContextHolder context;

            internal BinaryEncoder(ChainedPair pair)
            {
                this.context = new TextFileWriter.ContextHolder();
                this.firstValue = null;
                this.context.Context = null;
                this.firstValue = pair.GetFirst();
                this.context.Context = pair.GetSecond() as BigNumber;
            }

            public BigNumber Successor()
            {
                return this.context.Context;
            }

            public BigNumber Node()
            {
                return this.firstValue;
            }

            public byte[] ToBytes()
            {
                // Three passes, each with a fresh cursor. The first builds an algorithm identifier
                // from an OID followed by NULL. The second builds the inner group of values. The
                // third builds the outer group around both.
                ByteCursor cursor = new ByteCursor();
                cursor.WriteOid(ErrorFormatter.Ⴅ(null, 915542728, 0));
                cursor.WriteNull();
                byte[] algorithm = cursor.ToByteArray();
                cursor = new ByteCursor();
                // Tag 2 is the ASN.1 INTEGER tag. Node comes first, then Successor, and swapping
                // them changes the encoding.
                cursor.WriteOctetString(this.firstValue.ႥႳ(), 2);
                cursor.WriteOctetString(this.context.Context.ႥႳ(), 2);
                cursor.BeginSequence();
                byte[] encoded = cursor.ToByteArray();
                // A BIT STRING's content starts with a byte giving the number of unused bits in
                // its last byte. The inner bytes are whole bytes, so that count is 0. For example,
                // 10 encoded bytes give an 11-byte array with index 0 set to 0 and the data at
                // indexes 1 to 10.
                byte[] bitString = new byte[encoded.Length + 1];
                Array.Copy(encoded, 0, bitString, 1, encoded.Length);
                bitString[0] = 0;
                cursor = new ByteCursor();
                // Tag 48 (0x30) is SEQUENCE and tag 3 is BIT STRING. The outer SEQUENCE of an
                // algorithm identifier and a BIT STRING has the shape of an X.509
                // SubjectPublicKeyInfo.
                cursor.WriteOctetString(algorithm, 48);
                cursor.WriteOctetString(bitString, 3);
                cursor.BeginSequence();
                return cursor.ToByteArray();
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Matches any ISuccessorNode, not only a BinaryEncoder, when both Node() and
            /// Successor() agree under ItemProcessor.ValuesEqual. Successor is compared only once
            /// Node matches, and null or any other type gives false.
            /// </summary>
            public override bool Equals(object obj)
            {
                bool result;
                if (obj is ISuccessorNode)
                {
                    ISuccessorNode other = (ISuccessorNode)obj;
                    if (ItemProcessor.ValuesEqual<object, object>(other.Node(), this.firstValue, 765, '\u02F5'))
                    {
                        result = ItemProcessor.ValuesEqual<object, object>(other.Successor(), this.context.Context, 289, '\u0129');
                        return result;
                    }
                }
                result = false;
                return result;
            }

            static BinaryEncoder()
            {
                nsoftware.ZenviRio.EditUser.EnsureInitialized();
            }
        }

        /// <summary>
        /// Holds two values of a ForwardingNode: GetHead is returned by Node() and GetTail by
        /// Root(). The tail sits in the context holder and is null when it is not a BigNumber.
        /// </summary>
        private sealed class EmptyEncoder : IRootNode, Handle, IByteSource, INodeProvider
        {
            private BigNumber head;

            private TextFileWriter.ContextHolder context;

            internal EmptyEncoder(ForwardingNode node)
            {
                this.context = new TextFileWriter.ContextHolder();
                this.head = null;
                this.context.Context = null;
                this.head = node.GetHead();
                this.context.Context = node.GetTail() as BigNumber;
            }

            public BigNumber Root()
            {
                return this.context.Context;
            }

            public BigNumber Node()
            {
                return this.head;
            }

            public byte[] ToBytes()
            {
                return null;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Matches any IRootNode whose Node() and Root() both agree, checked in that order.
            /// Null or any other type gives false.
            /// </summary>
            public override bool Equals(object obj)
            {
                bool result;
                if (obj is IRootNode)
                {
                    IRootNode other = (IRootNode)obj;
                    if (ItemProcessor.ValuesEqual<object, object>(other.Node(), this.head, 1012, '\u03FC'))
                    {
                        result = ItemProcessor.ValuesEqual<object, object>(other.Root(), this.context.Context, 408, '\u0190');
                        return result;
                    }
                }
                result = false;
                return result;
            }

            static EmptyEncoder()
            {
                nsoftware.ZenviRio.EditUser.EnsureInitialized();
            }
        }

        /// <summary>
        /// Holds all eight values of an ExtendedNode. Right, suffix and record tail are stored in
        /// the record's Ⴐ, Ⴓ and Ⴃ, and each becomes null when the node's value is not a BigNumber.
        /// </summary>
        private sealed class SequenceEncoder : INode, IRootNode, Handle, IByteSource, INodeProvider
        {
            private BigNumber head;

            private BigNumber tail;

            private BigNumber left;

            private BigNumber label;

            private BigNumber secondValue;

            private BlobHeaderReader.Record record;

            internal SequenceEncoder(ExtendedNode node)
            {
                this.head = null;
                this.tail = null;
                this.left = null;
                this.record.Ⴐ = null;
                this.label = null;
                this.secondValue = null;
                this.record.Ⴓ = null;
                this.record.Ⴃ = null;
                this.head = node.GetHead();
                this.tail = node.GetTail();
                this.left = node.GetLeft();
                this.record.Ⴐ = node.GetRight() as BigNumber;
                this.label = node.GetLabel();
                this.secondValue = node.GetSecondValue();
                this.record.Ⴓ = node.GetSuffix() as BigNumber;
                this.record.Ⴃ = node.GetRecordTail() as BigNumber;
            }

            /// <summary>
            /// The accessor names do not line up with the node's getters. The mapping to keep is
            /// Parent→GetLeft, Previous→GetRight, Next→GetLabel, First→GetSecondValue,
            /// Last→GetSuffix, Owner→GetRecordTail, Root→GetTail and Node→GetHead.
            /// </summary>
            public BigNumber Parent()
            {
                return this.left;
            }

            public BigNumber Previous()
            {
                return this.record.Ⴐ;
            }

            public BigNumber Next()
            {
                return this.label;
            }

            public BigNumber First()
            {
                return this.secondValue;
            }

            public BigNumber Last()
            {
                return this.record.Ⴓ;
            }

            public BigNumber Owner()
            {
                return this.record.Ⴃ;
            }

            public BigNumber Root()
            {
                return this.tail;
            }

            public BigNumber Node()
            {
                return this.head;
            }

            public byte[] ToBytes()
            {
                ByteCursor cursor = new ByteCursor();
                cursor.WriteOid(ErrorFormatter.Ⴅ(null, 915542732, 4));
                cursor.WriteNull();
                byte[] algorithm = cursor.ToByteArray();
                cursor = new ByteCursor();
                // An INTEGER 0 comes first, then the eight values under tag 2 in the order head,
                // left, tail, right, label, second value, suffix and record tail. Reordering these
                // writes changes the structure the bytes describe.
                cursor.WriteInteger(0);
                cursor.WriteOctetString(this.head.ႥႳ(), 2);
                cursor.WriteOctetString(this.left.ႥႳ(), 2);
                cursor.WriteOctetString(this.tail.ႥႳ(), 2);
                cursor.WriteOctetString(this.record.Ⴐ.ႥႳ(), 2);
                cursor.WriteOctetString(this.label.ႥႳ(), 2);
                cursor.WriteOctetString(this.secondValue.ႥႳ(), 2);
                cursor.WriteOctetString(this.record.Ⴓ.ႥႳ(), 2);
                cursor.WriteOctetString(this.record.Ⴃ.ႥႳ(), 2);
                cursor.BeginSequence();
                byte[] keyData = cursor.ToByteArray();
                cursor = new ByteCursor();
                // The outer group holds another INTEGER 0, the algorithm identifier under tag 48
                // (SEQUENCE) and the inner bytes under tag 4 (OCTET STRING). This is the shape of
                // a PKCS #8 PrivateKeyInfo.
                cursor.WriteInteger(0);
                cursor.WriteOctetString(algorithm, 48);
                cursor.WriteOctetString(keyData, 4);
                cursor.BeginSequence();
                return cursor.ToByteArray();
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Accepts any INode and compares head, left, tail, right, label and second value in
            /// turn, stopping at the first mismatch. Only then are suffix and record tail compared,
            /// using the values' own Equals rather than ItemProcessor.ValuesEqual.
            /// </summary>
            public override bool Equals(object obj)
            {
                bool result;
                if (obj is INode)
                {
                    INode other = (INode)obj;
                    if (ItemProcessor.ValuesEqual<object, object>(other.Node(), this.head, 1008, '\u03F8'))
                    {
                        if (ItemProcessor.ValuesEqual<object, object>(other.Parent(), this.left, 216, '\u00D0'))
                        {
                            if (ItemProcessor.ValuesEqual<object, object>(other.Root(), this.tail, 381, '\u0175'))
                            {
                                if (ItemProcessor.ValuesEqual<object, object>(other.Previous(), this.record.Ⴐ, 21, '\u001D'))
                                {
                                    if (ItemProcessor.ValuesEqual<object, object>(other.Next(), this.label, 166, '\u00AE'))
                                    {
                                        if (ItemProcessor.ValuesEqual<object, object>(other.First(), this.secondValue, 807, '\u032F'))
                                        {
                                            result = (other.Last().Equals(this.record.Ⴓ) && other.Owner().Equals(this.record.Ⴃ));
                                            return result;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                result = false;
                return result;
            }

            static SequenceEncoder()
            {
                nsoftware.ZenviRio.EditUser.EnsureInitialized();
            }
        }
    }
}
