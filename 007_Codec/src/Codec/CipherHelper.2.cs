/*
 * Builds XML text for RSA and DSA key parameters and handles related byte work: reading a whole
 * file, hashing to a string, normalising input bytes and forwarding encryption. ExportKeyXml
 * chooses the key type from the record's count, reads the parameters and passes them to the
 * matching XML writer. Each XML writer pads the key fields to a fixed width and then emits one
 * element per field through WriteXmlElement. Private fields are written only when includePrivate
 * is set.
 */
using nsoftware.core;
using nsoftware.ZenviRio;
using nsoftware.ZenviRio.Utils;
using nsoftware.Sys.Internal.Public;
using System;
using System.IO;
using System.Security.Cryptography;

namespace Codec
{
	internal sealed partial class CipherHelper
	{
		public static void PadRsaParameters(ref RSAParameters key)
		{
			if (key.Modulus == null)
			{
				return;
			}
			// Rounds the modulus length to the nearest multiple of 8 bytes, with a remainder of 4
			// or more rounding up, and converts it to bits. For example, 129 bytes gives 128 bytes
			// and 1024 bits, while 126 bytes gives 128 bytes.
			int bits = (key.Modulus.Length - key.Modulus.Length % 8 + (key.Modulus.Length % 8 < 4 ? 0 : 8)) * 8;
			key.Modulus = PadBytes(bits / 8, key.Modulus);
			key.D = PadBytes(bits / 8, key.D);
			// The CRT fields P, Q, DP, DQ and InverseQ are half the modulus width, so they use
			// bits / 16 bytes.
			key.P = PadBytes(bits / 16, key.P);
			key.Q = PadBytes(bits / 16, key.Q);
			key.DQ = PadBytes(bits / 16, key.DQ);
			key.InverseQ = PadBytes(bits / 16, key.InverseQ);
			key.DP = PadBytes(bits / 16, key.DP);
		}

		public static byte[] PadBytes(int length, byte[] data)
		{
			if (data == null)
			{
				return null;
			}
			// A positive difference means data is shorter than length, and a negative one means it
			// is longer.
			int difference = length - data.Length;
			if (difference == 0)
			{
				// Equal lengths return the same array instance, not a copy.
				return data;
			}
			byte[] result = new byte[data.Length + difference];
			if (difference > 0)
			{
				// Copies data right-aligned, so the extra leading bytes of result stay zero.
				ArrayCopier.Copy(data, 0, result, difference, data.Length);
			}
			else
			{
				// Drops the leading -difference bytes and keeps the trailing length bytes.
				ArrayCopier.Copy(data, -difference, result, 0, result.Length);
			}
			return result;
		}

		public static string ExportKeyXml(SecureRecord record, bool includePrivate)
		{
			if (record == null)
			{
				return Resources.GetString(1631142471, null, 3);
			}
			// A count of 1 is read as an RSA key and a count of 2 as a DSA key; any other count
			// returns a fixed resource string.
			if (record.GetCount() == 1)
			{
				object rsaKey = ReadRsaKey(record);
				if (rsaKey == null)
				{
					return Resources.GetString(1631142476, null, 8);
				}
				return RsaParametersToXml((RSAParameters)rsaKey, includePrivate);
			}
			if (record.GetCount() == 2)
			{
				object dsaKey = ReadDsaKey(record);
				if (dsaKey == null)
				{
					return Resources.GetString(1631142465, null, 5);
				}
				return DsaParametersToXml((DSAParameters)dsaKey, includePrivate);
			}
			return Resources.GetString(1631142468, null, 0);
		}

		public static string RsaParametersToXml(RSAParameters key, bool includePrivate)
		{
			ComparisonHelper builder = new ComparisonHelper();
			// RSAParameters is a struct passed by value, so the padding changes only this local
			// copy and not the caller's key.
			PadRsaParameters(ref key);
			builder.Append(ByteArrayStream.GetString(1654762850, null, 0));
			WriteXmlElement(builder, ErrorFactory.GetString(2, 1004557560, typeof(TokenTable)), key.Modulus);
			// Exponent is not padded by PadRsaParameters and is written at its own length.
			WriteXmlElement(builder, ExceptionFormatter.GetString(1743226683, 4, 6, 12), key.Exponent);
			if (includePrivate)
			{
				WriteXmlElement(builder, FormatTable.GetString(typeof(LookupTable), 732810895, 1, 'ô'), key.P);
				WriteXmlElement(builder, Labels2.GetString(null, 806255353, 7, null), key.Q);
				WriteXmlElement(builder, UIBinder.GetString(1397095597, typeof(ManagerStateHolder), 2), key.DP);
				WriteXmlElement(builder, Config.GetString(1542653502, null, 1, typeof(ItemMarker)), key.DQ);
				WriteXmlElement(builder, GenCertDlg.GetString(988552530, 20, 3), key.InverseQ);
				WriteXmlElement(builder, ListHandle.GetString(10, 415822761, 3, typeof(StructBase)), key.D);
			}
			builder.Append(ListHandle.GetString(16, 415822767, 1, typeof(TextTable)));
			return builder.ToText();
		}

