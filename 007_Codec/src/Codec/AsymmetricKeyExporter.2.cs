/*
 * Turns RSA and DSA key objects into RSAParameters or DSAParameters, adjusts each component to a
 * fixed byte length, and writes the result as text with one element per component. ExportKeyString
 * picks the path from session.ProcessStatus(): 1 resolves RSA parameters, and 2 reads DSA
 * parameters through ReadDsaParameters and BuildDsaParameters. Each serializer pads its components
 * first and then writes them between a header and a footer. Private components are written only
 * when includePrivate is true, and null or empty components are skipped.
 */
using System.Security.Cryptography;

namespace Codec
{
	internal sealed partial class AsymmetricKeyExporter
	{
		/// <summary>
		/// The result is a boxed RSAParameters, or null when both keys are null. The public key
		/// sets Modulus and Exponent, and a private key then overwrites Modulus. The CRT fields and
		/// Exponent are filled only when the private key is also an INode.
		/// </summary>
		public static object CreateRsaParameters(IRootNode privateKey, ISuccessorNode publicKey)
		{
			if (privateKey == null && publicKey == null)
			{
				return null;
			}
			RSAParameters parameters = default(RSAParameters);
			if (publicKey != null)
			{
				parameters.Modulus = ToByteArray(publicKey.Node());
				parameters.Exponent = ToByteArray(publicKey.Successor());
			}
			if (privateKey == null)
			{
				return parameters;
			}
			parameters.Modulus = ToByteArray(privateKey.Node());
			parameters.D = ToByteArray(privateKey.Root());
			if (privateKey is INode)
			{
				INode node = (INode)privateKey;
				parameters.Exponent = ToByteArray(node.Parent());
				parameters.P = ToByteArray(node.Previous());
				parameters.Q = ToByteArray(node.Next());
				parameters.DP = ToByteArray(node.First());
				parameters.DQ = ToByteArray(node.Last());
				parameters.InverseQ = ToByteArray(node.Owner());
			}
			return parameters;
		}

		public static object ReadDsaParameters(Session session)
		{
			// These are explicit casts, so an object of another type throws InvalidCastException,
			// while null passes through.
			IActivatable privateKey = (IActivatable)session.CreateEntry();
			IDeactivatable publicKey = (IDeactivatable)session.GetMajorOsVersion();
			// If the measured header length is zero, the private key is dropped. Otherwise the
			// public key is dropped when the session has no items.
			bool hasPrivateKey = TextFileWriter.MeasureLength<string>(session.GetHeader(), 2, 95) > 0;
			if (!hasPrivateKey)
			{
				privateKey = null;
			}
			else if (!session.HasItems())
			{
				publicKey = null;
			}
			return BuildDsaParameters(privateKey, publicKey);
		}

		/// <summary>
		/// Domain values come from a controller. When both keys are present, the private key's
		/// controller replaces the public key's controller.
		/// </summary>
		public static object BuildDsaParameters(IActivatable privateKey, IDeactivatable publicKey)
		{
			if (privateKey == null && publicKey == null)
			{
				return null;
			}
			DSAParameters parameters = default(DSAParameters);
			object controller = null;
			if (publicKey != null)
			{
				parameters.Y = ToByteArray(publicKey.Deactivate());
				controller = publicKey.GetController();
			}
			if (privateKey != null)
			{
				parameters.X = ToByteArray(privateKey.Activate());
				controller = privateKey.GetController();
			}
			if ((IController)controller != null)
			{
				parameters.P = ToByteArray(((IController)controller).Begin());
				parameters.G = ToByteArray(((IController)controller).Reset());
				parameters.Q = ToByteArray(((IController)controller).End());
			}
			return parameters;
		}

