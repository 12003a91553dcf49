/*
 * Hashes a byte stream with a sponge over a 5×5 array of 64-bit lanes, plugged into the .NET
 * HashAlgorithm pipeline. HashCore gathers input into 72-byte blocks, and absorb XORs each block
 * into the state and then runs the 24-round permutation. HashFinal pads the leftover bytes,
 * absorbs them, and reads the 64-byte digest out of the state. The state and message_buffer are
 * shared across calls and are only valid after Initialize has run, which the constructor does.
 */
using System;
using System.Security.Cryptography;

namespace Codec{
// Implements the Keccak-512 hash
internal class WideHash512 : HashAlgorithm {

	/// <summary>
	/// These are the domain bytes used by pad. It uses 1 unless message_padding is 2, in which case
	/// it uses 6.
	/// </summary>
	protected static byte pad_keccak = 1;
	protected static byte pad_byte_2 = 2;
	protected static byte pad_byte_4 = 4;
	protected static byte pad_byte_5 = 5;
	protected static byte pad_sha3 = 6;
	protected static byte pad_byte_7 = 7;

	/// <summary>
	/// There is one round constant per permutation round, and sha3_keccakf indexes it by round
	/// number from 0 to 23.
	/// </summary>
	public static UInt64[] RC = {0x0000000000000001UL,
                                    0x0000000000008082UL,
                                    0x800000000000808aUL,
                                    0x8000000080008000UL,
                                    0x000000000000808bUL,
                                    0x0000000080000001UL,
                                    0x8000000080008081UL,
                                    0x8000000000008009UL,
                                    0x000000000000008aUL,
                                    0x0000000000000088UL,
                                    0x0000000080008009UL,
                                    0x000000008000000aUL,
                                    0x000000008000808bUL,
                                    0x800000000000008bUL,
                                    0x8000000000008089UL,
                                    0x8000000000008003UL,
                                    0x8000000000008002UL,
                                    0x8000000000000080UL,
                                    0x000000000000800aUL,
                                    0x800000008000000aUL,
                                    0x8000000080008081UL,
                                    0x8000000000008080UL,
                                    0x0000000080000001UL,
                                    0x8000000080008008UL};

	/// <summary>
	/// Rotation amounts for the rho step are indexed as r[x][y], the same way as state.
	/// </summary>
	public static UInt64[][] r = {new UInt64[] { 0, 36, 3, 41, 18 },
                                  new UInt64[] { 1, 44, 10, 45, 2 },
                                  new UInt64[] { 62, 6, 43, 15, 61 },
                                  new UInt64[] { 28, 55, 25, 21, 56 },
                                  new UInt64[] { 27, 20, 39, 8, 14 }};

	/// <summary>
	/// The lanes are indexed state[x][y]. Each inner array holds 5 lanes.
	/// </summary>
	protected UInt64[][] state = null;
	protected byte[] message_buffer = null;
	protected int buffer_high_water_mark = 0;
	/// <summary>
	/// The block size is in bytes: 72 bytes is 9 lanes absorbed per block.
	/// </summary>
	protected int rate = 72;
	protected int message_padding = 1 ;

	public WideHash512()
	{
		HashSizeValue = 512;
		Initialize();
	}

