/*
 * Computes a SHA-1 style 160-bit digest as a HashAlgorithm. HashCore fills a 64-byte block buffer
 * and keeps a 64-bit bit count, and compresses each full block into five chaining words with
 * ProcessBlock. HashFinal pads the tail, appends the length and emits the chaining words
 * big-endian. Initialize must set the starting words before data is hashed.
 */
using System;
using System.Security.Cryptography;
namespace Codec
{
	internal sealed class Sha1Hasher : HashAlgorithm
	{
		/// <summary>
		/// One constant per group of 20 rounds, indexed 0 to 3 in ProcessBlock.
		/// </summary>
		private static uint[] roundConstants;
		/// <summary>
		/// Only indices 0 to 4 take part in hashing; Copy copies all 20.
		/// </summary>
		private uint[] state;
		/// <summary>
		/// The high and low halves of the message length in bits.
		/// </summary>
		private uint lengthHigh;
		private uint lengthLow;
		/// <summary>
		/// Set once padding has run, so a repeated HashFinal returns the same digest without
		/// padding again; Initialize clears it.
		/// </summary>
		private bool finalized;
		/// <summary>
		/// Holds the partial block, how many bytes of it are filled, and the 80-word message
		/// schedule.
		/// </summary>
		private GridCellStage.WorkState work;

