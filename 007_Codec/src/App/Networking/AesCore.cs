/*
 * Implements the AES block cipher on 32-bit words using lookup tables. The static constructor
 * fills every table once, starting from exponent and logarithm tables over GF(2^8). ExpandKey
 * turns a 16-, 24- or 32-byte key into a forward schedule and an equivalent-inverse schedule, and
 * returns the round count. EncryptBlock and DecryptBlock then transform one 16-byte block in
 * place. Each takes the matching schedule and that round count, so ExpandKey must run first.
 */
namespace App.Networking
{
	internal sealed class AesCore : CipherAlgorithm2 
	{
		/* Rijndael S-box */
		private static uint[] SBox = new uint[256];

		/* Rijndael Te0[x] = S[x].[02, 01, 01, 03], x = 0..255 */
		private static uint[] EncTable0 = new uint[256];

		/* Rijndael Te1[x] = S[x].[03, 02, 01, 01], x = 0..255 */
		private static uint[] EncTable1 = new uint[256];

		/* Rijndael Te2[x] = S[x].[01, 03, 02, 01], x = 0..255 */
		private static uint[] EncTable2 = new uint[256];

		/* Rijndael Te3[x] = S[x].[01, 01, 03, 02], x = 0..255 */
		private static uint[] EncTable3 = new uint[256];

		/* Rijndael InvS-box */
		private static uint[] InverseSBox = new uint[256];

		/* Rijndael Td0[x] = Si[x].[0e, 09, 0d, 0b], x = 0..255 */
		private static uint[] DecTable0 = new uint[256];

		/* Rijndael Td1[x] = Si[x].[0b, 0e, 09, 0d], x = 0..255 */
		private static uint[] DecTable1 = new uint[256];

		/* Rijndael Td2[x] = Si[x].[0d, 0b, 0e, 09], x = 0..255 */
		private static uint[] DecTable2 = new uint[256];

		/* Rijndael Td3[x] = Si[x].[09, 0d, 0b, 0e], x = 0..255 */
		private static uint[] DecTable3 = new uint[256];

		/* Rijndael round constants */
		private static uint[] RoundConstants = new uint[10];

		/* Rijndael inverse key schedule tables, Td0[S[x]] */
		private static uint[] KeyDecTable0 = new uint[256];

		/* Rijndael inverse key schedule tables, Td1[S[x]] */
		private static uint[] KeyDecTable1 = new uint[256];

		/* Rijndael inverse key schedule tables, Td2[S[x]] */
		private static uint[] KeyDecTable2 = new uint[256];

		/* Rijndael inverse key schedule tables, Td3[S[x]] */
		private static uint[] KeyDecTable3 = new uint[256];

		/// <summary>
		/// Rotates a word right by 8 bits, moving the low byte to the top: 0x11223344 becomes
		/// 0x44112233. Te1..Te3 and Td1..Td3 are each the previous table rotated this way.
		/// </summary>
		private static uint RotateWord(uint word)
		{
			return ((word << 24) | (word >> 8));
		}

		/// <summary>
		/// Multiplies a byte by 2 in GF(2^8): shift left, keep 8 bits, and XOR 27 if the top bit
		/// was set. For example, 0x80 gives 27 and 0x57 gives 0xAE.
		/// </summary>
		private static uint Xtime(uint value)
		{
			return ((value << 1) & 0xFF) ^ (((value & 0x80) != 0)?(27u):(0u));
		}

		/// <summary>
		/// Adds the two logarithms modulo 255 and looks up the exponent. Zero has no logarithm, so
		/// a zero operand returns 0 directly.
		/// </summary>
		private static uint GfMultiply(uint left, uint right, uint[] expTable, uint[] logTable)
		{
			return (left == 0 || right == 0)?(0):expTable[(logTable[left] + logTable[right]) % 0xFF];
		}