		public static string DsaParametersToXml(DSAParameters key, bool includePrivate)
		{
			PadDsaParameters(ref key);
			ComparisonHelper builder = new ComparisonHelper();
			builder.Append(ExceptionFormatter.GetString(1743226659, 3, 1, 7));
			WriteXmlElement(builder, FormatTable.GetString(typeof(ValueTable), 732810892, 2, '´'), key.P);
			WriteXmlElement(builder, Labels2.GetString(null, 806255354, 4, null), key.Q);
			WriteXmlElement(builder, ListHandle.GetString(25, 415821990, 3, typeof(Defaults)), key.G);
			WriteXmlElement(builder, ByteArrayStream.GetString(1654762901, null, 7), key.Y);
			WriteXmlElement(builder, FormatTable.GetString(typeof(CipherDriver), 732810881, 3, 'è'), key.J);
			if (includePrivate)
			{
				WriteXmlElement(builder, UIBinder.GetString(1397095598, typeof(ManagedResource), 6), key.X);
			}
			builder.Append(UIBinder.GetString(1397095604, typeof(NameTable), 0));
			return builder.ToText();
		}

		private static void WriteXmlElement(ComparisonHelper builder, string name, byte[] value)
		{
			// Null or empty fields produce no element at all, not an empty one.
			if (value == null || value.Length <= 0)
			{
				return;
			}
			builder.Append(MessageFormatter.Concat<string, string, string>(Labels2.GetString(null, 806255344, 2, name), name, ListHandle.GetString(21, 415822751, 0, typeof(LabelTable)), 650, 'ʚ'));
			builder.Append(CodecHelper.DecodeBytes(CodecHelper.ToBytesWithFlag(value, false)));
			builder.Append(MessageFormatter.Concat<string, string, string>(ByteArrayStream.GetString(1654762899, name, 5), name, ListHandle.GetString(9, 415822747, 4, typeof(ServiceInfo)), 625, 'ɡ'));
		}

		private static byte[] ExtractKeyBytes(DataSection section)
		{
			if (section == null)
			{
				return null;
			}
			// A GetBytes result that is not a byte array becomes null through the as cast.
			return section.GetBytes() as byte[];
		}

		public static byte[] ReadFileBytes(string path)
		{
			Base64Decoder stream = null;
			try
			{
				stream = new Base64Decoder(path);
			}
			catch (IOException)
			{
				// A failure to open the path is reported as code 303; read failures further down
				// use 305.
				throw new ProtocolException(303, MessageFormatter.Concat<string, string, string>(ListHandle.GetString(2, 415822722, 4, typeof(DirectChunkAccessor)), path, GenCertDlg.GetString(988553168, 18, 4), 703, 'ʯ'));
			}
			FileReference file = new FileReference(path);
			// The buffer is sized from the file length before reading, so an empty file returns a
			// zero-length array.
			byte[] buffer = new byte[(int)file.Length()];
			int read = 0;
			int total = 0;
			try
			{
				try
				{
					// The loop stops when Read returns 0 or the buffer is full.
					while ((read = stream.Read(buffer, total, buffer.Length - total)) > 0 && total < buffer.Length)
					{
						total += read;
					}
				}
				catch (IOException)
				{
					throw new ProtocolException(305, MessageFormatter.Concat<string, string, string>(Resources.GetString(1631144384, path, 1), path, GenCertDlg.GetString(988553171, 8, 7), 53, '%'));
				}
			}
			finally
			{
				try
				{
					// An IOException from Flush is ignored so that it cannot replace an exception
					// thrown by the read.
					stream.Flush();
				}
				catch (IOException)
				{
				}
			}
			// A short read, where fewer bytes arrived than the file length, is an error and not a
			// partial result.
			if (total >= buffer.Length)
			{
				return buffer;
			}
			throw new ProtocolException(305, MessageFormatter.Concat<string, string, string>(UIBinder.GetString(1397093211, typeof(ReadyDecoder), 8), path, GenCertDlg.GetString(988553175, 12, 3), 44, '<'));
		}

		public static string ComputeHashString(string algorithmName, byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return Resources.GetString(1631142464, null, 4);
			}
			byte[] hash = ManagedResource.EmptyBytes;
			try
			{
				// Any exception from creating the algorithm or hashing is swallowed, and hash
				// keeps its initial ManagedResource.EmptyBytes value.
				HashAlgorithm algorithm = (HashAlgorithm)Labels2.CreateHash<string>(algorithmName, 600, 615);
				hash = StreamHelper.ComputeHash<HashAlgorithm>(algorithm, data, 294, 329);
			}
			catch (Exception)
			{
			}
			return CodecHelper.BytesToString(CodecHelper.TransformRange(8, hash, 0, hash.Length));
		}

		protected internal static byte[] ProcessBytes(byte[] data)
		{
			// Decodes the bytes to text and matches them against PrimaryKeys. On a match, group 9
			// is converted back to bytes and normalised; otherwise the input is returned
			// unchanged.
			MatchCursor match = PrimaryKeys.Match(CodecHelper.DecodeBytes(data));
			if (match.GetFound())
			{
				return NormalizeBytes(CodecHelper.StringToBytesSafe(match.GetGroupValue(9)));
			}
			return data;
		}

		public static byte[] NormalizeBytes(byte[] data)
		{
			// Only data that IsAsciiBytes accepts is replaced by ReadBlob's result; other data
			// passes through as it is.
			if (CodecHelper.IsAsciiBytes(data))
			{
				data = CodecHelper.ReadBlob(1, data);
			}
			return data;
		}

		public static byte[] ProtectBytes(byte[] data, string password, string algorithm, byte[] initVector, bool encode)
		{
			// Passes null, 0 and null for the last three EncryptData arguments.
			return EncryptData(data, password, algorithm, initVector, encode, null, 0, null);
		}
	}
}