		static Sha1Hasher()
		{
			roundConstants = new uint[]
			{
				1518500249u,
				1859775393u,
				2400959708u,
				3395469782u
			};
		}
		public Sha1Hasher()
		{
			work = new GridCellStage.WorkState();
			this.state = new uint[20];
			work.Count = default(int);
			work.Buffer = new byte[64];
			lengthHigh = 0u;
			lengthLow = 0u;
			finalized = false;
			work.Words = new uint[80];
			HashSizeValue = 160;
			try
			{
				// Any exception from this call is swallowed, so construction still succeeds.
				TripleStage.InitializeHash<HashAlgorithm>(this, 'ê', 250);
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Builds a new instance and overwrites its fields with this one's values, so both can go
		/// on hashing independently.
		/// </summary>
		public object Copy()
		{
			object result;
			HashAlgorithm hashAlgorithm = new Sha1Hasher();
			for (int i = 0; i < 20; i++)
			{
				((Sha1Hasher)hashAlgorithm).state[i] = this.state[i];
			}
			((Sha1Hasher)hashAlgorithm).work.Count = work.Count;
			for (int i = 0; i < work.Buffer.Length; i++)
			{
				((Sha1Hasher)hashAlgorithm).work.Buffer[i] = work.Buffer[i];
			}
			((Sha1Hasher)hashAlgorithm).lengthHigh = lengthHigh;
			((Sha1Hasher)hashAlgorithm).lengthLow = lengthLow;
			((Sha1Hasher)hashAlgorithm).finalized = finalized;
			for (int i = 0; i < work.Words.Length; i++)
			{
				((Sha1Hasher)hashAlgorithm).work.Words[i] = work.Words[i];
			}
			result = (hashAlgorithm as Sha1Hasher);
			return result;
		}
		public override void Initialize()
		{
			lengthLow = (lengthHigh = 0u);
			work.Count = 0;
			this.state[0] = 1732584193u;
			this.state[1] = 4023233417u;
			this.state[2] = 2562383102u;
			this.state[3] = 271733878u;
			this.state[4] = 3285377520u;
			finalized = false;
		}
		protected override byte[] HashFinal()
		{
			byte[] result;
			// The buffer and lengths are wiped after padding, but the chaining words stay, so the
			// digest can be read again.
			if (!finalized)
			{
				Pad();
				for (int i = 0; i < 64; i++)
				{
					work.Buffer[i] = 0;
				}
				lengthLow = 0u;
				lengthHigh = 0u;
				finalized = true;
			}
			HashValue = new byte[20];
			for (int i = 0; i < 20; i++)
			{
				// Big-endian extraction: i = 5 takes state[1] >> 24, the top byte of the second
				// word.
				HashValue[i] = (byte)(this.state[i >> 2] >> 8 * (3 - (i & 3)));
			}
			result = HashValue;
			return result;
		}
		protected override void HashCore(byte[] array, int offset, int count)
		{
			if (array == null)
			{
				throw new ArgumentNullException("array");
			}
			while (count > 0)
			{
				// Takes only what fits in the block: with Count 60 and count 10, 4 bytes complete
				// the block and 6 go into the next.
				int num = Math.Min(count, 64 - work.Count);
				Buffer.BlockCopy(array, offset, work.Buffer, work.Count, num);
				offset += num;
				count -= num;
				work.Count += num;
				// A wrap of the low word shows up as a smaller sum and carries into the high word.
				uint newLow = lengthLow + (uint)(num * 8);
				if (newLow < lengthLow)
				{
					lengthHigh += 1u;
				}
				lengthLow = newLow;
				if (work.Count == 64)
				{
					ProcessBlock();
				}
			}
		}
		private void ProcessBlock()
		{
			uint temp;
			int i;
			for (i = 0; i < 16; i++)
			{
				work.Words[i] = (uint)work.Buffer[i * 4] << 24;
				work.Words[i] |= (uint)work.Buffer[i * 4 + 1] << 16;
				work.Words[i] |= (uint)work.Buffer[i * 4 + 2] << 8;
				work.Words[i] |= work.Buffer[i * 4 + 3];
			}
			for (i = 16; i < 80; i++)
			{
				temp = work.Words[i - 3] ^ work.Words[i - 8] ^ work.Words[i - 14] ^ work.Words[i - 16];
				work.Words[i] = temp << 1 | temp >> 31;
			}
			uint a = this.state[0];
			uint b = this.state[1];
			uint c = this.state[2];
			uint d = this.state[3];
			uint e = this.state[4];
			// The four groups of 20 rounds use choose, parity, majority and parity functions, each
			// with its own constant.
			for (i = 0; i < 20; i++)
			{
				temp = (a << 5 | a >> 27) + (b & c | ~b & d) + e + work.Words[i] + roundConstants[0];
				e = d;
				d = c;
				c = b << 30 | b >> 2;
				b = a;
				a = temp;
			}
			for (i = 20; i < 40; i++)
			{
				temp = (a << 5 | a >> 27) + (b ^ c ^ d) + e + work.Words[i] + roundConstants[1];
				e = d;
				d = c;
				c = b << 30 | b >> 2;
				b = a;
				a = temp;
			}
			for (i = 40; i < 60; i++)
			{
				temp = (a << 5 | a >> 27) + (b & c | b & d | c & d) + e + work.Words[i] + roundConstants[2];
				e = d;
				d = c;
				c = b << 30 | b >> 2;
				b = a;
				a = temp;
			}
			for (i = 60; i < 80; i++)
			{
				temp = (a << 5 | a >> 27) + (b ^ c ^ d) + e + work.Words[i] + roundConstants[3];
				e = d;
				d = c;
				c = b << 30 | b >> 2;
				b = a;
				a = temp;
			}
			// The block's result is added into the chaining words rather than replacing them.
			this.state[0] += a;
			this.state[1] += b;
			this.state[2] += c;
			this.state[3] += d;
			this.state[4] += e;
			work.Count = 0;
		}
		private void Pad()
		{
			// Past 55 bytes there is no room for the 0x80 marker plus 8 length bytes. For example,
			// with Count 60 the marker goes at 60, the block is zero-filled and processed, and a
			// fresh block is zeroed up to 56.
			if (work.Count > 55)
			{
				work.Buffer[work.Count++] = 128;
				while (work.Count < 64)
				{
					work.Buffer[work.Count++] = 0;
				}
				ProcessBlock();
				// ProcessBlock reset Count to 0, so this writes the first byte of the new block.
				work.Buffer[work.Count++] = 0;
				while (work.Count < 56)
				{
					work.Buffer[work.Count++] = 0;
				}
			}
			else
			{
				work.Buffer[work.Count++] = 128;
				while (work.Count < 56)
				{
					work.Buffer[work.Count++] = 0;
				}
			}
			// The bit length fills the last 8 bytes, high word first, big-endian.
			work.Buffer[56] = (byte)(lengthHigh >> 24);
			work.Buffer[57] = (byte)(lengthHigh >> 16);
			work.Buffer[58] = (byte)(lengthHigh >> 8);
			work.Buffer[59] = (byte)lengthHigh;
			work.Buffer[60] = (byte)(lengthLow >> 24);
			work.Buffer[61] = (byte)(lengthLow >> 16);
			work.Buffer[62] = (byte)(lengthLow >> 8);
			work.Buffer[63] = (byte)lengthLow;
			ProcessBlock();
		}
	}
}