		/// <summary>
		/// Order matters here: the exponent and log tables feed the S-boxes, the S-boxes feed the
		/// round tables, and those feed the key-schedule tables.
		/// </summary>
		static AesCore()
		{
			uint index, value, temp;
			uint[] expTable = new uint[256];
			uint[] logTable = new uint[256];
			index=0;
			value=1;
			// Steps through powers of 3, since value ^ Xtime(value) is value times 3: 1, 3, 5, 15,
			// and so on. The 256th step returns to 1, so logTable[1] ends as 255; that is still
			// exponent 0 modulo 255.
			while(index < 256)
			{
				expTable[index]=value;
				logTable[value]=index;
				index++;
				value^=Xtime(value);
			}
			index=0;
			value=1;
			// Produces powers of 2 in the top byte: 0x01 through 0x80, then 0x1B and 0x36 after
			// reduction.
			while(index < 10)
			{
				RoundConstants[index]=value << 24;
				index++;
				value=Xtime(value);
			}
			// Zero has no inverse, so its entry is set directly to 99 before the loop covers
			// 1..255.
			SBox[0]=99;
			InverseSBox[99]=0;
			index=1;
			while(index < 256)
			{
				// Takes the inverse as exp[255 - log[x]], then XORs it with four successive 1-bit
				// left rotations of itself and with 99. For x = 1: the inverse is 1, the rotations
				// are 2, 4, 8 and 16, their XOR is 0x1F, and 0x1F ^ 0x63 = 0x7C.
				value=expTable[0xFF - logTable[index]];
				temp=value;
				temp=((temp << 1) | (temp >> 7)) & 0xFF;
				value^=temp;
				temp=((temp << 1) | (temp >> 7)) & 0xFF;
				value^=temp;
				temp=((temp << 1) | (temp >> 7)) & 0xFF;
				value^=temp;
				temp=((temp << 1) | (temp >> 7)) & 0xFF;
				value^=temp ^ (99);
				SBox[index]=value;
				InverseSBox[value]=index;
				index++;
			}
			index=0;
			while(index < 256)
			{
				// Te0 packs 2·S, S, S, 3·S from the high byte down; temp is 2·S and value ^ temp
				// is 3·S. One lookup therefore does SubBytes plus one MixColumns column. Td0 packs
				// 14, 9, 13, 11 times the inverse S-box value.
				value=SBox[index];
				temp=Xtime(value);
				EncTable0[index]=value ^ temp ^ (value << 8) ^ (value << 16) ^ (temp << 24);
				EncTable1[index]=RotateWord(EncTable0[index]);
				EncTable2[index]=RotateWord(EncTable1[index]);
				EncTable3[index]=RotateWord(EncTable2[index]);
				temp=InverseSBox[index];
				DecTable0[index]=GfMultiply(11, temp, expTable, logTable) ^ (GfMultiply(13, temp, expTable, logTable) << 8) ^ (GfMultiply(9, temp, expTable, logTable) << 16) ^ (GfMultiply(14, temp, expTable, logTable) << 24);
				DecTable1[index]=RotateWord(DecTable0[index]);
				DecTable2[index]=RotateWord(DecTable1[index]);
				DecTable3[index]=RotateWord(DecTable2[index]);
				index++;
			}
			index=0;
			while(index < 256)
			{
				// Indexing Td through S cancels the inverse S-box built into Td, leaving only the
				// InvMixColumns multipliers. ExpandKey applies these to round-key words.
				KeyDecTable0[index]=DecTable0[SBox[index]];
				KeyDecTable1[index]=DecTable1[SBox[index]];
				KeyDecTable2[index]=DecTable2[SBox[index]];
				KeyDecTable3[index]=DecTable3[SBox[index]];
				index++;
			}
		}

		private static uint LoadWord(byte[] data, int offset)
		{
			return ((uint)(data[offset] << 24) & 0xFF000000) | ((uint)(data[offset + 1] << 16) & 0xFF0000) | ((uint)(data[offset + 2] << 8) & 0xFF00) | ((uint)data[offset + 3] & 0xFF);
		}

