/*
 * Holds static helpers that map a text value to a fixed replacement, derive keys and run one of
 * three byte-array transforms, prefix a zero byte onto arrays whose first byte has its high bit
 * set, attach a signed encoder to a settings list, compute a keyed hash, and match a
 * comma-separated token. The key helpers each build a SearchHelper, then set salt, hash name and
 * password before deriving anything. Derivation or transform failures come out as DecodeException
 * with a fixed code.
 */
using System;
using System.Security.Cryptography;
using nsoftware.core;

namespace Ciphers
{
	internal sealed partial class CryptoHelper2
	{
		public static string ProcessText(string A_0)
		{
			// Null input, or input whose count is zero or less, gets a fixed result instead of
			// being searched.
			if (A_0 == null || MessageDispatcher.CountString<string>(A_0, 619, 'Ȥ') <= 0)
			{
				return Sha224Algorithm.DecodeStringWithKey(2L, 6, 882166839, 13);
			}
			// The checks below search this converted copy, but the fall-through returns the
			// untouched input.
			string text = StreamNodeBase.ToUpperText<string>(A_0, 995, 'ϟ');
			// Checks run in order and the first match wins, so input containing several patterns
			// gets the earliest branch's result.
			if (RegexTokenizer.IndexOfValue<string, string>(text, StringDecoder.DecryptString(1856256544, 8L, 2, null), 162, 240) >= 0)
			{
				return StringDecoder.DecryptString(1856255373, 13L, 0, null);
			}
			if (RegexTokenizer.IndexOfValue<string, string>(text, StringDecoder2.DecodeString(4, 11, 711958616), 669, 719) >= 0)
			{
				return MessageHelper.GetString(1335961613, 1, null);
			}
			if (RegexTokenizer.IndexOfValue<string, string>(text, DiagnosticLog.GetString(968021732, 0, 12), 151, 197) >= 0
				|| RegexTokenizer.IndexOfValue<string, string>(text, SecureChannel.LookupString(262694032, 2, 'É', typeof(KeyContext)), 612, 566) >= 0)
			{
				return Sha224Algorithm.DecodeStringWithKey(15L, 2, 882166835, 14);
			}
			if (RegexTokenizer.IndexOfValue<string, string>(text, SecureChannel.LookupString(262696873, 3, 'ë', typeof(KeyFormat)), 109, 63) >= 0
				|| RegexTokenizer.IndexOfValue<string, string>(text, ErrorFormatter.GetString(1038539135, null, null, 1), 299, 377) >= 0)
			{
				return ErrorFormatter.GetString(1038540132, null, null, 7);
			}
			if (RegexTokenizer.IndexOfValue<string, string>(text, Sha224Algorithm.DecodeString(0, 668915026, null, null), 144, 194) >= 0
				|| RegexTokenizer.IndexOfValue<string, string>(text, MessageHelper.GetString(1335960380, 6, A_0), 869, 823) >= 0)
			{
				return StringDecoder.DecryptString(1856255467, 0L, 1, null);
			}
			if (RegexTokenizer.IndexOfValue<string, string>(text, GenericWriter.GetString('t', 1302888322, 8), 290, 368) >= 0
				|| RegexTokenizer.IndexOfValue<string, string>(text, DiagnosticLog.GetString(968023478, 5, 1), 143, 221) >= 0)
			{
				return Reader.GetString(7, 1252258114, typeof(QosVersion));
			}
			if (text.IndexOf(Sha224Algorithm.DecodeStringWithKey(6L, 6, 882167622, 1)) >= 0
				|| text.IndexOf(GenericWriter.GetString('H', 1302886468, 1)) >= 0)
			{
				return MessageHelper.GetString(1335961637, 0, null);
			}
			// No pattern matched, so the caller gets back exactly what it passed in.
			return A_0;
		}

