/*
 * Hashes a byte stream in 64-byte blocks: HashCore buffers input and counts its length in bits,
 * ProcessBlock mixes each full block into the eight HashWords, and HashFinal pads the tail,
 * appends the bit length and writes the words out big-endian. Initialize must run before any
 * input, and the constructor calls it; it resets the words, the length and the flags. Progress is
 * tracked in the FlagState fields Position, IsEnd and IsValid.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace Codec
{
	internal class Sha256Core : HashAlgorithm
	{
		/// <summary>
		/// Starts HashWords from the initial values that Initialize sets.
		/// </summary>
		public Sha256Core()
		{
			this.state = new ChecksumCodec.FlagState();
			this.HashWords = new uint[8];
			this.state.Position = 0;
			this.messageBlock = new byte[64];
			this.lengthHigh = 0U;
			this.lengthLow = 0U;
			this.state.IsEnd = false;
			this.state.IsValid = false;
			this.HashSizeValue = 256;
			// Initialize is virtual, so a subclass override runs here, before the subclass
			// constructor body; the arrays and state above must already exist by then.
			this.Initialize();
		}

		[SecuritySafeCritical]
		static Sha256Core()
		{
			// One constant per compression round; ProcessBlock indexes it with the round number 0
			// to 63.
			Sha256Core.RoundConstants = new uint[]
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
		}

		/// <summary>
		/// Copies element by element into the target's own arrays, so the copy and the original
		/// advance independently afterward.
		/// </summary>
		protected void CopyStateTo(Sha256Core target)
		{
			for (int i = 0; i < this.HashWords.Length; i++)
			{
				target.HashWords[i] = this.HashWords[i];
			}
			target.state.Position = this.state.Position;
			for (int j = 0; j < this.messageBlock.Length; j++)
			{
				target.messageBlock[j] = this.messageBlock[j];
			}
			target.lengthHigh = this.lengthHigh;
			target.lengthLow = this.lengthLow;
			target.state.IsEnd = this.state.IsEnd;
			target.state.IsValid = this.state.IsValid;
		}

		/// <summary>
		/// Sha224 overrides this, so a clone keeps its 224-bit size and its type.
		/// </summary>
		public virtual object Clone()
		{
			Sha256Core copy = new Sha256Core();
			this.CopyStateTo(copy);
			return copy;
		}

		/// <summary>
		/// Clearing IsEnd makes the next HashFinal pad again, and clearing IsValid lets HashCore
		/// accept input again.
		/// </summary>
		public override void Initialize()
		{
			this.lengthLow = 0U;
			this.lengthHigh = 0U;
			this.state.Position = 0;
			this.HashWords[0] = 1779033703U;
			this.HashWords[1] = 3144134277U;
			this.HashWords[2] = 1013904242U;
			this.HashWords[3] = 2773480762U;
			this.HashWords[4] = 1359893119U;
			this.HashWords[5] = 2600822924U;
			this.HashWords[6] = 528734635U;
			this.HashWords[7] = 1541459225U;
			this.state.IsEnd = false;
			this.state.IsValid = false;
		}

		private uint RotateRight(uint value, int bits)
		{
			// Bits shifted out on the right reenter on the left; callers here pass shift counts
			// from 2 to 25.
			uint result = value >> bits | value << 32 - bits;
			return result;
		}

		protected override byte[] HashFinal()
		{
			// A second HashFinal call skips padding and re-emits the current words, because the
			// block and lengths were already cleared the first time.
			if (!this.state.IsEnd)
			{
				this.Pad();
				for (int i = 0; i < this.messageBlock.Length; i++)
				{
					this.messageBlock[i] = 0;
				}
				this.lengthLow = 0U;
				this.lengthHigh = 0U;
				this.state.IsEnd = true;
			}
			this.HashValue = new byte[this.HashSizeValue / 8];
			for (int i = 0; i < this.HashValue.Length; i++)
			{
				// Byte i comes from word i>>2, most significant byte first; e.g. i = 5 takes word
				// 1 shifted right by (3-1)*8 = 16, its second-highest byte. At 224 bits only words
				// 0 to 6 are read.
				this.HashValue[i] = (byte)(this.HashWords[i >> 2] >> ((3 - (i & 3)) * 8));
			}
			return this.HashValue;
		}

		protected override void HashCore(byte[] data, int offset, int count)
		{
			if (data == null)
			{
				throw new ArgumentNullException(ArgumentErrors.Ⴍ(null, 8, 1955133391, '\u0083'));
			}
			// Input stops being absorbed once IsValid is set, which happens only when the 64-bit
			// bit count wraps.
			while (count > 0 && !this.state.IsValid)
			{
				count--;
				this.messageBlock[this.state.Position++] = data[offset++];
				// The length is kept in bits across two words; lengthLow wraps to 0 after 2^29
				// bytes and carries into lengthHigh.
				this.lengthLow += 8U;
				if (this.lengthLow == 0U)
				{
					this.lengthHigh += 1U;
					if (this.lengthHigh == 0U)
					{
						this.state.IsValid = true;
					}
				}
				// ProcessBlock resets Position to 0, so the buffer never holds 64 unprocessed
				// bytes between calls.
				if (this.state.Position == 64)
				{
					this.ProcessBlock();
				}
			}
		}

		private void ProcessBlock()
		{
			uint[] array = new uint[64];
			// Loads 16 words big-endian from the block; the masks keep each byte in its own 8-bit
			// lane.
			for (int i = 0; i < 16; i++)
			{
				array[i] = (uint)(this.messageBlock[i * 4] << 24 & 4278190080L);
				array[i] |= ((uint)this.messageBlock[i * 4 + 1] << 16 & 16711680U);
				array[i] |= ((uint)this.messageBlock[i * 4 + 2] << 8 & 65280U);
				array[i] |= ((uint)this.messageBlock[i * 4 + 3] & 255U);
			}
			// Expands the block to 64 schedule words, each built from four earlier ones with
			// rotations and shifts.
			for (int i = 16; i < 64; i++)
			{
				uint num = array[i - 15];
				uint num2 = array[i - 2];
				uint num3 = this.RotateRight(num, 7) ^ this.RotateRight(num, 18) ^ num >> 3;
				uint num4 = this.RotateRight(num2, 17) ^ this.RotateRight(num2, 19) ^ num2 >> 10;
				array[i] = array[i - 16] + num3 + array[i - 7] + num4;
			}
			uint num5 = this.HashWords[0];
			uint num6 = this.HashWords[1];
			uint num7 = this.HashWords[2];
			uint num8 = this.HashWords[3];
			uint num9 = this.HashWords[4];
			uint num10 = this.HashWords[5];
			uint num11 = this.HashWords[6];
			uint num12 = this.HashWords[7];
			// Each round mixes one schedule word and one round constant into the working values
			// num5 to num12, then moves each value down one place.
			for (int i = 0; i < 64; i++)
			{
				uint num13 = this.RotateRight(num5, 2) ^ this.RotateRight(num5, 13) ^ this.RotateRight(num5, 22);
				uint num14 = num5 & num6 ^ num5 & num7 ^ num6 & num7;
				uint num15 = num13 + num14;
				uint num16 = this.RotateRight(num9, 6) ^ this.RotateRight(num9, 11) ^ this.RotateRight(num9, 25);
				uint num17 = num9 & num10 ^ ~num9 & num11;
				uint num18 = num12 + num16 + num17 + Sha256Core.RoundConstants[i] + array[i];
				num12 = num11;
				num11 = num10;
				num10 = num9;
				num9 = num8 + num18;
				num8 = num7;
				num7 = num6;
				num6 = num5;
				num5 = num18 + num15;
			}
			// Adding instead of replacing chains this block onto the result of all earlier ones;
			// the sums wrap modulo 2^32.
			this.HashWords[0] += num5;
			this.HashWords[1] += num6;
			this.HashWords[2] += num7;
			this.HashWords[3] += num8;
			this.HashWords[4] += num9;
			this.HashWords[5] += num10;
			this.HashWords[6] += num11;
			this.HashWords[7] += num12;
			this.state.Position = 0;
		}

		private void Pad()
		{
			// Above 55 there is no room for the 0x80 byte plus the 8-byte length, so an extra
			// block is needed. E.g. at Position 60: 0x80 goes at 60, zeros fill 61 to 63, the
			// block is processed, then zeros fill 0 to 55.
			if (this.state.Position > 55)
			{
				this.messageBlock[this.state.Position++] = 128;
				while (this.state.Position < 64)
				{
					this.messageBlock[this.state.Position++] = 0;
				}
				this.ProcessBlock();
				while (this.state.Position < 56)
				{
					this.messageBlock[this.state.Position++] = 0;
				}
			}
			else
			{
				// E.g. at Position 55, 0x80 lands at 55 and no zero fill follows.
				this.messageBlock[this.state.Position++] = 128;
				while (this.state.Position < 56)
				{
					this.messageBlock[this.state.Position++] = 0;
				}
			}
			// Bytes 56 to 63 hold the message bit count big-endian, high word first.
			this.messageBlock[56] = (byte)(this.lengthHigh >> 24);
			this.messageBlock[57] = (byte)(this.lengthHigh >> 16);
			this.messageBlock[58] = (byte)(this.lengthHigh >> 8);
			this.messageBlock[59] = (byte)this.lengthHigh;
			this.messageBlock[60] = (byte)(this.lengthLow >> 24);
			this.messageBlock[61] = (byte)(this.lengthLow >> 16);
			this.messageBlock[62] = (byte)(this.lengthLow >> 8);
			this.messageBlock[63] = (byte)this.lengthLow;
			this.ProcessBlock();
		}

		public static uint[] RoundConstants;

		/// <summary>
		/// Protected so Sha224.Initialize can set its own starting words.
		/// </summary>
		protected uint[] HashWords;

		/// <summary>
		/// Buffers input until 64 bytes are ready; state.Position is the next free index.
		/// </summary>
		private byte[] messageBlock;

		private uint lengthHigh;

		private uint lengthLow;

		/// <summary>
		/// Holds Position, IsEnd (set once HashFinal has padded) and IsValid (set when the length
		/// overflows, after which input is ignored).
		/// </summary>
		private ChecksumCodec.FlagState state;
	}
}
