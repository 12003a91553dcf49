/*
 * Parses one key-length-value element from a byte array: a key byte, then a length that is given
 * directly, given as up to four following big-endian bytes, or left open, and then the value
 * bytes. DecodeChunk runs ReadSequence for the header, then ValidateKey if enabled, then ReadBlock
 * and ReadTrailer. Progress is kept in the instance flags, so a call that runs out of bytes
 * returns its position and a later call can go on. CreateResult and GetBytes turn Payload back
 * into bytes through a BufferReader, using Window as the key.
 */
namespace Ciphers
{
    using System;
    using System.Security.Principal;
    using System.Windows.Forms;

    
    internal class ByteDecoder
    {
        
        /// <summary>
        /// Expected key byte for ValidateKey and the key handed to WriteByteBlock when re-encoding;
        /// CodePointDecoder overwrites it with the key just read.
        /// </summary>
        internal int Window = 5;
        
        internal byte[] Payload = new byte[0];
        
        internal bool AllowExtension = true;
        
        internal bool IsActive = true;
        
        internal bool ShouldFlush;
        
        internal bool IsFinished;
        
        /// <summary>
        /// Holds the header length in bytes (key, length byte and any extra length bytes), not an
        /// offset into the buffer.
        /// </summary>
        internal int SavedPosition = 0;
        
        internal int KeyByte = 0;
        
        internal int ChunkLength = 0;
        
        /// <summary>
        /// Set when the length byte is exactly 0x80, so no length is given; ReadBlock then throws,
        /// and ReadTrailer looks for two zero bytes after the value.
        /// </summary>
        internal bool LastByteZero = false;
        
        internal bool IsHeaderStarted = false;
        
        internal bool IsComplete = false;
        
        public void SetWindow(int e)
        {
            this.Window = e;
        }
        
        public void SetAllowExtension(bool e)
        {
            this.AllowExtension = e;
        }
        
        public void SetActive(bool e)
        {
            this.IsActive = e;
        }
        
        public bool GetActive()
        {
            bool active = this.IsActive;
            return active;
        }
        
        public virtual void WritePayload(BufferReader e)
        {
            e.WriteByteBlock(this.Payload, this.Window);
        }
        
        public void Decode(byte[] e)
        {
            // Starts at offset 0 and throws if the buffer did not hold a whole element, since this
            // method keeps no position to resume from.
            this.DecodeChunk(e, 0);
            if (!this.IsComplete)
            {
                throw new CacheException(447, ResourceStrings.Ⴄ(1595532414, null, 6));
            }
        }
        
        public virtual int DecodeChunk(byte[] e, int p)
        {
            if (this.IsComplete)
            {
                return p;
            }
            if (!this.IsHeaderStarted)
            {
                p = this.ReadSequence(e, p);
                if (!this.IsHeaderStarted)
                {
                    return p;
                }
                // A header with length 0, such as 04 00, finishes at once: Payload stays empty,
                // ValidateKey is skipped and OnCompleted is not called.
                if (!this.LastByteZero && this.ChunkLength == 0)
                {
                    this.IsComplete = true;
                    return p;
                }
            }
            // With AllowExtension false any key byte passes; CodePointDecoder relies on this and
            // adopts the key afterwards.
            if (this.AllowExtension)
            {
                this.ValidateKey();
            }
            p = this.ReadBlock(e, p);
            if (this.IsComplete)
            {
                this.OnCompleted();
            }
            return p;
        }
        
        protected internal virtual int ReadBlock(byte[] e, int p)
        {
            if (this.LastByteZero)
            {
                throw new CacheException(702, BufferReader.DecodeTableString(1935162449, 7, null));
            }
            // Consumes nothing until all ChunkLength value bytes are present; e.g. p 2 and
            // ChunkLength 3 need e.Length of at least 5.
            if (!this.IsHeaderStarted || p + this.ChunkLength > e.Length)
            {
                return p;
            }
            this.Payload = ControlNames.Ⴐ(e, p, this.ChunkLength);
            p += this.ChunkLength;
            this.IsComplete = true;
            p = this.ReadTrailer(e, p);
            return p;
        }
        
        protected internal virtual void OnCompleted()
        {
        }
        
