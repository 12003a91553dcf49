/*
 * Computes SHA-256 digests, and a 224-bit variant, as a HashAlgorithm subclass. HashCore collects
 * input bytes in a 64-byte buffer, and each full buffer goes through ProcessBlock, which mixes it
 * into eight 32-bit state words. HashFinal pads the last block with the message bit length,
 * processes it, and writes the state words out big-endian, truncated to HashSizeValue bits.
 * Initialize loads the starting words and clears the counters. The subclass reuses the whole
 * pipeline and changes only those words and the output size.
 */
using System;
using System.Security.Cryptography;

namespace Codec {
	internal class Sha256Managed : System.Security.Cryptography.HashAlgorithm
	{
		/// <summary>
		/// One constant is added per round, indexed by the round number k in ProcessBlock.
		/// </summary>
		public static uint[] RoundConstants = new uint[64]
		{
			1116352408u, 1899447441u, 3049323471u, 3921009573u, 961987163u, 1508970993u, 2453635748u, 2870763221u,
			3624381080u, 310598401u, 607225278u, 1426881987u, 1925078388u, 2162078206u, 2614888103u, 3248222580u,
			3835390401u, 4022224774u, 264347078u, 604807628u, 770255983u, 1249150122u, 1555081692u, 1996064986u,
			2554220882u, 2821834349u, 2952996808u, 3210313671u, 3336571891u, 3584528711u, 113926993u, 338241895u,
			666307205u, 773529912u, 1294757372u, 1396182291u, 1695183700u, 1986661051u, 2177026350u, 2456956037u,
			2730485921u, 2820302411u, 3259730800u, 3345764771u, 3516065817u, 3600352804u, 4094571909u, 275423344u,
			430227734u, 506948616u, 659060556u, 883997877u, 958139571u, 1322822218u, 1537002063u, 1747873779u,
			1955562222u, 2024104815u, 2227730452u, 2361852424u, 2428436474u, 2756734187u, 3204031479u, 3329325298u
		};

		/// <summary>
		/// Eight chaining words: ProcessBlock adds into them after every block, and HashFinal
		/// serialises them.
		/// </summary>
		protected uint[] hashState;

		private ObjectCaster.HashContext context;

		/// <summary>
		/// Count of bytes now in the buffer, from 0 to 64; ProcessBlock resets it to 0.
		/// </summary>
		private int bufferIndex;

		/// <summary>
		/// Low 32 bits of the message length in bits; context.Count holds the high 32 bits.
		/// </summary>
		private uint bitCountLow;

		/// <summary>
		/// Once set, HashFinal skips padding, so a repeated call returns the same digest.
		/// </summary>
		private bool finalized;

		/// <summary>
		/// Set when the 64-bit bit count wraps; HashCore then consumes no further input.
		/// </summary>
		private bool overflowed;

		public Sha256Managed()
		{
			context = new ObjectCaster.HashContext();
			hashState = new uint[8];
			bufferIndex = 0;
			context.Buffer = new byte[64];
			context.Count = 0u;
			bitCountLow = 0u;
			finalized = false;
			overflowed = false;
			HashSizeValue = 256;
			try {
				TripleStage.InitializeHash<HashAlgorithm>(this, '\u03A2', 946);
			} catch (Exception ex) {
				object o = ex;
			}
		}

		/// <summary>
		/// Copies into the target's existing arrays, which its constructor allocates at the same
		/// sizes, so the target gets independent state.
		/// </summary>
		protected void CopyStateTo(Sha256Managed e)
		{
			for (int i = 0; i < hashState.Length; i++) {
				e.hashState[i] = hashState[i];
			}
			e.bufferIndex = bufferIndex;
			for (int j = 0; j < context.Buffer.Length; j++) {
				e.context.Buffer[j] = context.Buffer[j];
			}
			e.context.Count = context.Count;
			e.bitCountLow = bitCountLow;
			e.finalized = finalized;
			e.overflowed = overflowed;
		}

