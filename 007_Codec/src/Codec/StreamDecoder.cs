/*
 * Parses one tag-length-value item from a byte buffer. ReadHeader calls ReadChunk for the tag and
 * length, checks the tag against Level, then ReadBody copies the value into Payload and
 * ReadTrailer completes the item. Progress is kept in Finished, Pending and Escaped, so a call
 * that meets too few bytes returns its offset and can be repeated. Subclasses override Reset to
 * interpret Payload and WriteTo to re-encode it.
 */
namespace Codec {
	internal class StreamDecoder {
		internal int Marker;
		/// <summary>
		/// Expected tag, which ValidateState checks and WriteTo writes.
		/// </summary>
		internal int Level = 5;
		internal byte[] Payload = new byte[0];
		internal bool Enabled = true;
		internal bool Ready = true;
		/// <summary>
		/// Header size in bytes, for example 4 for 0x04 0x82 0x01 0x00.
		/// </summary>
		internal int SavedStart = 0;
		internal int Status = 0;
		internal int Length = 0;
		internal bool Escaped = false;
		internal bool Finished = false;
		internal bool Pending = false;

		static StreamDecoder() {
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		public StreamDecoder() {
		}

		public void SetLevel(int level) {
			Level = level;
		}

		public void SetEnabled(bool enabled) {
			Enabled = enabled;
		}

		public void SetReady(bool ready) {
			Ready = ready;
		}

		public bool GetReady() {
			return Ready;
		}

		public virtual void WriteTo(ByteCursor cursor) {
			cursor.WriteOctetString(Payload, Level);
		}

		public void Process(byte[] data) {
			// The whole item must be in data, because a single pass that does not complete it
			// throws.
			ReadHeader(data, 0);
			if (!Pending)
				throw new CodedException(447, CertificateTransform.DecodeString(699238851, null, 15, 4));
		}

		public virtual int ReadHeader(byte[] data, int offset) {
			if (Pending)
				return offset;
			if (!Finished) {
				offset = ReadChunk(data, offset);
				if (!Finished)
					return offset;
				// A zero definite length completes the item with no body, so Reset is not called.
				if (!Escaped && Length == 0) {
					Pending = true;
					return offset;
				}
				if (Enabled)
					ValidateState();
			}
			offset = ReadBody(data, offset);
			// Reset runs only after the item is complete.
			if (Pending)
				Reset();
			return offset;
		}

		protected internal virtual int ReadBody(byte[] data, int offset) {
			if (Escaped)
				throw new CodedException(702, ErrorFormatter.GetString(null, 915543557, 6));
			if (!Finished)
				return offset;
			// Waits until all Length body bytes are present.
			if (offset + Length > data.Length)
				return offset;
			Payload = ByteCopier.Copy(data, offset, Length);
			offset += Length;
			Pending = true;
			return ReadTrailer(data, offset);
		}

		protected internal virtual void Reset() {
		}

		public int ReadChunk(byte[] data, int offset) {
			if (data.Length - offset < 2)
				return offset;
			Status = PeekByte(data, offset++);
			int headerLength = 1;
			if ((Status & 31) == 31)
				throw new CodedException(305, CertificateSaveDialog.GetString(30, 1902180931, 8));
			int lengthByte = PeekByte(data, offset++);
			headerLength++;
			// A tag and length that are both zero, ignoring bit 0x20, mark the end, so Pending is
			// set without Finished.
			Pending = (Status & ~0x20) == 0 && (lengthByte & ~0x20) == 0;
			if (Pending)
				return offset;
			// High bit set: the low seven bits count the length bytes, so 0x82 0x01 0x00 gives
			// 256, and 0x80 gives no length at all.
			if ((lengthByte & 128) > 0) {
				lengthByte &= 127;
				Escaped = lengthByte == 0;
				if (Escaped) {
					Finished = true;
					return offset;
				}
				if (lengthByte > 4)
					throw new CodedException(446, CertificateSaveDialog.GetString(3, 1902180959, 3));
				Length = 0;
				// If the length bytes are not all present, the offset steps back to the tag so the
				// header is read again.
				if (offset + lengthByte > data.Length)
					return offset - 2;
				for (int i = 0; i < lengthByte; i++) {
					Length = Length << 8 | PeekByte(data, offset++);
					headerLength++;
				}
			} else {
				Length = lengthByte;
			}
			Finished = true;
			SavedStart = headerLength;
			return offset;
		}

		protected internal int PeekByte(byte[] data, int offset) {
			return data[offset] & 255;
		}

		public byte[] GetBytes() {
			return GetResult().buffer as byte[];
		}

		public ControlHelper GetResult() {
			ByteCursor cursor = new ByteCursor();
			WriteTo(cursor);
			return cursor.BuildEncoded();
		}

		protected internal void ValidateState() {
			if ((Status & ~0x20) != (Level & ~0x20)) {
				object[] parts = new object[] {
					ErrorText.GetString(null, 6, '\u0018', 1841367715),
					Level,
					ErrorFormatter.GetString(null, 915543575, 3),
					Status
				};
				throw new CodedException(222, nsoftware.ZenviRio.EditUser.JoinParts(parts, '\u035D', '\u0343'));
			}
		}

		public void CopyStatus() {
			Level = Status;
		}

		public int ReadTrailer(byte[] data, int offset) {
			if (!Escaped) {
				Pending = true;
				return offset;
			}
			// An item with no given length must end in two zero bytes.
			if (offset + 1 >= data.Length)
				return offset;
			if (PeekByte(data, offset) != 0 || PeekByte(data, offset + 1) != 0)
				throw new CodedException(446, CertificateSaveDialog.GetString(0, 1902180955, 7));
			offset += 2;
			Pending = true;
			return offset;
		}
	}
}
