/*
 * Computes a sponge-style hash over a 5×5 state of 64-bit lanes. HashCore buffers input in
 * BlockBuffer and hands whole blocks of RateInBytes to AbsorbBlocks, which XORs each block into
 * the first RateInBytes / 8 lanes and runs the 24-round Permute. HashFinal pads the leftover
 * bytes, absorbs them, then reads the digest low byte first from those lanes. Initialize allocates
 * StateLanes and BlockBuffer, so it must run before hashing; RateInBytes, HashSizeValue and
 * PaddingMode come from constructors and are carried over by CopyStateTo.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace Ciphers
{
	internal class SpongeHashAlgorithm : HashAlgorithm
	{
		protected static byte PaddingByteA;

		protected static byte PaddingByteB;

		protected static byte PaddingByteC;

		protected static byte PaddingByteD;

		protected static byte PaddingByteE;

		protected static byte PaddingByteF;

		public static ulong[] RoundConstants;

		public static ulong[][] RotationOffsets;

		/// <summary>
		/// Block size in bytes; each block is read as RateInBytes / 8 lanes, so 72 gives 9 lanes.
		/// </summary>
		protected int RateInBytes;

		/// <summary>
		/// A value of 2 makes Pad start with PaddingByteE; any other value uses PaddingByteA.
		/// </summary>
		protected int PaddingMode;

		/// <summary>
		/// Indexed [x][y]; lane number x + 5y sits at byte offset 8 × (x + 5y) within a block.
		/// </summary>
		protected ulong[][] StateLanes = null;

		protected byte[] BlockBuffer = null;

		/// <summary>
		/// Bytes in BlockBuffer not yet absorbed; after every HashCore call this stays below
		/// RateInBytes.
		/// </summary>
		protected int BufferedLength = 0;

		public SpongeHashAlgorithm()
		{
			HashSizeValue = 512;
			RateInBytes = 72;
			PaddingMode = 1;
			try
			{
				GenericInvoker.Invoke<HashAlgorithm>(this, 503, 'ǻ');
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// Copies into the target's existing arrays, so the target must already have StateLanes and
		/// a BlockBuffer at least as long as this one.
		/// </summary>
		protected void CopyStateTo(SpongeHashAlgorithm e)
		{
			for (int i = 0; i < 5; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					e.StateLanes[i][j] = StateLanes[i][j];
				}
			}
			ArrayCopyHelper.Copy<Array, Array>(BlockBuffer, 0, e.BlockBuffer, 0, BlockBuffer.Length, 'ě', 335);
			e.BufferedLength = BufferedLength;
			e.RateInBytes = RateInBytes;
			e.HashSizeValue = HashSizeValue;
			e.PaddingMode = PaddingMode;
		}

		public virtual object CloneHash()
		{
			SpongeHashAlgorithm clone = new SpongeHashAlgorithm();
			CopyStateTo(clone);
			return clone;
		}

		protected override byte[] HashFinal()
		{
			// BufferedLength is below RateInBytes, so Pad returns exactly one block and one more
			// permutation runs.
			byte[] padded = Pad(BlockBuffer, BufferedLength);
			AbsorbBlocks(padded, RateInBytes);
			HashValue = new byte[HashSizeValue / 8];
			int i = 0;
			// Reads one block out: lanes in order x + 5y, each low byte first, until HashSizeValue
			// / 8 bytes are written; 512 bits at rate 72 takes the first 8 of 9 lanes.
			for (int j = 0; j < 5; j++)
			{
				for (int k = 0; k < 5; k++)
				{
					if (k + 5 * j >= RateInBytes / 8)
					{
						continue;
					}
					ulong num = StateLanes[k][j];
					for (int l = 0; l < 8 && i < HashSizeValue / 8; l++)
					{
						HashValue[i++] = (byte)(num & 0xFFuL);
						num >>= 8;
					}
				}
			}
			return HashValue;
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			if (array == null)
			{
				throw new ArgumentNullException(BufferReader.DecodeKeyedString(null, 1881472365, null, 1));
			}
			// Input that cannot complete the pending block is only appended.
			if (cbSize < RateInBytes - BufferedLength)
			{
				ArrayCopyHelper.Copy<Array, Array>(array, ibStart, BlockBuffer, BufferedLength, cbSize, 'ǉ', 413);
				BufferedLength += cbSize;
			}
			else
			{
				// Example at rate 72 with 50 buffered and cbSize 100: 22 bytes top up and absorb
				// the buffer, 78 remain, 72 of them are absorbed as one block, and the last 6 are
				// buffered.
				int consumed = 0;
				if (BufferedLength > 0)
				{
					consumed = RateInBytes - BufferedLength;
					ArrayCopyHelper.Copy<Array, Array>(array, ibStart, BlockBuffer, BufferedLength, consumed, 'ì', 184);
					AbsorbBlocks(BlockBuffer, RateInBytes);
				}
				if (cbSize - consumed >= RateInBytes)
				{
					byte[] block = new byte[cbSize - consumed - (cbSize - consumed) % RateInBytes];
					ArrayCopyHelper.Copy<Array, Array>(array, ibStart + consumed, block, 0, block.Length, 'ĝ', 329);
					AbsorbBlocks(block, block.Length);
				}
				BufferedLength = (cbSize - consumed) % RateInBytes;
				if (BufferedLength > 0)
				{
					// The leftover bytes are the tail of the input range, so they are copied from
					// its end.
					Array.Copy(array, ibStart + cbSize - BufferedLength, BlockBuffer, 0, BufferedLength);
				}
			}
		}

		public override void Initialize()
		{
			BufferedLength = 0;
			StateLanes = new ulong[5][];
			for (int i = 0; i < StateLanes.Length; i++)
			{
				StateLanes[i] = new ulong[5];
			}
			// Sized at 144 bytes, which fits both block sizes set by the shown constructors (72
			// and 144).
			BlockBuffer = new byte[144];
		}

		private byte[] Pad(byte[] data, int length)
		{
			// Rounds up to the next multiple of RateInBytes, adding a whole block when length
			// already is one: length 10 or length 0 at rate 144 both give 144.
			int num = length + RateInBytes - length % RateInBytes;
			byte[] array = new byte[num];
			ArrayCopyHelper.Copy<Array, Array>(data, 0, array, 0, length, '˚', 654);
			// When at least two bytes are free, the start marker and the final 0x80 go in separate
			// bytes; otherwise both share the single last byte (129 in mode 1).
			if (length % RateInBytes <= RateInBytes - 2)
			{
				if (PaddingMode == 2)
				{
					array[length] = PaddingByteE;
				}
				else
				{
					array[length] = PaddingByteA;
				}
				array[num - 1] = 128;
			}
			else
			{
				array[length] = (byte)((PaddingMode == 2 ? PaddingByteE : PaddingByteA) | 128);
			}
			return array;
		}

		private void AbsorbBlocks(byte[] data, int length)
		{
			// Only whole blocks are accepted; a partial block throws CacheException.
			if (length % RateInBytes != 0)
			{
				throw new CacheException(ResourceLookup.GetString(0, 7, typeof(StateType), 54518158));
			}
			int num = RateInBytes / 8;
			for (int i = 0; i < length / RateInBytes; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					for (int k = 0; k < 5; k++)
					{
						if (k + 5 * j >= num)
						{
							continue;
						}
						// Lane x + 5y of block i sits at byte offset 8 × (i × num + x + 5y); lanes
						// numbered num or more lie outside the rate and are left untouched.
						StateLanes[k][j] ^= ReadLane(data, (k + i * num + 5 * j) * 8);
					}
				}
				Permute(StateLanes);
			}
		}

		private static ulong ReadLane(byte[] f, int g)
		{
			// Little-endian: f[g] is the lowest byte, so bytes 01 00 00 00 00 00 00 00 give 1.
			return (ulong)f[g + 7] << 56 | (ulong)f[g + 6] << 48 | (ulong)f[g + 5] << 40 | (ulong)f[g + 4] << 32 | (ulong)f[g + 3] << 24 | (ulong)f[g + 2] << 16 | (ulong)f[g + 1] << 8 | f[g];
		}

		private static void Permute(ulong[][] f)
		{
			for (int i = 0; i < 24; i++)
			{
				// One round per entry, using the first 24 entries of RoundConstants in order.
				Round(f, RoundConstants[i]);
			}
		}

		private static void Round(ulong[][] f, ulong g)
		{
			// array holds each column's XOR, array2 the value mixed into each column, and array3
			// the rotated and moved lanes.
			ulong[] array = new ulong[5];
			ulong[] array2 = new ulong[5];
			ulong[][] array3 = new ulong[5][];
			for (int i = 0; i < 5; i++)
			{
				array3[i] = new ulong[5];
			}
			for (int i = 0; i < 5; i++)
			{
				array[i] = (f[i][0] ^ f[i][1] ^ f[i][2] ^ f[i][3] ^ f[i][4]);
			}
			for (int i = 0; i < 5; i++)
			{
				// Each column gets its left neighbour's parity ((i + 4) % 5 is i − 1 mod 5) XOR
				// its right neighbour's parity rotated left by 1.
				array2[i] = (array[(i + 4) % 5] ^ (array[(i + 1) % 5] << 1 | array[(i + 1) % 5] >> 63));
			}
			for (int i = 0; i < 5; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					f[i][j] = (f[i][j] ^ array2[i]);
				}
			}
			for (int i = 0; i < 5; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					// Lane (x, y) is rotated by RotationOffsets[x][y] and moved to (y, 2x + 3y mod
					// 5); with offset 0 the right shift is by 64, which C# masks to 0 for ulong,
					// so the lane stays unchanged.
					array3[j][Mod(2 * i + 3 * j, 5)] = (f[i][j] << (int)RotationOffsets[i][j] | f[i][j] >> 64 - (int)RotationOffsets[i][j]);
				}
			}
			for (int i = 0; i < 5; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					// & binds tighter than ^, so each lane becomes itself XOR (NOT next lane AND
					// the one after); reading from array3 keeps updated lanes from feeding later
					// ones.
					f[i][j] = (array3[i][j] ^ ~array3[Mod(i + 1, 5)][j] & array3[Mod(i + 2, 5)][j]);
				}
			}
			// The round constant touches lane (0, 0) only.
			f[0][0] ^= g;
		}

		private static int Mod(int A_0, int A_1)
		{
			// Gives a remainder in 0..A_1−1 even for negative A_0: Mod(-1, 5) is (-1 + 5) % 5 = 4.
			return (A_1 < 0) ? Mod(-A_0, -A_1) : ((A_0 %= A_1) + A_1) % A_1;
		}

		[SecuritySafeCritical]
		static SpongeHashAlgorithm()
		{
			ModuleInit.Initialize();
			// Pad reads PaddingByteA (1) for PaddingMode 1 and PaddingByteE (6) for PaddingMode 2.
			PaddingByteA = 1;
			PaddingByteB = 2;
			PaddingByteC = 4;
			PaddingByteD = 5;
			PaddingByteE = 6;
			PaddingByteF = 7;
			RoundConstants = new ulong[]
			{
				1uL,
				32898uL,
				9223372036854808714uL,
				9223372039002292224uL,
				32907uL,
				2147483649uL,
				9223372039002292353uL,
				9223372036854808585uL,
				138uL,
				136uL,
				2147516425uL,
				2147483658uL,
				2147516555uL,
				9223372036854775947uL,
				9223372036854808713uL,
				9223372036854808579uL,
				9223372036854808578uL,
				9223372036854775936uL,
				32778uL,
				9223372039002259466uL,
				9223372039002292353uL,
				9223372036854808704uL,
				2147483649uL,
				9223372039002292232uL
			};
			// Indexed [x][y] like StateLanes; Round rotates lane (x, y) by this many bits.
			RotationOffsets = new ulong[][]
			{
				new ulong[] { 0uL, 36uL, 3uL, 41uL, 18uL },
				new ulong[] { 1uL, 44uL, 10uL, 45uL, 2uL },
				new ulong[] { 62uL, 6uL, 43uL, 15uL, 61uL },
				new ulong[] { 28uL, 55uL, 25uL, 21uL, 56uL },
				new ulong[] { 27uL, 20uL, 39uL, 8uL, 14uL }
			};
		}
	}
}