		private static byte[] TransformBytes(byte[] A_0, string A_1, byte[] A_2, int A_3, string A_4)
		{
			// The default of 40 bits also applies when the name matches none of the branches. The
			// key is num / 8 bytes long: 128 gives 16, 192 gives 24 and 40 gives 5.
			int num = 40;
			if (QosNative.ValuesEqual<string, string>(A_1, Sha224Algorithm.DecodeString(2, 668917221, null, null), 'ʫ', 726))
			{
				num = 128;
			}
			else if (QosNative.ValuesEqual<string, string>(A_1, MessageHelper.GetString(1335960368, 4, A_4), 'ʶ', 715))
			{
				num = 40;
			}
			else if (QosNative.ValuesEqual<string, string>(A_1, Sha224Algorithm.DecodeStringWithKey(3L, 8, 882165803, A_3), '\u0090', 237))
			{
				num = 192;
			}
			else if (QosNative.ValuesEqual<string, string>(A_1, Sha224Algorithm.DecodeString(8, 668917137, null, null), 'Ì', 177))
			{
				num = 128;
			}
			else if (QosNative.ValuesEqual<string, string>(A_1, Sha224Algorithm.DecodeString(3, 668917168, null, null), ':', 71))
			{
				num = 128;
			}
			else if (QosNative.ValuesEqual<string, string>(A_1, MessageHelper.GetString(1335960343, 7, A_4), '˖', 683))
			{
				num = 40;
			}
			SearchHelper derivation = new SearchHelper();
			derivation.SetSalt(A_2);
			derivation.SetHashName(DiagnosticLog.GetString(968021732, 0, 7));
			derivation.SetPassword(A_4);
			try
			{
				byte[] key = derivation.DeriveKey(A_3, num / 8);
				// The IV is always 8 bytes, whichever transform is picked. The same A_3 value is
				// passed to both the key and the IV derivation.
				byte[] iv = derivation.DeriveIv(A_3, 8);
				if (QosNative.ValuesEqual<string, string>(A_1, Sha224Algorithm.DecodeString(8, 668917231, null, null), 'ʩ', 724)
					|| QosNative.ValuesEqual<string, string>(A_1, MessageHelper.GetString(1335960371, 7, null), 'Ƣ', 479))
				{
					return CipherStubs.EncryptPlaceholder(A_0, key);
				}
				if (QosNative.ValuesEqual<string, string>(A_1, Sha224Algorithm.DecodeStringWithKey(2L, 0, 882165795, 12), 'Ƃ', 511)
					|| QosNative.ValuesEqual<string, string>(A_1, Sha224Algorithm.DecodeString(5, 668917148, null, null), 'ʌ', 753))
				{
					return CryptoConfigurator.DecryptData(A_0, key, iv);
				}
				if (QosNative.ValuesEqual<string, string>(A_1, Sha224Algorithm.DecodeString(3, 668917168, null, null), 'ƃ', 510)
					|| QosNative.ValuesEqual<string, string>(A_1, MessageHelper.GetString(1335960343, 7, null), 'ȧ', 602))
				{
					// This branch is the only one that also passes the bit size through to the
					// routine.
					return CryptoHelper.Decrypt(A_0, key, iv, num);
				}
				// A name with no matching transform still derives a key, but gets an empty result
				// rather than an exception.
				return WriterBase.EmptyBytes;
			}
			catch (Exception)
			{
				// Any failure in derivation or in the transform is replaced by code 271, and the
				// original exception is dropped.
				throw new DecodeException(271, Sha224Algorithm.DecodeStringWithKey(15L, 0, 882165757, 2));
			}
		}

		private static byte[] PrefixZeroByte(byte[] A_0)
		{
			byte[] array;
			// An empty array fails here with an index error. For example, {0x80, 0x01} becomes
			// {0x00, 0x80, 0x01}, so a big-endian signed reading stays positive, while {0x7F} is
			// returned as the same instance.
			if (A_0[0] < 128)
			{
				array = A_0;
			}
			else
			{
				byte[] array2 = new byte[A_0.Length + 1];
				ArrayCopier.Copy(A_0, 0, array2, 1, A_0.Length);
				array = array2;
			}
			return array;
		}

		private static void AttachHandler(SettingsLoader A_0, AddressLookup A_1, SignatureHelper A_2)
		{
			StreamEncoder encoder = new StreamEncoder();
			encoder.Options.Name = Sha224Algorithm.DecodeString(0, 668917104, null, null);
			encoder.Output.Signer = A_2;
			FileCache cache = new FileCache();
			((TextMessage)cache.Header).Text = Reader.GetString(5, 1252258888, typeof(CertificateManagerForm));
			cache.Body.Encoder = encoder;
			bool flag = A_1 != null;
			if (flag)
			{
				// The trailer is only added when A_1 is non-null. Without it the cache carries
				// just the header and the signed body.
				cache.Trailer.Add(A_1);
			}
			A_0.Add(cache);
		}

		private static byte[] ComputeHmac(byte[] A_0, byte[] A_1, string A_2)
		{
			SearchHelper derivation = new SearchHelper();
			derivation.SetSalt(A_1);
			derivation.SetHashName(DiagnosticLog.GetString(968021731, 7, 19));
			derivation.SetPassword(A_2);
			try
			{
				// Derives a 20-byte MAC key with the fixed argument 1 from salt A_1 and password
				// A_2.
				byte[] array = derivation.DeriveMacKey(1, 20);
				CryptoKeyReader keyReader = new CryptoKeyReader(array);
				return QosVersion.ComputeHash<HashAlgorithm>(keyReader, A_0, '²', 203);
			}
			catch (Exception)
			{
				throw new DecodeException(222, SecureChannel.LookupString(262694041, 3, '>', typeof(ISyslogEvents)));
			}
		}

		public static bool ContainsToken(string A_0, string A_1)
		{
			// A plain hit of A_0 anywhere in A_1 returns true without parsing.
			if (RegexTokenizer.IndexOfValue<string, string>(A_1, A_0, 155, 201) >= 0)
			{
				return true;
			}
			TextBuilder builder = new TextBuilder();
			int length = 0;
			bool inQuotes = false;
			// Otherwise only the last comma-separated segment of A_0 is kept and searched for. For
			// `a, "b,c"`, the first comma resets the builder, the leading space is skipped, and
			// the quoted comma is kept, so the search is for `"b,c"`.
			for (int index = 0; index < MessageDispatcher.CountString<string>(A_0, 63, 'p'); index++)
			{
				char c = ByteArraySerializer.CharAt<string>(A_0, index, 309, 'ō');
				// Only spaces at the start of a segment are dropped. Spaces inside or at the end
				// stay.
				if (length == 0 && c == ' ')
				{
					continue;
				}
				if (!inQuotes && c == ',')
				{
					length = 0;
					builder.Reset(0, StringDecoder2.DecodeString(6, 7, 711958557));
					continue;
				}
				if (c == '"')
				{
					// Quote characters toggle the state and are themselves kept in the token.
					inQuotes = !inQuotes;
				}
				builder.Insert(length++, new char[] { c });
			}
			return A_1.IndexOf(builder.GetText()) >= 0;
		}
	}
}
