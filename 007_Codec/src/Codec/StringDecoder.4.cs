/*
 * Generates a new key pair and certificate and packs them, with any issuer chain, into one
 * password-protected byte bundle. The private key is encoded, encrypted with the password and
 * placed in a bag carrying a key-ID attribute and a friendly-name attribute. The certificate bags
 * are then encrypted with the same password-based parameters. Both content blocks go into one
 * collection, and a password-keyed digest with its own salt is computed over it before the whole
 * bundle is serialized.
 */
using System;
using System.Security.Cryptography;

namespace Codec
{
	internal sealed partial class StringDecoder
	{
		/// <summary>
		/// Returns the serialized bundle. The password drives both encryptions and the digest,
		/// keySize sets the generated key's size, and subject, number, validity, extensions and
		/// hashAlgorithm feed the certificate.
		/// </summary>
		public static byte[] BuildSignature(string subject, int number, string password, int validity, Session issuer, SecureSettings settings, ItemList extensions, int keySize, string hashAlgorithm)
		{
			string keyAlgorithmName = ChunkWriter.Ⴃ(10L, 85630781, 4, 1);
			string hashAlgorithmName = DecodeString(hashAlgorithm);
			// A matching issuer caption, or failing that a matching settings text, replaces both
			// algorithm names; the issuer test wins when both would match.
			if (issuer != null && ControlUtilities.TextMatches<string, string>(issuer.GetCaption(), ResourceLookup.Ⴀ(1476011972, null, 7), 9, 'C'))
			{
				keyAlgorithmName = StringFactory.Ⴀ(2, 766306066, null);
				hashAlgorithmName = HostResolver.DecodeString(typeof(TreeNode), 1792542700, 1, null);
			}
			else if (settings != null && ControlUtilities.TextMatches<string, string>(settings.GetCustomText(), ResourceLookup.Ⴀ(1476011979, null, 8), 75, '\u0001'))
			{
				keyAlgorithmName = StringFactory.Ⴀ(6, 766306070, null);
				hashAlgorithmName = HostResolver.DecodeString(typeof(DesBlockProcessor), 1792542700, 1, null);
			}

			object keyParameters = null;
			DecoderBase privateKeyInfo = null;
			// The exported parameters are used twice: converted into the structure that is
			// encrypted into the key bag, and passed raw to CreateKeyContainer to build the
			// certificate.
			if (ControlUtilities.TextMatches<string, string>(keyAlgorithmName, ChunkWriter.Ⴃ(6L, 85630781, 4, 15), 999, 'έ'))
			{
				ManagedRsa rsa = new ManagedRsa();
				MemoryBufferStream.SetKeySize<AsymmetricAlgorithm>(rsa, keySize, 473, 'Ƈ');
				RSAParameters rsaParameters = RsaKeyEncoder.ExportRsaParameters<RSA>(rsa, true, 'ʯ', '˼');
				privateKeyInfo = ConvertRsaKey(rsaParameters);
				keyParameters = rsaParameters;
			}
			else if (ControlUtilities.TextMatches<string, string>(keyAlgorithmName, StringFactory.Ⴀ(8, 766306072, null), 568, 'ɲ'))
			{
				DsaProvider dsa = new DsaProvider();
				MemoryBufferStream.SetKeySize<AsymmetricAlgorithm>(dsa, keySize, 381, 'ģ');
				DSAParameters dsaParameters = dsa.Ⴀ(true);
				privateKeyInfo = ConvertDsaKey(dsaParameters);
				keyParameters = dsaParameters;
			}

			KeyData pbeParameters = new KeyData();
			byte[] salt = BigNumberHelper.Ⴅ(8);
			BigNumberHelper.Ⴀ(salt);
			pbeParameters.Ⴀ.buffer = salt;
			// The iteration count of 2000 goes with the salt into TransformData; this same
			// parameter object is attached to both the shrouded key and the encrypted certificate
			// data.
			pbeParameters.ro.Ⴅ = 2000;

			LegacyChunkDecoder shroudedKey = new LegacyChunkDecoder();
			shroudedKey.PrimaryReader.Ⴓ.Ⴓ = ArrayHelper.Ⴀ(1387975437, 7, 8);
			shroudedKey.PrimaryReader.Ⴅ = pbeParameters;
			shroudedKey.SecondaryReader.buffer = TransformData(privateKeyInfo.GetBytes(), ArrayHelper.Ⴀ(1387975424, 12, 5), pbeParameters.Ⴀ.buffer, pbeParameters.ro.Ⴅ, password);

			ResourceChecker keyIdAttribute = new ResourceChecker();
			((TextBlock)keyIdAttribute.Parser).Text = ArgumentErrors.Ⴍ(null, 5, 1955132181, ',');
			TextHelper keyId = new TextHelper();
			keyId.buffer = ByteEncoder.ႰႷ(16777216);
			// The same attribute object goes on the key bag and, through SendRequest, on the leaf
			// certificate bag; chain certificates get none.
			keyIdAttribute.Marker.AddItem(keyId);

			ResourceChecker friendlyNameAttribute = new ResourceChecker();
			((TextBlock)friendlyNameAttribute.Parser).Text = ResourceLoader.DecryptString(7, null, 14, 813306918);
			string friendlyName = ErrorMessages.Ⴅ('\'', number, 2043365934, 1);
			Random random = new Random();
			// The friendly name is the text built from number followed by 18 values from an
			// unseeded Random, appended one at a time, so repeated calls give different names.
			for (int i = 0; i < 18; i++)
			{
				friendlyName = StringConverter.ConcatToString<object, object>(friendlyName, RuntimeUtils.GetRandomValue<Random>(random, 0, 9, 210, '·'), 812, 'ͷ');
			}
			DecoderBase friendlyNameValue = new DecoderBase();
			friendlyNameValue.SetMode(30);
			friendlyNameValue.buffer = ByteEncoder.ႨႤ(friendlyName, ChunkWriter.Ⴃ(12L, 85629237, 1, 4));
			friendlyNameAttribute.Marker.AddItem(friendlyNameValue);

			PacketDecoder keyBag = new PacketDecoder();
			keyBag.Tracker.Ⴓ = StringHelper.Ⴗ(695702844, 7, '±', 0);
			keyBag.Buffer.Ⴃ = shroudedKey;
			keyBag.Bits.AddItem(keyIdAttribute);
			keyBag.Bits.AddItem(friendlyNameAttribute);
			ProcessInfoProvider keyBags = new ProcessInfoProvider();
			keyBags.AddItem(keyBag);
			ChunkReader keyContent = new ChunkReader();
			keyContent.buffer = keyBags.GetBytes();
			ChunkWriter3 keyContentInfo = new ChunkWriter3();
			keyContentInfo.Builder.Ⴓ = ArgumentErrors.Ⴍ(null, 3, 1955133109, '\u0019');
			keyContentInfo.Scanner.Ⴃ = keyContent;

			object certificate = CreateKeyContainer(keyParameters, subject, number, validity, issuer, extensions, hashAlgorithm);
			SeekAndRemoveHelper certificateBag = new SeekAndRemoveHelper();
			certificateBag.buffer = ((StreamDecoder)certificate).GetBytes();
			ProcessInfoProvider certificateBags = new ProcessInfoProvider();
			SendRequest(certificateBags, keyIdAttribute, certificateBag);
			if (issuer != null)
			{
				// Each certificate from the issuer's children is added after the leaf, in array
				// order.
				Session[] chain = issuer.GetChildren();
				for (int i = 0; i < chain.Length; i++)
				{
					SeekAndRemoveHelper chainBag = new SeekAndRemoveHelper();
					chainBag.buffer = chain[i].FetchData();
					SendRequest(certificateBags, null, chainBag);
				}
			}

			// Before the certificate bags are encrypted, the salt array goes through
			// BigNumberHelper.Ⴀ again and is set back on the shared parameters; the iteration
			// count stays 2000.
			BigNumberHelper.Ⴀ(salt);
			pbeParameters.Ⴀ.buffer = salt;
			PairedWriter encryptedData = new PairedWriter();
			encryptedData.Front.Ⴅ = 0;
			encryptedData.Back.rr.Ⴓ = ArgumentErrors.Ⴍ(null, 8, 1955133118, 'T');
			((BufferedHashProcessor)encryptedData.Back.Ⴅ).reader.Ⴓ = ResourceLoader.DecryptString(1, null, 1, 813307848);
			encryptedData.Back.Ⴅ.Ⴅ = pbeParameters;
			encryptedData.Back.rs.buffer = TransformData(certificateBags.GetBytes(), ResourceLoader.DecryptString(4, null, 5, 813307853), pbeParameters.Ⴀ.buffer, pbeParameters.ro.Ⴅ, password);
			ChunkWriter3 certificateContentInfo = new ChunkWriter3();
			certificateContentInfo.Builder.Ⴓ = HostResolver.DecodeString(typeof(SocketHelpers), 1792542495, 1, null);
			certificateContentInfo.Scanner.Ⴃ = encryptedData;

			ControlSerializer authenticatedSafe = new ControlSerializer();
			authenticatedSafe.AddItem(keyContentInfo);
			authenticatedSafe.AddItem(certificateContentInfo);

			RecordExporter macData = new RecordExporter();
			macData.PrimaryWriter.Ⴅ.Ⴓ.Ⴓ = ResourceLookup.Ⴀ(1476010028, null, 6);
			macData.PrimaryWriter.Ⴅ.Ⴅ.SetReady(false);
			// The digest gets a new 20-byte salt array instead of reusing the encryption salt.
			salt = new byte[20];
			BigNumberHelper.Ⴀ(salt);
			macData.SecondaryWriter.buffer = salt;
			// This runs only after both content blocks are added, so the digest covers the same
			// serialized collection that is embedded in the bundle below.
			macData.PrimaryWriter.Ⴄ.buffer = ComputeDigest(authenticatedSafe.GetBytes(), salt, password);
			macData.FallbackWriter.SetReady(false);

			StringFactory bundle = new StringFactory();
			bundle.Ⴐ.Ⴅ = 3;
			bundle.Ⴍ.Ⴈ.Ⴓ = ArgumentErrors.Ⴍ(null, 1, 1955133111, '¥');
			bundle.Ⴍ.Ⴐ.Ⴃ = new TextHelper(authenticatedSafe.GetBytes());
			bundle.Ⴓ = macData;
			return bundle.GetBytes();
		}
	}
}
