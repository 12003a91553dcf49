/*
 * Reads whole files into memory, hashes data to hex text, and extracts an embedded payload from
 * text by pattern match. It also applies symmetric block transforms whose algorithm and key size
 * are chosen from a cipher name, and packs RSA key parameters into a nested key structure. Cipher
 * methods key the transform either through KeyDeriver, from a password and salt, or by hashing the
 * password twice with different counters. Failures are raised as DecodeException with codes 303,
 * 305 or 271.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Ciphers
{
	internal sealed partial class CryptoHelper2
	{
		/// <summary>
		/// Open failures become code 303, read failures and short reads become 305, and errors on
		/// close are ignored so they cannot hide the result. The buffer is sized from the file
		/// length cast to int, so files over int.MaxValue bytes do not fit.
		/// </summary>
		public static byte[] ReadFileBytes(string e)
		{
			ChunkReader reader = null;
			try
			{
				reader = new ChunkReader(e);
			}
			catch (IOException)
			{
				throw new DecodeException(303, ChunkWriter.Concat<string, string, string>(ErrorFormatter.GetString(1038539003, null, null, 5), e, DiagnosticLog.GetString(968020308, 7, 4), 506, 386));
			}
			byte[] array = new byte[(int)new FileProbe(e).FileLength()];
			int read = 0;
			int offset = 0;
			try
			{
				try
				{
					// Reads repeat until Read returns 0 or the buffer is full; a 10-byte file read
					// as 6 then 4 bytes ends with offset 10.
					while ((read = reader.Read(array, offset, array.Length - offset)) > 0 && offset < array.Length)
					{
						offset += read;
					}
				}
				catch (IOException)
				{
					throw new DecodeException(305, ChunkWriter.Concat<string, string, string>(StringDecoder.DecryptString(1856256741, 14L, 1, null), e, DiagnosticLog.GetString(968020310, 5, 31), 795, 867));
				}
			}
			finally
			{
				try
				{
					reader.Close();
				}
				catch (IOException)
				{
				}
			}
			// A file that shrank after its length was probed leaves offset below the buffer length
			// and is rejected.
			if (offset < array.Length)
			{
				throw new DecodeException(305, ChunkWriter.Concat<string, string, string>(SecureChannel.LookupString(262694184, 2, 'u', typeof(FlexibleDate)), e, DiagnosticLog.GetString(968020305, 2, 20), 332, 308));
			}
			return array;
		}

		public static string DecryptToString(string e, byte[] p)
		{
			// Null or empty input returns a looked-up string and is never hashed.
			if (p == null || p.Length == 0)
			{
				return ErrorFormatter.GetString(1038540413, null, null, 3);
			}
			byte[] hash = WriterBase.EmptyBytes;
			// Any failure while creating the hash or computing it is swallowed, leaving hash as
			// the empty array, so the method returns the hex of an empty array instead of
			// throwing.
			try
			{
				HashAlgorithm hashAlgorithm = DerKeyInfo.CreateHashAlgorithm<string>(e, 962, 996) as HashAlgorithm;
				hash = HashUtility.ComputeHash<HashAlgorithm>(hashAlgorithm, p, '\u031F', 870) as byte[];
			}
			catch (Exception)
			{
			}
			return BufferCopier.ToHexString(BufferCopier.CopyRange(8, hash, 0, hash.Length));
		}

		protected internal static byte[] ExtractPayload(byte[] e)
		{
			// When the decoded text matches, group 9 holds the encoded payload; otherwise the
			// input bytes are returned unchanged.
			RegexTokenizer match = (RegexTokenizer)FirstCache.MatchText(BufferCopier.ToText(e));
			if (match.LastMoveSucceeded())
			{
				return StripPrefix(BufferCopier.DecodeBytes(match.GetGroupValue(9)));
			}
			return e;
		}

		public static byte[] StripPrefix(byte[] e)
		{
			// At most one leading byte is removed, and only when HasNoPrefix reports false.
			if (!BufferCopier.HasNoPrefix(e))
			{
				e = BufferCopier.Skip(1, e);
			}
			return e;
		}

		/// <summary>
		/// Same transform as ApplyAesCipher with the default hash, zero iterations and no explicit
		/// IV.
		/// </summary>
		public static byte[] CipherOperation(byte[] e, string p, string cipherName, byte[] iv, bool useZeroIv)
		{
			return ApplyAesCipher(e, p, cipherName, iv, useZeroIv, null, 0, null);
		}

		public static byte[] ApplyAesCipher(byte[] e, string p, string cipherName, byte[] iv, bool useZeroIv, string hashName, int iterations, byte[] explicitIv)
		{
			// A null cipher name or one particular name leaves the data unchanged.
			if (cipherName == null || BufferCopier.EqualsIgnoreCase(cipherName, Sha224Algorithm.DecodeString(7, 668917215, null, null)))
			{
				return e;
			}
			string algorithmName;
			int keySize;
			// Three accepted names select a 24-byte key and one name, compared ignoring case,
			// selects a 16-byte key; any other name is rejected with code 271.
			if (QosNative.ValuesEqual<string, string>(cipherName, SecureChannel.LookupString(262694246, 5, 'ÿ', typeof(ConversionHelper)), '\u0088', 245)
				|| QosNative.ValuesEqual<string, string>(cipherName, StringDecoder2.DecodeString(2, iterations, 711962611), 'ͳ', 782)
				|| QosNative.ValuesEqual<string, string>(cipherName, StringDecoder.DecryptString(1856256706, 9L, 7, null), 'ψ', 949))
			{
				algorithmName = SecureChannel.LookupString(262696067, 8, '@', typeof(ListViewSettings));
				keySize = 24;
			}
			else if (BufferCopier.EqualsIgnoreCase(cipherName, StringDecoder2.DecodeString(4, 6, 711962602)))
			{
				algorithmName = MessageHelper.GetString(1335962533, 4, null);
				keySize = 16;
			}
			else
			{
				throw new DecodeException(271, ChunkWriter.Concat<string, string, string>(ErrorFormatter.GetString(1038538974, null, null, 8), cipherName, ErrorFormatter.GetString(1038539665, null, null, 6), 618, 530));
			}
			byte[] key = new byte[keySize];
			byte[] zeroIv = useZeroIv ? new byte[8] : null;
			SymmetricAlgorithm algorithm;
			try
			{
				algorithm = RandomBytesSource.CreateAlgorithm(algorithmName) as SymmetricAlgorithm;
			}
			catch (Exception ex)
			{
				throw new DecodeException(271, DecodeException.Describe(ex));
			}
			// The mode is CFB when the name contains a given substring and CBC otherwise; with
			// padding off, CBC input must already be a whole number of blocks.
			RandomBytesSource.SetMode(algorithm, DerEncoder.Contains<string, string>(cipherName, Sha224Algorithm.DecodeString(5, 668917188, null, null), 703, 666) ? CipherMode.CFB : CipherMode.CBC);
			RandomBytesSource.SetPadding(algorithm, PaddingMode.None);
			try
			{
				KeyDeriver deriver = new KeyDeriver();
				if (hashName != null)
				{
					deriver.SetHashName(hashName);
				}
				deriver.SetPassword(p);
				// Only the first 8 bytes of a longer IV serve as salt, so a 16-byte IV salts with
				// its first half.
				if (iv == null || iv.Length <= 8)
				{
					deriver.SetSalt(iv);
				}
				else
				{
					deriver.SetSalt(BufferCopier.CopyRange(iv, 0, 8));
				}
				deriver.DeriveKey(iterations, key, null, useZeroIv);
				// IV precedence: a non-empty explicitIv wins, else an 8-byte zero IV when
				// useZeroIv is set, else the caller's iv.
				byte[] transformIv = useZeroIv ? zeroIv : iv;
				if (explicitIv != null && explicitIv.Length > 0)
				{
					transformIv = explicitIv;
				}
				ICryptoTransform transform = StateNodeB.CreateTransform<SymmetricAlgorithm>(algorithm, key, transformIv, 964, 'ς') as ICryptoTransform;
				e = transform.TransformFinalBlock(e, 0, e.Length);
			}
			catch (Exception ex)
			{
				throw new DecodeException(271, StringDecoder2.DecodeString(8, 8, 711962576) + DecodeException.Describe(ex) + DiagnosticLog.GetString(968020315, 8, 27));
			}
			return e;
		}

		public static byte[] DeriveAesKey(byte[] e, string p, string cipherName)
		{
			// A null name or one particular name returns the data unchanged; after lowercasing,
			// only one other name is accepted.
			if (cipherName == null || BufferCopier.EqualsIgnoreCase(cipherName, Sha224Algorithm.DecodeString(0, 668917208, null, null)))
			{
				return e;
			}
			cipherName = AddressResolver.ConvertToLower<string>(cipherName, 702, 689);
			if (!QosNative.ValuesEqual<string, string>(cipherName, StringDecoder.DecryptString(1856256721, 10L, 5, null), 'ɷ', 522))
			{
				throw new DecodeException(271, ErrorFormatter.GetString(1038538966, null, null, 0) + cipherName + ErrorFormatter.GetString(1038539665, null, null, 6));
			}
			SymmetricAlgorithm algorithm;
			try
			{
				algorithm = RandomBytesSource.CreateAlgorithm(MessageHelper.GetString(1335962533, 4, p)) as SymmetricAlgorithm;
			}
			catch (Exception ex)
			{
				throw new DecodeException(271, DecodeException.Describe(ex));
			}
			RandomBytesSource.SetMode(algorithm, CipherMode.CBC);
			RandomBytesSource.SetPadding(algorithm, PaddingMode.None);
			try
			{
				byte[] passwordBytes = BufferCopier.GetTextBytes(p);
				// The 32-byte key comes from two hashes of the password: one after four zero bytes
				// fills bytes 0 to 19, and one after the counter 0,0,0,1 fills bytes 20 to 31. The
				// hash must therefore produce at least 20 bytes.
				byte[] key = new byte[32];
				HashEngine hasher = new HashEngine();
				InteropException.TransformBlockCount<HashAlgorithm>(hasher, new byte[4], 0, 4, key, 0, 513, 580);
				DefaultCodec.FinishTransform<HashAlgorithm>(hasher, passwordBytes, 0, passwordBytes.Length, 983, 'θ');
				NetworkUtility.BlockCopy(RandomBytesSource.GetHash(hasher), 0, key, 0, 20);
				// The hasher is reset so the second hash does not carry state from the first.
				GeneralHelpers.InitializeHash<HashAlgorithm>(hasher, 'č', 352);
				byte[] counter = new byte[4];
				counter[3] = 1;
				InteropException.TransformBlockCount<HashAlgorithm>(hasher, counter, 0, 4, key, 20, 56, 125);
				DefaultCodec.FinishTransform<HashAlgorithm>(hasher, passwordBytes, 0, passwordBytes.Length, 378, 'ĕ');
				NetworkUtility.BlockCopy(RandomBytesSource.GetHash(hasher), 0, key, 20, 12);
				// The transform always uses a 16-byte all-zero IV, so the same password and input
				// give the same output.
				ICryptoTransform transform = StateNodeB.CreateTransform<SymmetricAlgorithm>(algorithm, key, new byte[16], 239, 'é') as ICryptoTransform;
				e = transform.TransformFinalBlock(e, 0, e.Length);
			}
			catch (Exception ex)
			{
				throw new DecodeException(271, ChunkWriter.Concat<string, string, string>(StringDecoder2.DecodeString(2, 3, 711962586), DecodeException.Describe(ex), DiagnosticLog.GetString(968020305, 2, 22), 522, 626));
			}
			return e;
		}

		private static StreamProcessor2 ConvertRsaParameters(RSAParameters e)
		{
			// Each RSA integer is stored through PrefixZeroByte, under a structure version of 0.
			RsaPrivateKeyNode privateKey = new RsaPrivateKeyNode();
			privateKey.Version.Value = 0;
			((InflaterBase)privateKey.Modulus).Window = PrefixZeroByte(e.Modulus);
			((InflaterBase)privateKey.PublicExponent).Window = PrefixZeroByte(e.Exponent);
			((InflaterBase)privateKey.PrivateExponent).Window = PrefixZeroByte(e.D);
			((InflaterBase)privateKey.Prime1).Window = PrefixZeroByte(e.P);
			((InflaterBase)privateKey.Prime2).Window = PrefixZeroByte(e.Q);
			((InflaterBase)privateKey.Exponent1).Window = PrefixZeroByte(e.DP);
			((InflaterBase)privateKey.Exponent2).Window = PrefixZeroByte(e.DQ);
			((InflaterBase)privateKey.Coefficient).Window = PrefixZeroByte(e.InverseQ);
			// The optional trailing element is disabled, so it is not part of the encoded key.
			privateKey.Extra.Active = false;
			StreamProcessor2 result = new StreamProcessor2();
			result.reader.Value = 0;
			result.writer.Algorithm.Identifier = Sha224Algorithm.DecodeStringWithKey(15L, 4, 882167423, 11);
			((InflaterBase)result.secondaryStage).Window = privateKey.GetBytes();
			result.primaryStage.Active = true;
			return result;
		}
	}
}
