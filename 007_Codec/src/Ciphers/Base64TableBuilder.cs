namespace Ciphers
{
    internal sealed partial class Base64TableBuilder : ThreadWorker
    {
		internal void FillTables()
		{
			const string base64Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
			const string base32Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
			const string base32HexChars = "0123456789ABCDEFGHIJKLMNOPQRSTUV";
			const int secondTableOffset = 130;
			int e;

			// Base64 alphabet
			for (e = 0; e < base64Chars.Length; e++)
			{
				lowerHexChars[e] = base64Chars[e];
			}

			// Base64 decode table, covering character codes up to 'z'
			for (e = 0; e <= 'z'; e++)
			{
				decodeTable[e] = -1;
			}
			// Filling -1 first leaves every code outside the alphabet marked invalid, including
			// '=' until the next assignment sets it to 99.
			for (e = 0; e < base64Chars.Length; e++)
			{
				decodeTable[base64Chars[e]] = (sbyte)e;
			}
			decodeTable['='] = 99;

			// Base32 alphabets: standard followed by extended hex
			for (e = 0; e < base32Chars.Length; e++)
			{
				alphabet[e] = base32Chars[e];
			}
			for (e = 0; e < base32HexChars.Length; e++)
			{
				// Extended-hex characters sit at positions 32 to 63, right after the standard
				// alphabet.
				alphabet[base32Chars.Length + e] = base32HexChars[e];
			}

			// Base32 decode tables: standard at the start, extended hex after it
			for (e = 0; e < secondTableOffset + 128; e++)
			{
				decodeTable2[e] = -1;
			}
			for (e = 0; e < base32Chars.Length; e++)
			{
				decodeTable2[base32Chars[e]] = (sbyte)e;
			}
			decodeTable2['='] = 99;
			for (e = 0; e < base32HexChars.Length; e++)
			{
				decodeTable2[secondTableOffset + base32HexChars[e]] = (sbyte)e;
			}
			// The extended-hex table starts at 130, past the 128 standard slots, so both alphabets
			// share one array without overlap; '0' (48) lands at index 178.
			decodeTable2[secondTableOffset + '='] = 99;
		}
	}
}
