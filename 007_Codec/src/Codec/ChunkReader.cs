/*
 * Reads one tagged value from a byte array, either handing its payload bytes to an IDataEvents
 * sink or collecting them into the inherited Buffer. Its ReadLength override is called repeatedly
 * with the same array and a position. It resumes through the inherited IsEmpty, Pending, Dirty,
 * Current and Needed state, and through Consumed2 when streaming. WriteTo writes an empty header
 * tagged Mark | 32 when nothing was collected, and defers to the base class otherwise.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using nsoftware.core;

namespace Codec
{
    internal sealed class ChunkReader : KeyBlobWriter
    {
        public ChunkReader()
        {
            // Default tag used by WriteTo and by the base class.
            base.Mark = 4;
        }

        public ChunkReader(IDataEvents e) : this()
        {
            // With a sink attached, payload is streamed out rather than stored in Buffer.
            // Consumed2 counts bytes already delivered across calls.
            this.DataEvents = e;
            this.Consumed2 = 0;
        }

        public override void WriteTo(BerStream e)
        {
            // An empty Buffer cannot go through the base writer, so only a header with the 32 bit
            // added to Mark is emitted.
            if (base.Buffer.Length == 0)
            {
                BerStream stream = new BerStream();
                stream.SetOpen(false);
                stream.SetTag(base.Mark | 32);
                e.WriteHeader(stream.ReadEncodedValue());
                return;
            }
            base.WriteTo(e);
        }

        protected internal override int ReadLength(byte[] e, int p)
        {
            // The first pass reads one nested value header at p. IsEmpty is then set so that later
            // calls take the paths below.
            if (!IsEmpty)
            {
                base.Pending = false;
                int start = this.ReadValue(e, p);
                IsEmpty = true;
                if (Dirty)
                {
                    p = this.ReadTag(e, p);
                    return p;
                }
                // The nested header is not complete yet, so the unchanged p tells the caller to
                // come back with more bytes.
                if (!base.Pending)
                {
                    return p;
                }
                // The payload is skipped unless it is non-empty and lies wholly inside e.
                if (Current <= 0 || start + Needed > e.Length)
                {
                    return p;
                }
                if (DataEvents != null)
                {
                    DataEvents.FireData(e, start, Needed);
                }
                else
                {
                    // Appends by reallocating: for example, 5 stored bytes plus a Needed of 3
                    // gives a new 8-byte Buffer with the old bytes first.
                    byte[] array = (byte[])CodecHelper.CopyOrEmpty(Buffer);
                    Buffer = new byte[array.Length + Needed];
                    ArrayCopier.Copy(array, 0, Buffer, 0, array.Length);
                    ArrayCopier.Copy(e, start, Buffer, array.Length, Needed);
                }
                p = start + Needed;
                p = this.ReadTag(e, p);
                return p;
            }

            // The header is known, but the payload is not fully present, so it is streamed in
            // pieces. Without a sink, nothing is consumed.
            if (!base.Pending || p + Needed > e.Length)
            {
                if (!base.Pending || DataEvents == null)
                {
                    return p;
                }
                // The piece is bounded by the bytes still owed (Needed - Consumed2) and the bytes
                // left in e. Once the total reaches Needed, the trailing tag is read.
                int count = DataTypeTwo.Min(Needed - Consumed2, e.Length - p, 601, 'ȉ');
                DataEvents.FireData(e, p, count);
                p += count;
                Consumed2 += count;
                if (Consumed2 >= Needed)
                {
                    p = this.ReadTag(e, p);
                }
                return p;
            }

            // Without the 32 bit, the payload is one contiguous block of Needed bytes.
            if ((Current & 32) != 32)
            {
                if (DataEvents != null)
                {
                    DataEvents.FireData(e, p, Needed);
                }
                else
                {
                    Buffer = CodecHelper.SliceChecked(e, p, Needed);
                }
                p += Needed;
                p = this.ReadTag(e, p);
                return p;
            }

            // With the 32 bit, the payload holds nested values up to end, and each one's bytes are
            // appended or fired in turn.
            int end = p + Needed;
            do
            {
                base.Pending = false;
                int start = this.ReadValue(e, p);
                if (Dirty || start > end)
                {
                    break;
                }
                // An inner header is cut off, so Pending is restored and p is returned so that the
                // loop can resume from it.
                if (!base.Pending)
                {
                    base.Pending = true;
                    return p;
                }
                if (Current <= 0 || start + Needed > e.Length)
                {
                    break;
                }
                if (DataEvents != null)
                {
                    DataEvents.FireData(e, start, Needed);
                }
                else
                {
                    byte[] array = (byte[])CodecHelper.CopyOrEmpty(Buffer);
                    Buffer = new byte[array.Length + Needed];
                    ArrayCopier.Copy(array, 0, Buffer, 0, array.Length);
                    ArrayCopier.Copy(e, start, Buffer, array.Length, Needed);
                }
                p = start + Needed;
            }
            while (!Dirty && p < end);
            // The value is treated as finished, and end is returned even if the loop broke early.
            Dirty = true;
            return end;
        }

        internal static short ReadInt16At(IntPtr e, int p, char a, int b)
        {
            // Only e and p are used.
            return Marshal.ReadInt16(e, p);
        }

        internal static SynchronizationContext CurrentContext(short e, char p)
        {
            // Both parameters are ignored.
            return SynchronizationContext.Current;
        }

        internal IDataEvents DataEvents = null;

        internal int Consumed2 = 0;
    }
}
