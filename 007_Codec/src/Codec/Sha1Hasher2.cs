/*
 * Computes a SHA-1 digest through the HashAlgorithm pipeline. HashCore copies input into a 64-byte
 * buffer and calls ProcessBlock each time the buffer fills, while a 64-bit bit count is kept as
 * two 32-bit halves. HashFinal pads the last block with PadMessage, then writes the first five
 * state words out as 20 big-endian bytes. Initialize resets the state, count and buffer position
 * so the instance can be reused. CreateCopy clones the running state so a partial hash can be
 * continued separately.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
	internal sealed class Sha1Hasher2 : HashAlgorithm
	{
		public Sha1Hasher2()
		{
			this.state = new uint[20];
			this.bufferPosition = 0;
			this.buffer = new byte[64];
			this.bitCountHigh = 0U;
			this.bitCountLow = 0U;
			this.finalized = false;
			// The 80-entry message schedule is allocated once here and reused by every
			// ProcessBlock call.
			this.block.Words = new uint[80];
			// Initialize must run after the arrays exist, because it writes into state.
			this.Initialize();
			this.HashSizeValue = 160;
			try
			{
				// Any exception from registration is swallowed, so construction does not fail
				// because of it.
				CryptoHelper2.Register<HashAlgorithm>(this, '¯', 212);
			}
			catch (Exception)
			{
			}
		}

		public object CreateCopy()
		{
			// The new instance starts freshly initialized, and every field the hashing uses is
			// then overwritten, so the copy resumes from the same point.
			Sha1Hasher2 copy = new Sha1Hasher2();
			int i = 0;
			while (i < this.state.Length)
			{
				copy.state[i] = this.state[i];
				i++;
			}
			copy.bufferPosition = this.bufferPosition;
			i = 0;
			while (i < this.buffer.Length)
			{
				copy.buffer[i] = this.buffer[i];
				i++;
			}
			copy.bitCountHigh = this.bitCountHigh;
			copy.bitCountLow = this.bitCountLow;
			copy.finalized = this.finalized;
			i = 0;
			while (i < this.block.Words.Length)
			{
				copy.block.Words[i] = this.block.Words[i];
				i++;
			}
			return copy;
		}

		public override void Initialize()
		{
			uint[] state = this.state;
			int num = 0;
			state[num] = 1732584193U;
			state[++num] = 4023233417U;
			state[++num] = 2562383102U;
			state[++num] = 271733878U;
			state[++num] = 3285377520U;
			this.bitCountLow = 0U;
			this.bitCountHigh = 0U;
			this.bufferPosition = 0;
			this.finalized = false;
		}

		protected override byte[] HashFinal()
		{
			// Padding runs only once, so a second HashFinal call re-emits the same digest from the
			// unchanged state.
			if (!this.finalized)
			{
				this.PadMessage();
				for (int i = 0; i < 64; i++)
				{
					// Clearing the buffer and the count discards message bytes left over from the
					// last block.
					this.buffer[i] = 0;
				}
				this.bitCountLow = 0U;
				this.bitCountHigh = 0U;
				this.finalized = true;
			}
			this.HashValue = new byte[20];
			for (int j = 0; j < 20; j++)
			{
				// Byte j comes from word j>>2, most significant byte first. For j = 5 the shift is
				// 8*(3-1) = 16, which gives bits 16–23 of state[1].
				this.HashValue[j] = (byte)(this.state[j >> 2] >> 8 * (3 - (j & 3)));
			}
			return this.HashValue;
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			if (array == null)
			{
				throw new ArgumentNullException(Hasher.DecodeString(447554885, 2, 14));
			}
			// Each pass copies only as much as fits in the rest of the buffer. With 60 bytes
			// buffered and 10 arriving, 4 bytes complete the block, it is processed, and the next
			// pass buffers the remaining 6.
			while (cbSize > 0)
			{
				int num = DataHelper.Minimum(cbSize, 64 - this.bufferPosition, 'Ö', 'Ó');
				SystemHelpers.CopyArray(array, ibStart, this.buffer, this.bufferPosition, num);
				ibStart += num;
				cbSize -= num;
				this.bufferPosition += num;
				// The count is in bits. If the low half wraps, the new value is smaller than the
				// old one, and the carry goes into the high half.
				uint num2 = this.bitCountLow + (uint)(num * 8);
				if (num2 < this.bitCountLow)
				{
					this.bitCountHigh += 1U;
					if (this.bitCountHigh == 0U)
					{
						return;
					}
				}
				this.bitCountLow = num2;
				// ProcessBlock resets bufferPosition to 0, which lets the loop keep filling the
				// buffer.
				if (this.bufferPosition == 64)
				{
					this.ProcessBlock();
				}
			}
		}

		private void ProcessBlock()
		{
			int num = 0;
			while (num < 16)
			{
				// These four loops build each 32-bit word big-endian from four consecutive bytes.
				this.block.Words[num] = (uint)this.buffer[num * 4] << 24 & 4278190080U;
				num++;
			}
			num = 0;
			while (num < 16)
			{
				this.block.Words[num] |= (uint)this.buffer[num * 4 + 1] << 16 & 16711680U;
				num++;
			}
			num = 0;
			while (num < 16)
			{
				this.block.Words[num] |= (uint)this.buffer[num * 4 + 2] << 8 & 65280U;
				num++;
			}
			num = 0;
			while (num < 16)
			{
				this.block.Words[num] |= (uint)this.buffer[num * 4 + 3];
				num++;
			}
			num = 16;
			// Each expanded word is the XOR of words 3, 8, 14 and 16 positions back, rotated left
			// by 1.
			while (num < 80)
			{
				uint num2 = this.block.Words[num - 3];
				num2 ^= this.block.Words[num - 8];
				num2 ^= this.block.Words[num - 14];
				num2 ^= this.block.Words[num - 16];
				this.block.Words[num] = num2 << 1 | num2 >> 31;
				num++;
			}
			uint num3 = this.state[0];
			uint num4 = this.state[1];
			uint num5 = this.state[2];
			uint num6 = this.state[3];
			uint num7 = this.state[4];
			uint num8;
			num = 0;
			// The four 20-step loops differ only in the mixing function and the constant. Each
			// step rotates a left by 5 into the sum and rotates b left by 30 as it moves to c.
			while (num < 20)
			{
				num8 = (num6 ^ (num4 & (num5 ^ num6)));
				num8 += (num3 << 5 | num3 >> 27);
				num8 += num7;
				num8 += this.block.Words[num];
				num8 += Sha1Hasher2.RoundConstants[0];
				num7 = num6;
				num6 = num5;
				num5 = (num4 << 30 | num4 >> 2);
				num4 = num3;
				num3 = num8;
				num++;
			}
			while (num < 40)
			{
				num8 = (num4 ^ num5 ^ num6);
				num8 += (num3 << 5 | num3 >> 27);
				num8 += num7;
				num8 += this.block.Words[num];
				num8 += Sha1Hasher2.RoundConstants[1];
				num7 = num6;
				num6 = num5;
				num5 = (num4 << 30 | num4 >> 2);
				num4 = num3;
				num3 = num8;
				num++;
			}
			while (num < 60)
			{
				// Bitwise majority of b, c and d.
				num8 = ((num4 & (num5 | num6)) | (num5 & num6));
				num8 += (num3 << 5 | num3 >> 27);
				num8 += num7;
				num8 += this.block.Words[num];
				num8 += Sha1Hasher2.RoundConstants[2];
				num7 = num6;
				num6 = num5;
				num5 = (num4 << 30 | num4 >> 2);
				num4 = num3;
				num3 = num8;
				num++;
			}
			while (num < 80)
			{
				num8 = (num4 ^ num5 ^ num6);
				num8 += (num3 << 5 | num3 >> 27);
				num8 += num7;
				num8 += this.block.Words[num];
				num8 += Sha1Hasher2.RoundConstants[3];
				num7 = num6;
				num6 = num5;
				num5 = (num4 << 30 | num4 >> 2);
				num4 = num3;
				num3 = num8;
				num++;
			}
			// Adding the working values back into the state chains this block onto all earlier
			// ones.
			this.state[0] += num3;
			this.state[1] += num4;
			this.state[2] += num5;
			this.state[3] += num6;
			this.state[4] += num7;
			this.bufferPosition = 0;
		}

		private void PadMessage()
		{
			// Past byte 55 there is no room for the 0x80 marker plus the 8-byte length. The marker
			// goes in here, the rest of the block is zero-filled and processed, and the length
			// goes into a fresh block.
			if (this.bufferPosition > 55)
			{
				this.buffer[this.bufferPosition++] = 128;
				while (this.bufferPosition < 64)
				{
					this.buffer[this.bufferPosition++] = 0;
				}
				this.ProcessBlock();
			}
			else
			{
				this.buffer[this.bufferPosition++] = 128;
			}
			while (this.bufferPosition < 56)
			{
				this.buffer[this.bufferPosition++] = 0;
			}
			// The 64-bit message length in bits fills the last eight bytes, big-endian.
			this.buffer[56] = (byte)(this.bitCountHigh >> 24);
			this.buffer[57] = (byte)(this.bitCountHigh >> 16);
			this.buffer[58] = (byte)(this.bitCountHigh >> 8);
			this.buffer[59] = (byte)this.bitCountHigh;
			this.buffer[60] = (byte)(this.bitCountLow >> 24);
			this.buffer[61] = (byte)(this.bitCountLow >> 16);
			this.buffer[62] = (byte)(this.bitCountLow >> 8);
			this.buffer[63] = (byte)this.bitCountLow;
			this.ProcessBlock();
		}

		static Sha1Hasher2()
		{
			StaticInitializer.Initialize();
			// One additive constant for each group of 20 steps, indexed 0 to 3 in ProcessBlock.
			Sha1Hasher2.RoundConstants = new uint[]
			{
				1518500249U,
				1859775393U,
				2400959708U,
				3395469782U
			};
		}

		private static uint[] RoundConstants;

		private uint[] state;

		private int bufferPosition;

		private byte[] buffer;

		private uint bitCountHigh;

		private uint bitCountLow;

		private bool finalized;

		private ButtonBaseHelper.WordBlock block;
	}
}
