/*
 * Builds Base64 and Base32 lookup tables; decoding maps a character code to its digit value, -1 if
 * unknown, 99 for '='.
 */
namespace Codec
{
	internal sealed partial class Base64Codec : ClientBase
	{
		internal void BuildDecodeTables()
		{
			const string base64Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
			const string base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
			const string base32HexAlphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUV";
			const sbyte invalid = -1;
			const sbyte padding = 99;

			for (int i = 0; i < base64Alphabet.Length; i++)
			{
				encodeTable[i] = base64Alphabet[i];
			}

			// Only codes up to 'z' are reset, since 'z' is the highest Base64 character.
			for (int i = 0; i <= 'z'; i++)
			{
				decodeTable[i] = invalid;
			}
			for (int i = 0; i < base64Alphabet.Length; i++)
			{
				decodeTable[base64Alphabet[i]] = (sbyte)i;
			}
			decodeTable['='] = padding;

			for (int i = 0; i < base32Alphabet.Length; i++)
			{
				EncodeAlphabet[i] = base32Alphabet[i];
			}
			for (int i = 0; i < base32HexAlphabet.Length; i++)
			{
				// The hex alphabet fills slots 32 to 63, after the standard Base32 one.
				EncodeAlphabet[base32Alphabet.Length + i] = base32HexAlphabet[i];
			}

			for (int i = 0; i < 256; i++)
			{
				DecodeTable[i] = invalid;
			}
			for (int i = 0; i < base32Alphabet.Length; i++)
			{
				DecodeTable[base32Alphabet[i]] = (sbyte)i;
			}
			DecodeTable['='] = padding;
			for (int i = 0; i < base32HexAlphabet.Length; i++)
			{
				// Offset 128 keeps the hex entries apart from the standard ones where letters
				// overlap: 'A' decodes to 0 at index 65 but to 10 at index 193.
				DecodeTable[128 + base32HexAlphabet[i]] = (sbyte)i;
			}
			DecodeTable[128 + '='] = padding;
		}
	}
}
