/*
 * Generates an RSA or DSA key pair and returns a password-protected binary envelope holding the
 * encrypted private key and an encrypted certificate list. The key is encrypted under a random
 * salt and a count of 2000, then packed into a bag with a local key id attribute and a random
 * friendly name. ConvertKey builds a certificate from the same key parameters, and the chain from
 * record is added after it. The list is then encrypted with the same parameters object and a fresh
 * salt. The whole contents carry a keyed hash over a separate 20-byte salt, and the envelope is
 * serialized.
 */
using System;
using System.Security.Cryptography;

namespace Codec {
    sealed partial class CipherHelper {
        public static byte[] BuildEnvelope(string name, int index, string password, int value, SecureRecord record, CredentialRecord credential, RecordList records, int keySize, string text) {
            // Starts from a configured default algorithm name, which a matching record comment or
            // credential host can replace; the record check runs first.
            string algorithm = Config.GetString(1542652061, null, 0, typeof (FileReference));
            if (record != null && StringComparer.AreEqual<string, string>(record.GetComment(), ExceptionFormatter.GetString(1743225536, 9, 0, value), 898, 910)) {
                algorithm = ByteArrayStream.GetString(1654762056, null, 6);
            } else if (credential != null && StringComparer.AreEqual<string, string>(credential.GetHost(), ExceptionFormatter.GetString(1743225542, index, 6, 3), 560, 572)) {
                algorithm = ByteArrayStream.GetString(1654762057, name, 7);
            }

            // Both stay null when algorithm matches neither the RSA nor the DSA name.
            object keyParameters = null;
            object privateKey = null;
            if (StringComparer.AreEqual<string, string>(algorithm, Config.GetString(1542652058, null, 7, typeof (KeyTypeNames)), 632, 628)) {
                RsaKeyHolder rsa = new RsaKeyHolder();
                CryptoPacketCodec.SetKeySize<AsymmetricAlgorithm>(rsa, keySize, 'Ǆ', 398);
                RSAParameters rsaParameters = KeyExport.ExportRsa<RSA>(rsa, true, 'Ǜ', 482);
                privateKey = ToRsaPrivateKey(rsaParameters);
                // The raw parameters are kept apart from the encoded private key so ConvertKey can
                // build the certificate from the same key.
                keyParameters = rsaParameters;
            } else if (StringComparer.AreEqual<string, string>(algorithm, ByteArrayStream.GetString(1654762058, password, 4), 935, 939)) {
                global::DsaKeyHolder dsa = new global::DsaKeyHolder();
                CryptoPacketCodec.SetKeySize<AsymmetricAlgorithm>(dsa, keySize, 'l', 38);
                DSAParameters dsaParameters = dsa.ExportKey(true);
                privateKey = ToDsaPrivateKey(dsaParameters);
                keyParameters = dsaParameters;
            }

            EncodingWriter pbeParameters = new EncodingWriter();
            // Eight random bytes of salt; this array object is refilled and reused for the
            // certificate encryption below.
            byte[] salt = RandomSource.CreateBuffer(8);
            RandomSource.Fill(salt);
            pbeParameters.Header.Buffer = salt;
            pbeParameters.Trailer.DecodedValue = 2000;

            DialogHelper shroudedKey = new DialogHelper();
            shroudedKey.Algorithm.Reader.Identifier = Config.GetString(1542653445, null, 7, typeof (EncryptionNames));
            shroudedKey.Algorithm.Writer = pbeParameters;
            // The encoded private key is encrypted with the password, the current salt and the
            // count 2000 set just above.
            shroudedKey.EncryptedData.Buffer = ApplyCipher(((FrameDecoder) privateKey).GetBytes(), Config.GetString(1542653446, null, 4, typeof (CipherNames)), pbeParameters.Header.Buffer, pbeParameters.Trailer.DecodedValue, password);

            ExtendedCryptoPacketCodec localKeyIdAttribute = new ExtendedCryptoPacketCodec();
            localKeyIdAttribute.PrimaryDecoder.Identifier = Labels2.GetString(null, 806255127, 8, name);
            KeyBlobWriter localKeyId = new KeyBlobWriter();
            // This one attribute object is attached to the key bag and also passed to BindSettings
            // with the certificate, so both carry the same id.
            localKeyId.Buffer = CodecHelper.IntToBytes(16777216);
            localKeyIdAttribute.SecondaryDecoder.AddChild(localKeyId);

            ExtendedCryptoPacketCodec friendlyNameAttribute = new ExtendedCryptoPacketCodec();
            friendlyNameAttribute.PrimaryDecoder.Identifier = ExceptionFormatter.GetString(1743226837, value, 7, value);
            string friendlyName = Resources.GetString(1631142468, null, 0);
            Random random = new Random();
            // Appends eighteen values from PickRandomIndex with bounds 0 and 9 to the configured
            // prefix, so the name differs on each call.
            for (int i = 0; i < 18; i++) {
                friendlyName = Formatter.Concat<object, object>(friendlyName, PackageLoader.PickRandomIndex<Random>(random, 0, 9, 552, 'ɖ'), 'ʯ', '˟');
            }
            ChunkDecoder friendlyNameValue = new ChunkDecoder();
            friendlyNameValue.SetMark(30);
            friendlyNameValue.Buffer = CodecHelper.EncodeWithEncoding(friendlyName, nsoftware.core.GenCertDlg.GetString(988552561, 31, 7));
            friendlyNameAttribute.SecondaryDecoder.AddChild(friendlyNameValue);

            PacketCodec keyBag = new PacketCodec();
            keyBag.Fallback.Identifier = FormatTable.GetString(typeof (ItemReader), 732810886, 0, '5');
            keyBag.Serializer.Inner = shroudedKey;
            keyBag.BitReader.AddChild(localKeyIdAttribute);
            keyBag.BitReader.AddChild(friendlyNameAttribute);

            ControlSerializer keyContents = new ControlSerializer();
            keyContents.AddChild(keyBag);
            ChunkReader keyContentsData = new ChunkReader();
            // The key bag is serialized here, before the salt array is refilled further down.
            keyContentsData.Buffer = keyContents.GetBytes();

            PacketReader keyInfo = new PacketReader();
            keyInfo.Decoder.Identifier = FormatTable.GetString(typeof (ResourceTypeL), 732809673, 8, '×');
            keyInfo.Window.Inner = keyContentsData;

            // The generated certificate comes first in certificateContents, ahead of any chain
            // items.
            ChunkDecoder certificate = ConvertKey(keyParameters, name, index, value, record, records, text);
            MatchInspector certificateEntry = new MatchInspector();
            certificateEntry.Buffer = ((SignedMessage) certificate).GetBytes();
            ControlSerializer certificateContents = new ControlSerializer();
            BindSettings(certificateContents, localKeyIdAttribute, certificateEntry);

            if (record != null) {
                SecureRecord[] items = (SecureRecord[]) record.GetItems();
                // Each chain item is added without a key id attribute, so only the generated
                // certificate is tied to the key.
                for (int i = 0; i < items.Length; i++) {
                    MatchInspector chainEntry = new MatchInspector();
                    chainEntry.Buffer = items[i].GetDataBytes();
                    BindSettings(certificateContents, null, chainEntry);
                }
            }

            // Refills the shared salt in place, so the certificate list is encrypted under a
            // different salt than the key while keeping the same count.
            RandomSource.Fill(salt);
            pbeParameters.Header.Buffer = salt;

            FormatterHost encryptedCertificates = new FormatterHost();
            ((IntegerSegment) encryptedCertificates.Version).DecodedValue = 0;
            encryptedCertificates.Content.ContentType.Identifier = FormatTable.GetString(typeof (PacketCodec), 732809666, 3, '×');
            encryptedCertificates.Content.Algorithm.Reader.Identifier = ExceptionFormatter.GetString(1743226827, 2, 1, 0);
            ((DocumentLoader) encryptedCertificates.Content.Algorithm).Writer = pbeParameters;
            // Serializes the certificate list and encrypts it under the password, the refilled
            // salt and the same count.
            encryptedCertificates.Content.EncryptedData.Buffer = ApplyCipher(certificateContents.GetBytes(), ExceptionFormatter.GetString(1743226830, 15, 4, 10), pbeParameters.Header.Buffer, pbeParameters.Trailer.DecodedValue, password);

            PacketReader certificateInfo = new PacketReader();
            certificateInfo.Decoder.Identifier = Resources.GetString(1631143500, null, 7);
            certificateInfo.Window.Inner = encryptedCertificates;

            ListSerializer contents = new ListSerializer();
            contents.AddChild(keyInfo);
            contents.AddChild(certificateInfo);

            StreamSerializer macData = new StreamSerializer();
            macData.Reader.Algorithm.Reader.Identifier = ExceptionFormatter.GetString(1743225513, keySize, 0, keySize);
            macData.Reader.Algorithm.Writer.SetFinished(false);
            // A separate 20-byte salt for the keyed hash, independent of the encryption salt.
            byte[] macSalt = new byte[20];
            RandomSource.Fill(macSalt);
            macData.Writer.Buffer = macSalt;
            // The hash covers the serialized contents holding both the key part and the
            // certificate part, so it must run after both are complete.
            macData.Reader.Digest.Buffer = ComputeKeyedHash(contents.GetBytes(), macSalt, password);
            macData.BitBuffer.SetFinished(false);

            BlockTransform envelope = new BlockTransform();
            ((IntegerSegment) envelope.Reader).DecodedValue = 3;
            envelope.Writer.Decoder.Identifier = FormatTable.GetString(typeof (Platform.Token), 732809667, 2, '\u00AD');
            // Serializes contents again for the envelope body; contents is not changed after the
            // hash, so both serializations see the same two parts.
            envelope.Writer.Window.Inner = new KeyBlobWriter(contents.GetBytes());
            envelope.Buffer2 = macData;
            return envelope.GetBytes();
        }
    }
}