		public static void PadDsaComponents(ref DSAParameters parameters)
		{
			// Rounds the bit length of P to a multiple of 64, so P must be set. A 129-byte P with
			// a leading zero gives (1032+8)/64*64 = 1024 bits and is trimmed to 128 bytes. A
			// 127-byte P also gives 1024 bits and is padded.
			int keySize = (parameters.P.Length * 8 + 8) / 64 * 64;
			parameters.Y = ResizeKeyBytes(keySize / 8, parameters.Y);
			parameters.G = ResizeKeyBytes(keySize / 8, parameters.G);
			parameters.P = ResizeKeyBytes(keySize / 8, parameters.P);
			int subgroupSize;
			if (keySize >= 2048)
			{
				if (keySize >= 3072)
				{
					subgroupSize = 256;
				}
				else
				{
					subgroupSize = (parameters.Q != null && parameters.Q.Length > 29) ? 256 : 224;
				}
			}
			else
			{
				subgroupSize = 160;
			}
			// Q and X are sized from the subgroup size picked for the key size: 160 bits below
			// 2048, 224 from 2048 (256 when Q is longer than 224 bits), 256 from 3072.
			parameters.Q = ResizeKeyBytes(subgroupSize / 8, parameters.Q);
			parameters.X = ResizeKeyBytes(subgroupSize / 8, parameters.X);
		}

		public static void PadRsaComponents(ref RSAParameters parameters)
		{
			if (parameters.Modulus == null)
			{
				return;
			}
			// Rounds the modulus byte length to the nearest multiple of 8, with a remainder of 4
			// or more rounding up. 129 bytes gives (128+0)*8 = 1024 bits, 127 bytes gives
			// (120+8)*8 = 1024 bits, and 260 bytes gives 2112 bits. Exponent is not resized.
			int keySize = (parameters.Modulus.Length - parameters.Modulus.Length % 8 + ((parameters.Modulus.Length % 8 < 4) ? 0 : 8)) * 8;
			parameters.Modulus = ResizeKeyBytes(keySize / 8, parameters.Modulus);
			parameters.D = ResizeKeyBytes(keySize / 8, parameters.D);
			// The primes and CRT values use half the modulus length.
			parameters.P = ResizeKeyBytes(keySize / 16, parameters.P);
			parameters.Q = ResizeKeyBytes(keySize / 16, parameters.Q);
			parameters.DQ = ResizeKeyBytes(keySize / 16, parameters.DQ);
			parameters.InverseQ = ResizeKeyBytes(keySize / 16, parameters.InverseQ);
			parameters.DP = ResizeKeyBytes(keySize / 16, parameters.DP);
		}

		/// <summary>
		/// Null stays null, and an array that is already the right length is returned as is.
		/// Otherwise a new array is built and the input is never changed.
		/// </summary>
		public static byte[] ResizeKeyBytes(int length, byte[] data)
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
			if (difference > 0)
			{
				// A shorter input is placed at offset difference, so the new leading bytes stay
				// zero. A 3-byte input resized to 4 gets one zero byte in front.
				ChannelHelpers.CopyArray(data, 0, result, difference, data.Length);
			}
			else
			{
				// A longer input loses its first -difference bytes. A 6-byte input resized to 4
				// keeps bytes 2 to 5.
				ChannelHelpers.CopyArray(data, -difference, result, 0, result.Length);
			}
			return result;
		}

		public static string ExportKeyString(Session session, bool includePrivate)
		{
			if (session == null)
			{
				// A null session, missing parameters or an unknown status each return a string
				// from CertificateSaveDialog.Ⴅ instead of key text.
				return (string)CertificateSaveDialog.Ⴅ(19, 1902181545, 4);
			}
			if (session.ProcessStatus() == 1)
			{
				object rsaParameters = ResolveValue(session);
				if (rsaParameters == null)
				{
					return (string)CertificateSaveDialog.Ⴅ(31, 1902181550, 3);
				}
				return RsaParametersToXml((RSAParameters)rsaParameters, includePrivate);
			}
			if (session.ProcessStatus() == 2)
			{
				object dsaParameters = ReadDsaParameters(session);
				if (dsaParameters == null)
				{
					return (string)CertificateSaveDialog.Ⴅ(13, 1902181545, 4);
				}
				return DsaParametersToXml((DSAParameters)dsaParameters, includePrivate);
			}
			return (string)CertificateSaveDialog.Ⴅ(14, 1902181544, 5);
		}

