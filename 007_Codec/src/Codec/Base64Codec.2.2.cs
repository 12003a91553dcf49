using System;

namespace Codec
{
	internal sealed partial class Base64Codec : ProtocolClient
	{
		internal void InitializeTables()
		{
			// Base64 alphabet
			"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/".CopyTo(0, DecodeTableA, 0, 64);

			// Base64 reverse lookup, indexed by character code up to 'z'
			for (int i = 0; i <= 'z'; i++)
			{
				// Every slot starts at -1 so non-alphabet characters read as invalid; this must
				// precede the real values.
				decodeTable[i] = -1;
			}
			decodeTable['+'] = 62;
			decodeTable['/'] = 63;
			for (int i = 0; i < 10; i++)
			{
				decodeTable['0' + i] = (sbyte)(52 + i);
			}
			// Padding maps to 99, outside both 0-63 and the -1 invalid marker, so decoders can
			// tell it apart.
			decodeTable['='] = 99;
			for (int i = 0; i < 26; i++)
			{
				decodeTable['A' + i] = (sbyte)i;
				decodeTable['a' + i] = (sbyte)(26 + i);
			}

			// Base32 alphabet followed by the Base32 hex alphabet
			"ABCDEFGHIJKLMNOPQRSTUVWXYZ234567".CopyTo(0, DecodeTableB, 0, 32);
			"0123456789ABCDEFGHIJKLMNOPQRSTUV".CopyTo(0, DecodeTableB, 32, 32);

			// Reverse lookups: Base32 in the first 128 entries, Base32 hex in the next 128
			for (int i = 0; i < 256; i++)
			{
				SignedDecodeTableB[i] = -1;
			}
			for (int i = 0; i < 26; i++)
			{
				SignedDecodeTableB['A' + i] = (sbyte)i;
			}
			for (int i = 0; i < 6; i++)
			{
				SignedDecodeTableB['2' + i] = (sbyte)(26 + i);
			}
			SignedDecodeTableB['='] = 99;

			for (int i = 0; i < 10; i++)
			{
				// Hex entries sit 128 above the character code: 'A' lands at 193 and yields 10.
				SignedDecodeTableB[128 + '0' + i] = (sbyte)i;
			}
			for (int i = 0; i < 22; i++)
			{
				SignedDecodeTableB[128 + 'A' + i] = (sbyte)(10 + i);
			}
			SignedDecodeTableB[128 + '='] = 99;
		}
	}
}