		/// <summary>
		/// Builds the copy through a virtual constructor path so that a subclass Clone keeps its
		/// own HashSizeValue.
		/// </summary>
		public virtual object Clone()
		{
			Sha256Managed copy = new Sha256Managed();
			this.CopyStateTo(copy);
			return copy;
		}

		public override void Initialize()
		{
			bitCountLow = 0u;
			this.context.Count = 0u;
			bufferIndex = 0;
			hashState[0] = 1779033703u;
			hashState[1] = 3144134277u;
			hashState[2] = 1013904242u;
			hashState[3] = 2773480762u;
			hashState[4] = 1359893119u;
			hashState[5] = 2600822924u;
			hashState[6] = 528734635u;
			hashState[7] = 1541459225u;
			finalized = false;
			overflowed = false;
		}

		private uint RotateRight(uint value, int bits)
		{
			return (value >> bits) | (value << 32 - bits);
		}

		protected override byte[] HashFinal()
		{
			if (!finalized) {
				// Padding processes the final block(s); the buffer and counts are wiped afterwards
				// so no message bytes remain.
				this.PadMessage();
				for (int i = 0; i < context.Buffer.Length; i++) {
					context.Buffer[i] = 0;
				}
				this.context.Count = 0u;
				bitCountLow = 0u;
			}
			finalized = true;
			HashValue = new byte[HashSizeValue / 8];
			for (int j = 0; j < HashValue.Length; j++) {
				// Byte j comes from word j>>2, most significant byte first: for j=5, the code
				// takes word 1 shifted right by 16. With HashSizeValue 224 only 28 bytes are
				// produced, so word 7 is dropped.
				HashValue[j] = (byte)(hashState[j >> 2] >> ((3 - (j & 3)) << 3));
			}
			return HashValue;
		}

		protected override void HashCore(byte[] data, int offset, int count)
		{
			if ((data == null)) {
				throw new ArgumentNullException((string)TripleDesTransform.DecodeString(null, 424076661, 3, typeof(Helpers.DataBlock296)));
			}
			while (count > 0 && !overflowed) {
				count--;
				this.context.Buffer[bufferIndex++] = data[offset++];
				// Each byte adds 8 bits; after 2^29 bytes bitCountLow wraps to 0, and the carry
				// raises context.Count to 1.
				bitCountLow += 8u;
				if (bitCountLow == 0u) {
					this.context.Count += 1u;
					if ((this.context.Count == 0u)) {
						this.overflowed = true;
					}
				}
				// A full 64-byte block is compressed at once, which also resets bufferIndex to 0.
				if ((bufferIndex == 64)) {
					this.ProcessBlock();
				}
			}
		}

