/*
 * Implements a 64-bit block cipher over a 128-bit key as static helpers that work in place on the
 * first 8 bytes of a buffer. InitKey unpacks the key into four big-endian words. EncipherBlock
 * splits the block into big-endian halves y and z and mixes them for T rounds. DecipherBlock
 * undoes this by starting sum at delta times T and running the same steps backwards. A block must
 * be deciphered with the same R, T and B used to encipher it.
 */
namespace Codec
{
	internal sealed class XteaCore : XteaAlgorithm
	{
		public XteaCore()
		{
		}

		static XteaCore()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		#region Private Methods
		private static uint get_uint32BigEndian(byte[] buffer, int indx)
		{
			// Reads four bytes as a big-endian word; bytes 01 02 03 04 give 0x01020304. The buffer
			// needs at least indx + 4 bytes.
			return
				(uint)buffer[indx] << 24 & 0xFF000000 |
				(uint)buffer[indx + 1] << 16 & 0x00FF0000 |
				(uint)buffer[indx + 2] << 8 & 0x0000FF00 |
				(uint)buffer[indx + 3] & 0x000000FF;
		}
		private static void put_uint32BigEndian(uint val, byte[] buffer, int indx)
		{
			buffer[indx] = (byte)(val >> 24);
			buffer[indx + 1] = (byte)(val >> 16);
			buffer[indx + 2] = (byte)(val >> 8);
			buffer[indx + 3] = (byte)val;
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// key needs at least 16 bytes and R at least 4 elements; bytes 0 to 3 become R[0], and so
		/// on.
		/// </summary>
		internal static void InitKey(byte[] key, uint[] R)
		{
			int i;
			for (i = 0; i < 4; i++)
			{
				R[i] = get_uint32BigEndian(key, 4 * i);
			}
		}

		internal static void EncipherBlock(byte[] data, uint[] R, int T, int B)
		{
			uint delta = 0x9E3779B9;
			uint sum = 0;
			uint y = get_uint32BigEndian(data, 0);
			uint z = get_uint32BigEndian(data, 4);
			int i;

			// In C#, + binds tighter than <<, so this branch XORs z << 4 with ((z >> 5) + z). The
			// other branch adds z after XORing the two shifts.
			if (B == 0)
			{
				for (i = 0; i < T; i++)
				{
					// The first half-round picks a key word with the low two bits of sum before
					// delta is added. The second half-round uses bits 11 and 12 of sum after it is
					// added.
					y += z << 4 ^ (z >> 5) + z ^ sum + R[sum & 3];
					sum += delta;
					z += y << 4 ^ (y >> 5) + y ^ sum + R[sum >> 11 & 3];
				}
			}
			else
			{
				for (i = 0; i < T; i++)
				{
					y += (z << 4 ^ z >> 5) + z ^ sum + R[sum & 3];
					sum += delta;
					z += (y << 4 ^ y >> 5) + y ^ sum + R[sum >> 11 & 3];
				}
			}

			put_uint32BigEndian(y, data, 0);
			put_uint32BigEndian(z, data, 4);
		}

		internal static void DecipherBlock(byte[] data, uint[] R, int T, int B)
		{
			uint delta = 0x9E3779B9;
			// The product wraps modulo 2^32; T = 32 gives 0xC6EF3720, the value sum reaches after
			// 32 enciphering rounds.
			uint sum = unchecked(delta * (uint)T);
			uint y = get_uint32BigEndian(data, 0);
			uint z = get_uint32BigEndian(data, 4);
			int i;

			if (B == 0)
			{
				for (i = 0; i < T; i++)
				{
					// Each step reverses the enciphering order, z before y, so every subtraction
					// sees the same sum and operands that the matching addition saw.
					z -= y << 4 ^ (y >> 5) + y ^ sum + R[sum >> 11 & 3];
					sum -= delta;
					y -= z << 4 ^ (z >> 5) + z ^ sum + R[sum & 3];
				}
			}
			else
			{
				for (i = 0; i < T; i++)
				{
					z -= (y << 4 ^ y >> 5) + y ^ sum + R[sum >> 11 & 3];
					sum -= delta;
					y -= (z << 4 ^ z >> 5) + z ^ sum + R[sum & 3];
				}
			}

			put_uint32BigEndian(y, data, 0);
			put_uint32BigEndian(z, data, 4);
		}
		#endregion
	}
}
