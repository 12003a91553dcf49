/*
 * Generates a fresh RSA or DSA key pair and packs it with a certificate into a password-protected
 * container, returned as bytes. BuildSignedKeyBlob picks the key algorithm and encodes the private
 * key through EncodeRsaKey or EncodeDsaKey. It encrypts that key into a key bag, then builds the
 * certificate and any issuer chain into a second safe that is also encrypted. Finally it computes
 * a MAC over both safes. Both safes use the same password and 2000 iterations, and the MAC uses
 * its own 20-byte salt.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
	internal sealed partial class AsymmetricKeyExporter
	{
		/// <summary>
		/// Fills the key structure with version 0 and the eight RSAParameters values in the order
		/// modulus, public exponent, D, P, Q, DP, DQ, InverseQ, and leaves OtherPrimeInfos unset.
		/// It then wraps the serialized bytes with version 0 and an algorithm identifier.
		/// </summary>
		private static CertificateTransform EncodeRsaKey(RSAParameters e)
		{
			RsaKeyData key = new RsaKeyData();
			key.Version.Number = 0;
			key.Modulus.Payload = PadWithTrailingByte(e.Modulus);
			key.PublicExponent.Payload = PadWithTrailingByte(e.Exponent);
			key.PrivateExponent.Payload = PadWithTrailingByte(e.D);
			key.Prime1.Payload = PadWithTrailingByte(e.P);
			key.Prime2.Payload = PadWithTrailingByte(e.Q);
			key.Exponent1.Payload = PadWithTrailingByte(e.DP);
			key.Exponent2.Payload = PadWithTrailingByte(e.DQ);
			key.Coefficient.Payload = PadWithTrailingByte(e.InverseQ);
			key.OtherPrimeInfos.Ready = false;
			CertificateTransform result = new CertificateTransform();
			result.primaryCodec.Number = 0;
			result.secondaryCodec.Identifier.Value = ErrorFormatter.DecodeString(null, 915542728, 0);
			result.trailerCodec.Payload = key.GetBytes();
			result.sessionState.Ready = true;
			return result;
		}

		/// <summary>
		/// Unlike the RSA path, P, Q and G go into the three-part parameter structure carried
		/// inside the algorithm identifier. The private value X is wrapped on its own and
		/// serialized as the key payload.
		/// </summary>
		private static CertificateTransform EncodeDsaKey(DSAParameters e)
		{
			TripleStage parameters = new TripleStage();
			parameters.ThirdReader.Payload = PadWithTrailingByte(e.G);
			parameters.FirstReader.Payload = PadWithTrailingByte(e.P);
			parameters.SecondReader.Payload = PadWithTrailingByte(e.Q);
			EmptyStage privateKey = new EmptyStage();
			privateKey.Payload = PadWithTrailingByte(e.X);
			CertificateTransform result = new CertificateTransform();
			result.primaryCodec.Number = 0;
			result.secondaryCodec.Identifier.Value = StringDecoder.DecryptString(null, 8, 1527739641);
			result.secondaryCodec.Parameters = parameters;
			result.trailerCodec.Payload = privateKey.GetBytes();
			result.sessionState.Ready = true;
			return result;
		}

		public static byte[] BuildSignedKeyBlob(string subject, int serialNumber, string password, int validity, Session issuer, SettingsStore settings, TrackedArrayList attributes, int keySize, string hashAlgorithm)
		{
			// This is the default key algorithm. A matching issuer message or settings token
			// replaces it, and the issuer check wins when both match.
			string keyAlgorithm = ErrorFormatter.DecodeString(null, 915542733, 5);
			ResolveValue2(hashAlgorithm);
			if (issuer != null && nsoftware.core.AboutBox.AreEqual<string, string>(issuer.GetMessage(), LoginInfo.DecodeString(1162232988, 1, ';'), '\u0353', 857))
			{
				keyAlgorithm = StringDecoder.DecryptString(hashAlgorithm, 7, 1527739638);
			}
			else if (settings != null && nsoftware.core.AboutBox.AreEqual<string, string>(settings.GetToken(), LoginInfo.DecodeString(1162232987, 6, 'L'), '\u0108', 258))
			{
				keyAlgorithm = StringDecoder.DecryptString(null, 5, 1527739636);
			}

			object keyParameters = null;
			CertificateTransform privateKeyInfo = null;
			// keyAlgorithm has to match one of these two branches, otherwise privateKeyInfo and
			// keyParameters stay null when the key bag and certificate are built below.
			if (nsoftware.core.AboutBox.AreEqual<string, string>(keyAlgorithm, ErrorFormatter.DecodeString(subject, 915542729, 1), '\u0285', 655))
			{
				CustomRsa rsa = new CustomRsa();
				BodyWriter.SetKeySize<AsymmetricAlgorithm>(rsa, keySize, '\u000F', 4);
				// The export includes the private part (true), which EncodeRsaKey needs.
				// keyParameters keeps the same values for BuildCertificateEntry.
				RSAParameters rsaParameters = MiscHelper.ExportRsaParameters<RSA>(rsa, true, '\u03CC', '\u03CB');
				privateKeyInfo = EncodeRsaKey(rsaParameters);
				keyParameters = rsaParameters;
			}
			else if (nsoftware.core.AboutBox.AreEqual<string, string>(keyAlgorithm, StringDecoder.DecryptString(hashAlgorithm, 8, 1527739641), '\u0151', 347))
			{
				DsaKeyExporter dsa = new DsaKeyExporter();
				BodyWriter.SetKeySize<AsymmetricAlgorithm>(dsa, keySize, '\u03D8', 979);
				DSAParameters dsaParameters = dsa.ExportKeyParameters(true);
				privateKeyInfo = EncodeDsaKey(dsaParameters);
				keyParameters = dsaParameters;
			}

			ComboItemResolver pbeParameters = new ComboItemResolver();
			// An 8-byte random salt and 2000 iterations form the password-based parameters, and
			// this same object is reused later for the certificate safe.
			byte[] salt = BigNumberOps.Allocate(8);
			BigNumberOps.FillRandom(salt);
			pbeParameters.Primary.Payload = salt;
			pbeParameters.Secondary.Number = 2000;
			GridRowRemover shroudedKey = new GridRowRemover();
			shroudedKey.EncryptionAlgorithm.Identifier.Value = ErrorFormatter.DecodeString(null, 915543889, 2);
			shroudedKey.EncryptionAlgorithm.Parameters = pbeParameters;
			// The serialized private key info goes through DecryptBytes with the salt, iteration
			// count and password, and the result becomes the key bag's encrypted data.
			shroudedKey.EncryptedData.Payload = DecryptBytes(privateKeyInfo.GetBytes(), ErrorFormatter.DecodeString(hashAlgorithm, 915543894, 5), pbeParameters.Primary.Payload, pbeParameters.Secondary.Number, password);

			ControlSizer localKeyAttribute = new ControlSizer();
			localKeyAttribute.sender.Value = StringDecoder.DecryptString(null, 5, 1527738853);
			SocketPacket localKeyId = new SocketPacket();
			// 16777216 is 0x01000000. The same localKeyAttribute object is later passed with the
			// certificate entry, which ties the certificate to this key bag.
			localKeyId.Payload = ByteCopier.EncodeInt(16777216);
			localKeyAttribute.receiver.AddChild(localKeyId);

			ControlSizer friendlyNameAttribute = new ControlSizer();
			friendlyNameAttribute.sender.Value = LoginInfo.DecodeString(1162233405, 3, '\u00CE');
			string friendlyName = CertificateSaveDialog.DecodeString(4, 1902181549, 0);
			Random random = new Random();
			// Appends 18 random values drawn with bounds 0 and 9 to the decoded prefix, giving a
			// randomized friendly name.
			for (int i = 0; i < 18; i++)
			{
				friendlyName = NetworkInterop.ConcatPair<object, object>(friendlyName, Encoder.NextInRange<Random>(random, 0, 9, '\u02DA', 714), '\u019B', '\u01AE');
			}
			StreamDecoder friendlyNameValue = new StreamDecoder();
			friendlyNameValue.SetLevel(30);
			friendlyNameValue.Payload = ByteCopier.EncodeString(friendlyName, NativeStrings.DecodeString(1, 818729817, typeof(ProtocolSession)));
			friendlyNameAttribute.receiver.AddChild(friendlyNameValue);

			ProtocolSession keyBag = new ProtocolSession();
			keyBag.Metadata.Value = TripleDesTransform.DecodeString(null, 424075704, 3, typeof(ReservedBlock));
			keyBag.Buffer.Value = shroudedKey;
			keyBag.Tracker.AddChild(localKeyAttribute);
			keyBag.Tracker.AddChild(friendlyNameAttribute);
			ResponseProcessor keySafe = new ResponseProcessor();
			keySafe.AddChild(keyBag);
			DataEventDecoder keySafeData = new DataEventDecoder();
			// The key safe is serialized here, before the salt is refilled further down, so its
			// bytes carry the first salt.
			keySafeData.Payload = keySafe.GetBytes();
			DecoderStage keySafeInfo = new DecoderStage();
			keySafeInfo.queue.Value = TripleDesTransform.DecodeString(null, 424076950, 6, typeof(ExceptionTextHelper));
			keySafeInfo.buffer.Value = keySafeData;

			ChunkWriter certificateEntry = BuildCertificateEntry(keyParameters, subject, serialNumber, validity, issuer, attributes, hashAlgorithm);
			KeyAndDateHelper certificateData = new KeyAndDateHelper();
			certificateData.Payload = certificateEntry.GetBytes();
			ResponseProcessor certificateSafe = new ResponseProcessor();
			// Only the subject certificate gets localKeyAttribute. The certificates from
			// issuer.GetChildren() are added with null, so they carry no key ID.
			PopulateRequest(certificateSafe, localKeyAttribute, certificateData);
			if (issuer != null)
			{
				Session[] chain = issuer.GetChildren();
				for (int i = 0; i < chain.Length; i++)
				{
					KeyAndDateHelper chainData = new KeyAndDateHelper();
					chainData.Payload = chain[i].GetStoredBytes();
					PopulateRequest(certificateSafe, null, chainData);
				}
			}

			// Fresh salt for the certificate safe is written into the same array and parameter
			// object used for the key bag, while the iteration count stays 2000.
			BigNumberOps.FillRandom(salt);
			pbeParameters.Primary.Payload = salt;
			StringHelpers encryptedData = new StringHelpers();
			encryptedData.First.Number = 0;
			encryptedData.Second.ContentType.Value = TripleDesTransform.DecodeString(null, 424076952, 8, typeof(ContextLayout));
			encryptedData.Second.EncryptionAlgorithm.Identifier.Value = LoginInfo.DecodeString(1162233378, 4, '\u0098');
			encryptedData.Second.EncryptionAlgorithm.Parameters = pbeParameters;
			encryptedData.Second.EncryptedContent.Payload = DecryptBytes(certificateSafe.GetBytes(), LoginInfo.DecodeString(1162233381, 3, '\u00E9'), pbeParameters.Primary.Payload, pbeParameters.Secondary.Number, password);
			DecoderStage certificateSafeInfo = new DecoderStage();
			certificateSafeInfo.queue.Value = CertificateSaveDialog.DecodeString(29, 1902180751, 6);
			certificateSafeInfo.buffer.Value = encryptedData;

			BatchProcessor authenticatedSafe = new BatchProcessor();
			authenticatedSafe.AddChild(keySafeInfo);
			authenticatedSafe.AddChild(certificateSafeInfo);

			SessionHandler macData = new SessionHandler();
			macData.Writer.DigestAlgorithm.Identifier.Value = LoginInfo.DecodeString(1162232949, 1, '\u00B5');
			macData.Writer.DigestAlgorithm.Parameters.SetReady(false);
			byte[] macSalt = new byte[20];
			BigNumberOps.FillRandom(macSalt);
			macData.Receiver.Payload = macSalt;
			// The MAC covers the serialized authenticated safe, using a separate 20-byte random
			// salt and the password. The content below is serialized again from the same object,
			// so the safes must not change between these steps.
			macData.Writer.Digest.Payload = ComputeHash(authenticatedSafe.GetBytes(), macSalt, password);
			macData.Reader.SetReady(false);

			StreamProcessor pfx = new StreamProcessor();
			// The outer structure uses version 3, wraps the authenticated safe bytes as content
			// and attaches macData.
			pfx.cursor.Number = 3;
			pfx.buffer.queue.Value = TripleDesTransform.DecodeString(null, 424076948, 4, typeof(StateMachineHelpers));
			pfx.buffer.buffer.Value = new SocketPacket(authenticatedSafe.GetBytes());
			pfx.stream = macData;
			return pfx.GetBytes();
		}
	}
}
