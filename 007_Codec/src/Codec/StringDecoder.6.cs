/*
 * Static text and byte helpers. DecodeString maps an input to a replacement string by testing its
 * upper-cased form against a fixed, ordered series of looked-up strings. TransformData and
 * ComputeDigest each set up a CipherContext from a salt, a looked-up string and a hash name, then
 * derive key material from it, and rethrow any failure as a WrappedException with their own code.
 * SendRequest builds a NumberParser, wraps it in a PacketDecoder and passes it to the client.
 * ContainsAnyChar rebuilds text from a quoted, comma-separated list and searches for it.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
	internal sealed partial class StringDecoder
	{
		public static string DecodeString(string value)
		{
			// Null input, or input that MeasureText reports as zero or shorter, is returned
			// unchanged before any upper-casing.
			if (value == null || ParameterKeyImporter.MeasureText<string>(value, 'l', 121) <= 0)
			{
				return value;
			}
			// All comparisons below use this upper-cased copy, but the pass-through returns and
			// the decryption at the end use the original value.
			string upper = ForwardingStream.ToUpperText<string>(value, '̢', 877);
			// Checks run in order and the first match returns, so reordering them changes which
			// result overlapping inputs get.
			if (MessageBase.CompareText<string, string>(upper, HostResolver.DecodeString(typeof(CipherContext), 1792543427, 7, null), 'ǰ', 460) >= 0)
			{
				return HostResolver.DecodeString(typeof(nsoftware.core.INetcodeEvents), 1792542542, 3, null);
			}
			if (MessageBase.CompareText<string, string>(upper, ResourceLookup.Ⴀ(1476011421, null, 8), '˪', 726) >= 0)
			{
				return ResourceLookup.Ⴀ(1476011865, null, 5);
			}
			if (MessageBase.CompareText<string, string>(upper, PacketSerializer.LookupString(']', 4, 60406968, 7), 'ȋ', 567) >= 0
				|| MessageBase.CompareText<string, string>(upper, ArrayHelper.Ⴀ(1387975509, 21, 0), 'ǉ', 501) >= 0)
			{
				return ChunkWriter.Ⴃ(0L, 85630222, 7, 5);
			}
			if (MessageBase.CompareText<string, string>(upper, ArrayHelper.Ⴀ(1387975783, 14, 7), 'Ĵ', 264) >= 0
				|| MessageBase.CompareText<string, string>(upper, PacketSerializer.LookupString('D', 3, 60405177, 24), 'ȵ', 521) >= 0)
			{
				return ErrorMessages.Ⴅ('\t', 8, 2043365797, 3);
			}
			if (MessageBase.CompareText<string, string>(upper, StringFactory.Ⴀ(4, 766305834, null), '̓', 895) >= 0
				|| MessageBase.CompareText<string, string>(upper, HostResolver.DecodeString(typeof(ႤႷႥ), 1792543487, 2, null), 'Ϭ', 976) >= 0)
			{
				return HostResolver.DecodeString(typeof(ႤႷႭ), 1792542574, 6, null);
			}
			// Both comparisons must be negative here, unlike the earlier checks, which match on
			// zero or above.
			if (MessageBase.CompareText<string, string>(upper, ArgumentErrors.Ⴍ(null, 0, 1955132497, 'Õ'), '̐', 812) < 0
				&& MessageBase.CompareText<string, string>(upper, StringFactory.Ⴀ(6, 766307533, null), 'ƪ', 406) < 0)
			{
				return ResourceLoader.DecryptString(8, value, 18, 813306673);
			}
			// These are substring searches rather than CompareText calls, so they can match
			// anywhere in the upper-cased value.
			if (upper.IndexOf(ChunkWriter.Ⴃ(3L, 85630829, 6, 23)) >= 0
				|| upper.IndexOf(HostResolver.DecodeString(typeof(ColumnHolder), 1792543477, 6, null)) >= 0)
			{
				return ResourceLookup.Ⴀ(1476011903, null, 4);
			}
			return value;
		}

		private static byte[] TransformData(byte[] data, string algorithm, byte[] salt, int iterations, string hashName)
		{
			// Key size in bits chosen from the algorithm string. It is later divided by 8 to give
			// the key length in bytes, so 128 gives 16, 192 gives 24 and 40 gives 5.
			int keyBits = 40;
			if (ControlUtilities.TextMatches<string, string>(algorithm, ArrayHelper.Ⴀ(1387975418, 3, 0), 139, 'Á'))
			{
				keyBits = 128;
			}
			else if (ControlUtilities.TextMatches<string, string>(algorithm, StringHelper.Ⴗ(695703035, 8, '¢', 2), 676, 'ˮ'))
			{
				keyBits = 40;
			}
			else if (ControlUtilities.TextMatches<string, string>(algorithm, ArrayHelper.Ⴀ(1387975430, 11, 3), 232, '¢'))
			{
				keyBits = 192;
			}
			else if (ControlUtilities.TextMatches<string, string>(algorithm, ArrayHelper.Ⴀ(1387975385, 21, 5), 539, 'ɑ'))
			{
				keyBits = 128;
			}
			else if (ControlUtilities.TextMatches<string, string>(algorithm, ArrayHelper.Ⴀ(1387975217, 11, 7), 705, 'ʋ'))
			{
				keyBits = 128;
			}
			else if (!ControlUtilities.TextMatches<string, string>(algorithm, ResourceLoader.DecryptString(8, hashName, 0, 813307841), 158, 'Ô'))
			{
				keyBits = 40;
			}

			CipherContext cipher = new CipherContext();
			// The context takes the salt, a looked-up string and the hash name before any key is
			// derived from it.
			cipher.ႰႣ(salt);
			cipher.ႰႠ(PacketSerializer.LookupString('G', 8, 60406964, 19));
			cipher.ႰႰ(hashName);
			Array result;
			try
			{
				// Key and IV are derived inside the try, so a failure during derivation is also
				// rethrown with code 271. The IV is always 8 bytes.
				byte[] key = (byte[])cipher.Ⴀ(iterations, keyBits / 8);
				byte[] iv = cipher.Ⴄ(iterations, 8) as byte[];
				if (ControlUtilities.TextMatches<string, string>(algorithm, ArrayHelper.Ⴀ(1387975418, 11, 0), 19, 'Y')
					|| ControlUtilities.TextMatches<string, string>(algorithm, StringHelper.Ⴗ(695703032, iterations, 'd', 1), 293, 'ů'))
				{
					result = HashHelper.ThrowDecryptFailure(data, key);
				}
				else if (ControlUtilities.TextMatches<string, string>(algorithm, ArrayHelper.Ⴀ(1387975425, 16, 4), 415, 'Ǖ')
					|| ControlUtilities.TextMatches<string, string>(algorithm, ArrayHelper.Ⴀ(1387975388, 12, 0), 111, '%'))
				{
					result = DecryptHelper.DecryptBlock(data, key, iv);
				}
				else if (ControlUtilities.TextMatches<string, string>(algorithm, ArrayHelper.Ⴀ(1387975220, 9, 2), 761, 'ʳ')
					|| ControlUtilities.TextMatches<string, string>(algorithm, ResourceLoader.DecryptString(8, algorithm, 24, 813307841), 641, 'ˋ'))
				{
					result = SymmetricCipher.DecryptBytes(data, key, iv, keyBits);
				}
				else
				{
					// An algorithm that matches none of the branches yields this shared value
					// instead of throwing.
					result = CertManagerBase.Ⴐ;
				}
			}
			catch (Exception)
			{
				throw new WrappedException(271, StringFactory.Ⴀ(2, 766307523, null));
			}
			return (byte[])result;
		}

		private static byte[] PrependHeaderByte(byte[] data)
		{
			// The input must be non-empty, because data[0] is read first. A first byte of 128 or
			// more gets a new array with a leading zero, so {0x80, 0x01} becomes {0x00, 0x80,
			// 0x01}.
			if (data[0] < 128)
			{
				return data;
			}
			byte[] padded = new byte[data.Length + 1];
			NativeHelpers2.CopyArray(data, 0, padded, 1, data.Length);
			return padded;
		}

		private static void SendRequest(ProcessInfoProvider client, ResourceChecker attachment, SeekAndRemoveHelper payload)
		{
			NumberParser parser = new NumberParser();
			parser.Ⴅ.Ⴓ = ArrayHelper.Ⴀ(1387975182, 22, 6);
			parser.Ⴄ.Ⴃ = payload;
			PacketDecoder packet = new PacketDecoder();
			packet.Tracker.Ⴓ = ResourceLookup.Ⴀ(1476010730, null, 2);
			packet.Buffer.Ⴃ = parser;
			// The attachment is optional, and a null attachment is simply not added.
			if (attachment != null)
			{
				packet.Bits.ႤႥ(attachment);
			}
			client.ႤႥ(packet);
		}

		private static byte[] ComputeDigest(byte[] data, byte[] salt, string hashName)
		{
			CipherContext cipher = new CipherContext();
			cipher.ႰႣ(salt);
			cipher.ႰႠ(PacketSerializer.LookupString('µ', 6, 60406970, 31));
			cipher.ႰႰ(hashName);
			object digest;
			try
			{
				// Derives 20 bytes of key material with a first argument of 1, then keys the hash
				// with it.
				byte[] key = (byte[])cipher.Ⴐ(1, 20);
				KeyedHashOne hasher = new KeyedHashOne(key);
				digest = HashHelper.ComputeHashBytes<HashAlgorithm>(hasher, data, '̽', 886);
			}
			catch (Exception)
			{
				throw new WrappedException(222, ChunkWriter.Ⴃ(14L, 85629403, 5, 13));
			}
			return (byte[])digest;
		}

		public static bool ContainsAnyChar(string list, string text)
		{
			// Returns early when CompareText ranks text at or above list.
			if (MessageBase.CompareText<string, string>(text, list, 'Ǽ', 448) >= 0)
			{
				return true;
			}
			TextBuilder builder = new TextBuilder();
			int position = 0;
			bool inQuotes = false;
			for (int index = 0; index < ParameterKeyImporter.MeasureText<string>(list, 'į', 314); index++)
			{
				char c = CharAccess.Ⴐ<string>(list, index, 23, '\u001C');
				// Spaces are skipped while position is 0, which drops leading spaces after each
				// comma.
				if (position == 0 && c == ' ')
				{
					continue;
				}
				// Only commas outside double quotes act as separators. They reset position and
				// insert a looked-up string at the front of the builder.
				if (!inQuotes && c == ',')
				{
					position = 0;
					builder.Insert(0, StringFactory.Ⴀ(6, 766304757, null));
					continue;
				}
				// Quote characters only toggle quoted mode and are never copied into the builder.
				if (c == '"')
				{
					inQuotes = !inQuotes;
					continue;
				}
				builder.AppendChars(position++, new char[] { c });
			}
			return text.IndexOf(builder.ႭႭ()) >= 0;
		}
	}
}
