/*
 * Implements a 64-bit block cipher with a 128-bit key. Bytes are read as big-endian 32-bit words,
 * and the two halves are mixed over a given number of rounds with a running sum. Decryption
 * replays those rounds backwards from the sum's final value.
 */
namespace Hashing
{
	internal sealed class TeaBlock : TeaAlgorithm
	{
		private const uint Delta = 2654435769u;

		/// <summary>
		/// Equals Delta * 32 wrapped to 32 bits, which is the sum after 32 rounds.
		/// </summary>
		private const uint Delta32 = 3337565984u;

		private static uint ReadUInt32(byte[] buffer, int offset)
		{
			// Reads big-endian, so bytes 01 02 03 04 give 0x01020304.
			return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
		}

		private static void WriteUInt32(uint value, byte[] buffer, int offset)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		internal static void LoadKey(byte[] key, uint[] keyWords)
		{
			for (int i = 0; i < 4; i++)
			{
				keyWords[i] = ReadUInt32(key, i * 4);
			}
		}

		internal static void TeaEncrypt(byte[] block, uint[] key, int rounds, int variant)
		{
			uint sum = 0u;
			uint y = ReadUInt32(block, 0);
			uint z = ReadUInt32(block, 4);
			// By C# precedence, variant 0 XORs z<<4, (z>>5)+z and sum+key. Any other variant first
			// adds z to (z<<4 ^ z>>5) and then XORs with sum+key.
			if (variant == 0)
			{
				for (int i = 0; i < rounds; i++)
				{
					y += z << 4 ^ (z >> 5) + z ^ sum + key[sum & 3u];
					sum += Delta;
					z += y << 4 ^ (y >> 5) + y ^ sum + key[sum >> 11 & 3u];
				}
			}
			else
			{
				for (int i = 0; i < rounds; i++)
				{
					y += (z << 4 ^ z >> 5) + z ^ sum + key[sum & 3u];
					sum += Delta;
					z += (y << 4 ^ y >> 5) + y ^ sum + key[sum >> 11 & 3u];
				}
			}
			WriteUInt32(y, block, 0);
			WriteUInt32(z, block, 4);
		}

		internal static void TeaDecrypt(byte[] block, uint[] key, int rounds, int variant)
		{
			// Starts where encryption ended, so the round count must match. For 64 rounds the sum
			// is Delta*64 mod 2^32 = 2380164672, and subtracting Delta 64 times brings it back to
			// 0.
			uint sum = rounds == 32 ? Delta32 : Delta * (uint)rounds;
			uint y = ReadUInt32(block, 0);
			uint z = ReadUInt32(block, 4);
			if (variant == 0)
			{
				for (int i = 0; i < rounds; i++)
				{
					z -= y << 4 ^ (y >> 5) + y ^ sum + key[sum >> 11 & 3u];
					sum -= Delta;
					y -= z << 4 ^ (z >> 5) + z ^ sum + key[sum & 3u];
				}
			}
			else
			{
				for (int i = 0; i < rounds; i++)
				{
					z -= (y << 4 ^ y >> 5) + y ^ sum + key[sum >> 11 & 3u];
					sum -= Delta;
					y -= (z << 4 ^ z >> 5) + z ^ sum + key[sum & 3u];
				}
			}
			WriteUInt32(y, block, 0);
			WriteUInt32(z, block, 4);
		}
	}
}
