/*
 * Builds signed certificate structures from RSA or DSA key parameters and checks their signatures.
 * CreateKeyContainer fills the Primary part with version, serial number, issuer, validity,
 * subject, public key and optional extensions. It then signs Primary's encoded bytes, with the
 * given key when there is no issuer or with the issuer's exported key otherwise, and stores the
 * result in Tertiary behind a leading zero byte. VerifySignature parses raw certificate bytes and
 * passes them to VerifyWithKeyContainer, which drops that byte and checks Primary against the
 * issuer's key. CreateHashAlgorithm maps a signature algorithm identifier to a hash object for
 * both signing and verifying.
 */
namespace Codec {
	using System;
	using System.Security.Cryptography;

	internal sealed partial class StringDecoder
	{
		public static string CachedValue;
		public static RegexPattern Cache;

		/// <summary>
		/// key must be boxed RSAParameters or DSAParameters. When issuer is null, key also signs
		/// the result, so it needs its private parts. signatureAlgorithm is decoded once here, but
		/// for DSA keys it is ignored and replaced by a fixed identifier.
		/// </summary>
		public static StreamDecoder CreateKeyContainer(object key, string subject, int serialNumber, int validDays, Session issuer,
			ItemList extensions, string signatureAlgorithm) {
				// keyAlgorithm starts at one value and is switched only for DSAParameters keys;
				// every later branch choice compares against it rather than testing the key type
				// again.
				string keyAlgorithm = ChunkWriter.GetText(5L, 85630781, 4, 25);
				string algorithmId = DecodeString(signatureAlgorithm);
				if (key is DSAParameters)
				{
					keyAlgorithm = StringFactory.Create(3, 766306067, null);
					algorithmId = HostResolver.DecodeString(typeof(nsoftware.core.IDataEvents), 1792542701, 0, null);
				}

				TabPageStyler version = new TabPageStyler();
				version.Number = 2;
				StreamDecoder certificate = new StreamDecoder();
				certificate.Primary.Version.Content = version;
				certificate.Primary.SerialNumber.buffer = new BigNumber(1, ByteEncoder.FromInt32(serialNumber)).ToByteArray();

				// With no issuer the subject is also written as the issuer name, matching the
				// later signing with the subject's own key.
				if (issuer != null)
					certificate.Primary.Issuer.Name = Parse(issuer.GetEndpoint());
				else certificate.Primary.Issuer.Name = Parse(subject);

				// The two timestamps come from separate calls; NotAfter is the second one moved by
				// validDays through OffsetDate, which takes it by ref.
				certificate.Primary.Validity.NotBefore.Value = FormatDate(TeaDecryptor.GetUtcTimestamp(59, 119));
				DateTime now = TeaDecryptor.GetUtcTimestamp(486, 426);
				certificate.Primary.Validity.NotAfter.Value = FormatDate(SecureSection.OffsetDate(ref now, validDays, 460, 491));
				certificate.Primary.Subject.Name = Parse(subject);

				byte[] encoded = null;
				if (ControlUtilities.TextMatches<string, string>(keyAlgorithm, ChunkWriter.GetText(15L, 85630780, 5, 18), 53, '\u007F'))
				{
					RSAParameters rsaParameters = (RSAParameters)key;
					BlockDecoder rsaKey = new BlockDecoder();
					rsaKey.Writer.buffer = rsaParameters.Exponent;
					rsaKey.Reader.buffer = rsaParameters.Modulus;
					encoded = rsaKey.GetBytes();
					// The buffer is one byte longer than encoded and the copy starts at index 1,
					// leaving byte 0 as zero; a 270-byte key encoding becomes 271 bytes.
					byte[] keyData = new byte[encoded.Length + 1];
					NativeHelpers2.CopyArray(encoded, 0, keyData, 1, encoded.Length);
					certificate.Primary.PublicKeyInfo.Algorithm.Identifier.Value = ChunkWriter.GetText(2L, 85630780, 5, 4);
					certificate.Primary.PublicKeyInfo.KeyData.buffer = keyData;
					certificate.Primary.PublicKeyInfo.Key = rsaKey;
					certificate.Primary.SignatureAlgorithm.Identifier.Value = algorithmId;
				}
				else if (ControlUtilities.TextMatches<string, string>(keyAlgorithm, StringFactory.Create(5, 766306069, null), 612, 'Ȯ'))
				{
					DSAParameters dsaParameters = (DSAParameters)key;
					FrameEncoder parameters = new FrameEncoder();
					// Each DSA domain value and Y goes through PrependHeaderByte before being
					// stored.
					parameters.Buffer.buffer = PrependHeaderByte(dsaParameters.G);
					parameters.Reader.buffer = PrependHeaderByte(dsaParameters.P);
					parameters.Writer.buffer = PrependHeaderByte(dsaParameters.Q);
					InstanceCreatorBlock dsaKey = new InstanceCreatorBlock();
					dsaKey.buffer = PrependHeaderByte(dsaParameters.Y);
					encoded = dsaKey.GetBytes();
					byte[] keyData = new byte[encoded.Length + 1];
					NativeHelpers2.CopyArray(encoded, 0, keyData, 1, encoded.Length);
					certificate.Primary.PublicKeyInfo.Algorithm.Identifier.Value = StringFactory.Create(1, 766306065, null);
					certificate.Primary.PublicKeyInfo.KeyData.buffer = keyData;
					certificate.Primary.PublicKeyInfo.Key = dsaKey;
					certificate.Primary.PublicKeyInfo.Algorithm.Parameters = parameters;
					certificate.Primary.SignatureAlgorithm.Identifier.Value = algorithmId;
				}

				// Extensions are marked present only when at least one item exists; an empty list
				// leaves them untouched.
				if (extensions != null && extensions.GetCount() > 0)
				{
					certificate.Primary.Extensions.ready = true;
					ChecksumCodec extensionList = new ChecksumCodec();
					for (int index = 0; index < extensions.GetCount(); index++)
					{
						ContentMessage item = (ContentMessage)extensions.TakeAt(index);
						string extensionId = item.GetText();
						GridRowWriter extension = new GridRowWriter();
						extension.Header.Value = extensionId;
						extension.Sink.buffer = item.GetBytes();
						// A set flag stores the single byte 0xFF; otherwise Checker is marked not
						// ready and given no buffer.
						if (item.GetFlag())
						{
							extension.Checker.ready = true;
							extension.Checker.buffer = new byte[] { 0xFF };
						}
						else
						{
							extension.Checker.ready = false;
						}
						extensionList.AddItem(extension);
					}
					certificate.Primary.Extensions.buffer = extensionList.GetBytes();
				}

				// The signer is chosen by the issuer: none means the subject key signs, status 1
				// means the issuer's RSA key pair, and status 2 means the issuer's DSA key blob.
				if (issuer == null)
				{
					if (ControlUtilities.TextMatches<string, string>(keyAlgorithm, ChunkWriter.GetText(2L, 85630781, 4, 16), 908, 'φ'))
					{
						certificate.Secondary.Identifier.Value = algorithmId;
						ManagedRsa rsa = new ManagedRsa();
						RsaKeyLoader.Import<RSA>(rsa, (RSAParameters)key, 484, 455);
						// The hash object used here is chosen from algorithmId, the same
						// identifier written into Secondary, so verification can rebuild it.
						encoded = rsa.SignHash(certificate.Primary.GetBytes(), CreateHashAlgorithm(algorithmId));
					}
					else if (ControlUtilities.TextMatches<string, string>(keyAlgorithm, StringFactory.Create(8, 766306072, null), 390, 'ǌ'))
					{
						certificate.Secondary.Identifier.Value = algorithmId;
						DsaProvider dsa = new DsaProvider();
						dsa.ImportParameters((DSAParameters)key);
						byte[] signature = dsa.CreateSignature(certificate.Primary.GetBytes());
						PacketSerializer signatureValue = new PacketSerializer();
						// The signature is split into two fixed 20-byte halves, so a 40-byte
						// signature gives bytes 0–19 and 20–39; verification concatenates them
						// again in the same order.
						signatureValue.HeaderWriter.buffer = ByteEncoder.Slice(signature, 0, 20);
						signatureValue.BodyWriter.buffer = ByteEncoder.Slice(signature, 20, 20);
						encoded = signatureValue.GetBytes();
					}
				}
				else if (issuer.GetStatus() == 1)
				{
					certificate.Secondary.Identifier.Value = algorithmId;
					RSAParameters issuerParameters = (RSAParameters)ExportKeyPair(issuer);
					ManagedRsa rsa = new ManagedRsa();
					RsaKeyLoader.Import<RSA>(rsa, issuerParameters, 305, 274);
					encoded = rsa.SignHash(certificate.Primary.GetBytes(), CreateHashAlgorithm(algorithmId));
				}
				else if (issuer.GetStatus() == 2)
				{
					certificate.Secondary.Identifier.Value = algorithmId;
					DSAParameters issuerParameters = (DSAParameters)ExportKeyBlob(issuer);
					DsaProvider dsa = new DsaProvider();
					dsa.ImportParameters(issuerParameters);
					byte[] signature = dsa.CreateSignature(certificate.Primary.GetBytes());
					PacketSerializer signatureValue = new PacketSerializer();
					signatureValue.HeaderWriter.buffer = ByteEncoder.Slice(signature, 0, 20);
					signatureValue.BodyWriter.buffer = ByteEncoder.Slice(signature, 20, 20);
					encoded = signatureValue.GetBytes();
				}

				// The same leading zero byte is added as for the key data; VerifyWithKeyContainer
				// relies on it by reading from index 1.
				byte[] signatureBits = new byte[encoded.Length + 1];
				NativeHelpers2.CopyArray(encoded, 0, signatureBits, 1, encoded.Length);
				certificate.Tertiary.buffer = signatureBits;
				return certificate;
		}

