/*
 * Parses child elements in a fixed order. An optional leading element tagged 160 comes first, then
 * six required readers ending with a PacketDecoder, then up to three optional gated elements
 * tagged 161, 162 and 163. Each optional element is found by peeking its tag byte once, and the
 * outcome is kept in fields, so the peek is not repeated on later calls. ReadBody stops and
 * returns the current offset when the data runs out or a required child reports it is not Pending.
 * WriteTo emits the children in the same order and includes the optional ones only when they are
 * marked ready.
 */
namespace Codec
{
    internal sealed class StreamParser : StreamDecoder
    {
        /// <summary>
        /// The optional leading element, read only when the first byte is 160; its NextDecoder is
        /// set in the constructor.
        /// </summary>
        internal ChainedDecoder Buffer = new ChainedDecoder(160);
        internal DefaultSession ChunkReader = new DefaultSession();
        internal ClientChannel HeaderReader = new ClientChannel();
        internal StringDecoder BodyReader = new StringDecoder();
        internal GridCellStage TrailerReader = new GridCellStage();
        internal StringDecoder ValueReader = new StringDecoder();
        internal PacketDecoder Decoder = new PacketDecoder();
        /// <summary>
        /// The gates start not ready, and ReadBody makes each one ready only when its tag byte is
        /// seen at the current offset.
        /// </summary>
        internal MessageDecoder HeaderGate = new MessageDecoder();
        internal MessageDecoder BodyGate = new MessageDecoder();
        internal MessageDecoder TrailerGate = new MessageDecoder();
        /// <summary>
        /// Each Checked flag records that the tag peek for that element is done, so it is not
        /// repeated; versionPresent holds the result of the first peek.
        /// </summary>
        private bool headerTagChecked = false;
        private bool bodyTagChecked = false;
        private bool trailerTagChecked = false;
        private bool versionTagChecked = false;
        private bool versionPresent = false;
        public StreamParser()
        {
            this.Level = 48;
            this.HeaderGate.SetLevel(161);
            this.BodyGate.SetLevel(162);
            this.TrailerGate.SetLevel(163);
            this.HeaderGate.SetReady(false);
            this.BodyGate.SetReady(false);
            this.TrailerGate.SetReady(false);
            this.Buffer.NextDecoder = new HashProvider();
        }
        public override void WriteTo(ByteCursor output)
        {
            ByteCursor encoder = new ByteCursor();
            // ReadBody clears Buffer's Ready when the first byte is not 160, so an absent leading
            // element is not written back.
            if (((StreamDecoder)this.Buffer).Ready)
            {
                this.Buffer.WriteTo(encoder);
            }
            this.ChunkReader.WriteTo(encoder);
            this.HeaderReader.WriteTo(encoder);
            this.BodyReader.WriteTo(encoder);
            this.TrailerReader.WriteTo(encoder);
            this.ValueReader.WriteTo(encoder);
            this.Decoder.WriteTo(encoder);
            encoder.SetTag(this.Level);
            if (this.HeaderGate.GetReady())
            {
                // The level is set again just before each write, so each gate is written with 161,
                // 162 or 163 whatever happened to it since construction.
                this.HeaderGate.SetLevel(161);
                this.HeaderGate.WriteTo(encoder);
            }
            if (this.BodyGate.GetReady())
            {
                this.BodyGate.SetLevel(162);
                this.BodyGate.WriteTo(encoder);
            }
            if (this.TrailerGate.GetReady())
            {
                this.TrailerGate.SetLevel(163);
                this.TrailerGate.WriteTo(encoder);
            }
            output.WriteElement(encoder.BuildEncoded());
        }
        protected internal override int ReadBody(byte[] data, int offset)
        {
            // Empty or fully consumed input returns the offset unchanged before any flag is set,
            // so the leading-tag decision waits until a byte is there.
            if (offset >= data.Length)
            {
                return offset;
            }
            if (!this.versionTagChecked)
            {
                // For example, a first byte of 160 sends the data to Buffer, while any other byte
                // marks Buffer not ready and ChunkReader starts at that same offset.
                this.versionPresent = this.PeekByte(data, offset) == 160;
                if (!this.versionPresent)
                {
                    this.Buffer.SetReady(false);
                }
                this.versionTagChecked = true;
            }
            if (this.versionPresent)
            {
                offset = this.Buffer.ReadHeader(data, offset);
                if (!((StreamDecoder)this.Buffer).Pending)
                {
                    return offset;
                }
            }
            // Each required child must finish (Pending) before the next one runs; otherwise the
            // offset reached so far is returned.
            offset = this.ChunkReader.ReadHeader(data, offset);
            if (!((StreamDecoder)this.ChunkReader).Pending)
            {
                return offset;
            }
            offset = this.HeaderReader.ReadHeader(data, offset);
            if (!((StreamDecoder)this.HeaderReader).Pending)
            {
                return offset;
            }
            offset = this.BodyReader.ReadHeader(data, offset);
            if (!((StreamDecoder)this.BodyReader).Pending)
            {
                return offset;
            }
            offset = this.TrailerReader.ReadHeader(data, offset);
            if (!this.TrailerReader.Pending)
            {
                return offset;
            }
            offset = this.ValueReader.ReadHeader(data, offset);
            if (!((StreamDecoder)this.ValueReader).Pending)
            {
                return offset;
            }
            offset = this.Decoder.ReadHeader(data, offset);
            if (!((StreamDecoder)this.Decoder).Pending)
            {
                return offset;
            }
            if (!this.headerTagChecked)
            {
                // If the input ends right after the required children, the flag stays false, so
                // the tag is peeked later once bytes are available.
                if (offset >= data.Length)
                {
                    return offset;
                }
                this.CheckHeaderTag(data, offset);
            }
            if (this.HeaderGate.GetReady())
            {
                offset = this.HeaderGate.ReadHeader(data, offset);
            }
            if (!this.bodyTagChecked)
            {
                if (offset >= data.Length)
                {
                    return offset;
                }
                // For example, with the header element absent, a 162 at this offset enables the
                // body gate, while a 163 leaves it off and is then picked up by the trailer check
                // at the same offset.
                this.CheckBodyTag(data, offset);
            }
            if (this.BodyGate.GetReady())
            {
                offset = this.BodyGate.ReadHeader(data, offset);
            }
            if (!this.trailerTagChecked)
            {
                if (offset >= data.Length)
                {
                    return offset;
                }
                this.CheckTrailerTag(data, offset);
            }
            if (this.TrailerGate.GetReady())
            {
                offset = this.TrailerGate.ReadHeader(data, offset);
            }
            // The trailer is read only after every optional gate has had its chance.
            offset = this.ReadTrailer(data, offset);
            return offset;
        }
        /// <summary>
        /// Marks the check done whether or not the tag matched, so an absent header element is not
        /// looked for again.
        /// </summary>
        private void CheckHeaderTag(byte[] data, int offset)
        {
            if (this.PeekByte(data, offset) == 161)
            {
                this.HeaderGate.SetReady(true);
            }
            this.headerTagChecked = true;
        }
        private void CheckBodyTag(byte[] data, int offset)
        {
            if (this.PeekByte(data, offset) == 162)
            {
                this.BodyGate.SetReady(true);
            }
            this.bodyTagChecked = true;
        }
        private void CheckTrailerTag(byte[] data, int offset)
        {
            if (this.PeekByte(data, offset) == 163)
            {
                this.TrailerGate.SetReady(true);
            }
            this.trailerTagChecked = true;
        }
        static StreamParser() { nsoftware.ZenviRio.EditUser.EnsureInitialized(); }
        /// <summary>
        /// Returns the SynchronizationContext of the calling thread; the arguments do not affect
        /// the result.
        /// </summary>
        internal static System.Threading.SynchronizationContext GetSyncContext(int key, int salt)
        {
            return System.Threading.SynchronizationContext.Current;
        }
        /// <summary>
        /// Sets SelectedIndex on the given tab control.
        /// </summary>
        internal static void SelectTab<T>(T tabs, int index, int key, int salt) where T : global::System.Windows.Forms.TabControl
        {
            tabs.SelectedIndex = index;
        }
    }
}
