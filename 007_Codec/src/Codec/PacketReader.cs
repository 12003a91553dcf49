/*
 * Decodes a tagged container whose Decoder reads an identifier, after which a reader chosen by
 * that identifier consumes the content inside Window. ReadLength is called again with more input
 * until Decoder reports Dirty. The end of the content is then decided from the lengths when
 * IsEmpty is false, or from a two-zero-byte marker when it is true, and either case clears
 * Window's finished flag. Readers are built with the sink's IDataEvents so that decoded data flows
 * to the same listener, and WriteTo re-encodes Decoder and, if finished, Window under tag Mark.
 */
using System;
using System.Collections;
using nsoftware.core;

namespace Codec
{
    internal sealed class PacketReader : ChunkDecoder
    {
        public PacketReader()
        {
            this.eventSink = new MessageBase.EventSink();
            this.Decoder = new CertificateKeyReader();
            this.Window = new StreamCodec(160);
            // Tag written by WriteTo and checked by the base class.
            base.Mark = 48;
        }

        public PacketReader(IDataEvents e) : this()
        {
            this.eventSink.Events = (e as IDataEvents);
            // Only the sink receives e; Decoder and Window stay as the default constructor built
            // them.
            base.Mark = 48;
        }

        public override void WriteTo(BerStream e)
        {
            BerStream stream = new BerStream();
            this.Decoder.WriteTo(stream);
            // Window's content is written only while it reports finished.
            if (this.Window.IsFinished())
            {
                this.Window.WriteTo(stream);
            }
            stream.SetTag(base.Mark);
            e.WriteHeader(stream.ReadEncodedValue());
        }

        protected internal override int ReadLength(byte[] e, int p)
        {
            p = this.Decoder.ReadChunk(e, p);
            // The identifier is still incomplete, so p is returned for a retry with more data.
            if (!this.Decoder.Dirty)
            {
                return p;
            }
            // Consumed and Needed of the inner reader: when together they reach this value's own
            // Needed, nothing is left for Window.
            int total = this.Decoder.Consumed + this.Decoder.Needed;
            if (!IsEmpty)
            {
                if (total >= Needed)
                {
                    this.Window.SetFinished(false);
                }
            }
            else
            {
                // Two bytes are needed to test for the zero pair, so the method waits for them.
                if (p + 1 >= e.Length)
                {
                    return p;
                }
                if ((this.ReadByte(e, p) == 0) && (this.ReadByte(e, p + 1) == 0))
                {
                    this.Window.SetFinished(false);
                }
            }
            if (this.Window.IsFinished())
            {
                // The identifier picks a content reader. Any value not matched by the five lookups
                // throws ProtocolException naming the identifier.
                if (StringComparer.AreEqual<string, string>(this.Decoder.Identifier, nsoftware.ZenviRio.UIBinder.GetString(1397096239, typeof(BindingKey), 5), 14, 2))
                {
                    p = this.Window.DecodeWith(e, p, new BufferedCodec(this.eventSink.Events));
                }
                else if (StringComparer.AreEqual<string, string>(this.Decoder.Identifier, Labels2.GetString(null, 806254242, 6, null), 73, 69))
                {
                    p = this.Window.DecodeWith(e, p, new ParseContext(this.eventSink.Events));
                }
                else if (StringComparer.AreEqual<string, string>(this.Decoder.Identifier, FormatTable.GetString(typeof(HeaderKind), 732809666, 3, 'ù'), 267, 263))
                {
                    p = this.Window.DecodeWith(e, p, new ChunkReader(this.eventSink.Events));
                }
                else if (StringComparer.AreEqual<string, string>(this.Decoder.Identifier, Labels2.GetString(null, 806254883, 6, null), 995, 1007))
                {
                    p = this.Window.DecodeWith(e, p, new SpanReader(this.eventSink.Events));
                }
                else if (StringComparer.AreEqual<string, string>(this.Decoder.Identifier, Resources.GetString(1631143499, null, 0), 793, 789))
                {
                    p = this.Window.DecodeWith(e, p, new CertificateInfo());
                }
                else
                {
                    throw new ProtocolException(224, Formatter2.Concat<string, string>(Config.GetString(1542654685, null, 1, typeof(ExtendedCryptoPacketCodec)), this.Decoder.Identifier, 476, 414));
                }
            }
            // The trailing tag is read once Window is no longer finished or reports Dirty.
            if (!this.Window.IsFinished() || this.Window.Dirty)
            {
                p = this.ReadTag(e, p);
            }
            return p;
        }

        internal static int FindIndex<T0, T1>(T1 e, T0 p, char a, char b) where T1 : ArrayList
        {
            // Only e and p are used; the result is ArrayList.IndexOf, so -1 when p is absent.
            return e.IndexOf((object)p);
        }

        internal CertificateKeyReader Decoder;

        internal StreamCodec Window;

        private MessageBase.EventSink eventSink;

        internal sealed class Counters
        {
            internal long[] Values;

            internal Counters()
            {
            }
        }
    }
}