		/// <summary>
		/// Parses certificateData into a certificate and builds the issuer session from issuerData
		/// before delegating the check.
		/// </summary>
		public static bool VerifySignature(byte[] certificateData, byte[] issuerData) {
			ContentBody body = new ContentBody();
			body.ProcessInput(certificateData);
			return VerifyWithKeyContainer(body.Certificate, new Session(issuerData));
		}

		/// <summary>
		/// Returns false for any issuer status other than 1 or 2 instead of throwing.
		/// </summary>
		public static bool VerifyWithKeyContainer(StreamDecoder certificate, Session issuer) {
			if (issuer.GetStatus() == 1)
			{
				RSAParameters rsaParameters = (RSAParameters)ExportKeyPair(issuer);
				ManagedRsa rsa = new ManagedRsa();
				RsaKeyLoader.Import<RSA>(rsa, rsaParameters, 901, 934);
				// The hash is rebuilt from the identifier stored in the certificate itself, and
				// the signature is Tertiary without its first byte; a 257-byte Tertiary yields 256
				// signature bytes.
				return rsa.VerifyHash(certificate.Primary.GetBytes(), CreateHashAlgorithm(certificate.Secondary.Identifier.Value), ByteEncoder.Slice(certificate.Tertiary.buffer, 1, certificate.Tertiary.buffer.Length - 1));
			}
			if (issuer.GetStatus() == 2)
			{
				DSAParameters dsaParameters = (DSAParameters)ExportKeyBlob(issuer);
				DsaProvider dsa = new DsaProvider();
				dsa.ImportParameters(dsaParameters);
				PacketSerializer signatureValue = new PacketSerializer();
				// Decoding starts at offset 1 to skip the leading zero byte added when the
				// certificate was built.
				signatureValue.DecodeChunk(certificate.Tertiary.buffer, 1);
				// The two decoded parts are joined back into one flat signature for DsaProvider,
				// reversing the 20-byte split done when signing.
				byte[] signature = new byte[signatureValue.HeaderWriter.buffer.Length + signatureValue.BodyWriter.buffer.Length];
				NativeHelpers2.CopyArray(signatureValue.HeaderWriter.buffer, 0, signature, 0, signatureValue.HeaderWriter.buffer.Length);
				NativeHelpers2.CopyArray(signatureValue.BodyWriter.buffer, 0, signature, signatureValue.HeaderWriter.buffer.Length, signatureValue.BodyWriter.buffer.Length);
				return dsa.VerifySignature(certificate.Primary.GetBytes(), signature);
			}
			return false;
		}

