/*
 * Computes a Keccak sponge hash through the .NET HashAlgorithm pipeline. HashCore feeds input
 * through Absorb in rate-sized blocks and keeps any partial block in BlockBuffer, with
 * BufferedCount as its fill level. HashFinal pads that remainder, absorbs it, and squeezes the
 * output from the rate lanes. Absorb XORs each block into StateLanes and runs Permute. Initialize
 * must run before any input because it allocates the state and buffer.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace Hashing {
        /// <summary>
        /// Holds one running sponge state. RateBytes, HashSizeValue and PaddingMode, set by a
        /// constructor, fix the block size, the output length and the first padding byte.
        /// </summary>
        internal class KeccakHash : HashAlgorithm {

		protected static byte PadOneByte = 0x01, PadTwoByte = 0x02, PadFourByte = 0x04,
		PadFiveByte = 0x05, DomainByte = 0x06, PadSevenByte = 0x07;

		/// <summary>
		/// Iota constants, one per round, indexed 0 to 23 by Permute.
		/// </summary>
		public static ulong[] RoundConstants = {
			0x0000000000000001UL, 0x0000000000008082UL,
			0x800000000000808aUL, 0x8000000080008000UL,
			0x000000000000808bUL, 0x0000000080000001UL,
			0x8000000080008081UL, 0x8000000000008009UL,
			0x000000000000008aUL, 0x0000000000000088UL,
			0x0000000080008009UL, 0x000000008000000aUL,
			0x000000008000808bUL, 0x800000000000008bUL,
			0x8000000000008089UL, 0x8000000000008003UL,
			0x8000000000008002UL, 0x8000000000000080UL,
			0x000000000000800aUL, 0x800000008000000aUL,
			0x8000000080008081UL, 0x8000000000008080UL,
			0x0000000080000001UL, 0x8000000080008008UL
		};

		/// <summary>
		/// Rho rotation amounts indexed [x][y], matching StateLanes[x][y] in Round.
		/// </summary>
		public static ulong[][] RotationOffsets = {
			new ulong[] {  0UL, 36UL,  3UL, 41UL, 18UL },
			new ulong[] {  1UL, 44UL, 10UL, 45UL,  2UL },
			new ulong[] { 62UL,  6UL, 43UL, 15UL, 61UL },
			new ulong[] { 28UL, 55UL, 25UL, 21UL, 56UL },
			new ulong[] { 27UL, 20UL, 39UL,  8UL, 14UL } };

		/// <summary>
		/// RateBytes must be a multiple of 8 because Absorb and HashFinal work in 8-byte lanes.
		/// PaddingMode 2 selects DomainByte as the first pad byte, and any other value selects
		/// PadOneByte.
		/// </summary>
		protected int RateBytes, PaddingMode;

		//
		// Constructors
		//

		public KeccakHash()

		{
			HashSizeValue = 512;
			// 72 bytes is 9 of the 25 lanes, and the 64-byte output fits inside them.
			RateBytes = 72;
			PaddingMode = 1;
			Initialize();
		}

		protected ulong[][] StateLanes = null;
		protected byte[] BlockBuffer = null;
		protected int BufferedCount = 0;

		/// <summary>
		/// Initialize gives the target its own fresh arrays, so the copy shares no arrays with this
		/// instance.
		/// </summary>
		protected void CopyStateTo(KeccakHash target)

		{
			target.Initialize();

			for (int x = 0; x < 5; x++)
				for (int y = 0; y < 5; y++)
					target.StateLanes[x][y] = StateLanes[x][y];
			Array.Copy(BlockBuffer, 0, target.BlockBuffer, 0, BlockBuffer.Length);
			target.BufferedCount = BufferedCount;
			target.RateBytes = RateBytes;
			target.HashSizeValue = HashSizeValue;
			target.PaddingMode = PaddingMode;
		}

		public virtual object Clone()

		{
			var copy = new KeccakHash();
			CopyStateTo(copy);

			return copy;
		}

		//
		// HashAlgorithm methods
		//

		#region HashAlgorithm methods
		protected override byte[] HashFinal()
		{
			// Apply padding
			var padded = Pad(BlockBuffer, BufferedCount);
			// Apply keccak
			Absorb(padded, RateBytes);

			// Output.
			HashValue = new byte[HashSizeValue / 8];
			// Reads lanes in the order x + 5*y and emits each one low byte first. It skips lanes
			// outside the rate, so the output can never exceed RateBytes.
			for (int index = 0, y = 0; y < 5; y++)
				for (int x = 0; x < 5; x++) {
					if (x + 5 * y >= RateBytes / 8)
						continue;
					ulong lane = StateLanes[x][y];
					for (int b = 0; b < 8 && index < HashSizeValue / 8; b++) {
						HashValue[index++] = (byte) lane;
						lane >>= 8;
					}
				}
			return HashValue;
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			// null value check
			if(array == null)
				throw new ArgumentNullException("e");

			// Input that does not complete the current block is only buffered. An exact fill takes
			// the other branch, so a full block never stays in BlockBuffer, which Pad relies on.
			if(cbSize < RateBytes - BufferedCount) {
				Array.Copy(array, ibStart, BlockBuffer, BufferedCount, cbSize);
				BufferedCount += cbSize;
			} else {
				var consumed = 0;

				// the rest of the data in the buffer needs to keccak'ed and logically
				// appended to data
				if (BufferedCount > 0) {
					// With RateBytes 72, BufferedCount 10 and cbSize 200: consumed is 62, 72 of
					// the remaining 138 bytes are absorbed, and the last 66 are buffered from
					// ibStart + 134.
					consumed = RateBytes - BufferedCount;
					Array.Copy(array, ibStart, BlockBuffer, BufferedCount, consumed);
					Absorb(BlockBuffer, RateBytes);
				}

				// Apply keccak to the rest of the data block.
				if (cbSize - consumed >= RateBytes) {
					var blocks = new byte[cbSize - consumed - (cbSize - consumed) % RateBytes];
					Array.Copy(array, ibStart + consumed, blocks, 0, blocks.Length);
					Absorb(blocks, blocks.Length);
				}
                
				// Store to buffer the rest of datablock, that can't be handled by keccak
				BufferedCount = (cbSize - consumed) % RateBytes;
				if (BufferedCount > 0)
					Array.Copy(array, ibStart + cbSize - BufferedCount, BlockBuffer, 0, BufferedCount);
			}
		}

		//
		// public methods
		//

		public override void Initialize()
		{
			BufferedCount = 0;
			StateLanes = new ulong[5][];
			for (int i = 0; i < StateLanes.Length;i++)
				StateLanes[i] = new ulong[5];
			// 144 bytes covers the largest rate used here; only the first RateBytes are used.
			BlockBuffer = new byte[144];
		}

		private byte[] Pad(byte[] data, int length)
		{
			// Output buffer. Padding won't outgrow byteBlockLength.
			int paddedLength = length + RateBytes - length % RateBytes;
			var padded = new byte[paddedLength];
			Array.Copy(data, 0, padded, 0, length);

			// At least two free bytes remain in the block, so the start byte and the closing 0x80
			// go in separate positions. With one free byte both bits merge into the single byte
			// (0x81, or 0x86 in PaddingMode 2).
			if (length % RateBytes <= RateBytes - 2) {
				padded[length] = (PaddingMode == 2) ? DomainByte : PadOneByte;
				padded[paddedLength - 1] = 0x80;
			} else {
				padded[length] = (byte)(((PaddingMode == 2) ? DomainByte : PadOneByte) | 0x80);
			}
			return padded;
		}

		/// <summary>
		/// The length must be a whole number of blocks, or AppException is thrown. Each block fills
		/// the first RateBytes/8 lanes and is followed by one permutation.
		/// </summary>
		private void Absorb(byte[] data, int length)
		{
			// Check if the message fits. Logically it should do it.
			if (length % RateBytes != 0)
				throw new AppException();

			int laneCount = RateBytes / 8;

			for (int block = 0; block < length / RateBytes; block++, laneCount = RateBytes / 8) {
				for (int y = 0; y < 5; y++)
					for (int x = 0; x < 5 && x + 5 * y < laneCount; x++) {
						// With rate 72, block 1, x 3 and y 1, the lane is read from byte (3 + 9 +
						// 5) * 8 = 136.
						StateLanes[x][y] ^= ReadLane(data, (x + block * laneCount + 5 * y) * 8);
					}
				Permute(StateLanes);
			}
		}

		/// <summary>
		/// data[offset] becomes the lowest byte, so the lane is read little-endian.
		/// </summary>
		private static ulong ReadLane(byte[] data, int offset)
		{
			ulong lane = (
				(ulong) (data[offset + 7] & 0xFF) << 56
				| (ulong) (data[offset + 6] & 0xFF) << 48
				| (ulong) (data[offset + 5] & 0xFF) << 40
				| (ulong) (data[offset + 4] & 0xFF) << 32
				| (ulong) (data[offset + 3] & 0xFF) << 24
				| (ulong) (data[offset + 2] & 0xFF) << 16
				| (ulong) (data[offset + 1] & 0xFF) << 8
				| (ulong) (data[offset] & 0xFF));
			return lane;
		}

		// performs in-place keccak transform on this state
		private static void Permute(ulong[][] state)
		{
			for (int round = 0; round < 24; round++ ) {
				Round(state, RoundConstants[round]);
			}
		}

		// performs in-place theta-rho-pi-chi-iota steps 
		private static void Round(ulong[][] state, ulong roundConstant)
		{
			// Fresh scratch arrays keep rho-pi from overwriting lanes it still has to read.
			var columns = new ulong[5];
			var deltas = new ulong[5];
			var rotated = new ulong[5][];
			rotated[0] = new ulong[5]; rotated[1] = new ulong[5]; rotated[2] = new ulong[5];
			rotated[3] = new ulong[5]; rotated[4] = new ulong[5];

			// Theta
			for (int x = 0; x < 5; x++)
				columns[x] = state[x][0] ^ state[x][1] ^ state[x][2] ^ state[x][3] ^ state[x][4];

			// (x + 4) % 5 is the column to the left; the right column is rotated left by 1.
			for (int x = 0; x < 5; x++)
				deltas[x] = columns[(x + 4) % 5] ^ (columns[(x + 1) % 5] << 1 | columns[(x + 1) % 5] >> 63);

			for (int x = 0; x < 5; x++)
				for (int y = 0; y < 5; y++)
					state[x][y] = state[x][y] ^ deltas[x];

			// state.B = rho, pi
			for (int x = 0; x < 5; x++)
				for (int y = 0; y < 5; y++) {
					// C# masks a shift of 64 to 0, so a zero offset passes the lane through
					// unchanged.
					rotated[y][Mod(2 * x + 3 * y, 5)] = state[x][y] << (int) RotationOffsets[x][y] | state[x][y] >> 64 - (int) RotationOffsets[x][y];
				}

			// state.A = chi
			for (int x = 0; x < 5; x++)
				for (int y = 0; y < 5; y++)
					state[x][y] = rotated[x][y] ^ ~rotated[Mod(x + 1, 5)][y] & rotated[Mod(x + 2, 5)][y];

			// Iota
			state[0][0] = state[0][0] ^ roundConstant;
		}

		/// <summary>
		/// For a positive modulus the result is always in 0..modulus-1. For example, Mod(-3, 5)
		/// gives -3 + 5 = 2.
		/// </summary>
		private static int Mod(int value, int modulus)
		{
			int result = 0;
			if(modulus >= 0) 
				result = value % modulus;
			else
				return Mod(-value, -modulus);

			if (result < 0)
				result += modulus;
			return result;
		}
		#endregion

	}

	/// <summary>
	/// This class implements the Keccak hash algorithm used by SHA3.
	/// </summary>
	internal sealed class Sha3224Hash:KeccakHash {
		/// <summary>
		/// The 144-byte rate gives 18 lanes, and the 28-byte output comes from the first three and
		/// a half. The base padding mode is kept.
		/// </summary>
		public Sha3224Hash() {
			HashSizeValue = 224;
			RateBytes = 144;
		}

		/// <summary>
		/// CopyStateTo then overwrites size, rate and mode from this instance.
		/// </summary>
		public override object Clone() {
			Sha3224Hash copy = new Sha3224Hash();
			CopyStateTo(copy);
			return copy;
		}
	}
}