		/// <summary>
		/// Returns 10, 12 or 14 rounds for a 16-, 24- or 32-byte key. decKeys receives the round
		/// keys in reverse order, with InvMixColumns applied to all but the first and last. Both
		/// arrays need 64 words, because the 256-bit loop writes up to index 48 + 15 = 63.
		/// </summary>
		internal static int ExpandKey(byte[] key, uint[] encKeys, uint[] decKeys)
		{
			int index, pos, outIndex, keyBits, rounds;
			index=0;
			pos=0;
			outIndex=0;
			keyBits=(key.Length*8);
			rounds=10;
			switch(keyBits)
			{
				case 128:
					rounds=10;
				break;

				case 192:
					rounds=12;
				break;

				case 256:
					rounds=14;
				break;

			}
			index=0;
			while(index < (keyBits >> 5))
			{
				encKeys[index]=LoadWord(key, index*4);
				index++;
			}
			switch(keyBits)
			{
				case 128:
					index=0;
					pos=0;
					while(index < 10)
					{
						// The first word of each block XORs the word one block back, the round
						// constant, and the previous word rotated left one byte and passed through
						// the S-box. The remaining words chain by XOR. Ten passes of 4 words give
						// the 44 words of 11 round keys.
						encKeys[pos + 4]=encKeys[pos] ^ RoundConstants[index] ^ SBox[(encKeys[pos + 3] >> 16) & 0xFF] << 24 ^ SBox[(encKeys[pos + 3] >> 8) & 0xFF] << 16 ^ SBox[encKeys[pos + 3] & 0xFF] << 8 ^ SBox[(encKeys[pos + 3] >> 24) & 0xFF];
						encKeys[pos + 5]=encKeys[pos + 1] ^ encKeys[pos + 4];
						encKeys[pos + 6]=encKeys[pos + 2] ^ encKeys[pos + 5];
						encKeys[pos + 7]=encKeys[pos + 3] ^ encKeys[pos + 6];
						index++;
						pos+=4;
					};
				break;

				case 192:
					index=0;
					pos=0;
					while(index < 8)
					{
						// Six words per pass; 8 passes reach word 53, covering the 52 words of 13
						// round keys.
						encKeys[pos + 6]=encKeys[pos] ^ RoundConstants[index] ^ SBox[(encKeys[pos + 5] >> 16) & 0xFF] << 24 ^ SBox[(encKeys[pos + 5] >> 8) & 0xFF] << 16 ^ SBox[encKeys[pos + 5] & 0xFF] << 8 ^ SBox[(encKeys[pos + 5] >> 24) & 0xFF];
						encKeys[pos + 7]=encKeys[pos + 1] ^ encKeys[pos + 6];
						encKeys[pos + 8]=encKeys[pos + 2] ^ encKeys[pos + 7];
						encKeys[pos + 9]=encKeys[pos + 3] ^ encKeys[pos + 8];
						encKeys[pos + 10]=encKeys[pos + 4] ^ encKeys[pos + 9];
						encKeys[pos + 11]=encKeys[pos + 5] ^ encKeys[pos + 10];
						index++;
						pos+=6;
					};
				break;

				case 256:
					index=0;
					while(index < 7)
					{
						encKeys[pos + 8]=encKeys[pos] ^ RoundConstants[index] ^ SBox[(encKeys[pos + 7] >> 16) & 0xFF] << 24 ^ SBox[(encKeys[pos + 7] >> 8) & 0xFF] << 16 ^ SBox[encKeys[pos + 7] & 0xFF] << 8 ^ SBox[(encKeys[pos + 7] >> 24) & 0xFF];
						encKeys[pos + 9]=encKeys[pos + 1] ^ encKeys[pos + 8];
						encKeys[pos + 10]=encKeys[pos + 2] ^ encKeys[pos + 9];
						encKeys[pos + 11]=encKeys[pos + 3] ^ encKeys[pos + 10];
						// The middle word of each 8-word block also passes through the S-box, with
						// no rotation and no round constant.
						encKeys[pos + 12]=encKeys[pos + 4] ^ SBox[(encKeys[pos + 11] >> 24) & 0xFF] << 24 ^ SBox[(encKeys[pos + 11] >> 16) & 0xFF] << 16 ^ SBox[(encKeys[pos + 11] >> 8) & 0xFF] << 8 ^ SBox[encKeys[pos + 11] & 0xFF];
						encKeys[pos + 13]=encKeys[pos + 5] ^ encKeys[pos + 12];
						encKeys[pos + 14]=encKeys[pos + 6] ^ encKeys[pos + 13];
						encKeys[pos + 15]=encKeys[pos + 7] ^ encKeys[pos + 14];
						index++;
						pos+=8;
					};
				break;

			}
			// pos now sits at the last forward round key (40, 48 or 56 words in). It becomes the
			// first decryption key unchanged.
			decKeys[outIndex++]=encKeys[pos++];
			decKeys[outIndex++]=encKeys[pos++];
			decKeys[outIndex++]=encKeys[pos++];
			decKeys[outIndex++]=encKeys[pos++];
			index=1;
			while(index < rounds)
			{
				// Each pass steps back past the 4 words just read and 4 more, so for 128-bit keys
				// pos runs 44 → 36 and ends at 8 after nine passes.
				pos-=8;
				decKeys[outIndex++]=KeyDecTable0[(encKeys[pos] >> 24) & 0xFF] ^ KeyDecTable1[(encKeys[pos] >> 16) & 0xFF] ^ KeyDecTable2[(encKeys[pos] >> 8) & 0xFF] ^ KeyDecTable3[encKeys[pos] & 0xFF];
				pos++;
				decKeys[outIndex++]=KeyDecTable0[(encKeys[pos] >> 24) & 0xFF] ^ KeyDecTable1[(encKeys[pos] >> 16) & 0xFF] ^ KeyDecTable2[(encKeys[pos] >> 8) & 0xFF] ^ KeyDecTable3[encKeys[pos] & 0xFF];
				pos++;
				decKeys[outIndex++]=KeyDecTable0[(encKeys[pos] >> 24) & 0xFF] ^ KeyDecTable1[(encKeys[pos] >> 16) & 0xFF] ^ KeyDecTable2[(encKeys[pos] >> 8) & 0xFF] ^ KeyDecTable3[encKeys[pos] & 0xFF];
				pos++;
				decKeys[outIndex++]=KeyDecTable0[(encKeys[pos] >> 24) & 0xFF] ^ KeyDecTable1[(encKeys[pos] >> 16) & 0xFF] ^ KeyDecTable2[(encKeys[pos] >> 8) & 0xFF] ^ KeyDecTable3[encKeys[pos] & 0xFF];
				pos++;
				index++;
			};
			pos-=8;
			decKeys[outIndex++]=encKeys[pos++];
			decKeys[outIndex++]=encKeys[pos++];
			decKeys[outIndex++]=encKeys[pos++];
			decKeys[outIndex++]=encKeys[pos++];
			return rounds;
		}

