/*
 * Holds the block routines the XTEA transforms call: big-endian conversion between bytes and
 * 32-bit words, key expansion into four words, and in-place enciphering and deciphering of one
 * 8-byte block for a given round count. The transforms expand the key once, then call Encipher or
 * Decipher for each block with that schedule.
 */
using System.Net;
using System.Windows.Forms;
using nsoftware.ZenviRio;

namespace Codec
{
	internal sealed class XteaCore3 : CbcCipher
	{
		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
		internal struct KeyMaterial
		{
			internal byte[] Key;

			internal byte[] Iv;

			internal int Size;
		}

		private static uint ReadUInt32BigEndian(byte[] buffer, int offset)
		{
			// Reads the most significant byte first, so bytes 01 02 03 04 give 0x01020304; four
			// bytes must exist from offset onward.
			return ((uint)buffer[offset] << 24 & 0xFF000000u) | ((uint)buffer[offset + 1] << 16 & 0xFF0000u) | ((uint)buffer[offset + 2] << 8 & 0xFF00u) | (buffer[offset + 3] & 0xFFu);
		}

		private static void WriteUInt32BigEndian(uint value, byte[] buffer, int offset)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		internal static void ExpandKey(byte[] key, uint[] schedule)
		{
			// Only the first 16 key bytes are read; a shorter key throws, and schedule needs at
			// least four slots.
			for (int i = 0; i < 4; i++)
			{
				schedule[i] = ReadUInt32BigEndian(key, i * 4);
			}
		}

		internal static void Encipher(byte[] block, uint[] key, int rounds)
		{
			uint delta = 2654435769u;
			uint sum = 0u;
			uint v0 = ReadUInt32BigEndian(block, 0);
			uint v1 = ReadUInt32BigEndian(block, 4);
			for (int i = 0; i < rounds; i++)
			{
				sum += delta;
				v0 += ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
				v1 += ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
			}
			WriteUInt32BigEndian(v0, block, 0);
			WriteUInt32BigEndian(v1, block, 4);
		}

		internal static void Decipher(byte[] block, uint[] key, int rounds)
		{
			uint delta = 2654435769u;
			// Starts from the sum that Encipher ends with, wrapping modulo 2^32, then undoes each
			// round in reverse order: v1 before v0, with delta subtracted last.
			uint sum = unchecked(delta * (uint)rounds);
			uint v0 = ReadUInt32BigEndian(block, 0);
			uint v1 = ReadUInt32BigEndian(block, 4);
			for (int i = 0; i < rounds; i++)
			{
				v1 -= ((v0 << 4) + key[2]) ^ (v0 + sum) ^ ((v0 >> 5) + key[3]);
				v0 -= ((v1 << 4) + key[0]) ^ (v1 + sum) ^ ((v1 >> 5) + key[1]);
				sum -= delta;
			}
			WriteUInt32BigEndian(v0, block, 0);
			WriteUInt32BigEndian(v1, block, 4);
		}

		public XteaCore3()
		{
		}

		static XteaCore3()
		{
			EditUser.EnsureInitialized();
		}

		internal static int ReadPort<T0>(T0 endPoint, char marker1, short marker2) where T0 : IPEndPoint
		{
			return endPoint.Port;
		}

		internal static void SetItemName<T0, T1>(T1 item, T0 name, char marker1, int marker2) where T0 : class where T1 : ToolStripItem
		{
			item.Name = (string)(object)name;
		}
	}
}
