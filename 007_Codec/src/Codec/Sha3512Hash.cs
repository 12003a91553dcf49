/*
 * Computes a 512-bit digest with a sponge built on a 24-round permutation of a 5×5 grid of 64-bit
 * lanes, plugged into the .NET HashAlgorithm pipeline. HashCore buffers input and XORs each full
 * 72-byte block into State through Absorb, which runs Permute after every block. HashFinal pads
 * the leftover bytes, absorbs them, and reads the first 64 bytes of State out little-endian.
 * Initialize must run before any data, and the constructor calls it.
 */
using System;
using System.Security.Cryptography;
namespace Codec
{
	internal class Sha3512Hash : System.Security.Cryptography.HashAlgorithm
	{
		protected static byte PadValue01;
		protected static byte PadValue02;
		protected static byte PadValue04;
		protected static byte PadValue05;
		protected static byte PadValue06;
		protected static byte PadValue07;
		public static ulong[] RoundConstants;
		public static ulong[][] RotationOffsets;
		/// <summary>
		/// Rate in bytes; 72 bytes is 9 lanes, and only those lanes take input or give output.
		/// </summary>
		protected int BlockSize;
		/// <summary>
		/// A value of 2 selects domain byte 0x06 in Pad; any other value selects 0x01. The
		/// constructor sets 1.
		/// </summary>
		protected int PaddingMode;
		/// <summary>
		/// Indexed State[x][y]; lane number x + 5*y maps to byte offset (x + 5*y) * 8 in a block.
		/// </summary>
		protected ulong[][] State = null;
		protected byte[] InputBuffer = null;
		protected int BufferedCount = 0;

		static Sha3512Hash()
		{
			PadValue01 = 1;
			PadValue02 = 2;
			PadValue04 = 4;
			PadValue05 = 5;
			PadValue06 = 6;
			PadValue07 = 7;
			RoundConstants = new ulong[]
			{
				1UL, 32898UL, 9223372036854808714UL, 9223372039002292224UL,
				32907UL, 2147483649UL, 9223372039002292353UL, 9223372036854808585UL,
				138UL, 136UL, 2147516425UL, 2147483658UL,
				2147516555UL, 9223372036854775947UL, 9223372036854808713UL, 9223372036854808579UL,
				9223372036854808578UL, 9223372036854775936UL, 32778UL, 9223372039002259466UL,
				9223372039002292353UL, 9223372036854808704UL, 2147483649UL, 9223372039002292232UL
			};
			ulong[][] offsets = new ulong[5][];
			offsets[0] = new ulong[] { 0UL, 36UL, 3UL, 41UL, 18UL };
			offsets[1] = new ulong[] { 1UL, 44UL, 10UL, 45UL, 2UL };
			offsets[2] = new ulong[] { 62UL, 6UL, 43UL, 15UL, 61UL };
			offsets[3] = new ulong[] { 28UL, 55UL, 25UL, 21UL, 56UL };
			offsets[4] = new ulong[] { 27UL, 20UL, 39UL, 8UL, 14UL };
			RotationOffsets = offsets;
		}

		public Sha3512Hash()
		{
			this.HashSizeValue = 512;
			this.BlockSize = 72;
			this.PaddingMode = 1;
			try
			{
				this.Initialize();
			}
			catch (System.Exception)
			{
			}
		}

		protected void CopyStateTo(Sha3512Hash e)
		{
			for (int b = 0; b < 5; b++)
			{
				for (int i = 0; i < 5; i++)
				{
					e.State[b][i] = this.State[b][i];
				}
			}
			// The target's InputBuffer must be at least this long; Initialize gives both instances
			// 144 bytes.
			Array.Copy(this.InputBuffer, 0, e.InputBuffer, 0, this.InputBuffer.Length);
			e.BufferedCount = this.BufferedCount;
			e.BlockSize = this.BlockSize;
			e.HashSizeValue = this.HashSizeValue;
			e.PaddingMode = this.PaddingMode;
		}