		/// <summary>
		/// Reads 4·(rounds + 1) key words: an initial key addition, rounds − 1 table rounds, and a
		/// final S-box-only round, since the last round has no MixColumns.
		/// </summary>
		internal static void EncryptBlock(byte[] block, uint[] keys, int rounds)
		{
			uint[] state = new uint[4], next = new uint[4], swap;
			int keyIndex, index, offset;
			keyIndex=0;
			offset=0;
			index=0;
			while(index < 4)
			{
				state[index]=keys[keyIndex++] ^ (((uint)block[offset++] << 24) & 0xFF000000 | ((uint)block[offset++] << 16) & 0xFF0000 | ((uint)block[offset++] << 8) & 0xFF00 | (uint)block[offset++] & 0xFF);
				index++;
			}
			index=1;
			while(index < rounds)
			{
				// Column c takes bytes from columns c, c+1, c+2 and c+3, which folds ShiftRows
				// into the lookups.
				next[0]=keys[keyIndex++] ^ EncTable0[state[0] >> 24 & 0xFF] ^ EncTable1[state[1] >> 16 & 0xFF] ^ EncTable2[state[2] >> 8 & 0xFF] ^ EncTable3[state[3] & 0xFF];
				next[1]=keys[keyIndex++] ^ EncTable0[state[1] >> 24 & 0xFF] ^ EncTable1[state[2] >> 16 & 0xFF] ^ EncTable2[state[3] >> 8 & 0xFF] ^ EncTable3[state[0] & 0xFF];
				next[2]=keys[keyIndex++] ^ EncTable0[state[2] >> 24 & 0xFF] ^ EncTable1[state[3] >> 16 & 0xFF] ^ EncTable2[state[0] >> 8 & 0xFF] ^ EncTable3[state[1] & 0xFF];
				next[3]=keys[keyIndex++] ^ EncTable0[state[3] >> 24 & 0xFF] ^ EncTable1[state[0] >> 16 & 0xFF] ^ EncTable2[state[1] >> 8 & 0xFF] ^ EncTable3[state[2] & 0xFF];
				// Swapping the two arrays reuses them every round instead of allocating new ones.
				swap=next; next=state; state=swap;
				index++;
			}
			next[0]=keys[keyIndex++] ^ SBox[state[0] >> 24 & 0xFF] << 24 ^ SBox[state[1] >> 16 & 0xFF] << 16 ^ SBox[state[2] >> 8 & 0xFF] << 8 ^ SBox[state[3] & 0xFF];
			next[1]=keys[keyIndex++] ^ SBox[state[1] >> 24 & 0xFF] << 24 ^ SBox[state[2] >> 16 & 0xFF] << 16 ^ SBox[state[3] >> 8 & 0xFF] << 8 ^ SBox[state[0] & 0xFF];
			next[2]=keys[keyIndex++] ^ SBox[state[2] >> 24 & 0xFF] << 24 ^ SBox[state[3] >> 16 & 0xFF] << 16 ^ SBox[state[0] >> 8 & 0xFF] << 8 ^ SBox[state[1] & 0xFF];
			next[3]=keys[keyIndex++] ^ SBox[state[3] >> 24 & 0xFF] << 24 ^ SBox[state[0] >> 16 & 0xFF] << 16 ^ SBox[state[1] >> 8 & 0xFF] << 8 ^ SBox[state[2] & 0xFF];
			index=0;
			offset=0;
			while(index < 4)
			{
				block[offset++]=(byte)((next[index] >> 24) & 0xFF);
				block[offset++]=(byte)((next[index] >> 16) & 0xFF);
				block[offset++]=(byte)((next[index] >> 8) & 0xFF);
				block[offset++]=(byte)(next[index] & 0xFF);
				index++;
			}
		}