		public static string RsaParametersToXml(RSAParameters parameters, bool includePrivate)
		{
			TextBuilder builder = new TextBuilder();
			// The parameters are a struct copy, and padding only replaces its arrays, so the
			// caller's value is unchanged.
			PadRsaComponents(ref parameters);
			builder.AppendText(CertificateTransform.DecodeString(699238657, null, 0, 3));
			WriteXmlElement(builder, StringTables.DecodeString(0L, 1978553486, 7, 1), parameters.Modulus);
			WriteXmlElement(builder, LoginInfo.DecodeString(1162233360, 3, 'J'), parameters.Exponent);
			// Modulus and Exponent are always written. The private parts follow in the order P, Q,
			// DP, DQ, InverseQ, D.
			if (includePrivate)
			{
				WriteXmlElement(builder, TripleDesTransform.DecodeString(null, 424075652, 7, typeof(RecordLayout)), parameters.P);
				WriteXmlElement(builder, StringDecoder.DecryptString(null, 3, 1527738868), parameters.Q);
				WriteXmlElement(builder, EnumHelper.Ⴄ(null, 1536492308, null, 8), parameters.DP);
				WriteXmlElement(builder, ErrorFormatter.Ⴅ(null, 915543883, 7), parameters.DQ);
				WriteXmlElement(builder, NativeStrings.DecodeString(6, 818729827, typeof(XteaCompatAlgorithm)), parameters.InverseQ);
				WriteXmlElement(builder, ErrorText.Ⴃ(null, 8, 'µ', 1841367558), parameters.D);
			}
			builder.AppendText(ErrorText.Ⴃ(null, 3, ']', 1841367553));
			return builder.ToString();
		}

		public static string DsaParametersToXml(DSAParameters parameters, bool includePrivate)
		{
			PadDsaComponents(ref parameters);
			TextBuilder builder = new TextBuilder();
			builder.AppendText(LoginInfo.DecodeString(1162233357, 3, 'e'));
			WriteXmlElement(builder, TripleDesTransform.DecodeString(null, 424075653, 6, typeof(ႣႤႠ)), parameters.P);
			WriteXmlElement(builder, StringDecoder.DecryptString(null, 4, 1527738867), parameters.Q);
			WriteXmlElement(builder, StringDecoder.DecryptString(null, 5, 1527738538), parameters.G);
			WriteXmlElement(builder, CertificateTransform.DecodeString(699238710, null, 30, 4), parameters.Y);
			// P, Q, G, Y and J are always written, and X is written only for private output.
			WriteXmlElement(builder, TripleDesTransform.DecodeString(null, 424075654, 1, typeof(ByteBuffer)), parameters.J);
			if (includePrivate)
			{
				WriteXmlElement(builder, EnumHelper.Ⴄ(null, 1536492310, null, 7), parameters.X);
			}
			builder.AppendText(EnumHelper.Ⴄ(null, 1536492307, null, 6));
			return builder.ToString();
		}

		private static void WriteXmlElement(TextBuilder builder, string elementName, byte[] value)
		{
			// Absent components produce no element at all, not an empty one.
			if (value == null || value.Length <= 0)
			{
				return;
			}
			builder.AppendText(XteaEncryptor3.JoinStrings<string, string, string>(StringDecoder.DecryptString(null, 8, 1527738875), elementName, ErrorText.Ⴃ(null, 4, '£', 1841367569), '\u0390', 974));
			// The value is written between an opening string and a closing string, each built
			// around elementName.
			builder.AppendText(ByteCopier.ႷႳ(ByteCopier.Ⴈ(value, false)));
			builder.AppendText(XteaEncryptor3.JoinStrings<string, string, string>(CertificateTransform.DecodeString(699238707, null, 17, 5), elementName, ErrorText.Ⴃ(null, 6, '£', 1841367571), '\u037d', 803));
		}

		private static byte[] ToByteArray(BigNumber number)
		{
			if (number == null)
			{
				return null;
			}
			return number.ႥႳ();
		}
	}
}
