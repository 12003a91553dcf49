/*
 * ExpandKey turns 16 key bytes into four big-endian words, and EncryptWords and DecryptWords
 * transform one 8-byte block in place with those words. DecryptWords undoes EncryptWords by
 * starting the sum where encryption stopped and running the rounds in reverse, so both calls need
 * the same key and round count.
 */
namespace Ciphers
{
	internal sealed class CipherCore : BlockCipher
	{
		/// <summary>
		/// Reads four bytes big-endian: bytes 01 02 03 04 give 0x01020304, and offset + 3 must lie
		/// inside the array.
		/// </summary>
		private static uint ReadUInt32(byte[] data, int offset)
		{
			return ((uint)data[offset] << 24) | ((uint)data[offset + 1] << 16) | ((uint)data[offset + 2] << 8) | data[offset + 3];
		}

		private static void WriteUInt32(uint value, byte[] data, int offset)
		{
			data[offset] = (byte)(value >> 24);
			data[offset + 1] = (byte)(value >> 16);
			data[offset + 2] = (byte)(value >> 8);
			data[offset + 3] = (byte)value;
		}

		internal static void ExpandKey(byte[] keyBytes, uint[] key)
		{
			for (int i = 0; i < 4; i++)
			{
				key[i] = ReadUInt32(keyBytes, i * 4);
			}
		}

		internal static void EncryptWords(byte[] block, uint[] key, int rounds)
		{
			uint delta = 2654435769u;
			uint sum = 0u;
			uint v0 = ReadUInt32(block, 0);
			uint v1 = ReadUInt32(block, 4);
			for (int i = 0; i < rounds; i++)
			{
				sum += delta;
				// Each half is updated from the other half just computed, so v1's step uses the
				// new v0; the update relies on uint addition wrapping.
				v0 += ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
				v1 += ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
			}
			WriteUInt32(v0, block, 0);
			WriteUInt32(v1, block, 4);
		}

		internal static void DecryptWords(byte[] block, uint[] key, int rounds)
		{
			uint delta = 2654435769u;
			// Both branches give delta × rounds modulo 2^32, which is the sum encryption ends on;
			// for 32 rounds, 2654435769 × 32 wraps to 3337565984.
			uint sum = (rounds == 32) ? 3337565984u : delta * (uint)rounds;
			uint v0 = ReadUInt32(block, 0);
			uint v1 = ReadUInt32(block, 4);
			for (int i = 0; i < rounds; i++)
			{
				// Encryption's steps are undone in reverse: v1 first, using the v0 it was built
				// from, then v0, and only after that is sum stepped back.
				v1 -= ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
				v0 -= ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
				sum -= delta;
			}
			WriteUInt32(v0, block, 0);
			WriteUInt32(v1, block, 4);
		}

		public CipherCore()
		{
		}
	}
}
