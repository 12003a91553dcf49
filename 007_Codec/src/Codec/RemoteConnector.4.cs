/*
 * Keeps a growable byte array with a single cursor, Position, which reads and writes share, and a
 * Length that counts the bytes written. Writes grow the array through EnsureCapacity and advance
 * both Position and Length. Reads check or bound their count against Length - Position and advance
 * only Position. Integers are turned into bytes and back by a ValueCodec, here a LongCodec that
 * hands the work to ByteEncoder. Arrays are stored as a 4-byte count followed by the bytes, and
 * ReadByteArray and ReadString read that layout back.
 */
using System;

namespace Codec
{
	internal sealed class BinaryBuffer
	{
		/// <summary>
		/// Data starts as CertManagerBase.Ⴐ, but Length and Position start at 0, so none of its
		/// bytes count as content until written.
		/// </summary>
		protected internal byte[] Data = CertManagerBase.Ⴐ;
		protected internal int Length = 0;
		protected internal ValueCodec Codec = null;
		/// <summary>
		/// A buffer built from existing bytes starts reading at 0, and any write lands at wherever
		/// reading has reached.
		/// </summary>
		protected internal int Position = 0;

		internal BinaryBuffer()
		{
			Codec = this.CreateCodec();
		}

		internal BinaryBuffer(byte[] buffer, int offset, int count)
			: this()
		{
			this.Initialize(buffer, offset, count);
		}

		internal BinaryBuffer(byte[] buffer)
			: this(buffer, 0, buffer.Length)
		{
		}

		/// <summary>
		/// WriteNumber and ReadNumber both go through the codec made here, so replacing it changes
		/// the byte layout of every integer.
		/// </summary>
		protected internal ValueCodec CreateCodec()
		{
			return new LongCodec();
		}

		public void SetData(byte[] buffer)
		{
			Data = buffer;
			Length = buffer.Length;
		}

		public void Initialize(byte[] buffer, int offset, int count)
		{
			// A whole array is stored as is, so writes that fit inside it change the caller's
			// array. Any other slice goes through ByteEncoder.Ⴍ instead.
			if (offset == 0 && count == buffer.Length)
			{
				this.SetData(buffer);
			}
			else
			{
				this.SetData(ByteEncoder.Ⴍ(buffer, offset, count));
			}
		}

		public int GetLength()
		{
			return Length;
		}

		public void CopyTo(int start, int count, byte[] destination, int destinationOffset)
		{
			// Each ComputeMinimum call gets the bytes available (first in this buffer after start,
			// then in destination after destinationOffset) together with the count, and its result
			// replaces count.
			count = BlockCipherTransform.ComputeMinimum(this.Length - start, count, 398, 'Ǵ');
			count = BlockCipherTransform.ComputeMinimum(destination.Length - destinationOffset, count, 472, 'Ƣ');
			NativeHelpers2.CopyArray(Data, start, destination, destinationOffset, count);
		}

		public byte[] ToArray()
		{
			// When the array holds exactly Length bytes, the internal array itself is returned
			// rather than a separate one.
			if (Length == Data.Length)
			{
				return Data;
			}
			return ByteEncoder.Ⴍ(Data, 0, Length);
		}

		protected internal void EnsureCapacity(int count)
		{
			// Grows to exactly Position + count. For example, with a 10-byte array, Position 8 and
			// count 4, missing is 2, the new array has 12 bytes, and only the first 8 are copied.
			int missing = Position + count - Data.Length;
			if (missing > 0)
			{
				byte[] grown = new byte[Data.Length + missing];
				NativeHelpers2.CopyArray(Data, 0, grown, 0, Position);
				Data = grown;
			}
		}

		public void Write(byte[] buffer, int offset, int count)
		{
			this.EnsureCapacity(count);
			NativeHelpers2.CopyArray(buffer, offset, Data, Position, count);
			Position += count;
			Length += count;
		}

		public void WriteInt(int value)
		{
			this.WriteNumber(value, 4);
		}

		private void WriteNumber(long value, int size)
		{
			this.EnsureCapacity(size);
			Codec.Encode(value, Data, Position, size);
			Position += size;
			Length += size;
		}

		public void WriteArray(byte[] buffer)
		{
			this.WriteLengthPrefixed(buffer, 0, buffer.Length);
		}

		public void WriteLengthPrefixed(byte[] buffer, int offset, int count)
		{
			// Reserves room for the prefix and the payload at once, so the later checks in
			// WriteInt and Write find enough space.
			this.EnsureCapacity(count + 4);
			this.WriteInt(count);
			this.Write(buffer, offset, count);
		}

		protected internal void EnsureReadable(int count)
		{
			// With Length 10, Position 7 and count 4, the 3 readable bytes are too few, so this
			// throws.
			if (count < 0 || count > Length - Position)
			{
				throw new WrappedException(0, StringHelper.Ⴗ(695702811, 10, 'Ð', 8));
			}
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			// Unlike ReadBytes, this does no check and does not throw; it returns whatever count
			// ComputeMinimum gives back, and Position moves by that amount.
			count = BlockCipherTransform.ComputeMinimum(this.Length - Position, count, 390, 'Ǽ');
			NativeHelpers2.CopyArray(Data, Position, buffer, offset, count);
			Position += count;
			return count;
		}