	/// <summary>
	/// The clone's arrays must already be allocated, because values are copied into them rather
	/// than the arrays being shared.
	/// </summary>
	protected void _Clone(WideHash512 clone)
	{
			int i, j;
			for (i = 0; i < 5; ++i)
			{
				for (j = 0; j < 5; ++j)
				{
					clone.state[i][j] = this.state[i][j];
				}
			}
			Array.Copy(message_buffer, 0, clone.message_buffer, 0, message_buffer.Length);
			clone.buffer_high_water_mark = this.buffer_high_water_mark;
			clone.rate = this.rate;
			clone.HashSizeValue = this.HashSizeValue;
			clone.message_padding = this.message_padding;
	}
	public virtual object CloneAlgorithm()
	{
			WideHash512 copy = new WideHash512();
			this._Clone(copy);
			return copy;
	}
	protected override byte[] HashFinal()
	{
			UInt64 bits;
			int x, y, byte_idx, i = 0;
			// buffer_high_water_mark is always below rate here, so pad returns exactly one block.
			byte[] padded_buffer = pad(message_buffer, buffer_high_water_mark);
			absorb(padded_buffer, rate);
			HashValue = new byte[HashSizeValue/8];
			// The squeeze emits lanes in x-then-y order, low byte first. The digest is 64 bytes,
			// which is 8 lanes and fits inside the 9 rate lanes, so no further permutation is
			// needed.
			for (y = 0; y < 5; y++)
			{
				for (x = 0; x < 5; x++)
				{
					bits = state[x][y];
					for (byte_idx = 0; byte_idx < 8 && i < HashSizeValue/8; byte_idx++)
					{
						HashValue[i++] = (byte)bits;
						bits >>= 8;
					}
					if (x + 1 + 5 * y >= rate / 8)
					{
						break;
					}
				}
			}
			return HashValue;
	}
	protected override void HashCore(byte[] array, int ibStart, int cbSize)
	{
			int ARRAY_BYTE_SIZE;
			if (array == null)
			{
				throw new System.ArgumentNullException("5~5䆯椱");
			}
			// Input that does not fill the current block is only buffered. For example, 10 bytes
			// with 5 buffered gives a mark of 15.
			if (cbSize < rate - buffer_high_water_mark)
			{
				Array.Copy(array, ibStart, message_buffer, buffer_high_water_mark, cbSize);
				buffer_high_water_mark += cbSize;
				return;
			}
			// Worked case: with 50 bytes buffered and cbSize 100, 22 bytes complete the pending
			// block, one whole 72-byte block is absorbed directly, and the last 6 bytes are kept
			// with the mark set to 6.
			ARRAY_BYTE_SIZE = 0;
			if (buffer_high_water_mark > 0)
			{
				ARRAY_BYTE_SIZE = rate - buffer_high_water_mark;
				Array.Copy(array, ibStart, message_buffer, buffer_high_water_mark, ARRAY_BYTE_SIZE);
				absorb(message_buffer, rate);
			}
			if (cbSize - ARRAY_BYTE_SIZE >= rate)
			{
				byte[] buffer = new byte[(cbSize - ARRAY_BYTE_SIZE) - (cbSize - ARRAY_BYTE_SIZE) % rate];
				Array.Copy(array, ibStart + ARRAY_BYTE_SIZE, buffer, 0, buffer.Length);
				absorb(buffer, buffer.Length);
			}
			buffer_high_water_mark = (cbSize - ARRAY_BYTE_SIZE) % rate;
			if (buffer_high_water_mark > 0)
			{
				Array.Copy(array, ibStart + cbSize - buffer_high_water_mark, message_buffer, 0, buffer_high_water_mark);
			}
	}
	public override void Initialize()
	{
			buffer_high_water_mark = 0;
			state = new UInt64[5][];
			int i = 0;
			while (i < state.Length)
			{
				state[i] = new UInt64[5];
				i++;
			}
			// The buffer is larger than rate, but only the first rate bytes are used.
			message_buffer = new byte[144];
	}
	private byte[] pad(byte[] buffer, int used)
	{
			// With used below rate, this rounds up to one block. For example, used 10 gives a
			// length of 72, the domain byte at index 10, and 0x80 at index 71.
			int padded_len = used + rate - used%rate;
			byte[] padded_buff = new byte[padded_len];
			Array.Copy(buffer, 0, padded_buff, 0, used);
			if ((used % rate) <= rate - 2)
			{
				padded_buff[used] = message_padding == 2 ? pad_sha3 : pad_keccak;
				padded_buff[padded_len - 1] = 0x80;
			}
			else
			{
				padded_buff[used] = (byte)((message_padding == 2 ? pad_sha3 : pad_keccak)|0x80);
			}
			return padded_buff;
	}
	private void absorb(byte[] buffer, int len)
	{
			int i, x, y;
			int lanes;
			// Absorb only works on whole blocks. Any remainder is rejected with a CodedException.
			if (len % rate != 0)
			{
				throw new CodedException("6~ 5~̮㺼㻒");
			}
			lanes = rate / 8;
			for (i = 0; i < len / rate; i++)
			{
				for (y = 0; y < 5; y++)
				{
					for (x = 0; x < 5 && x + 5 * y < lanes; x++)
					{
						// Block i starts at byte i*72. Lane x+5y of that block is read
						// little-endian and XORed into state[x][y].
						state[x][y] ^= to_UInt64(buffer, (x + i * lanes + 5 * y) * 8);
					}
				}
				sha3_keccakf(state);
			}
	}
	private static UInt64 to_UInt64(byte[] buffer, int offset)
	{
			// The load is little-endian: buffer[offset] becomes the lowest byte of the result.
			return ((UInt64)(buffer[offset+7]&0x00FF) << 56) | ((UInt64)(buffer[offset+6]&0x00FF) << 48) | ((UInt64)(buffer[offset+5]&0x00FF) << 40) | ((UInt64)(buffer[offset+4]&0x00FF) << 32) | ((UInt64)(buffer[offset+3]&0x00FF) << 24) | ((UInt64)(buffer[offset+2]&0x00FF) << 16) | ((UInt64)(buffer[offset+1]&0x00FF) << 8) | ((UInt64)(buffer[offset  ]&0x00FF));
	}

