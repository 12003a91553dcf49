/*
 * Converts DSA and RSA key parameters into text, reads whole files into byte arrays, and turns
 * hashes into strings. DSA parameters come from a public record source and/or a private record
 * sink plus a shared container that supplies P, G and Q. FormatKey picks RSA or DSA from the
 * session status; each formatter normalizes field lengths through ResizeBuffer before writing one
 * element per non-empty field between fixed opening and closing text.
 */
namespace Codec
{
	internal sealed partial class StringDecoder
	{
		/// <summary>
		/// Returns boxed DSAParameters, or null when both sources are null or no container is
		/// found. When both sources are given, the private source's container wins because it is
		/// assigned last. A container that is not an IEntryFactory makes the cast throw rather than
		/// return null.
		/// </summary>
		public static object ConvertToDsa(IRecordSink privateSource, IRecordSource publicSource)
		{
			if (privateSource == null && publicSource == null)
			{
				return null;
			}
			System.Security.Cryptography.DSAParameters result = default(System.Security.Cryptography.DSAParameters);
			object container = null;
			if (publicSource != null)
			{
				result.Y = ReadKeyBytes(publicSource.OpenRecord());
				container = publicSource.GetContainer();
			}
			if (privateSource != null)
			{
				result.X = ReadKeyBytes(privateSource.OpenSlot());
				container = privateSource.GetContainer();
			}
			IEntryFactory factory = (IEntryFactory)container;
			if (factory == null)
			{
				return null;
			}
			result.P = ReadKeyBytes(factory.GetPrimary());
			result.G = ReadKeyBytes(factory.GetFallback());
			result.Q = ReadKeyBytes(factory.GetSecondary());
			return result;
		}

		/// <summary>
		/// P must be non-null. Its bit length is rounded to a multiple of 64: a 129-byte P (with a
		/// leading zero byte) gives (1032+8)/64*64 = 1024 bits, so Y, G and P become 128 bytes. Q
		/// and X get 160, 224 or 256 bits depending on that size.
		/// </summary>
		public static void NormalizeDsaSizes(ref System.Security.Cryptography.DSAParameters parameters)
		{
			int bits = (parameters.P.Length * 8 + 8) / 64 * 64;
			parameters.Y = ResizeBuffer(bits / 8, parameters.Y);
			parameters.G = ResizeBuffer(bits / 8, parameters.G);
			parameters.P = ResizeBuffer(bits / 8, parameters.P);
			int subBits;
			if (bits >= 2048)
			{
				subBits = (bits >= 3072) ? 256 : 224;
			}
			else
			{
				subBits = 160;
			}
			parameters.Q = ResizeBuffer(subBits / 8, parameters.Q);
			parameters.X = ResizeBuffer(subBits / 8, parameters.X);
		}

		public static void NormalizeRsaSizes(ref System.Security.Cryptography.RSAParameters parameters)
		{
			if (parameters.Modulus == null)
			{
				return;
			}
			int length = parameters.Modulus.Length;
			// Rounds the byte length to the nearest multiple of 8, with a remainder of 4 rounding
			// up: 129 gives 128 bytes (1024 bits), 132 gives 136.
			int bits = (length - length % 8 + ((length % 8 < 4) ? 0 : 8)) * 8;
			parameters.Modulus = ResizeBuffer(bits / 8, parameters.Modulus);
			parameters.D = ResizeBuffer(bits / 8, parameters.D);
			// The CRT values are half the modulus length. Exponent is left unchanged.
			parameters.P = ResizeBuffer(bits / 16, parameters.P);
			parameters.Q = ResizeBuffer(bits / 16, parameters.Q);
			parameters.DQ = ResizeBuffer(bits / 16, parameters.DQ);
			parameters.InverseQ = ResizeBuffer(bits / 16, parameters.InverseQ);
			parameters.DP = ResizeBuffer(bits / 16, parameters.DP);
		}

