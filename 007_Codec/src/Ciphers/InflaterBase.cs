/*
 * Decodes one tag-length-value element from a byte array and can write it back out. ReadBlock runs
 * ReadHeader for the tag and length, checks the tag against Count when Ready is set, then ReadCopy
 * copies the value bytes into Window and sets IsDone. Once IsDone is set, Reset lets subclasses
 * decode Window. When input is short, methods return the position unchanged so a later call can
 * resume.
 */
namespace Ciphers {
	internal class InflaterBase {
		/// <summary>
		/// Expected tag: CheckState compares it to the tag read, ignoring bit 0x20, and WriteTo
		/// passes it to the writer.
		/// </summary>
		internal int Count = 5;

		internal byte[] Window = new byte[0];

		internal bool Marker;

		internal bool Flag;

		internal bool Ready = true;

		internal bool Active = true;

		internal int SavedPosition = 0;

		internal int Current = 0;

		internal int Length = 0;

		internal bool InBlock = false;

		internal bool Finished = false;

		internal bool IsDone = false;

		public void SetCount(int e) {
			Count = e;
		}

		public void SetReady(bool e) {
			Ready = e;
		}

		public void SetActive(bool e) {
			Active = e;
		}

		public bool IsActive() {
			bool e = Active;
			return e;
		}

		public virtual void WriteTo(BlockReader e) {
			e.WriteBlock(Window, Count);
		}

		/// <summary>
		/// Parses from offset zero and throws unless a whole element was present.
		/// </summary>
		public void Process(byte[] e) {
			ReadBlock(e, 0);
			if (!IsDone) {
				throw new DecodeException(447, StringDecoder2.DecodeString(5, 3, 711962367));
			}
		}

		public virtual int ReadBlock(byte[] e, int p) {
			if (IsDone) {
				return p;
			}
			p = ReadHeader(e, p);
			if (!Finished) {
				return p;
			}
			if (!InBlock && Length == 0) {
				this.IsDone = true;
				return p;
			}
			if (Ready) {
				this.CheckState();
			}
			p = ReadCopy(e, p);
			if (this.IsDone) {
				this.Reset();
			}
			return p;
		}

		protected internal virtual int ReadCopy(byte[] e, int p) {
			if (InBlock) {
				throw new DecodeException(702, Sha224Algorithm.DecodeStringWithKey(2L, 4, 882166021, p));
			}
			if (!Finished) {
				return p;
			}
			// Waits until the whole value has arrived, and Window is left unchanged until then.
			if (p + Length > e.Length) {
				return p;
			}
			Window = BufferCopier.CopyRange(e, p, Length);
			p += Length;
			this.IsDone = true;
			p = ReadLength(e, p);
			return p;
		}

		protected internal virtual void Reset() {
		}

		public int ReadHeader(byte[] e, int p) {
			if (e.Length - p < 2) {
				return p;
			}
			Current = ReadByte(e, p++);
			int result = 1;
			// A tag byte whose five low bits are all set is rejected.
			if ((Current & 31) == 31) {
				throw new DecodeException(305, StringDecoder.DecryptString(1856255674, 8L, 0, null));
			}
			int length = ReadByte(e, p++);
			result++;
			// Masking with -33 clears bit 0x20, so two zero header bytes, or bytes with only that
			// bit set, mark the end and nothing follows.
			this.IsDone = (Current & -33) == 0 && (length & -33) == 0;
			if (this.IsDone) {
				return p;
			}
			// Short form: the byte itself is the length, 0 to 127. SavedPosition records the two
			// header bytes.
			if ((length & 128) <= 0) {
				Length = length;
				Finished = true;
				SavedPosition = result;
				return p;
			}
			// Long form: the low seven bits count the length bytes that follow. Zero means an
			// open-ended block closed by two zero bytes, which ReadLength checks.
			length = (byte)(length & -129);
			InBlock = length == 0;
			if (InBlock) {
				Finished = true;
				return p;
			}
			if (length > 4) {
				throw new DecodeException(446, StringDecoder.DecryptString(1856255621, 13L, 4, null));
			}
			Length = 0;
			// Not enough bytes yet, so p is rewound to the header start and a retry rereads it.
			if (p + length > e.Length) {
				return p - 2;
			}
			// Big-endian accumulation: 0x82 0x01 0x00 gives two length bytes and a Length of 256.
			for (int num = 0; num < length; num++) {
				Length = (Length << 8) | ReadByte(e, p++);
				result++;
			}
			Finished = true;
			SavedPosition = result;
			return p;
		}

		protected internal int ReadByte(byte[] e, int p) {
			return e[p] & 0xFF;
		}

		public byte[] GetBytes() {
			return BuildResult().Payload as byte[];
		}

		public PayloadBlock BuildResult() {
			BlockReader reader = new BlockReader();
			this.WriteTo(reader);
			return (PayloadBlock)reader.Finish();
		}

		protected internal void CheckState() {
			if ((Current & -33) != (Count & -33)) {
				throw new DecodeException(222, ConversionHelper.ConcatToString(new object[4] {
					ErrorFormatter.DecodeString(1038538792, null, null, 0),
					Count,
					Sha224Algorithm.DecodeStringWithKey(9L, 6, 882166008, 15),
					Current
				}, 315, 366));
			}
		}

		public void SaveState() {
			Count = Current;
		}

		public int ReadLength(byte[] e, int p) {
			if (!InBlock) {
				this.IsDone = true;
				return p;
			}
			if (p + 1 >= e.Length) {
				return p;
			}
			if (ReadByte(e, p) != 0 || ReadByte(e, p + 1) != 0) {
				throw new DecodeException(446, StringDecoder.DecryptString(1856255620, 0L, 5, null));
			}
			p += 2;
			this.IsDone = true;
			return p;
		}
	}
}