	private static void sha3_keccakf(UInt64[][] state)
	{
			int i;
			for (i = 0; i < 24; i++)
			{
				keccak_round(state, RC[i]);
			}
	}
	private static void keccak_round(UInt64[][] state, UInt64 round_const)
	{
			int x, y;
			UInt64[] c = new UInt64[5];
			UInt64[] d = new UInt64[5];
			UInt64[][] b = new UInt64[5][];
			for (x = 0; x < 5; x++)
			{
				b[x] = new UInt64[5];
			}
			// This is the theta step. c holds each column's parity, and d mixes the neighbouring
			// columns, with one of them rotated left by 1.
			for (x = 0; x < 5; x++)
			{
				c[x] = state[x][0] ^ state[x][1] ^ state[x][2] ^ state[x][3] ^ state[x][4];
			}
			for (x = 0; x < 5; x++)
			{
				d[x] = c[(x + 4) % 5] ^ ((c[(x + 1) % 5] << 1) | (c[(x + 1) % 5] >> 63));
			}
			for (x = 0; x < 5; x++)
			{
				for (y = 0; y < 5; y++)
				{
					state[x][y] = state[x][y] ^ d[x];
				}
			}
			for (x = 0; x < 5; x++)
			{
				for (y = 0; y < 5; y++)
				{
					// For r[0][0] = 0 the right shift count is 64, which C# masks to 0, so
					// left|right leaves that lane unchanged.
					UInt64 left = state[x][y] << (int)r[x][y];
					UInt64 right = state[x][y] >> (64 - (int)r[x][y]);
					// This is the pi step: lane (x,y) moves to position (y, 2x+3y mod 5).
					b[y][mod(2 * x + 3 * y, 5)] = left | right;
				}
			}
			for (x = 0; x < 5; x++)
			{
				for (y = 0; y < 5; y++)
				{
					// This is the chi step. It reads only from b, so overwriting state in place
					// does not affect the later lanes.
					state[x][y] = b[x][y] ^ (~b[mod(x + 1, 5)][y] & b[mod(x + 2, 5)][y]);
				}
			}
			state[0][0] = state[0][0] ^ round_const;
	}
	/// <summary>
	/// The result always lies in [0, m) for positive m. For example, mod(-1, 5) has a remainder of
	/// -1 and returns (−1+5)%5 = 4.
	/// </summary>
	private static int mod(int n, int m)
	{
			if (m < 0)
			{
				return mod(-n, -m);
			}
			int rem = n % m;
			if (rem < 0)
			{
				return (rem + m) % m;
			}
			return rem;
	}
}
}