		public virtual object Clone()
		{
			// The constructor has already run Initialize, so the arrays CopyStateTo writes into
			// exist.
			Sha3512Hash copy = new Sha3512Hash();
			this.CopyStateTo(copy);
			return copy;
		}

		protected override byte[] HashFinal()
		{
			byte[] padded = this.Pad(this.InputBuffer, this.BufferedCount);
			this.Absorb(padded, this.BlockSize);
			// HashSizeValue 512 gives 64 bytes, which is 8 lanes; the inner loop stops at 64 even
			// though 9 rate lanes are visited.
			this.HashValue = new byte[this.HashSizeValue / 8];
			int num = 0;
			for (int y = 0; y < 5; y++)
			{
				for (int x = 0; x < 5; x++)
				{
					if (x + 5 * y >= this.BlockSize / 8)
					{
						continue;
					}
					ulong lane = this.State[x][y];
					for (int i = 0; i < 8 && num < this.HashSizeValue / 8; i++)
					{
						this.HashValue[num] = (byte)lane;
						num++;
						lane >>= 8;
					}
				}
			}
			return this.HashValue;
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			if (array == null)
			{
				throw new ArgumentNullException();
			}
			// For example, with 50 bytes buffered and 100 arriving, 100 is not below 22, so the
			// code below first fills and absorbs the buffer with 22 bytes, then absorbs one
			// 72-byte block, then keeps 6 bytes.
			if (cbSize < this.BlockSize - this.BufferedCount)
			{
				Array.Copy(array, ibStart, this.InputBuffer, this.BufferedCount, cbSize);
				this.BufferedCount += cbSize;
				return;
			}
			int intPtr = 0;
			if (this.BufferedCount > 0)
			{
				intPtr = this.BlockSize - this.BufferedCount;
				Array.Copy(array, ibStart, this.InputBuffer, this.BufferedCount, intPtr);
				this.Absorb(this.InputBuffer, this.BlockSize);
			}
			if (cbSize - intPtr >= this.BlockSize)
			{
				// Size rounds the rest down to a whole number of blocks, which Absorb requires.
				byte[] sourceArray = new byte[cbSize - intPtr - (cbSize - intPtr) % this.BlockSize];
				Array.Copy(array, ibStart + intPtr, sourceArray, 0, sourceArray.Length);
				this.Absorb(sourceArray, sourceArray.Length);
			}
			this.BufferedCount = (cbSize - intPtr) % this.BlockSize;
			if (this.BufferedCount > 0)
			{
				// The tail is the last BufferedCount bytes of the input, copied to the start of
				// the buffer.
				Array.Copy(array, ibStart + cbSize - this.BufferedCount, this.InputBuffer, 0, this.BufferedCount);
			}
		}

		public override void Initialize()
		{
			this.BufferedCount = 0;
			this.State = new ulong[5][];
			for (int num = 0; num < this.State.Length; num++)
			{
				this.State[num] = new ulong[5];
			}
			// Only the first BlockSize bytes are used by HashCore and Pad.
			this.InputBuffer = new byte[144];
		}

		private byte[] Pad(byte[] e, int p)
		{
			// Rounds up to the next block boundary and always adds at least one byte: p = 0 gives
			// 72, and p = 71 gives 72 with one free byte.
			int length = p + this.BlockSize - p % this.BlockSize;
			byte[] array = new byte[length];
			Array.Copy(e, 0, array, 0, p);
			// With at least two free bytes the domain byte and the closing 0x80 go in separate
			// bytes; with exactly one free byte both are merged into one byte (0x81 or 0x86).
			if (p % this.BlockSize <= this.BlockSize - 2)
			{
				if (this.PaddingMode != 2)
				{
					array[p] = PadValue01;
				}
				else
				{
					array[p] = PadValue06;
				}
				array[length - 1] = 128;
			}
			else
			{
				array[p] = (byte)((this.PaddingMode != 2 ? PadValue01 : PadValue06) | 128);
			}
			return array;
		}