		/// <summary>
		/// Grows by left-padding with zero bytes, which keeps a big-endian value the same. Shrinks
		/// by dropping leading bytes, for example 129 bytes to 128 skips byte 0. A null input stays
		/// null.
		/// </summary>
		public static byte[] ResizeBuffer(int length, byte[] data)
		{
			if (data == null)
			{
				return null;
			}
			int difference = length - data.Length;
			if (difference == 0)
			{
				return data;
			}
			byte[] result = new byte[data.Length + difference];
			if (difference <= 0)
			{
				NativeHelpers2.CopyArray(data, -difference, result, 0, result.Length);
			}
			else
			{
				NativeHelpers2.CopyArray(data, 0, result, difference, data.Length);
			}
			return result;
		}

		/// <summary>
		/// Status 1 selects the RSA export and status 2 the DSA export. A null session, a failed
		/// export or any other status returns a fixed message string instead of key text.
		/// </summary>
		public static string FormatKey(Session session, bool includePrivate)
		{
			if (session == null)
			{
				return ErrorMessages.GetString('ã', 13, 2043365928, 7);
			}
			if (session.GetStatus() == 1)
			{
				object rsaKey = ExportKeyPair(session);
				if (rsaKey == null)
				{
					return ErrorMessages.GetString('V', 1, 2043365933, 2);
				}
				return FormatRsaKey((System.Security.Cryptography.RSAParameters)rsaKey, includePrivate);
			}
			if (session.GetStatus() == 2)
			{
				object dsaKey = ExportKeyBlob(session);
				if (dsaKey == null)
				{
					return ErrorMessages.GetString('Z', 9, 2043365933, 2);
				}
				return FormatDsaKey((System.Security.Cryptography.DSAParameters)dsaKey, includePrivate);
			}
			return ErrorMessages.GetString('\u0010', 9, 2043365929, 6);
		}

		public static string FormatRsaKey(System.Security.Cryptography.RSAParameters parameters, bool includePrivate)
		{
			TextBuilder builder = new TextBuilder();
			// parameters is a struct copy, so the caller's key is not resized.
			NormalizeRsaSizes(ref parameters);
			builder.Append(ArgumentErrors.GetString(null, 0, 1955132414, '\u009C'));
			WriteXmlElement(builder, ResourceLookup.GetString(1476010665, null, 2), parameters.Modulus);
			WriteXmlElement(builder, StringHelper.GetString(695702656, 8, 'G', 2), parameters.Exponent);
			if (includePrivate)
			{
				WriteXmlElement(builder, StringFactory.GetString(7, 766307411, null), parameters.P);
				WriteXmlElement(builder, ArrayHelper.GetString(1387975661, 3, 7), parameters.Q);
				WriteXmlElement(builder, ChunkWriter.GetString(13L, 85629211, 5, 2), parameters.DP);
				WriteXmlElement(builder, PacketSerializer.LookupString('\u0087', 6, 60406450, 21), parameters.DQ);
				WriteXmlElement(builder, ErrorMessages.GetString('\u009A', 7, 2043366621, 1), parameters.InverseQ);
				WriteXmlElement(builder, HostResolver.DecodeString(typeof(XteaAlgorithm), 1792543334, 8, null), parameters.D);
			}
			builder.Append(HostResolver.DecodeString(typeof(TripleDesAlgorithm), 1792543343, 5, null));
			return builder.ToText();
		}

		public static string FormatDsaKey(System.Security.Cryptography.DSAParameters parameters, bool includePrivate)
		{
			NormalizeDsaSizes(ref parameters);
			TextBuilder builder = new TextBuilder();
			builder.Append(StringHelper.GetString(695702673, 1, '*', 6));
			WriteXmlElement(builder, StringFactory.GetString(2, 766307414, null), parameters.P);
			WriteXmlElement(builder, ArrayHelper.GetString(1387975661, 25, 7), parameters.Q);
			WriteXmlElement(builder, HostResolver.DecodeString(typeof(ResourceTypeA), 1792542159, 2, null), parameters.G);
			WriteXmlElement(builder, ArgumentErrors.GetString(null, 4, 1955132170, 'O'), parameters.Y);
			// J is written as given, because NormalizeDsaSizes does not resize it.
			WriteXmlElement(builder, StringFactory.GetString(2, 766307434, null), parameters.J);
			if (includePrivate)
			{
				WriteXmlElement(builder, ChunkWriter.GetString(11L, 85629211, 0, 12), parameters.X);
			}
			builder.Append(ChunkWriter.GetString(12L, 85629187, 4, 1));
			return builder.ToText();
		}

