/*
 * Decodes a container whose contents are a run of child decoders, each made by a subclass's
 * CreateChild. ReadLength passes input to the last unfinished child or a new one. Each finished
 * child's size goes into a running total, and the container is marked Dirty when that total
 * reaches Needed or two zero bytes end it.
 */
namespace Codec
{
    using System;

    internal abstract class ContainerNode : ChunkDecoder
    {
        /// <summary>
        /// Child decoders in read or add order; ReadLength only ever resumes the last one.
        /// </summary>
        internal RecordList children;
        private int readLength;

        public ContainerNode()
        {
            this.readLength = 0;
            this.children = new RecordList();
            base.Mark = 49;
        }

        public abstract override void WriteTo(BerStream writer);

        protected internal abstract ChunkDecoder CreateChild();

        public void AddChild(ChunkDecoder element)
        {
            this.children.Add(element);
        }

        public int GetChildCount()
        {
            return this.children.Count;
        }

        public ChunkDecoder GetChild(int i)
        {
            ChunkDecoder element = (ChunkDecoder) this.children[i];
            return element;
        }

        protected internal override int ReadLength(byte[] data, int offset)
        {
            if (!this.Dirty)
            {
                ChunkDecoder element;
                int count = this.children.Count;
                // A new child is needed when there are none yet or the last one is already
                // finished (Dirty).
                bool lastFinished = count <= 0 || this.GetChild(count - 1).Dirty;
                if (lastFinished)
                {
                    element = this.CreateChild();
                    this.children.Add(element);
                }
                else
                {
                    element = this.GetChild(count - 1);
                }
                element.SetAccepting(false);
                offset = element.ReadChunk(data, offset);
                if (element.Dirty)
                {
                    element.SyncMark();
                    // A finished child's full size, Consumed plus Needed, is credited to this
                    // container. For example, with Needed 10, two children of 2+3 bytes raise
                    // readLength to 5 and then 10, which marks the container finished.
                    offset = this.ReadChunk(element.Consumed + element.Needed, data, offset);
                }
            }
            return offset;
        }

        protected internal int ReadChunk(int length, byte[] data, int offset)
        {
            this.readLength += length;
            if (this.readLength < this.Needed)
            {
                // While the total is still short, the container can end early: when IsEmpty holds
                // and at least two bytes remain at offset, a pair of zero bytes finishes it and
                // both bytes are skipped.
                if (this.IsEmpty && data.Length > offset + 1)
                {
                    bool endOfContents = this.ReadByte(data, offset) == 0 && this.ReadByte(data, offset + 1) == 0;
                    if (endOfContents)
                    {
                        this.Dirty = true;
                        offset += 2;
                    }
                }
            }
            else
            {
                this.Dirty = true;
            }
            return offset;
        }

        internal static bool IsSameHandle(IntPtr first, IntPtr second, short key, short check)
        {
            return first != second;
        }
    }
}