		private void Absorb(byte[] e, int p)
		{
			// Only whole blocks can be absorbed; callers pass BlockSize or a multiple of it.
			if (p % this.BlockSize != 0)
			{
				throw new WrappedException(PacketSerializer.LookupString('«', 1, 60406897, 8));
			}
			int laneCount = this.BlockSize / 8;
			for (int block = 0; block < p / this.BlockSize; block++)
			{
				for (int y = 0; y < 5; y++)
				{
					for (int x = 0; x < 5; x++)
					{
						if (x + 5 * y < laneCount)
						{
							// Block 1 starts at lane 9, byte 72, so each block's 9 lanes are read
							// one after another.
							this.State[x][y] ^= ReadLane(e, (x + block * laneCount + 5 * y) * 8);
						}
					}
				}
				Permute(this.State);
			}
		}

		private static ulong ReadLane(byte[] e, int p)
		{
			// Bytes are combined little-endian: e[p] becomes the lowest 8 bits.
			return (ulong)(e[p + 7] & 255) << 56
				| (ulong)(e[p + 6] & 255) << 48
				| (ulong)(e[p + 5] & 255) << 40
				| (ulong)(e[p + 4] & 255) << 32
				| (ulong)(e[p + 3] & 255) << 24
				| (ulong)(e[p + 2] & 255) << 16
				| (ulong)(e[p + 1] & 255) << 8
				| (ulong)(e[p] & 255);
		}

		private static void Permute(ulong[][] e)
		{
			for (int i = 0; i < 24; i++)
			{
				Round(e, RoundConstants[i]);
			}
		}

		private static void Round(ulong[][] e, ulong p)
		{
			ulong[] c = new ulong[5];
			ulong[] d = new ulong[5];
			ulong[][] b = new ulong[5][];
			for (int i = 0; i < 5; i++)
			{
				b[i] = new ulong[5];
			}
			for (int i = 0; i < 5; i++)
			{
				c[i] = e[i][0] ^ e[i][1] ^ e[i][2] ^ e[i][3] ^ e[i][4];
			}
			for (int i = 0; i < 5; i++)
			{
				// Each column's value combines the parity of the column before and the rotated
				// parity of the column after.
				d[i] = c[(i + 4) % 5] ^ (c[(i + 1) % 5] << 1 | c[(i + 1) % 5] >> 63);
			}
			for (int x = 0; x < 5; x++)
			{
				for (int y = 0; y < 5; y++)
				{
					e[x][y] = e[x][y] ^ d[x];
				}
			}
			for (int x = 0; x < 5; x++)
			{
				for (int y = 0; y < 5; y++)
				{
					// For the zero offset at [0][0], 64 - 0 = 64, and C# masks a ulong shift count
					// to 6 bits, so the right shift is by 0 and the lane passes through unrotated.
					b[y][Mod(2 * x + 3 * y, 5)] = e[x][y] << (int)RotationOffsets[x][y] | e[x][y] >> 64 - (int)RotationOffsets[x][y];
				}
			}
			for (int x = 0; x < 5; x++)
			{
				for (int y = 0; y < 5; y++)
				{
					// Chi must read from b, not e, since e is overwritten cell by cell.
					e[x][y] = b[x][y] ^ ~b[Mod(x + 1, 5)][y] & b[Mod(x + 2, 5)][y];
				}
			}
			// The round constant touches only lane [0][0].
			e[0][0] = e[0][0] ^ p;
		}

		/// <summary>
		/// Returns a remainder in 0..p-1 for positive p. For example, Mod(-1, 5) is 4, where C#'s %
		/// would give -1.
		/// </summary>
		private static int Mod(int e, int p)
		{
			if (p < 0)
			{
				return Mod(-e, -p);
			}
			int result = e % p;
			if (result < 0)
			{
				result += p;
			}
			return result;
		}
	}
}
