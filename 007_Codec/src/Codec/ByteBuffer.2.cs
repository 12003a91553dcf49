/*
 * Growable byte buffer with one shared cursor, Position, used for both reading and writing, while
 * Length counts the valid bytes. Integers go through the ChunkAccessor created in the constructor
 * as 4-byte chunks, and byte arrays are framed by a 4-byte length prefix
 * (ReadByteArray/WriteRange). The data constructors load the array through Write, which leaves
 * Position at 0, so reading starts at the first byte. Every read first calls EnsureAvailable,
 * which throws ProtocolException when too few bytes remain.
 */
namespace Codec
{
	internal sealed class ByteBuffer
	{
		/// <summary>
		/// Backing array; after growth it can be longer than Length, which is why ToArray slices it
		/// down.
		/// </summary>
		protected internal byte[] Data = ManagedResource.EmptyBytes;

		/// <summary>
		/// Count of valid bytes; reads are bounded by Length - Position.
		/// </summary>
		protected internal int Length = 0;

		protected internal ChunkAccessor Encoder = null;

		protected internal int Position = 0;

		public string ReadString()
		{
			// Reads a length-prefixed byte array and converts it with CodecHelper.BytesToString.
			return CodecHelper.BytesToString(ReadByteArray()) as string;
		}

		internal ByteBuffer()
		{
			// Every constructor chains here, so Encoder is set before ReadLong or WriteNumber
			// runs.
			Encoder = CreateWriter();
		}

		internal ByteBuffer(byte[] data, int offset, int count) : this()
		{
			Write(data, offset, count);
		}

		internal ByteBuffer(byte[] data) : this(data, 0, data.Length)
		{
		}

		static ByteBuffer()
		{
			Bootstrap.Ⴗ();
		}

		public int GetLength()
		{
			return Length;
		}

		protected internal ChunkAccessor CreateWriter()
		{
			return new DirectChunkAccessor() as ChunkAccessor;
		}

		public int ReadInt32()
		{
			return (int)ReadLong(4);
		}

		public byte[] ReadByteArray()
		{
			return ReadBytes(ReadInt32());
		}

		public byte[] ReadBitBytes()
		{
			// The prefix counts bits, rounded up to whole bytes: 9 bits gives (9 + 7) / 8 = 2
			// bytes, and 0 gives 0.
			return ReadBytes((ReadInt32() + 7) / 8);
		}

		public void SetBuffer(byte[] e)
		{
			Data = e;
			Length = e.Length;
		}

		public void Write(byte[] e, int p, int @as)
		{
			// Replaces the contents instead of appending: a whole array is adopted as is, a
			// sub-range goes through SliceChecked, and Position is not moved.
			if (p != 0 || @as != e.Length)
			{
				SetBuffer(CodecHelper.SliceChecked(e, p, @as));
			}
			else
			{
				SetBuffer(e);
			}
		}

		public void CopyTo(int start, int count, byte[] target, int targetOffset)
		{
			count = DataTypeTwo.Ⴀ(Length - start, count, 479, 'Ə');
			count = DataTypeTwo.Ⴀ(target.Length - targetOffset, count, 498, 'Ƣ');
			ArrayCopier.Ⴍ(Data, start, target, targetOffset, count);
		}

		public byte[] ToArray()
		{
			// When Length equals the array size, the backing array itself is returned, not a copy.
			if (Length != Data.Length)
			{
				return CodecHelper.SliceChecked(Data, 0, Length);
			}
			return Data;
		}

		public void WriteSpan(byte[] e, int p, int @as)
		{
			// Grows before copying, then advances both Position and Length by the count written.
			EnsureCapacity(@as);
			ArrayCopier.Ⴍ(e, p, Data, Position, @as);
			Position += @as;
			Length += @as;
		}

		public byte[] ReadBytes(int e)
		{
			EnsureAvailable(e);
			byte[] result = new byte[e];
			ReadRaw(result, 0, e);
			return result;
		}

		public long ReadLong(int e)
		{
			EnsureAvailable(e);
			long result = Encoder.ReadChunk(Data, Position, e);
			Position += e;
			return result;
		}

		protected internal void EnsureCapacity(int e)
		{
			// num is the shortfall past the current array: with Data 10 long, Position 8 and e 4,
			// num is 2 and the new array is 12 long.
			int num = Position + e - Data.Length;
			if (num <= 0)
			{
				return;
			}
			byte[] grown = new byte[Data.Length + num];
			ArrayCopier.Ⴍ(Data, 0, grown, 0, Position);
			Data = grown;
		}

		public int ReadRaw(byte[] e, int p, int @as)
		{
			// Returns the count actually moved, which can be smaller than requested near the end
			// of the data.
			@as = DataTypeTwo.Ⴀ(Length - Position, @as, 968, 'Θ');
			ArrayCopier.Ⴍ(Data, Position, e, p, @as);
			Position += @as;
			return @as;
		}

		public void WriteInt32(int e)
		{
			WriteNumber((long)e, 4);
		}

		private void WriteNumber(long e, int p)
		{
			EnsureCapacity(p);
			Encoder.WriteChunk(e, Data, Position, p);
			Position += p;
			Length += p;
		}

		public void WriteBytes(byte[] e)
		{
			WriteRange(e, 0, e.Length);
		}

		public void WriteRange(byte[] e, int p, int @as)
		{
			// Reserves room for the 4-byte prefix and the payload together before writing either.
			EnsureCapacity(@as + 4);
			WriteInt32(@as);
			WriteSpan(e, p, @as);
		}

		protected internal void EnsureAvailable(int e)
		{
			// Rejects negative counts and counts past the remaining bytes, so a corrupt length
			// prefix throws instead of allocating.
			if (e < 0 || e > Length - Position)
			{
				throw new ProtocolException(0, ByteArrayStream.Ⴀ(1654762796, null, 2));
			}
		}
	}
}
