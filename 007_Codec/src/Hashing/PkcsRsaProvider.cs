/*
 * Implements RSA encryption and signing with PKCS #1 v1.5 style padding on BigNumber integers.
 * Encryption uses random non-zero padding after a type byte of 2, and signing uses 255-filled
 * padding after a type byte of 1, followed by a digest prefix. Key parts are split between private
 * fields and the nested keyState object, and every operation reads both. A key comes from
 * ImportParameters, or from GenerateKey when ExportParameters finds no modulus; the other entry
 * points throw until a modulus exists. Public-key work runs through ApplyPublicKey and private-key
 * work through ApplyPrivateKey.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace Hashing
{
	internal sealed class PkcsRsaProvider : RSA
	{
		private static byte[] EmptySha1Hash;

		private static byte[] EmptySha224Hash;

		private static byte[] EmptySha256Hash;

		private static byte[] EmptySha384Hash;

		private static byte[] EmptySha512Hash;

		/// <summary>
		/// The prefix tables are built once in the static constructor and handed out by reference,
		/// so the == test against RawPrefix in the signature code is a reference comparison.
		/// </summary>
		private static byte[] Md2Prefix;

		private static byte[] Md5Prefix;

		private static byte[] Sha1Prefix;

		private static byte[] Sha256Prefix;

		private static byte[] Sha384Prefix;

		private static byte[] Sha512Prefix;

		private static byte[] Sha224Prefix;

		private static byte[] Ripemd160Prefix;

		/// <summary>
		/// Its single byte only serves as the expected hash length; EncodeSignature and
		/// VerifySignature never copy it into a block.
		/// </summary>
		private static byte[] RawPrefix;

		/// <summary>
		/// ImportParameters resets all of these fields and the matching keyState members together,
		/// so parts of an old key are not kept next to a new one.
		/// </summary>
		private BigNumber publicExponent;

		private BigNumber privateExponent;

		private BigNumber primeP;

		private BigNumber inverseQ;

		private BigNumber exponentP;

		/// <summary>
		/// Holds the modulus, the second prime, its CRT exponent and the ValidateKeySize flag that
		/// ImportParameters consults.
		/// </summary>
		private ResourceLookup.KeyState keyState;

		/// <summary>
		/// Picks the prefix by testing the runtime type of the hash object; the first matching test
		/// wins, and any type not listed throws.
		/// </summary>
		private static byte[] GetDigestPrefix(HashAlgorithm hash)
		{
			if (hash is Md5Hash)
			{
				return Md5Prefix;
			}
			if (hash is Md2Hash)
			{
				return Md2Prefix;
			}
			if (hash is Sha1Managed)
			{
				return Sha1Prefix;
			}
			if (hash is Digest224)
			{
				return Sha224Prefix;
			}
			if (hash is Sha256Algorithm)
			{
				return Sha256Prefix;
			}
			if (hash is Sha384Hash)
			{
				return Sha384Prefix;
			}
			if (hash is Sha512)
			{
				return Sha512Prefix;
			}
			if (hash is RandomFiller)
			{
				return RawPrefix;
			}
			if (hash is Sha1Hasher)
			{
				return Ripemd160Prefix;
			}
			throw new CryptographicException(BlobReaderBase.DecodeString(1284320994, 2, null));
		}

		/// <summary>
		/// A string is passed to RandomSource.CreateHashAlgorithm, a HashAlgorithm instance is used
		/// as is, null throws ArgumentNullException and any other type throws ArgumentException.
		/// </summary>
		private static HashAlgorithm GetHashAlgorithm(object algorithm)
		{
			if (algorithm == null)
			{
				throw new ArgumentNullException(ArgumentHelper.DecodeString(null, 8, 1027068416));
			}
			if (algorithm is string)
			{
				return (HashAlgorithm)RandomSource.CreateHashAlgorithm((string)algorithm);
			}
			if (algorithm is HashAlgorithm)
			{
				return (HashAlgorithm)algorithm;
			}
			throw new ArgumentException(ExceptionText.DecodeString(typeof(TextHelper), 6L, 2089791349, 7));
		}

		public PkcsRsaProvider() : this(false)
		{
		}

		/// <summary>
		/// Size validation on import happens only when validateKeySize is true; the parameterless
		/// constructor passes false.
		/// </summary>
		public PkcsRsaProvider(bool validateKeySize)
		{
			keyState = new ResourceLookup.KeyState();
			keyState.ValidateKeySize = validateKeySize;
			// Allowed sizes run from 384 to 4096 bits in steps of 8, and 1024 is the default
			// GenerateKey will use.
			LegalKeySizesValue = new KeySizes[] { new KeySizes(384, 4096, 8) };
			KeySizeValue = 1024;
		}

		/// <summary>
		/// Computes data^e mod n, reading data as an unsigned big-endian number.
		/// </summary>
		private byte[] ApplyPublicKey(byte[] data)
		{
			if (keyState.Modulus == null || publicExponent == null)
			{
				throw new CryptographicException(NativeHandle.DecodeString(1883256430, null, 4));
			}
			BigNumber input = new BigNumber(1, data);
			byte[] result = RandomSource.GetBytes(input.ModPow(publicExponent, keyState.Modulus));
			// Left-pads with zeros to KeySizeValue/8 bytes, e.g. a 126-byte result for a 1024-bit
			// key becomes 128 bytes, so callers can index from fixed offsets.
			if (result.Length < KeySizeValue / 8)
			{
				byte[] padded = new byte[KeySizeValue / 8];
				SystemHelpers.CopyBytes(result, 0, padded, padded.Length - result.Length, result.Length);
				result = padded;
			}
			return result;
		}

		/// <summary>
		/// Either the full private exponent with the modulus or both primes with inverseQ must be
		/// present.
		/// </summary>
		private byte[] ApplyPrivateKey(byte[] data)
		{
			bool hasKey = (privateExponent != null && keyState.Modulus != null)
				|| (primeP != null && keyState.PrimeQ != null && inverseQ != null);
			if (!hasKey)
			{
				throw new CryptographicException(NativeHandle.DecodeString(1883256240, null, 6));
			}
			BigNumber input = new BigNumber(1, data);
			byte[] result;
			// CRT path: m1 = c^dP mod p and m2 = c^dQ mod q, then h = (m1 - m2)·qInv mod p and m =
			// m2 + q·h, which equals c^d mod n.
			if (exponentP != null && keyState.ExponentQ != null && primeP != null && keyState.PrimeQ != null && inverseQ != null)
			{
				BigNumber m1 = input.ModPow(exponentP, primeP);
				BigNumber m2 = input.ModPow(keyState.ExponentQ, keyState.PrimeQ);
				BigNumber h = m1.Subtract(m2).Multiply(inverseQ).Mod(primeP);
				result = m2.Add(keyState.PrimeQ.Multiply(h)).ToByteArray();
			}
			else
			{
				if (privateExponent == null || keyState.Modulus == null)
				{
					throw new CryptographicException(NativeHandle.DecodeString(1883256240, null, 6));
				}
				result = input.ModPow(privateExponent, keyState.Modulus).ToByteArray();
			}
			// Strips at most one leading zero byte, so the result can be shorter than the modulus;
			// EncodeSignature pads it back with LeftPad.
			if (result[0] == 0)
			{
				byte[] trimmed = new byte[result.Length - 1];
				Array.Copy(result, 1, trimmed, 0, trimmed.Length);
				result = trimmed;
			}
			return result;
		}

		/// <summary>
		/// Reached through DecryptValue; it decrypts with the private key and then strips the
		/// type-2 padding.
		/// </summary>
		internal byte[] UnpadPkcs1Message(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException(NativeHandle.DecodeString(1883256348, null, 5));
			}
			if (keyState.Modulus == null)
			{
				throw new CryptographicException(BlobReaderBase.DecodeString(1284321010, 6, null));
			}
			// Modulus size in bytes rounded up, e.g. 1024 bits gives (1024 + 7) / 8 = 128.
			int length = (keyState.Modulus.BitLength() + 7) / 8;
			if (length < 11)
			{
				throw new CryptographicException(CbcCipher.DecodeString(1, '\u0005', 1103843582));
			}
			// ApplyPrivateKey may already have dropped the leading zero byte, so block[0] is read
			// as the type byte here.
			byte[] block = ApplyPrivateKey(data);
			if (block.Length > length)
			{
				throw new CryptographicException(StringTable.DecodeString(0, null, 730697721));
			}
			// Only a first byte above 2 is rejected at this point.
			if (block[0] > 2)
			{
				throw new CryptographicException(ExceptionText.DecodeString(typeof(PageSerializer), 11L, 2089791464, 3));
			}
			int index = 1;
			// Scans for the first zero byte after the type byte; it separates the padding from the
			// message.
			while (index < block.Length && block[index] != 0)
			{
				index++;
			}
			// index < 9 means fewer than eight padding bytes sit between the type byte and the
			// separator.
			if (index < 9)
			{
				throw new CryptographicException(CbcCipher.DecodeString(1, '\u0083', 1103843514));
			}
			// No separator was found, so the block holds no message.
			if (index == block.Length)
			{
				throw new CryptographicException(ErrorMessages.DecodeString(null, 1655473649, 6));
			}
			// Everything after the separator is the message; a separator in the last byte yields
			// an empty array.
			byte[] message = new byte[block.Length - index - 1];
			Array.Copy(block, index + 1, message, 0, message.Length);
			return message;
		}

		public override byte[] DecryptValue(byte[] rgb)
		{
			return UnpadPkcs1Message(rgb);
		}

		internal byte[] PadPkcs1Message(byte[] data, RandomNumberGenerator random)
		{
			if (data == null)
			{
				throw new ArgumentNullException(NativeHandle.DecodeString(1883256349, null, 4));
			}
			if (keyState.Modulus == null)
			{
				throw new CryptographicException(BlobReaderBase.DecodeString(1284321010, 6, null));
			}
			int length = (keyState.Modulus.BitLength() + 7) / 8;
			// A 128-byte modulus allows at most 117 data bytes, since 11 bytes go to the two
			// header bytes, at least eight padding bytes and the separator.
			if (data.Length > length - 11)
			{
				throw new CryptographicException(ArgumentHelper.DecodeString(null, 2, 1027068502));
			}
			byte[] block = new byte[length];
			block[1] = 2;
			// For 100 data bytes and length 128, padding fills indices 2 through 26, index 27
			// stays zero as the separator and the data occupies 28 through 127.
			RandomSource.FillRandom(block, 2, length - data.Length - 3);
			// Zero padding bytes are changed to 1 so UnpadPkcs1Message cannot mistake one for the
			// separator.
			for (int i = 2; i < length - data.Length - 1; i++)
			{
				if (block[i] == 0)
				{
					block[i] = 1;
				}
			}
			Array.Copy(data, 0, block, length - data.Length, data.Length);
			return ApplyPublicKey(block);
		}

		/// <summary>
		/// The RNGCryptoServiceProvider instance goes into PadPkcs1Message as its random argument.
		/// </summary>
		public override byte[] EncryptValue(byte[] rgb)
		{
			return PadPkcs1Message(rgb, new RNGCryptoServiceProvider());
		}

		public override RSAParameters ExportParameters(bool includePrivateParameters)
		{
			if (keyState.Modulus == null)
			{
				// Asking for parameters before any key exists makes a new key of KeySizeValue
				// bits.
				GenerateKey();
			}
			RSAParameters parameters = default(RSAParameters);
			parameters.Modulus = keyState.Modulus.ToByteArray();
			parameters.Exponent = RandomSource.GetBytes(publicExponent);
			if (includePrivateParameters)
			{
				parameters.P = RandomSource.GetBytes(primeP);
				parameters.Q = RandomSource.GetBytes(keyState.PrimeQ);
				parameters.DP = RandomSource.GetBytes(exponentP);
				parameters.DQ = RandomSource.GetBytes(keyState.ExponentQ);
				parameters.InverseQ = RandomSource.GetBytes(inverseQ);
				parameters.D = RandomSource.GetBytes(privateExponent);
			}
			return parameters;
		}

		/// <summary>
		/// The null and zero checks run before any field is assigned, so when they throw the
		/// previous key stays in place.
		/// </summary>
		public override void ImportParameters(RSAParameters parameters)
		{
			if (parameters.Modulus == null)
			{
				throw new CryptographicException(ArgumentHelper.DecodeString(null, 6, 1027068439));
			}
			BigNumber modulus = new BigNumber(1, parameters.Modulus);
			if (modulus.Equals(BigNumber.Zero))
			{
				throw new CryptographicException(NativeHandle.DecodeString(1883256195, null, 2));
			}
			// Either the public or the private exponent is enough, but at least one is required.
			if (parameters.Exponent == null && parameters.D == null)
			{
				throw new CryptographicException(ErrorMessages.DecodeString(null, 1655473590, 3));
			}
			BigNumber exponent = null;
			BigNumber privateKey = null;
			if (parameters.Exponent != null)
			{
				exponent = new BigNumber(1, parameters.Exponent);
				if (exponent.Equals(BigNumber.Zero))
				{
					throw new CryptographicException(ErrorMessages.DecodeText(null, 92631633, 5));
				}
			}
			if (parameters.D != null)
			{
				privateKey = new BigNumber(1, parameters.D);
				if (privateKey.Equals(BigNumber.Zero))
				{
					throw new CryptographicException(NativeHandle.DecodeString(1883256276, null, 4));
				}
			}
			if (keyState.ValidateKeySize && !RandomSource.IsLegalKeySize(LegalKeySizesValue, modulus.BitLength()))
			{
				RandomSource.ThrowIllegalKeySize(LegalKeySizesValue);
			}
			// The key size follows the imported modulus, e.g. a 2048-bit modulus sets KeySizeValue
			// to 2048, which ApplyPublicKey uses for its output length.
			KeySizeValue = modulus.BitLength();
			keyState.Modulus = modulus;
			publicExponent = exponent;
			privateExponent = privateKey;
			primeP = null;
			keyState.PrimeQ = null;
			exponentP = null;
			keyState.ExponentQ = null;
			inverseQ = null;
			// Empty arrays count as absent, as for DP, DQ and InverseQ below.
			if (parameters.P != null && parameters.P.Length > 0)
			{
				primeP = new BigNumber(1, parameters.P);
			}
			if (parameters.Q != null && parameters.Q.Length > 0)
			{
				keyState.PrimeQ = new BigNumber(1, parameters.Q);
			}
			if (parameters.DP != null && parameters.DP.Length > 0)
			{
				exponentP = new BigNumber(1, parameters.DP);
			}
			else if (privateExponent != null && primeP != null)
			{
				// Missing CRT exponents are derived from D as d mod (p - 1), and DQ the same way
				// with q.
				exponentP = privateExponent.Mod(primeP.Subtract(BigNumber.One));
			}
			if (parameters.DQ != null && parameters.DQ.Length > 0)
			{
				keyState.ExponentQ = new BigNumber(1, parameters.DQ);
			}
			else if (privateExponent != null && keyState.PrimeQ != null)
			{
				keyState.ExponentQ = privateExponent.Mod(keyState.PrimeQ.Subtract(BigNumber.One));
			}
			if (parameters.InverseQ != null && parameters.InverseQ.Length > 0)
			{
				inverseQ = new BigNumber(1, parameters.InverseQ);
			}
			else if (primeP != null && keyState.PrimeQ != null)
			{
				// Missing inverseQ is derived as q^-1 mod p, which the CRT branch of
				// ApplyPrivateKey needs.
				inverseQ = keyState.PrimeQ.ModInverse(primeP);
			}
		}

		/// <summary>
		/// Builds a type-1 block (0, 1, a run of 255 bytes, 0, prefix, hash) of modulus length and
		/// applies the private key to it.
		/// </summary>
		private byte[] EncodeSignature(byte[] hash, byte[] prefix)
		{
			if (hash == null)
			{
				throw new ArgumentNullException(ExceptionText.DecodeString(typeof(PkcsRsaProvider), 1L, 2089789484, 5));
			}
			// The prefix's last byte must equal the hash length, which catches a hash from a
			// different algorithm than the prefix.
			if (hash.Length != prefix[prefix.Length - 1])
			{
				throw new CryptographicException(ExceptionText.DecodeString(typeof(ResourceIndex), 3L, 2089791304, 1));
			}
			if (keyState.Modulus == null)
			{
				throw new CryptographicException(BlobReaderBase.DecodeString(1284321014, 2, null));
			}
			int length = (keyState.Modulus.BitLength() + 7) / 8;
			// The block must fit the prefix, the hash and 11 bytes of header, padding and
			// separator.
			if (length < prefix.Length + hash.Length + 11)
			{
				throw new CryptographicException(CbcCipher.DecodeString(4, 't', 1103843603));
			}
			byte[] block = new byte[length];
			block[1] = 1;
			// With RawPrefix no prefix is written; the hash sits right after the separator at the
			// end of the block.
			if (prefix == RawPrefix)
			{
				int paddingLength = length - hash.Length - 3;
				for (int i = 2; i < paddingLength + 2; i++)
				{
					block[i] = 255;
				}
				Array.Copy(hash, 0, block, paddingLength + 3, hash.Length);
			}
			else
			{
				// E.g. with a 128-byte modulus, a 19-byte prefix and a 32-byte hash: prefixOffset
				// = 77, so 255 fills 2 through 75, index 76 stays zero, the prefix takes 77
				// through 95 and the hash takes 96 through 127.
				int prefixOffset = length - prefix.Length - hash.Length;
				for (int i = 2; i < prefixOffset - 1; i++)
				{
					block[i] = 255;
				}
				Array.Copy(prefix, 0, block, prefixOffset, prefix.Length);
				Array.Copy(hash, 0, block, prefixOffset + prefix.Length, hash.Length);
			}
			// The signature is always returned at full modulus length.
			return LeftPad(ApplyPrivateKey(block), length);
		}

		/// <summary>
		/// Adds leading zeros up to length; longer input is returned unchanged.
		/// </summary>
		private byte[] LeftPad(byte[] data, int length)
		{
			if (data.Length < length)
			{
				byte[] padded = new byte[length];
				Array.Copy(data, 0, padded, length - data.Length, data.Length);
				data = padded;
			}
			return data;
		}

		/// <summary>
		/// Hashes data here before signing, so callers pass the message rather than a digest.
		/// </summary>
		public byte[] SignHash(byte[] data, object hashAlgorithm)
		{
			HashAlgorithm hash = GetHashAlgorithm(hashAlgorithm);
			return EncodeSignature(hash.ComputeHash(data), GetDigestPrefix(hash));
		}

		/// <summary>
		/// Returns false for any layout mismatch, but throws for null inputs, a hash-length
		/// mismatch, a missing key or a modulus too small for the prefix and hash.
		/// </summary>
		private bool VerifySignature(byte[] hash, byte[] prefix, byte[] signature)
		{
			if (hash == null)
			{
				throw new ArgumentNullException(ExceptionText.DecodeString(typeof(EncodingProvider.ContextHolder), 15L, 2089789473, 8));
			}
			if (signature == null)
			{
				throw new ArgumentNullException(ByteStringFactory.DecodeString(null, 8, null, 755723852));
			}
			if (hash.Length != prefix[prefix.Length - 1])
			{
				throw new CryptographicException(ErrorMessages.DecodeText(null, 92631552, 6));
			}
			if (keyState.Modulus == null)
			{
				throw new CryptographicException(BlobReaderBase.DecodeString(1284321020, 8, null));
			}
			int length = (keyState.Modulus.BitLength() + 7) / 8;
			if (length < prefix.Length + hash.Length + 11)
			{
				throw new CryptographicException(CbcCipher.DecodeString(6, '"', 1103843577));
			}
			// ApplyPublicKey pads to KeySizeValue/8 and LeftPad to the modulus byte length, so
			// fixed offsets can be checked.
			byte[] block = ApplyPublicKey(signature);
			block = LeftPad(block, length);
			if (block[0] != 0 || block[1] != 1)
			{
				return false;
			}
			// Position of the zero separator for a block built with a prefix; every byte before it
			// from index 2 on must be 255.
			int index = length - prefix.Length - hash.Length - 1;
			for (int i = 2; i < index; i++)
			{
				if (block[i] != 255)
				{
					return false;
				}
			}
			// RawPrefix's byte is never written, so the separator moves one place right to match
			// EncodeSignature.
			if (prefix == RawPrefix)
			{
				index++;
			}
			if (block[index++] != 0)
			{
				return false;
			}
			if (prefix != RawPrefix)
			{
				for (int i = 0; i < prefix.Length; i++, index++)
				{
					if (block[index] != prefix[i])
					{
						return false;
					}
				}
			}
			// The hash must fill the bytes right after the prefix, or right after the separator
			// for RawPrefix.
			for (int i = 0; i < hash.Length; i++, index++)
			{
				if (block[index] != hash[i])
				{
					return false;
				}
			}
			return true;
		}

		public bool VerifyHash(byte[] data, object hashAlgorithm, byte[] signature)
		{
			HashAlgorithm hash = GetHashAlgorithm(hashAlgorithm);
			return VerifySignature(hash.ComputeHash(data), GetDigestPrefix(hash), signature);
		}

		/// <summary>
		/// Repeats until the product has exactly KeySizeValue bits and the private exponent fills
		/// KeySizeValue/8 bytes.
		/// </summary>
		private void GenerateKey()
		{
			publicExponent = new BigNumber(StringTable.DecodeString(7, null, 730697492));
			Random random = new CryptoRandom();
			while (true)
			{
				// Both values have half the key size, e.g. 512 bits each for a 1024-bit key, drawn
				// with the CryptoRandom source.
				primeP = new BigNumber(KeySizeValue / 2, 100, random);
				keyState.PrimeQ = new BigNumber(KeySizeValue / 2, 100, random);
				// The swap keeps primeP as the larger value.
				if (primeP.CompareTo(keyState.PrimeQ) < 0)
				{
					BigNumber swap = primeP;
					primeP = keyState.PrimeQ;
					keyState.PrimeQ = swap;
				}
				keyState.Modulus = primeP.Multiply(keyState.PrimeQ);
				// Two 512-bit values can multiply to a 1023-bit product, so such pairs are
				// discarded.
				if (keyState.Modulus.BitLength() != KeySizeValue)
				{
					continue;
				}
				BigNumber pMinusOne = primeP.Subtract(BigNumber.One);
				BigNumber qMinusOne = keyState.PrimeQ.Subtract(BigNumber.One);
				BigNumber phi = pMinusOne.Multiply(qMinusOne);
				privateExponent = publicExponent.ModInverse(phi);
				// The inverse of e mod (p - 1) equals d mod (p - 1), because p - 1 divides phi.
				exponentP = publicExponent.ModInverse(pMinusOne);
				keyState.ExponentQ = publicExponent.ModInverse(qMinusOne);
				inverseQ = keyState.PrimeQ.ModInverse(primeP);
				if ((privateExponent.BitLength() + 7) / 8 == KeySizeValue / 8)
				{
					break;
				}
			}
		}

		/// <summary>
		/// The name is produced by a DecodeString call on every get.
		/// </summary>
		public override string SignatureAlgorithm
		{
			get
			{
				return NativeHandle.DecodeString(1883256110, null, 8);
			}
		}

		public override string KeyExchangeAlgorithm
		{
			get
			{
				return ArgumentHelper.DecodeString(null, 5, 1027068662);
			}
		}

		~PkcsRsaProvider()
		{
			Dispose(false);
		}

		/// <summary>
		/// Dispose does nothing, so neither it nor the finalizer clears the key numbers from the
		/// fields.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Adapts RNGCryptoServiceProvider to the Random API that the BigNumber constructor takes
		/// in GenerateKey.
		/// </summary>
		private sealed class CryptoRandom : Random
		{
			private readonly RNGCryptoServiceProvider generator = new RNGCryptoServiceProvider();

			protected override double Sample()
			{
				byte[] bytes = new byte[8];
				generator.GetBytes(bytes);
				// Shifting right by 11 keeps 53 random bits, and dividing by 2^53 maps them into
				// [0, 1).
				return (BitConverter.ToUInt64(bytes, 0) >> 11) / 9007199254740992.0;
			}

			public override int Next()
			{
				// Scales Sample into [0, int.MaxValue).
				return (int)(Sample() * int.MaxValue);
			}

			public override int Next(int minValue, int maxValue)
			{
				if (minValue > maxValue)
				{
					throw new ArgumentOutOfRangeException("minValue");
				}
				// Uses long arithmetic because maxValue - minValue can exceed int range, e.g. from
				// int.MinValue to int.MaxValue; the result lies in [minValue, maxValue).
				return (int)(minValue + (long)(Sample() * ((long)maxValue - minValue)));
			}

			public override void NextBytes(byte[] buffer)
			{
				generator.GetBytes(buffer);
			}
		}

		/// <summary>
		/// HookResourceResolve runs first, then the tables are filled, so they exist before any
		/// instance method reads them.
		/// </summary>
		[SecuritySafeCritical]
		static PkcsRsaProvider()
		{
			ControlPropertySetters.HookResourceResolve();
			EmptySha1Hash = new byte[]
			{
				218,
				57,
				163,
				238,
				94,
				107,
				75,
				13,
				50,
				85,
				191,
				239,
				149,
				96,
				24,
				144,
				175,
				216,
				7,
				9
			};
			EmptySha224Hash = new byte[]
			{
				209,
				74,
				2,
				140,
				42,
				58,
				43,
				201,
				71,
				97,
				2,
				187,
				40,
				130,
				52,
				196,
				21,
				162,
				176,
				31,
				130,
				142,
				166,
				42,
				197,
				179,
				228,
				47
			};
			EmptySha256Hash = new byte[]
			{
				227,
				176,
				196,
				66,
				152,
				252,
				28,
				20,
				154,
				251,
				244,
				200,
				153,
				111,
				185,
				36,
				39,
				174,
				65,
				228,
				100,
				155,
				147,
				76,
				164,
				149,
				153,
				27,
				120,
				82,
				184,
				85
			};
			EmptySha384Hash = new byte[]
			{
				56,
				176,
				96,
				167,
				81,
				172,
				150,
				56,
				76,
				217,
				50,
				126,
				177,
				177,
				227,
				106,
				33,
				253,
				183,
				17,
				20,
				190,
				7,
				67,
				76,
				12,
				199,
				191,
				99,
				246,
				225,
				218,
				39,
				78,
				222,
				191,
				231,
				111,
				101,
				251,
				213,
				26,
				210,
				241,
				72,
				152,
				185,
				91
			};
			EmptySha512Hash = new byte[]
			{
				207,
				131,
				225,
				53,
				126,
				239,
				184,
				189,
				241,
				84,
				40,
				80,
				214,
				109,
				128,
				7,
				214,
				32,
				228,
				5,
				11,
				87,
				21,
				220,
				131,
				244,
				169,
				33,
				211,
				108,
				233,
				206,
				71,
				208,
				209,
				60,
				93,
				133,
				242,
				176,
				255,
				131,
				24,
				210,
				135,
				126,
				236,
				47,
				99,
				185,
				49,
				189,
				71,
				65,
				122,
				129,
				165,
				56,
				50,
				122,
				249,
				39,
				218,
				62
			};
			Md2Prefix = new byte[]
			{
				48,
				32,
				48,
				12,
				6,
				8,
				42,
				134,
				72,
				134,
				247,
				13,
				2,
				2,
				5,
				0,
				4,
				16
			};
			Md5Prefix = new byte[]
			{
				48,
				32,
				48,
				12,
				6,
				8,
				42,
				134,
				72,
				134,
				247,
				13,
				2,
				5,
				5,
				0,
				4,
				16
			};
			Sha1Prefix = new byte[]
			{
				48,
				33,
				48,
				9,
				6,
				5,
				43,
				14,
				3,
				2,
				26,
				5,
				0,
				4,
				20
			};
			Sha256Prefix = new byte[]
			{
				48,
				49,
				48,
				13,
				6,
				9,
				96,
				134,
				72,
				1,
				101,
				3,
				4,
				2,
				1,
				5,
				0,
				4,
				32
			};
			Sha384Prefix = new byte[]
			{
				48,
				65,
				48,
				13,
				6,
				9,
				96,
				134,
				72,
				1,
				101,
				3,
				4,
				2,
				2,
				5,
				0,
				4,
				48
			};
			Sha512Prefix = new byte[]
			{
				48,
				81,
				48,
				13,
				6,
				9,
				96,
				134,
				72,
				1,
				101,
				3,
				4,
				2,
				3,
				5,
				0,
				4,
				64
			};
			Sha224Prefix = new byte[]
			{
				48,
				45,
				48,
				13,
				6,
				9,
				96,
				134,
				72,
				1,
				101,
				3,
				4,
				2,
				4,
				5,
				0,
				4,
				28
			};
			Ripemd160Prefix = new byte[]
			{
				48,
				33,
				48,
				9,
				6,
				5,
				43,
				36,
				3,
				2,
				1,
				5,
				0,
				4,
				20
			};
			RawPrefix = new byte[]
			{
				36
			};
		}
	}
}
