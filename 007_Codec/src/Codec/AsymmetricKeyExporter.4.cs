/*
 * Builds and signs certificate structures from RSA or DSA key parameters, and checks their
 * signatures. BuildCertificateEntry fills the ChunkWriter Header with the version, serial, names,
 * validity, public key and optional extensions. It then signs the encoded Header with the issuer
 * Session's key or, when there is no issuer, with keyParameters itself, putting the hash name in
 * Body and the signature in Trailer. VerifySignature parses encoded bytes into a ChunkWriter, and
 * VerifyWithKey re-encodes its Header and checks the Trailer against a Session key.
 * CreateHashAlgorithm maps a stored hash name to the hash object used for RSA signing and
 * verifying.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
	internal sealed partial class AsymmetricKeyExporter
	{
		public static ChunkWriter BuildCertificateEntry(object keyParameters, string subject, int serialNumber, int validity, Session issuer, TrackedArrayList extensions, string hashAlgorithm)
		{
			string keyAlgorithm = ErrorFormatter.Ⴅ(null, 915542732, 4);
			string hashName = ResolveValue2(hashAlgorithm);
			// DSA parameters replace both the key algorithm name and the hash name. Any other
			// input keeps the defaults set above, and the later casts then treat it as
			// RSAParameters.
			if (keyParameters is DSAParameters)
			{
				keyAlgorithm = StringDecoder.DecryptString(null, 0, 1527739633);
				hashName = CertificateSaveDialog.Ⴅ(22, 1902180442, 8);
			}

			HashProvider version = new HashProvider();
			version.Ⴐ = 2;
			ChunkWriter certificate = new ChunkWriter();
			certificate.Header.Ⴄ.Ⴓ = version;
			// The serial is turned into bytes and wrapped as a BigNumber with sign 1, so it is
			// stored as a non-negative value.
			certificate.Header.rt.Payload = new BigNumber(1, ByteCopier.ႠႷ(serialNumber)).ႥႳ();
			// With an issuer, the issuer name comes from issuer.GetPassword(). Without one, the
			// subject is used as both issuer and subject name.
			if (issuer != null)
			{
				certificate.Header.Ⴐ.rn = ParseRecords(issuer.GetPassword());
			}
			else
			{
				certificate.Header.Ⴐ.rn = ParseRecords(subject);
			}
			certificate.Header.ru.Ⴅ.Label = FormatDate(SessionState.GetTimestamp(769, 892));
			// The end time is a second timestamp shifted by validity through BlockDecryptorBase.Ⴀ.
			// validFrom is passed by ref, so that call may change it.
			DateTime validFrom = SessionState.GetTimestamp(542, 611);
			certificate.Header.ru.Ⴄ.Label = FormatDate(BlockDecryptorBase.Ⴀ(ref validFrom, validity, 'Ǝ', 'ǆ'));
			certificate.Header.rv.rn = ParseRecords(subject);

			byte[] encoded = null;
			if (nsoftware.core.AboutBox.Ⴓ<string, string>(keyAlgorithm, ErrorFormatter.Ⴅ(hashAlgorithm, 915542720, 8), 'Ɛ', 410))
			{
				RSAParameters rsaParameters = (RSAParameters)keyParameters;
				EncoderStage rsaKey = new EncoderStage();
				rsaKey.second.Payload = rsaParameters.Exponent;
				rsaKey.first.Payload = rsaParameters.Modulus;
				encoded = rsaKey.GetBytes();
				// A zero byte is placed in front of the encoded key. Trailer signatures get the
				// same leading byte, which is why VerifyWithKey reads them from offset 1.
				byte[] keyBits = new byte[encoded.Length + 1];
				ChannelHelpers.CopyArray(encoded, 0, keyBits, 1, encoded.Length);
				certificate.Header.Ⴃ.Ⴗ.Ⴓ.Ⴓ = ErrorFormatter.Ⴅ(hashAlgorithm, 915542730, 2);
				certificate.Header.Ⴃ.Ⴈ.Payload = keyBits;
				certificate.Header.Ⴃ.rs = rsaKey;
				certificate.Header.Ⴅ.Ⴓ.Ⴓ = hashName;
			}
			else if (nsoftware.core.AboutBox.Ⴓ<string, string>(keyAlgorithm, StringDecoder.DecryptString(hashAlgorithm, 1, 1527739632), 'ˤ', 750))
			{
				DSAParameters dsaParameters = (DSAParameters)keyParameters;
				TripleStage domain = new TripleStage();
				// G, P and Q each pass through PadWithTrailingByte into the domain value, while Y
				// alone forms the public key bits.
				domain.ThirdReader.Payload = PadWithTrailingByte(dsaParameters.G);
				domain.FirstReader.Payload = PadWithTrailingByte(dsaParameters.P);
				domain.SecondReader.Payload = PadWithTrailingByte(dsaParameters.Q);
				ValueConverter publicValue = new ValueConverter();
				publicValue.Payload = PadWithTrailingByte(dsaParameters.Y);
				encoded = publicValue.GetBytes();
				byte[] keyBits = new byte[encoded.Length + 1];
				ChannelHelpers.CopyArray(encoded, 0, keyBits, 1, encoded.Length);
				certificate.Header.Ⴃ.Ⴗ.Ⴓ.Ⴓ = StringDecoder.DecryptString(null, 7, 1527739638);
				certificate.Header.Ⴃ.Ⴈ.Payload = keyBits;
				certificate.Header.Ⴃ.rs = publicValue;
				certificate.Header.Ⴃ.Ⴗ.Ⴅ = domain;
				certificate.Header.Ⴅ.Ⴓ.Ⴓ = hashName;
			}

			// Extensions are written only when the list is non-null and non-empty, and setting
			// Ready on rx marks the field as present.
			if (extensions != null && extensions.ElementCount() > 0)
			{
				certificate.Header.rx.Ready = true;
				PacketFactory extensionList = new PacketFactory();
				for (int i = 0; i < extensions.ElementCount(); i++)
				{
					MemoryBlock extension = (MemoryBlock)extensions.ReadAt(i);
					DataPacker entry = new DataPacker();
					entry.Primary.Ⴓ = extension.GetTextValue();
					entry.Tertiary.Payload = extension.BuildVersionText();
					// A set flag stores the single byte 255 in Secondary. A clear flag leaves
					// Secondary absent instead of storing a zero byte.
					if (extension.GetFlag())
					{
						entry.Secondary.Ready = true;
						entry.Secondary.Payload = new byte[] { 255 };
					}
					else
					{
						entry.Secondary.Ready = false;
					}
					extensionList.AddChild(entry);
				}
				certificate.Header.rx.Payload = extensionList.GetBytes();
			}

			if (issuer != null)
			{
				// ProcessStatus 1 selects an RSA issuer key and 2 a DSA issuer key. The encoded
				// Header is what gets signed, so every Header field must be filled before this
				// point.
				if (issuer.ProcessStatus() == 1)
				{
					certificate.Body.Ⴓ.Ⴓ = hashName;
					RSAParameters issuerParameters = (RSAParameters)ResolveValue(issuer);
					CustomRsa rsa = new CustomRsa();
					ႣႤႭ.Ⴄ<RSA>(rsa, issuerParameters, 578, 'ɕ');
					encoded = rsa.SignHash(certificate.Header.GetBytes(), CreateHashAlgorithm(hashName));
				}
				else if (issuer.ProcessStatus() == 2)
				{
					certificate.Body.Ⴓ.Ⴓ = hashName;
					DSAParameters issuerParameters = (DSAParameters)ReadDsaParameters(issuer);
					DsaKeyExporter dsa = new DsaKeyExporter();
					dsa.Ⴜ(issuerParameters);
					// The raw DSA signature is split into two 20-byte values, bytes 0–19 and bytes
					// 20–39. VerifyWithKey joins them back in the same order.
					byte[] rawSignature = (byte[])dsa.ႠႣ(certificate.Header.GetBytes());
					ChainedReader signature = new ChainedReader();
					signature.FirstReader.Payload = ByteCopier.Ⴈ(rawSignature, 0, 20);
					signature.SecondReader.Payload = ByteCopier.Ⴈ(rawSignature, 20, 20);
					encoded = signature.GetBytes();
				}
			}
			else if (nsoftware.core.AboutBox.Ⴓ<string, string>(keyAlgorithm, ErrorFormatter.Ⴅ(subject, 915542731, 3), 'ĩ', 291))
			{
				certificate.Body.Ⴓ.Ⴓ = hashName;
				CustomRsa rsa = new CustomRsa();
				ႣႤႭ.Ⴄ<RSA>(rsa, (RSAParameters)keyParameters, 702, 'ʩ');
				encoded = rsa.SignHash(certificate.Header.GetBytes(), CreateHashAlgorithm(hashName));
			}
			else if (nsoftware.core.AboutBox.Ⴓ<string, string>(keyAlgorithm, StringDecoder.DecryptString(subject, 7, 1527739638), 'Ɣ', 414))
			{
				certificate.Body.Ⴓ.Ⴓ = hashName;
				DsaKeyExporter dsa = new DsaKeyExporter();
				dsa.Ⴜ((DSAParameters)keyParameters);
				byte[] rawSignature = (byte[])dsa.ႠႣ(certificate.Header.GetBytes());
				ChainedReader signature = new ChainedReader();
				signature.FirstReader.Payload = ByteCopier.Ⴈ(rawSignature, 0, 20);
				signature.SecondReader.Payload = ByteCopier.Ⴈ(rawSignature, 20, 20);
				encoded = signature.GetBytes();
			}

			// The signature gets the same leading zero byte as the key bits before it is stored in
			// Trailer.
			byte[] signatureBits = new byte[encoded.Length + 1];
			ChannelHelpers.CopyArray(encoded, 0, signatureBits, 1, encoded.Length);
			certificate.Trailer.Payload = signatureBits;
			return certificate;
		}

		public static bool VerifySignature(byte[] e, byte[] p)
		{
			// The parser turns e into a ChunkWriter, and p becomes the Session that supplies the
			// verifying key.
			StreamParser2 parser = new StreamParser2();
			parser.Process(e);
			return VerifyWithKey(parser.Handler, new Session(p));
		}

		public static bool VerifyWithKey(ChunkWriter e, Session p)
		{
			if (p.ProcessStatus() == 1)
			{
				RSAParameters parameters = (RSAParameters)ResolveValue(p);
				CustomRsa rsa = new CustomRsa();
				ႣႤႭ.Ⴄ<RSA>(rsa, parameters, 288, 'ķ');
				// The first Trailer byte is skipped to match the leading zero written by
				// BuildCertificateEntry, and the hash is chosen from the name stored in Body.
				return rsa.VerifySignature(e.Header.GetBytes(), CreateHashAlgorithm(e.Body.Ⴓ.Ⴓ), ByteCopier.Ⴈ(e.Trailer.Payload, 1, e.Trailer.Payload.Length - 1));
			}
			if (p.ProcessStatus() == 2)
			{
				DSAParameters parameters = (DSAParameters)ReadDsaParameters(p);
				DsaKeyExporter dsa = new DsaKeyExporter();
				dsa.Ⴜ(parameters);
				ChainedReader reader = new ChainedReader();
				// Both values are read from offset 1 and concatenated. For example, two 20-byte
				// values give the 40-byte signature that the signing path split apart.
				reader.ReadHeader(e.Trailer.Payload, 1);
				byte[] signature = new byte[reader.FirstReader.Payload.Length + reader.SecondReader.Payload.Length];
				ChannelHelpers.CopyArray(reader.FirstReader.Payload, 0, signature, 0, reader.FirstReader.Payload.Length);
				ChannelHelpers.CopyArray(reader.SecondReader.Payload, 0, signature, reader.FirstReader.Payload.Length, reader.SecondReader.Payload.Length);
				return dsa.Ⴃ(e.Header.GetBytes(), signature);
			}
			// Any status other than 1 or 2 returns false instead of throwing.
			return false;
		}

		/// <summary>
		/// Tests e against a series of names in order and returns the first match. Every test but
		/// the last goes through AboutBox.Ⴓ, and the last uses plain Equals.
		/// </summary>
		private static HashAlgorithm CreateHashAlgorithm(string e)
		{
			ICryptoTransform algorithm;
			if (nsoftware.core.AboutBox.Ⴓ<string, string>(e, CertificateSaveDialog.Ⴅ(26, 1902180656, 8), 'ľ', 308))
			{
				algorithm = new Sha256Algorithm();
			}
			else if (nsoftware.core.AboutBox.Ⴓ<string, string>(e, LoginInfo.DecodeString(1162232363, 0, '/'), 'ː', 730))
			{
				algorithm = new ReferenceHelper();
			}
			else if (nsoftware.core.AboutBox.Ⴓ<string, string>(e, ErrorFormatter.Ⴅ(null, 915542588, 4), 'ɔ', 606)
				|| nsoftware.core.AboutBox.Ⴓ<string, string>(e, StringDecoder.DecryptString(e, 5, 1527739156), 'ū', 353))
			{
				algorithm = new Sha1Hasher();
			}
			else if (nsoftware.core.AboutBox.Ⴓ<string, string>(e, ErrorText.Ⴃ(null, 8, 'R', 1841368973), 'ϧ', 1005))
			{
				algorithm = new Sha256Managed();
			}
			else if (nsoftware.core.AboutBox.Ⴓ<string, string>(e, CertificateSaveDialog.Ⴅ(21, 1902180820, 7), 'ƣ', 425))
			{
				algorithm = new NativeValueWriter();
			}
			else if (nsoftware.core.AboutBox.Ⴓ<string, string>(e, StringTables.DecodeString(14L, 1978553229, 4, 1), '¾', 180))
			{
				algorithm = new Sha512Hasher();
			}
			else if (e.Equals(LoginInfo.DecodeString(1162232770, 0, 'L')))
			{
				algorithm = new Sha224Managed();
			}
			else
			{
				// An unrecognised name throws CryptographicException, so an unsupported name in
				// Body makes RSA signing and RSA verification fail with an exception.
				throw new CryptographicException(ErrorText.Ⴃ(null, 4, '"', 1841368750));
			}
			return algorithm as HashAlgorithm;
		}
	}
}