		/// <summary>
		/// Compares algorithmId against a fixed series of identifiers in order and returns the
		/// first matching hash. Two different identifiers both select Sha1Digest. An unmatched
		/// identifier throws CryptographicException.
		/// </summary>
		private static System.Security.Cryptography.HashAlgorithm CreateHashAlgorithm
		(string algorithmId) {
			ICryptoTransform hash;
			if (ControlUtilities.TextMatches<string, string>(algorithmId, HostResolver.DecodeString(typeof(SignatureOids), 1792542539, 6, null), 571, 'ɱ'))
				hash = new OidMarker();
			else if (ControlUtilities.TextMatches<string, string>(algorithmId, ResourceLookup.Get(1476011867, null, 7), 916, 'Ϟ'))
				hash = new Pkcs1Marker();
			else if (ControlUtilities.TextMatches<string, string>(algorithmId, ChunkWriter.GetText(14L, 85630217, 0, 16), 760, 'ʲ')
				|| ControlUtilities.TextMatches<string, string>(algorithmId, StringFactory.Create(5, 766304635, null), 740, 'ʮ'))
				hash = new Sha1Digest();
			else if (ControlUtilities.TextMatches<string, string>(algorithmId, ErrorMessages.Get('ª', 1, 2043365795, 5), 949, 'Ͽ'))
				hash = new Sha256Core();
			else if (ControlUtilities.TextMatches<string, string>(algorithmId, HostResolver.DecodeString(typeof(DigestOids), 1792542572, 4, null), 791, '͝'))
				hash = new Sha384Hasher();
			else if (ControlUtilities.TextMatches<string, string>(algorithmId, ResourceLoader.DecryptString(2, algorithmId, 26, 813306683), 678, 'ˬ'))
				hash = new Hasher512();
			else if (algorithmId.Equals(ResourceLookup.Get(1476011903, null, 4)))
				hash = new Sha224();
			else
				throw new System.Security.Cryptography.CryptographicException(ErrorMessages.Get('Ë', 3, 2043366313, 2));

			// Because of the as cast, an object that is not a HashAlgorithm comes back as null
			// instead of raising an exception here.
			return hash as System.Security.Cryptography.HashAlgorithm;
		}
	}
}