		private void ProcessBlock()
		{
			uint[] array = new uint[64];
			for (int i = 0; i < 16; i++) {
				// Reads the buffer as sixteen big-endian words; the loop below expands them to 64
				// schedule words.
				array[i] = (uint)(context.Buffer[i * 4] << 24);
				array[i] |= (uint)(context.Buffer[i * 4 + 1] << 16);
				array[i] |= (uint)(context.Buffer[i * 4 + 2] << 8);
				array[i] |= context.Buffer[i * 4 + 3];
			}
			for (int j = 16; j < 64; j++) {
				uint num = RotateRight(array[j - 15], 7) ^ RotateRight(array[j - 15], 18) ^ (array[j - 15] >> 3);
				uint num2 = RotateRight(array[j - 2], 17) ^ RotateRight(array[j - 2], 19) ^ (array[j - 2] >> 10);
				array[j] = array[j - 16] + num + array[j - 7] + num2;
			}
			uint num3 = hashState[0];
			uint num4 = hashState[1];
			uint num5 = hashState[2];
			uint num6 = hashState[3];
			uint num7 = hashState[4];
			uint num8 = hashState[5];
			uint num9 = hashState[6];
			uint num10 = hashState[7];
			// Each round rotates the eight working words down one place, folding the new mix into
			// words 0 and 4.
			for (int k = 0; k < 64; k++) {
				uint num11 = RotateRight(num7, 6) ^ RotateRight(num7, 11) ^ RotateRight(num7, 25);
				uint num12 = num10 + num11 + ((num7 & num8) ^ (~num7 & num9)) + RoundConstants[k] + array[k];
				uint num13 = RotateRight(num3, 2) ^ RotateRight(num3, 13) ^ RotateRight(num3, 22);
				uint num14 = num13 + ((num3 & num4) ^ (num3 & num5) ^ (num4 & num5));
				num10 = num9;
				num9 = num8;
				num8 = num7;
				num7 = num6 + num12;
				num6 = num5;
				num5 = num4;
				num4 = num3;
				num3 = num12 + num14;
			}
			// The block's result is added to the previous state rather than replacing it, which
			// chains the blocks.
			hashState[0] += num3;
			hashState[1] += num4;
			hashState[2] += num5;
			hashState[3] += num6;
			hashState[4] += num7;
			hashState[5] += num8;
			hashState[6] += num9;
			hashState[7] += num10;
			bufferIndex = 0;
		}

		private void PadMessage()
		{
			// At most 55 bytes leaves room for the 0x80 marker and the 8-byte length in this
			// block. For example, at 60 bytes the marker goes at 60, the rest of the block is
			// zero-filled and processed, and the length goes in a fresh zeroed block.
			if (bufferIndex <= 55) {
				this.context.Buffer[bufferIndex++] = 128;
				while ((bufferIndex < 56)) {
					this.context.Buffer[bufferIndex++] = 0;
				}
			} else {
				this.context.Buffer[bufferIndex++] = 128;
				while ((bufferIndex < 64)) {
					this.context.Buffer[bufferIndex++] = 0;
				}
				this.ProcessBlock();
				while ((bufferIndex < 56)) {
					this.context.Buffer[bufferIndex++] = 0;
				}
			}
			// The 64-bit bit length is stored big-endian, high word first, in the last eight
			// bytes.
			this.context.Buffer[56] = (byte)(this.context.Count >> 24);
			this.context.Buffer[57] = (byte)(this.context.Count >> 16);
			this.context.Buffer[58] = (byte)(this.context.Count >> 8);
			this.context.Buffer[59] = (byte)this.context.Count;
			this.context.Buffer[60] = (byte)(bitCountLow >> 24);
			this.context.Buffer[61] = (byte)(bitCountLow >> 16);
			this.context.Buffer[62] = (byte)(bitCountLow >> 8);
			this.context.Buffer[63] = (byte)bitCountLow;
			ProcessBlock();
		}
	}
}
namespace Codec {
	internal sealed class Sha224Managed : Sha256Managed
	{
		public Sha224Managed()
		{
			base.HashSizeValue = 224;
			try {
				TripleStage.InitializeHash<HashAlgorithm>(this, '\u03DD', 973);
			} catch (Exception ex) {
				object o = ex;
			}
		}

		public override object Clone()
		{
			Sha224Managed copy = new Sha224Managed();
			this.CopyStateTo(copy);
			return copy;
		}

		public override void Initialize()
		{
			// The base call resets the counters and flags, and the eight words are then replaced
			// with this variant's starting values.
			base.Initialize();
			hashState[0] = 3238371032u;
			hashState[1] = 914150663u;
			hashState[2] = 812702999u;
			hashState[3] = 4144912697u;
			hashState[4] = 4290775857u;
			hashState[5] = 1750603025u;
			hashState[6] = 1694076839u;
			hashState[7] = 3204075428u;
		}

		internal static void ConfigureCipher<T>(T cipher, CipherMode mode, short key, short check) where T : SymmetricAlgorithm
		{
			cipher.Mode = mode;
		}
	}
}
