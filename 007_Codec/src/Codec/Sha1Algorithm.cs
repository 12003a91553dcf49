/*
 * Computes a 160-bit digest as a HashAlgorithm. HashCore counts the input bytes and stages them in
 * a 64-byte buffer. Each full buffer is read as sixteen little-endian words and passed to
 * Compress. HashFinal pads the tail, appends the bit length and writes the five chaining words in
 * state.Ⴐ out as 20 bytes. The chaining words get their starting values only in Initialize, so
 * Initialize has to run before the first HashCore call.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Codec
{
	internal sealed class Sha1Algorithm : HashAlgorithm
	{
		/// <summary>
		/// Selects which of the 16 block words each left-chain step reads; its 80 entries form five
		/// rows of 16, one row per round.
		/// </summary>
		private static readonly int[] LeftIndex = new int[]
		{
			0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15,
			7, 4, 13, 1, 10, 6, 15, 3, 12, 0, 9, 5, 2, 14, 11, 8,
			3, 10, 14, 4, 9, 15, 8, 1, 2, 7, 0, 6, 13, 11, 5, 12,
			1, 9, 11, 10, 0, 8, 12, 4, 13, 3, 7, 15, 14, 5, 6, 2,
			4, 0, 5, 9, 7, 12, 2, 10, 14, 1, 3, 8, 11, 6, 15, 13
		};

		/// <summary>
		/// Rotation amount for each left-chain step, laid out in the same five rows as LeftIndex.
		/// </summary>
		private static readonly uint[] LeftShift = new uint[]
		{
			11u, 14u, 15u, 12u, 5u, 8u, 7u, 9u, 11u, 13u, 14u, 15u, 6u, 7u, 9u, 8u,
			7u, 6u, 8u, 13u, 11u, 9u, 7u, 15u, 7u, 12u, 15u, 9u, 11u, 7u, 13u, 12u,
			11u, 13u, 6u, 7u, 14u, 9u, 13u, 15u, 14u, 8u, 13u, 6u, 5u, 12u, 7u, 5u,
			11u, 12u, 14u, 15u, 14u, 15u, 9u, 8u, 9u, 14u, 5u, 6u, 8u, 6u, 5u, 12u,
			9u, 15u, 5u, 11u, 6u, 8u, 13u, 12u, 5u, 12u, 13u, 14u, 11u, 8u, 5u, 6u
		};

		/// <summary>
		/// Word selection for the right-chain steps, indexed the same way as LeftIndex.
		/// </summary>
		private static readonly int[] RightIndex = new int[]
		{
			5, 14, 7, 0, 9, 2, 11, 4, 13, 6, 15, 8, 1, 10, 3, 12,
			6, 11, 3, 7, 0, 13, 5, 10, 14, 15, 8, 12, 4, 9, 1, 2,
			15, 5, 1, 3, 7, 14, 6, 9, 11, 8, 12, 2, 10, 0, 4, 13,
			8, 6, 4, 1, 3, 11, 15, 0, 5, 12, 2, 13, 9, 7, 10, 14,
			12, 15, 10, 4, 1, 5, 8, 7, 6, 2, 13, 14, 0, 3, 9, 11
		};

		/// <summary>
		/// Rotation amount for each right-chain step.
		/// </summary>
		private static readonly uint[] RightShift = new uint[]
		{
			8u, 9u, 9u, 11u, 13u, 15u, 15u, 5u, 7u, 7u, 8u, 11u, 14u, 14u, 12u, 6u,
			9u, 13u, 15u, 7u, 12u, 8u, 9u, 11u, 7u, 7u, 12u, 7u, 6u, 15u, 13u, 11u,
			9u, 7u, 15u, 11u, 8u, 6u, 6u, 14u, 12u, 13u, 5u, 14u, 13u, 13u, 7u, 5u,
			15u, 5u, 8u, 11u, 14u, 14u, 6u, 14u, 6u, 9u, 12u, 9u, 12u, 5u, 15u, 8u,
			8u, 5u, 12u, 9u, 12u, 5u, 14u, 6u, 8u, 13u, 6u, 5u, 15u, 13u, 11u, 11u
		};

		/// <summary>
		/// Low part of the total input length in bytes, kept at or below 4294967295; a carry past
		/// that goes into state.Ⴅ.
		/// </summary>
		private long byteCount;

		/// <summary>
		/// Number of bytes waiting in buffer, from 0 to 63 between calls.
		/// </summary>
		private int bufferLength;

		private byte[] buffer;

		private HandleNative.Sha1State state;

		public Sha1Algorithm()
		{
			this.state = new HandleNative.Sha1State();
			this.state.Ⴅ = 0;
			this.byteCount = 0L;
			this.bufferLength = 0;
			this.buffer = new byte[64];
			// HashSizeValue of 160 makes HashFinal allocate a 20-byte result.
			this.state.Ⴐ = new uint[5];
			base.HashSizeValue = 160;
			// Any exception from this call is swallowed, so construction completes either way.
			try
			{
				ArgumentErrors.ႭႨ<HashAlgorithm>(this, 173, 215);
			}
			catch (Exception)
			{
			}
		}

		public object Clone()
		{
			// The new instance has its own buffer and word array, so copying element by element
			// leaves the two hashers independent.
			Sha1Algorithm copy = new Sha1Algorithm();
			copy.state.Ⴅ = this.state.Ⴅ;
			copy.byteCount = this.byteCount;
			copy.bufferLength = this.bufferLength;
			for (int i = 0; i < this.buffer.Length; i++)
			{
				copy.buffer[i] = this.buffer[i];
			}
			for (int i = 0; i < this.state.Ⴐ.Length; i++)
			{
				copy.state.Ⴐ[i] = this.state.Ⴐ[i];
			}
			return copy as object;
		}

		public override void Initialize()
		{
			this.state.Ⴅ = 0;
			this.byteCount = 0L;
			this.bufferLength = 0;
			this.state.Ⴐ[0] = 1732584193u;
			this.state.Ⴐ[1] = 4023233417u;
			this.state.Ⴐ[2] = 2562383102u;
			this.state.Ⴐ[3] = 271733878u;
			this.state.Ⴐ[4] = 3285377520u;
		}

		/// <summary>
		/// Example with 5 bytes hashed: the loop packs them into words 0 and 1, and the marker
		/// lands at word 1, shift 15, which is byte 0x80 at offset 5. Because 5 is at most 55, a
		/// single block carries the length, and word 14 becomes 40.
		/// </summary>
		protected override byte[] HashFinal()
		{
			uint[] array = new uint[16];
			for (int i = 0; i < ((int)this.byteCount & 63); i++)
			{
				array[i >> 2] |= (uint)(this.buffer[i] & byte.MaxValue) << 8 * (i & 3);
			}
			// Sets the top bit of the byte right after the data. This works because word slots
			// past the data are still zero.
			array[(int)this.byteCount >> 2 & 15] |= 1u << 8 * ((int)this.byteCount & 3) + 7;
			// With more than 55 bytes in the last block, words 14 and 15 cannot hold the length.
			// The current block is compressed, and the length goes into a fresh zeroed block.
			if (((int)this.byteCount & 63) > 55)
			{
				this.Compress(array);
				array = new uint[16];
			}
			// Converts bytes to bits. The bits shifted out of the low count, together with state.Ⴅ
			// shifted left by 3, form the upper 32 bits.
			array[14] = (uint)((int)this.byteCount << 3);
			array[15] = (uint)((int)this.byteCount >> 29 | this.state.Ⴅ << 3);
			this.Compress(array);
			this.HashValue = new byte[this.HashSizeValue / 8];
			Sha1Algorithm.WriteUInt32(this.state.Ⴐ[0], this.HashValue, 0);
			Sha1Algorithm.WriteUInt32(this.state.Ⴐ[1], this.HashValue, 4);
			Sha1Algorithm.WriteUInt32(this.state.Ⴐ[2], this.HashValue, 8);
			Sha1Algorithm.WriteUInt32(this.state.Ⴐ[3], this.HashValue, 12);
			Sha1Algorithm.WriteUInt32(this.state.Ⴐ[4], this.HashValue, 16);
			return this.HashValue;
		}

		/// <summary>
		/// A null array throws before any counter changes.
		/// </summary>
		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			if (array == null)
			{
				throw new ArgumentNullException(ArgumentErrors.Ⴍ(null, 0, 1955133383, 'Â'));
			}
			// Example: with byteCount 4294967290 and cbSize 10, the sum exceeds the limit.
			// byteCount becomes 4 and state.Ⴅ goes up by one.
			if (this.byteCount + (long)cbSize <= 4294967295L)
			{
				this.byteCount += (long)cbSize;
			}
			else
			{
				this.byteCount = this.byteCount + (long)cbSize - 4294967295L - 1L;
				this.state.Ⴅ++;
			}
			// Example: with bufferLength 60 and cbSize 10, the loop copies 4 bytes, compresses
			// them, then leaves cbSize 6. Those 6 bytes are kept with bufferLength 6.
			while (cbSize >= this.buffer.Length - this.bufferLength)
			{
				Array.Copy(array, ibStart, this.buffer, this.bufferLength, this.buffer.Length - this.bufferLength);
				this.ProcessBuffer();
				// These subtractions still use the old bufferLength, which is why it is reset to
				// zero only afterwards.
				cbSize -= this.buffer.Length - this.bufferLength;
				ibStart += this.buffer.Length - this.bufferLength;
				this.bufferLength = 0;
			}
			if (cbSize > 0)
			{
				Array.Copy(array, ibStart, this.buffer, this.bufferLength, cbSize);
				this.bufferLength += cbSize;
			}
		}

		private void ProcessBuffer()
		{
			uint[] array = new uint[16];
			int i = 0;
			int num = 0;
			while (num < this.buffer.Length / 4)
			{
				array[num] = Sha1Algorithm.ReadUInt32(this.buffer, i);
				num++;
				i += 4;
			}
			this.Compress(array);
		}

		/// <summary>
		/// Both chains start from the same five chaining words and run 80 steps each. After every
		/// step the words shift one position, with b taking the new value and d taking c rotated by
		/// 10. The left chain uses the mixing functions F1 to F5 in order, and the right chain uses
		/// them in reverse.
		/// </summary>
		private void Compress(uint[] block)
		{
			uint al = this.state.Ⴐ[0];
			uint bl = this.state.Ⴐ[1];
			uint cl = this.state.Ⴐ[2];
			uint dl = this.state.Ⴐ[3];
			uint el = this.state.Ⴐ[4];
			uint ar = this.state.Ⴐ[0];
			uint br = this.state.Ⴐ[1];
			uint cr = this.state.Ⴐ[2];
			uint dr = this.state.Ⴐ[3];
			uint er = this.state.Ⴐ[4];
			uint[] result;
			for (int i = 0; i < 80; i++)
			{
				uint x = block[Sha1Algorithm.LeftIndex[i]];
				uint s = Sha1Algorithm.LeftShift[i];
				switch (i / 16)
				{
				case 0:
					result = Sha1Algorithm.LeftStep1(al, bl, cl, dl, el, x, s);
					break;
				case 1:
					result = Sha1Algorithm.LeftStep2(al, bl, cl, dl, el, x, s);
					break;
				case 2:
					result = Sha1Algorithm.LeftStep3(al, bl, cl, dl, el, x, s);
					break;
				case 3:
					result = Sha1Algorithm.LeftStep4(al, bl, cl, dl, el, x, s);
					break;
				default:
					result = Sha1Algorithm.LeftStep5(al, bl, cl, dl, el, x, s);
					break;
				}
				al = el;
				el = dl;
				dl = result[1];
				cl = bl;
				bl = result[0];
			}
			for (int i = 0; i < 80; i++)
			{
				uint x = block[Sha1Algorithm.RightIndex[i]];
				uint s = Sha1Algorithm.RightShift[i];
				switch (i / 16)
				{
				case 0:
					result = Sha1Algorithm.RightStep1(ar, br, cr, dr, er, x, s);
					break;
				case 1:
					result = Sha1Algorithm.RightStep2(ar, br, cr, dr, er, x, s);
					break;
				case 2:
					result = Sha1Algorithm.RightStep3(ar, br, cr, dr, er, x, s);
					break;
				case 3:
					result = Sha1Algorithm.RightStep4(ar, br, cr, dr, er, x, s);
					break;
				default:
					result = Sha1Algorithm.RightStep5(ar, br, cr, dr, er, x, s);
					break;
				}
				ar = er;
				er = dr;
				dr = result[1];
				cr = br;
				br = result[0];
			}
			// Each new word mixes one left and one right result. The new first word is computed
			// first, from the old second word, but stored last, because the old first word is
			// still needed for the fifth.
			uint temp = this.state.Ⴐ[1] + cl + dr;
			this.state.Ⴐ[1] = this.state.Ⴐ[2] + dl + er;
			this.state.Ⴐ[2] = this.state.Ⴐ[3] + el + ar;
			this.state.Ⴐ[3] = this.state.Ⴐ[4] + al + br;
			this.state.Ⴐ[4] = this.state.Ⴐ[0] + bl + cr;
			this.state.Ⴐ[0] = temp;
		}

		/// <summary>
		/// Reads little-endian: bytes 01 02 03 04 give 0x04030201.
		/// </summary>
		private static uint ReadUInt32(byte[] data, int offset)
		{
			return ((uint)data[offset + 3] << 24 & 4278190080u) | ((uint)data[offset + 2] << 16 & 16711680u) | ((uint)data[offset + 1] << 8 & 65280u) | ((uint)data[offset] & 255u);
		}

		private static void WriteUInt32(uint value, byte[] data, int offset)
		{
			data[offset + 3] = (byte)(value >> 24 & 255u);
			data[offset + 2] = (byte)(value >> 16 & 255u);
			data[offset + 1] = (byte)(value >> 8 & 255u);
			data[offset] = (byte)(value & 255u);
		}

		/// <summary>
		/// The counts passed here range from 5 to 15, so neither shift is zero or 32.
		/// </summary>
		private static uint RotateLeft(uint value, uint count)
		{
			return value << (int)count | value >> 32 - (int)count;
		}

		private static uint F1(uint x, uint y, uint z)
		{
			return x ^ y ^ z;
		}

		private static uint F2(uint x, uint y, uint z)
		{
			return (x & y) | (~x & z);
		}

		private static uint F3(uint x, uint y, uint z)
		{
			return (x | ~y) ^ z;
		}

		private static uint F4(uint x, uint y, uint z)
		{
			return (x & z) | (y & ~z);
		}

		private static uint F5(uint x, uint y, uint z)
		{
			return x ^ (y | ~z);
		}

		/// <summary>
		/// Every step returns the new a together with c rotated by 10. Compress places these as b
		/// and d.
		/// </summary>
		private static uint[] LeftStep1(uint a, uint b, uint c, uint d, uint e, uint x, uint s)
		{
			a += Sha1Algorithm.F1(b, c, d) + x;
			a = Sha1Algorithm.RotateLeft(a, s) + e;
			c = Sha1Algorithm.RotateLeft(c, 10u);
			return new uint[]
			{
				a,
				c
			};
		}

		private static uint[] LeftStep2(uint a, uint b, uint c, uint d, uint e, uint x, uint s)
		{
			a += Sha1Algorithm.F2(b, c, d) + x + 1518500249u;
			a = Sha1Algorithm.RotateLeft(a, s) + e;
			c = Sha1Algorithm.RotateLeft(c, 10u);
			return new uint[]
			{
				a,
				c
			};
		}

		private static uint[] LeftStep3(uint a, uint b, uint c, uint d, uint e, uint x, uint s)
		{
			a += Sha1Algorithm.F3(b, c, d) + x + 1859775393u;
			a = Sha1Algorithm.RotateLeft(a, s) + e;
			c = Sha1Algorithm.RotateLeft(c, 10u);
			return new uint[]
			{
				a,
				c
			};
		}

		private static uint[] LeftStep4(uint a, uint b, uint c, uint d, uint e, uint x, uint s)
		{
			a += Sha1Algorithm.F4(b, c, d) + x + 2400959708u;
			a = Sha1Algorithm.RotateLeft(a, s) + e;
			c = Sha1Algorithm.RotateLeft(c, 10u);
			return new uint[]
			{
				a,
				c
			};
		}

		private static uint[] LeftStep5(uint a, uint b, uint c, uint d, uint e, uint x, uint s)
		{
			a += Sha1Algorithm.F5(b, c, d) + x + 2840853838u;
			a = Sha1Algorithm.RotateLeft(a, s) + e;
			c = Sha1Algorithm.RotateLeft(c, 10u);
			return new uint[]
			{
				a,
				c
			};
		}

		private static uint[] RightStep1(uint a, uint b, uint c, uint d, uint e, uint x, uint s)
		{
			a += Sha1Algorithm.F5(b, c, d) + x + 1352829926u;
			a = Sha1Algorithm.RotateLeft(a, s) + e;
			c = Sha1Algorithm.RotateLeft(c, 10u);
			return new uint[]
			{
				a,
				c
			};
		}

		private static uint[] RightStep2(uint a, uint b, uint c, uint d, uint e, uint x, uint s)
		{
			a += Sha1Algorithm.F4(b, c, d) + x + 1548603684u;
			a = Sha1Algorithm.RotateLeft(a, s) + e;
			c = Sha1Algorithm.RotateLeft(c, 10u);
			return new uint[]
			{
				a,
				c
			};
		}

		private static uint[] RightStep3(uint a, uint b, uint c, uint d, uint e, uint x, uint s)
		{
			a += Sha1Algorithm.F3(b, c, d) + x + 1836072691u;
			a = Sha1Algorithm.RotateLeft(a, s) + e;
			c = Sha1Algorithm.RotateLeft(c, 10u);
			return new uint[]
			{
				a,
				c
			};
		}

		private static uint[] RightStep4(uint a, uint b, uint c, uint d, uint e, uint x, uint s)
		{
			a += Sha1Algorithm.F2(b, c, d) + x + 2053994217u;
			a = Sha1Algorithm.RotateLeft(a, s) + e;
			c = Sha1Algorithm.RotateLeft(c, 10u);
			return new uint[]
			{
				a,
				c
			};
		}

		private static uint[] RightStep5(uint a, uint b, uint c, uint d, uint e, uint x, uint s)
		{
			a += Sha1Algorithm.F1(b, c, d) + x;
			a = Sha1Algorithm.RotateLeft(a, s) + e;
			c = Sha1Algorithm.RotateLeft(c, 10u);
			return new uint[]
			{
				a,
				c
			};
		}

		/// <summary>
		/// Hashes count bytes starting at offset. key1 and key2 are not used.
		/// </summary>
		internal static byte[] ComputeHashSegment<T0>(T0 algorithm, byte[] data, int offset, int count, char key1, char key2) where T0 : HashAlgorithm
		{
			return algorithm.ComputeHash(data, offset, count);
		}

		/// <summary>
		/// Windows Forms accepts this setting only before the application creates its first window.
		/// </summary>
		internal static void SetTextRenderingCompatibility(bool useCompatibleTextRendering, short key1, int key2)
		{
			Application.SetCompatibleTextRenderingDefault(useCompatibleTextRendering);
		}

		/// <summary>
		/// The ArrayList indexer throws ArgumentOutOfRangeException for an index outside 0 to Count
		/// minus one.
		/// </summary>
		internal static object GetListItem<T0>(T0 list, int index, char key1, char key2) where T0 : ArrayList
		{
			return list[index];
		}
	}
}