        public int ReadSequence(byte[] e, int p)
        {
            int headerLength;
            int lengthByte;
            // With fewer than two bytes left it returns p unchanged and leaves every field as it
            // was.
            if (e.Length - p < 2)
            {
                return p;
            }
            this.KeyByte = this.ReadByte(e, p++);
            headerLength = 1;
            // A key byte whose low five bits are all set is rejected, not read as a longer key.
            if ((this.KeyByte & 31) == 31)
            {
                throw new CacheException(305, ErrorMessages.Ⴐ(8, 4, 434739864));
            }
            lengthByte = this.ReadByte(e, p++);
            headerLength++;
            // Bit 0x20 is ignored, so key 00 or 20 with length 00 or 20 marks the end;
            // IsHeaderStarted stays false, so DecodeChunk returns right after.
            this.IsComplete = (this.KeyByte & -33) == 0 && (lengthByte & -33) == 0;
            if (this.IsComplete)
            {
                return p;
            }
            if ((lengthByte & 128) <= 0)
            {
                this.ChunkLength = lengthByte;
            }
            else
            {
                // Clearing the top bit gives the number of length bytes that follow; 0x82 gives 2.
                lengthByte = (byte)(lengthByte & -129);
                this.LastByteZero = lengthByte == 0;
                if (this.LastByteZero)
                {
                    this.IsHeaderStarted = true;
                    return p;
                }
                if (lengthByte > 4)
                {
                    throw new CacheException(446, MessageFormatter.Ⴓ(p, '\u009D', 400650558, 5));
                }
                this.ChunkLength = 0;
                if (p + lengthByte > e.Length)
                {
                    // Steps back past the key and length bytes so a retry starts at the element
                    // again once more data arrives; KeyByte has already been overwritten.
                    return p - 2;
                }
                for (int i = 0; i < lengthByte; i++)
                {
                    // Big-endian build-up: 82 01 00 gives ChunkLength 256 and a header length of
                    // 4.
                    this.ChunkLength = this.ChunkLength << 8 | this.ReadByte(e, p++);
                    headerLength++;
                }
            }
            this.IsHeaderStarted = true;
            this.SavedPosition = headerLength;
            return p;
        }
        
        protected internal int ReadByte(byte[] e, int p)
        {
            int value;
            // Masks the byte to the range 0 to 255.
            value = e[p] & 0xFF;
            return value;
        }
        
        public byte[] GetBytes()
        {
            Array buffer = this.CreateResult().Buffer;
            return (byte[])buffer;
        }
        
        public ControlUtils CreateResult()
        {
            BufferReader reader = new BufferReader();
            this.WritePayload(reader);
            // The as cast gives null when the frame is not a ControlUtils.
            object frame = reader.ReadFrame();
            return frame as ControlUtils;
        }
        
        protected internal void ValidateKey()
        {
            // Compares with bit 0x20 ignored, so with Window 5 a key of 0x05 or 0x25 passes, while
            // 0x04 throws with both values in the message.
            if ((this.KeyByte & -33) == (this.Window & -33))
            {
                return;
            }
            object[] args = new object[]
            {
                MessageFormatter.Ⴓ(5, '\\', 400650541, 0),
                this.Window,
                BufferReader.DecodeTableString(1935162542, 5, null),
                this.KeyByte
            };
            throw new CacheException(222, PlatformInfo.Ⴗ(args, 395, 440));
        }
        
        public void CaptureKeyState()
        {
            this.Window = this.KeyByte;
        }
        
        public int ReadTrailer(byte[] e, int p)
        {
            if (this.LastByteZero)
            {
                // Needs two bytes at p and p+1; if they are not there it returns p without marking
                // the element complete.
                if (p + 1 >= e.Length)
                {
                    return p;
                }
                if (this.ReadByte(e, p) != 0 || this.ReadByte(e, p + 1) != 0)
                {
                    throw new CacheException(446, MessageFormatter.Ⴓ(11, 'x', 400650556, 7));
                }
                p += 2;
            }
            this.IsComplete = true;
            return p;
        }
        
        [System.Security.SecuritySafeCritical]
        internal static void UndoImpersonation<T0>(T0 e, short p, char q) where T0 : WindowsImpersonationContext
        {
            e.Undo();
        }
        
        [System.Security.SecuritySafeCritical]
        internal static int FindLastIndex<T0>(T0 e, char[] p, short q, char r) where T0 : class
        {
            // e must really be a string; returns the last index of any char in p, or -1 if none
            // occurs.
            return ((string)(object)e).LastIndexOfAny(p);
        }
        
        [System.Security.SecuritySafeCritical]
        internal static void SetAutoSizeMode<T0>(T0 e, DataGridViewAutoSizeColumnsMode p, short q, short r) where T0 : DataGridView
        {
            e.AutoSizeColumnsMode = p;
        }
    }
}