		private static void WriteXmlElement(TextBuilder builder, string elementName, byte[] value)
		{
			// Null or empty fields produce no element at all, so missing private parts simply
			// disappear from the output.
			if (value == null || value.Length <= 0)
			{
				return;
			}
			builder.Append(CertManagerBridge.BuildConcatenatedString<string, string, string>(StringFactory.GetString(6, 766307434, null), elementName, ErrorMessages.GetString('\u0001', 8, 2043366605, 6), 512, 562));
			builder.Append(ByteEncoder.BytesToString(ByteEncoder.Encode(value, false)));
			builder.Append(CertManagerBridge.BuildConcatenatedString<string, string, string>(StringHelper.GetString(695702886, 1, 'Â', 1), elementName, ErrorMessages.GetString('Î', 6, 2043366607, 4), 169, 155));
		}

		private static byte[] ReadKeyBytes(BigNumber number)
		{
			if (number == null)
			{
				return null;
			}
			return number.ToByteArray();
		}

		public static byte[] LoadFileBytes(string path)
		{
			FileReaderStream stream = null;
			try
			{
				stream = new FileReaderStream(path);
			}
			catch (System.IO.IOException)
			{
				string message = CertManagerBridge.BuildConcatenatedString<string, string, string>(HostResolver.DecodeString(typeof(CompositeProcessor), 1792543352, 1, null), path, ChunkWriter.GetString(10L, 85629891, 1, 29), 97, 83);
				throw new WrappedException(303, message);
			}
			// The buffer is sized from the file's reported size. The read below must fill it
			// completely or the method throws.
			FileHandle file = new FileHandle(path);
			byte[] buffer = new byte[(int)file.GetSize()];
			int read = 0;
			int offset = 0;
			try
			{
				try
				{
					// Stops when a read returns nothing or the buffer is full. For a zero-size
					// file, offset 0 already meets the check at the end.
					while ((read = stream.Read(buffer, offset, buffer.Length - offset)) > 0 && offset < buffer.Length)
					{
						offset += read;
					}
				}
				catch (System.IO.IOException)
				{
					throw new WrappedException(305, CertManagerBridge.BuildConcatenatedString<string, string, string>(HostResolver.DecodeString(typeof(LookupTables2), 1792543241, 8, null), path, ChunkWriter.GetString(3L, 85629893, 7, 2), 61, 15));
				}
			}
			finally
			{
				try
				{
					// Errors while closing are ignored so they cannot replace a read error or a
					// successful result.
					stream.Close();
				}
				catch (System.IO.IOException)
				{
				}
			}
			if (offset >= buffer.Length)
			{
				return buffer;
			}
			string error = CertManagerBridge.BuildConcatenatedString<string, string, string>(ArrayHelper.GetString(1387975668, 15, 2), path, ChunkWriter.GetString(8L, 85629898, 8, 2), 470, 484);
			// A file that yields fewer bytes than its reported size is treated as a read failure
			// with the same code, 305.
			throw new WrappedException(305, error);
		}

		public static string ComputeHashString(string algorithmName, byte[] data)
		{
			// Empty or null input returns a fixed string without trying to hash.
			if (data == null || data.Length == 0)
			{
				return ErrorMessages.GetString('\u0081', 13, 2043365935, 0);
			}
			object hash = CertManagerBase.EmptyBytes;
			// Any failure while creating the hasher or hashing, such as an unknown algorithm name,
			// is swallowed. hash then keeps CertManagerBase.EmptyBytes, and that value is what
			// gets encoded.
			try
			{
				object algorithm = RegexPattern.CreateHasher<string>(algorithmName, 197, 150);
				hash = HashHelper.ComputeHashBytes<System.Security.Cryptography.HashAlgorithm>((System.Security.Cryptography.HashAlgorithm)algorithm, data, 'Ȭ', 615);
			}
			catch (System.Exception)
			{
			}
			byte[] hashBytes = (byte[])hash;
			return ByteEncoder.EncodedToString(ByteEncoder.Encode(8, hashBytes, 0, hashBytes.Length));
		}
	}
}
