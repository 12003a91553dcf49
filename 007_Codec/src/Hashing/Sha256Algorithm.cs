/*
 * Computes a SHA-256 digest as a HashAlgorithm subclass. HashCore buffers input bytes in a 64-byte
 * block and compresses each full block into the eight-word HashState. A 64-bit message length in
 * bits is split between block.Flags (low word) and bitCountHigh (high word). HashFinal pads the
 * last block with a 128 marker byte, zeros and that big-endian length, then writes the state out
 * big-endian. Initialize resets state, count and fill position for a new message, and Clone copies
 * every field into a fresh instance.
 */
using System;
using System.Security.Cryptography;

namespace Hashing
{
	internal class Sha256Algorithm : HashAlgorithm
	{
		public Sha256Algorithm()
		{
			// The arrays are allocated here because Initialize only writes into HashState and
			// never allocates it.
			this.HashState = new uint[8];
			this.block.Id = 0;
			this.block.Bytes = new byte[64];
			this.bitCountHigh = 0U;
			this.block.Flags = 0U;
			this.finalized = false;
			this.block.IsValid = false;
			this.HashSizeValue = 256;
			this.Initialize();
		}

		/// <summary>
		/// Copies element by element into the target's own arrays, so the target must already hold
		/// arrays of the same sizes. The constructor provides them, and afterwards the two
		/// instances share no arrays.
		/// </summary>
		protected void CopyStateTo(Sha256Algorithm target)
		{
			for (int i = 0; i < this.HashState.Length; i++)
			{
				target.HashState[i] = this.HashState[i];
			}
			target.block.Id = this.block.Id;
			for (int i = 0; i < block.Bytes.Length; i++)
			{
				target.block.Bytes[i] = this.block.Bytes[i];
			}
			target.bitCountHigh = this.bitCountHigh;
			target.block.Flags = this.block.Flags;
			target.finalized = this.finalized;
			target.block.IsValid = this.block.IsValid;
		}

		public virtual object Clone()
		{
			// The constructor's fresh Initialize is overwritten by the copied state.
			Sha256Algorithm copy = new Sha256Algorithm();
			this.CopyStateTo(copy);
			return copy;
		}

		public override void Initialize()
		{
			this.block.Id = 0;
			this.block.Flags = 0U;
			this.bitCountHigh = 0U;
			// Old block bytes are not cleared here; resetting Id to zero makes later input and
			// padding overwrite them from index zero.
			HashState[0] = 1779033703U;
			HashState[1] = 3144134277U;
			HashState[2] = 1013904242U;
			HashState[3] = 2773480762U;
			HashState[4] = 1359893119U;
			HashState[5] = 2600822924U;
			HashState[6] = 528734635U;
			HashState[7] = 1541459225U;
			this.finalized = false;
			this.block.IsValid = false;
		}

		private uint RotateRight(uint value, int bits)
		{
			// "32 - bits" is evaluated before the shift. Callers pass shifts between 2 and 25.
			return (value >> bits) | (value << 32 - bits);
		}

		protected override byte[] HashFinal()
		{
			// A repeated call skips padding and serializes the same state again, so it returns the
			// same digest.
			if (!this.finalized)
			{
				this.Pad();
				for (int i = 0; i < block.Bytes.Length; i++)
				{
					block.Bytes[i] = 0;
				}
				this.block.Flags = 0U;
				this.bitCountHigh = 0U;
				this.finalized = true;
			}
			this.HashValue = new byte[this.HashSizeValue / 8];
			for (int i = 0; i < this.HashValue.Length; i++)
			{
				// Word i>>2 is shifted right by (3 - (i & 3)) * 8, most significant byte first.
				// For i = 5 this is word 1 shifted by 16.
				this.HashValue[i] = (byte)(HashState[i >> 2] >> (3 - (i & 3) << 3));
			}
			return this.HashValue;
		}

		protected override void HashCore(byte[] array, int offset, int count)
		{
			if (array == null)
			{
				throw new ArgumentNullException("Ⴁ");
			}
			// Once IsValid is set, the loop ends and the rest of the input is not read.
			while (count > 0 && !block.IsValid)
			{
				count--;
				block.Bytes[block.Id++] = array[offset++];
				// The low word counts bits and wraps to zero every 2^32 bits (2^29 bytes),
				// carrying one into bitCountHigh.
				this.block.Flags += 8U;
				if (block.Flags == 0U)
				{
					this.bitCountHigh += 1U;
					if (this.bitCountHigh == 0U)
					{
						this.block.IsValid = true;
					}
				}
				if (block.Id == 64)
				{
					ProcessBlock();
				}
			}
		}