		public byte[] ReadBytes(int count)
		{
			this.EnsureReadable(count);
			byte[] result = new byte[count];
			this.Read(result, 0, count);
			return result;
		}

		public long ReadNumber(int size)
		{
			this.EnsureReadable(size);
			long value = this.Codec.Decode(this.Data, this.Position, size);
			this.Position += size;
			return value;
		}

		public int ReadInt32()
		{
			return (int)this.ReadNumber(4);
		}

		public string ReadString()
		{
			// The as-cast gives null when ႤႼ returns something other than a string.
			object text = ByteEncoder.ႤႼ(this.ReadByteArray());
			return text as string;
		}

		public byte[] ReadByteArray()
		{
			return this.ReadBytes(ReadInt32());
		}

		public byte[] ReadBits()
		{
			// The prefix is a bit count rounded up to whole bytes, so 9 bits reads 2 bytes.
			return this.ReadBytes((ReadInt32() + 7) / 8);
		}

		[System.Security.SecuritySafeCritical]
		internal static System.Net.IPHostEntry EndResolveHost<T0>(T0 result, char p, int @as) where T0: System.IAsyncResult
		{
			return System.Net.Dns.EndGetHostEntry((System.IAsyncResult)result);
		}

		[System.Security.SecuritySafeCritical]
		internal static System.Collections.IEnumerator GetItemsEnumerator<T0>(T0 list, char p, int @as) where T0: System.Collections.ArrayList
		{
			return list.GetEnumerator();
		}
	}

	/// <summary>
	/// Writes a long into size bytes at offset and reads it back. BinaryBuffer uses size 4 for
	/// ints, and ReadNumber lets the caller choose the size.
	/// </summary>
	internal abstract class ValueCodec
	{
		public abstract void Encode(long value, byte[] buffer, int offset, int size);

		public abstract long Decode(byte[] buffer, int offset, int size);

		protected ValueCodec()
		{
		}

		[System.Security.SecuritySafeCritical]
		internal static string JoinStrings(string[] values, short p, char @as)
		{
			return string.Concat(values);
		}

		[System.Security.SecuritySafeCritical]
		internal static bool AssemblyEquals<T0, T1>(T0 first, T1 second, int @as, char by) where T0: System.Reflection.Assembly where T1: System.Reflection.Assembly
		{
			// Returns true when the two references differ.
			return (System.Reflection.Assembly)first != (System.Reflection.Assembly)second;
		}

		[System.Security.SecuritySafeCritical]
		internal static void SetBackColor<T0>(T0 control, System.Drawing.Color color, int @as, char by) where T0: System.Windows.Forms.Control
		{
			control.BackColor = color;
		}

		[System.Security.SecuritySafeCritical]
		internal static byte[] ConvertEncoding<T0, T1>(T0 source, T1 target, byte[] bytes, int index, int count, int ex, int @if) where T0: System.Text.Encoding where T1: System.Text.Encoding
		{
			return System.Text.Encoding.Convert((System.Text.Encoding)source, (System.Text.Encoding)target, bytes, index, count);
		}

		[System.Security.SecuritySafeCritical]
		internal static void SetMultiline<T0>(T0 textBox, bool multiline, char @as, int by) where T0: System.Windows.Forms.TextBoxBase
		{
			textBox.Multiline = multiline;
		}

		[System.Security.SecuritySafeCritical]
		internal static void SetAlignment<T0>(T0 style, System.Windows.Forms.DataGridViewContentAlignment alignment, int @as, int by) where T0: System.Windows.Forms.DataGridViewCellStyle
		{
			style.Alignment = alignment;
		}
	}

	internal sealed class LongCodec : ValueCodec
	{
		/// <summary>
		/// The byte order and the handling of sizes are set by ByteEncoder.Ⴈ and ႷႠ.
		/// </summary>
		public override void Encode(long value, byte[] buffer, int offset, int size)
		{
			ByteEncoder.Ⴈ(value, buffer, offset, size);
		}

		public override long Decode(byte[] buffer, int offset, int size)
		{
			return ByteEncoder.ႷႠ(buffer, offset, size);
		}

		public LongCodec()
		{
		}

		[System.Security.SecuritySafeCritical]
		internal static byte[] GetInitVector<T0>(T0 algorithm, short p, short @as) where T0: System.Security.Cryptography.SymmetricAlgorithm
		{
			return algorithm.IV;
		}

		[System.Security.SecuritySafeCritical]
		internal static void SetStreamPosition<T0>(T0 stream, long position, char @as, short by) where T0: System.IO.Stream
		{
			stream.Position = position;
		}
	}
}