		/// <summary>
		/// keys must be the decKeys from ExpandKey, because the table rounds rely on InvMixColumns
		/// already being applied to them.
		/// </summary>
		internal static void DecryptBlock(byte[] block, uint[] keys, int rounds)
		{
			uint[] state = new uint[4], next = new uint[4], swap;
			int keyIndex, index, offset;
			keyIndex=0;
			offset=0;
			index=0;
			while(index < 4)
			{
				state[index]=keys[keyIndex++] ^ (((uint)block[offset++] << 24) & 0xFF000000 | ((uint)block[offset++] << 16) & 0xFF0000 | ((uint)block[offset++] << 8) & 0xFF00 | (uint)block[offset++] & 0xFF);
				index++;
			}
			index=1;
			while(index < rounds)
			{
				// Column c takes bytes from columns c, c−3, c−2 and c−1 (0, 3, 2, 1 for column 0),
				// which is the inverse row shift.
				next[0]=keys[keyIndex++] ^ DecTable0[state[0] >> 24 & 0xFF] ^ DecTable1[state[3] >> 16 & 0xFF] ^ DecTable2[state[2] >> 8 & 0xFF] ^ DecTable3[state[1] & 0xFF];
				next[1]=keys[keyIndex++] ^ DecTable0[state[1] >> 24 & 0xFF] ^ DecTable1[state[0] >> 16 & 0xFF] ^ DecTable2[state[3] >> 8 & 0xFF] ^ DecTable3[state[2] & 0xFF];
				next[2]=keys[keyIndex++] ^ DecTable0[state[2] >> 24 & 0xFF] ^ DecTable1[state[1] >> 16 & 0xFF] ^ DecTable2[state[0] >> 8 & 0xFF] ^ DecTable3[state[3] & 0xFF];
				next[3]=keys[keyIndex++] ^ DecTable0[state[3] >> 24 & 0xFF] ^ DecTable1[state[2] >> 16 & 0xFF] ^ DecTable2[state[1] >> 8 & 0xFF] ^ DecTable3[state[0] & 0xFF];
				swap=next; next=state; state=swap;
				index++;
			}
			next[0]=keys[keyIndex++] ^ InverseSBox[state[0] >> 24 & 0xFF] << 24 ^ InverseSBox[state[3] >> 16 & 0xFF] << 16 ^ InverseSBox[state[2] >> 8 & 0xFF] << 8 ^ InverseSBox[state[1] & 0xFF];
			next[1]=keys[keyIndex++] ^ InverseSBox[state[1] >> 24 & 0xFF] << 24 ^ InverseSBox[state[0] >> 16 & 0xFF] << 16 ^ InverseSBox[state[3] >> 8 & 0xFF] << 8 ^ InverseSBox[state[2] & 0xFF];
			next[2]=keys[keyIndex++] ^ InverseSBox[state[2] >> 24 & 0xFF] << 24 ^ InverseSBox[state[1] >> 16 & 0xFF] << 16 ^ InverseSBox[state[0] >> 8 & 0xFF] << 8 ^ InverseSBox[state[3] & 0xFF];
			next[3]=keys[keyIndex++] ^ InverseSBox[state[3] >> 24 & 0xFF] << 24 ^ InverseSBox[state[2] >> 16 & 0xFF] << 16 ^ InverseSBox[state[1] >> 8 & 0xFF] << 8 ^ InverseSBox[state[0] & 0xFF];
			index=0;
			offset=0;
			while(index < 4)
			{
				block[offset++]=(byte)((next[index] >> 24) & 0xFF);
				block[offset++]=(byte)((next[index] >> 16) & 0xFF);
				block[offset++]=(byte)((next[index] >> 8) & 0xFF);
				block[offset++]=(byte)(next[index] & 0xFF);
				index++;
			}
		}
	} // class 
} // namespace 