		private void ProcessBlock()
		{
			var words = new uint[64];

			// Loads 16 big-endian words. For example, word 1 is built from bytes 4 to 7, with byte
			// 4 the most significant.
			for (int i = 0; i < 16; i++)
			{
				words[i] = (uint)((block.Bytes[i * 4] << 24) & 4278190080U);
				words[i] |= (uint)((block.Bytes[i * 4 + 1] << 16) & 16711680U);
				words[i] |= (uint)((block.Bytes[i * 4 + 2] << 8) & 65280U);
				words[i] |= (block.Bytes[i * 4 + 3] & 255U);
			}

			// Each word from 16 to 63 mixes words i-16, i-15, i-7 and i-2, so the loop must run in
			// increasing order.
			for (int i = 16; i < 64; i++)
			{
				var num = this.RotateRight(words[i - 15], 7) ^ this.RotateRight(words[i - 15], 18) ^ words[i - 15] >> 3;
				uint num2 = this.RotateRight(words[i - 2], 17) ^ this.RotateRight(words[i - 2], 19) ^ words[i - 2] >> 10;
				words[i] = words[i - 16] + num + words[i - 7] + num2;
			}

			uint a = HashState[0];
			uint b = HashState[1];
			uint c = HashState[2];
			uint d = HashState[3];
			uint e = HashState[4];
			uint f = HashState[5];
			uint g = HashState[6];
			uint h = HashState[7];
			// Each of the 64 rounds shifts a..h down one place and computes new values for a and
			// e.
			for (int i = 0; i < 64; i++)
			{
				var num3 = this.RotateRight(a, 2) ^ this.RotateRight(a, 13) ^ this.RotateRight(a, 22);
				var num4 = a & b ^ (a & c ^ b & c);
				var num5 = num3 + num4;
				num3 = this.RotateRight(e, 6) ^ this.RotateRight(e, 11) ^ this.RotateRight(e, 25);
				num4 = (e & f ^ (~e & g));
				var num6 = h + num3 + num4 + RoundConstants[i] + words[i];
				h = g;
				g = f;
				f = e;
				e = d + num6;
				d = c;
				c = b;
				b = a;
				a = num6 + num5;
			}
			// Adds the working values back into the state, so every block builds on the one
			// before.
			HashState[0] += a;
			HashState[1] += b;
			HashState[2] += c;
			HashState[3] += d;
			HashState[4] += e;
			HashState[5] += f;
			HashState[6] += g;
			HashState[7] += h;

			// Resets the fill position so HashCore and Pad continue writing at index zero.
			block.Id = 0;
		}

		private void Pad()
		{
			// Index 55 is the last position that still leaves room for the marker byte plus 8
			// length bytes. At Id 55 the marker lands at 55 and the length at 56. At Id 56 the
			// marker goes at 56, that block is compressed, and a zero block carries the length.
			bool flag = block.Id <= 55;
			if (flag)
			{
				block.Bytes[block.Id++] = 128;
				while (block.Id < 56)
				{
					block.Bytes[block.Id++] = 0;
				}
			}
			else
			{
				block.Bytes[block.Id++] = 128;
				while (block.Id < 64)
				{
					block.Bytes[block.Id++] = 0;
				}
				ProcessBlock();
				while (block.Id < 56)
				{
					block.Bytes[block.Id++] = 0;
				}
			}
			// Writes bytes 56 to 63 big-endian, the high word first.
			block.Bytes[56] = (byte)(this.bitCountHigh >> 24);
			block.Bytes[57] = (byte)(this.bitCountHigh >> 16);
			block.Bytes[58] = (byte)(this.bitCountHigh >> 8);
			block.Bytes[59] = (byte)this.bitCountHigh;
			block.Bytes[60] = (byte)(block.Flags >> 24);
			block.Bytes[61] = (byte)(block.Flags >> 16);
			block.Bytes[62] = (byte)(block.Flags >> 8);
			block.Bytes[63] = (byte)(block.Flags);
			ProcessBlock();
		}

		/// <summary>
		/// Holds one entry per round, indexed by the round number i in ProcessBlock.
		/// </summary>
		public static uint[] RoundConstants = new uint[]
		{
			1116352408U,
			1899447441U,
			3049323471U,
			3921009573U,
			961987163U,
			1508970993U,
			2453635748U,
			2870763221U,
			3624381080U,
			310598401U,
			607225278U,
			1426881987U,
			1925078388U,
			2162078206U,
			2614888103U,
			3248222580U,
			3835390401U,
			4022224774U,
			264347078U,
			604807628U,
			770255983U,
			1249150122U,
			1555081692U,
			1996064986U,
			2554220882U,
			2821834349U,
			2952996808U,
			3210313671U,
			3336571891U,
			3584528711U,
			113926993U,
			338241895U,
			666307205U,
			773529912U,
			1294757372U,
			1396182291U,
			1695183700U,
			1986661051U,
			2177026350U,
			2456956037U,
			2730485921U,
			2820302411U,
			3259730800U,
			3345764771U,
			3516065817U,
			3600352804U,
			4094571909U,
			275423344U,
			430227734U,
			506948616U,
			659060556U,
			883997877U,
			958139571U,
			1322822218U,
			1537002063U,
			1747873779U,
			1955562222U,
			2024104815U,
			2227730452U,
			2361852424U,
			2428436474U,
			2756734187U,
			3204031479U,
			3329325298U
		};

		protected uint[] HashState;

		/// <summary>
		/// Holds the high 32 bits of the bit count; block.Flags holds the low 32.
		/// </summary>
		private uint bitCountHigh;

		/// <summary>
		/// Set once HashFinal has padded, so padding is not applied twice.
		/// </summary>
		private bool finalized;

		private FormRunner.PacketHeader block;
	}
}
