/*
 * Builds a password-protected key-and-certificate bundle as a byte array. ExportPrivateKey picks
 * RSA or DSA, generates a key pair of the requested size, and wraps the private key with a salted,
 * 2000-iteration password transform. It then places the key, with an ID and a random name, in one
 * bag. The signed certificate from BuildSignedMessage and any chain certificates go in a second
 * bag, which is encrypted under a fresh salt. A keyed hash over both bags is computed, and
 * everything is wrapped with version 3. ToDsaBlob only supplies the DSA form of the key blob.
 */
namespace Hashing {
    internal sealed partial class CryptoHelper {
        /// <summary>
        /// Packs G, P and Q into the domain record and X into its own encoded field, with a header
        /// value of 0 and the validator marked final.
        /// </summary>
        private static SessionRecord ToDsaBlob(System.Security.Cryptography.DSAParameters parameters) {
            StreamDecoder2 domain = new StreamDecoder2();
            domain.Footer.buffer = AppendNullTerminator(parameters.G);
            domain.Header.buffer = AppendNullTerminator(parameters.P);
            domain.Body.buffer = AppendNullTerminator(parameters.Q);
            ResetTable privateKey = new ResetTable();
            privateKey.buffer = AppendNullTerminator(parameters.X);
            SessionRecord record = new SessionRecord();
            record.Header.Value = 0;
            record.Body.Core.Text = NativeHandle.DecodeString(1883256162, null, 3);
            record.Body.Fallback = domain;
            record.Footer.buffer = privateKey.GetBytes();
            record.Validator.Final = true;
            return record;
        }
        public static byte[] ExportPrivateKey(string subject, int serial, string password, int validity, CryptoRecord certificate, ProfileStore store, ItemList extensions, int keySize, string algorithm) {
            object keyParameters = null, keyBlob = null;
            // The default key type stands unless the certificate's algorithm or the store's region
            // matches a decoded constant. A type matching neither branch below leaves
            // keyParameters and keyBlob null.
            string keyType = ByteStringFactory.GetText(null, 5, null, 755724134);
            if (certificate != null && certificate.GetAlgorithm() == StringTable.DecodeString(0, algorithm, 730696657))
                keyType = NativeHandle.DecodeString(1883256161, null, 0);
            else if (store != null && store.GetRegion() == StringTable.DecodeString(3, password, 730696658))
                keyType = NativeHandle.DecodeString(1883256165, null, 4);
            if (keyType == ByteStringFactory.GetText(null, 4, null, 755724135)) {
                PkcsRsaProvider rsa = new PkcsRsaProvider();
                rsa.KeySize = keySize;
                // Passing true asks for the private parameters, which the shrouded key and the
                // certificate signing both need.
                System.Security.Cryptography.RSAParameters rsaParameters = rsa.ExportParameters(true);
                keyBlob = ConvertRsaParameters(rsaParameters);
                keyParameters = rsaParameters;
            } else if (keyType == NativeHandle.DecodeString(1883256166, null, 7)) {
                DsaAlgorithmHolder dsa = new DsaAlgorithmHolder();
                dsa.KeySize = keySize;
                System.Security.Cryptography.DSAParameters dsaParameters = dsa.GetParameters(true);
                keyBlob = ToDsaBlob(dsaParameters);
                keyParameters = dsaParameters;
            }
            RecordDecoder pbeParameters = new RecordDecoder();
            // The 8-byte salt and the iteration count of 2000 sit on the shared pbeParameters
            // object that the shrouded key's algorithm entry points to.
            byte[] salt = (byte[])RandomSource.CreateBuffer(8);
            RandomSource.Fill(salt);
            pbeParameters.PrimaryReader.buffer = salt;
            pbeParameters.SecondaryReader.Value = 2000;
            ColumnFormatter shroudedKey = new ColumnFormatter();
            shroudedKey.Algorithm.Core.Text = NativeHandle.DecodeString(1883254813, null, 7);
            ((ControlHelper)shroudedKey.Algorithm).Fallback = pbeParameters;
            // The key blob is encoded, then transformed with the password and the salt and count
            // just stored, so a reader can take both back from the algorithm entry.
            shroudedKey.EncryptedKey.buffer = DecryptBlock(((SessionRecord)keyBlob).GetBytes(), NativeHandle.DecodeString(1883254808, null, 2), pbeParameters.PrimaryReader.buffer, pbeParameters.SecondaryReader.Value, password);
            NestedRecord keyId = new NestedRecord();
            ((TextSegment)keyId.Lookup).Text = ExceptionText.GetText(typeof(NodeListBase), 15L, 2089787940, 8);
            BinarySegment keyIdValue = new BinarySegment();
            // This key ID object is also passed to ConfigureRequest for the main certificate,
            // which links that certificate to this key. Chain certificates get null instead.
            keyIdValue.buffer = Transcoder.ToBytes32(16777216);
            keyId.Cache.AddChild(keyIdValue);
            NestedRecord friendlyName = new NestedRecord();
            ((TextSegment)friendlyName.Lookup).Text = CbcCipher.DecodeString(1, 'É', 1103846393);
            string friendlyNameText = CbcCipher.DecodeString(2, '\u000B', 1103844206);
            System.Random random = new System.Random();
            // Each pass appends one digit from random.Next(0, 9), which is 0 to 8 because the
            // upper bound is exclusive. Eighteen passes add 18 digits to the decoded prefix.
            for (int i = 0; i < 18; i++)
                friendlyNameText = friendlyNameText + random.Next(0, 9);
            StreamDecoder3 friendlyNameValue = new StreamDecoder3();
            friendlyNameValue.SetLimit(30);
            friendlyNameValue.buffer = Transcoder.LoadEncrypted(friendlyNameText, ErrorMessages.GetText(null, 1655472453, 1));
            friendlyName.Cache.AddChild(friendlyNameValue);
            AsnStructure keyBag = new AsnStructure();
            ((TextSegment)keyBag.BagId).Text = StringTable.DecodeString(4, null, 730695805);
            keyBag.BagValue.Content = shroudedKey;
            keyBag.Attributes.AddChild(keyId);
            keyBag.Attributes.AddChild(friendlyName);
            AsnWriterSet keyBags = new AsnWriterSet();
            keyBags.AddChild(keyBag);
            ReceiveBuffer2 keyData = new ReceiveBuffer2();
            // The key bags are serialized here, before the salt array below is refilled. keyData
            // therefore keeps the first salt even though pbeParameters is reused.
            keyData.buffer = keyBags.GetBytes();
            ContentReader keyContent = new ContentReader();
            ((TextSegment)keyContent.Cursor).Text = ArgumentHelper.GetText(null, 0, 1027068302);
            keyContent.Decoder.Content = keyData;
            // keyParameters carries the RSA or DSA parameters from above, so the certificate is
            // built for the key just generated.
            StreamDecoder3 certificateBag = BuildSignedMessage(keyParameters, subject, serial, validity, certificate, extensions, algorithm);
            DefaultBuffer certificateData = new DefaultBuffer();
            certificateData.buffer = ((PageSerializer)certificateBag).GetBytes();
            AsnWriterSet certificateBags = new AsnWriterSet();
            ConfigureRequest(certificateBags, keyId, certificateData);
            if (certificate != null) {
                // Each chain entry is added in array order as its own certificate bag without a
                // key ID.
                CryptoRecord[] chain = (CryptoRecord[])certificate.GetItems();
                for (int i = 0; i < chain.Length; i++) {
                    DefaultBuffer chainData = new DefaultBuffer();
                    chainData.buffer = chain[i].ReadLineBreakText();
                    ConfigureRequest(certificateBags, null, chainData);
                }
            }
            // The same salt array is refilled in place, so the certificate bag is encrypted with a
            // different salt than the key. pbeParameters is reused with the same 2000 iterations.
            RandomSource.Fill(salt);
            pbeParameters.PrimaryReader.buffer = salt;
            PacketCodec encryptedData = new PacketCodec();
            encryptedData.Reader.Value = 0;
            ((TextSegment)encryptedData.Writer.Head).Text = ArgumentHelper.GetText(null, 0, 1027068302);
            encryptedData.Writer.Tail.Core.Text = CbcCipher.DecodeString(6, 'o', 1103846374);
            ((ControlHelper)encryptedData.Writer.Tail).Fallback = pbeParameters;
            encryptedData.Writer.Reader.buffer = DecryptBlock(certificateBags.GetBytes(), CbcCipher.DecodeString(5, '\u001A', 1103846373), pbeParameters.PrimaryReader.buffer, pbeParameters.SecondaryReader.Value, password);
            ContentReader certificateContent = new ContentReader();
            ((TextSegment)certificateContent.Cursor).Text = CbcCipher.DecodeString(7, 'Ô', 1103844923);
            certificateContent.Decoder.Content = encryptedData;
            AsnPrivateKeySet contents = new AsnPrivateKeySet();
            contents.AddChild(keyContent);
            contents.AddChild(certificateContent);
            // The keyed hash uses its own 20-byte random salt rather than either encryption salt.
            PrivateKeyContainer macData = new PrivateKeyContainer();
            macData.Mac.Algorithm.Core.Text = StringTable.DecodeString(8, null, 730695705);
            macData.Mac.Algorithm.Fallback.SetFinal(false);
            byte[] macSalt = new byte[20];
            RandomSource.Fill(macSalt);
            macData.Salt.buffer = macSalt;
            // The hash is computed over the serialized contents, and the same bytes are serialized
            // again for the bundle. Changing contents between the two calls would make the hash
            // not match.
            macData.Mac.Digest.buffer = ComputeKeyedHash(contents.GetBytes(), macSalt, password);
            macData.Iterations.SetFinal(false);
            RowCollector bundle = new RowCollector();
            // The outer wrapper is stamped with version 3 and carries the contents as raw bytes
            // along with the hash data.
            bundle.primaryWriter.Value = 3;
            ((TextSegment)bundle.secondaryWriter.Cursor).Text = ArgumentHelper.GetText(null, 7, 1027068297);
            bundle.secondaryWriter.Decoder.Content = new BinarySegment(contents.GetBytes());
            bundle.filter = macData;
            return (byte[])bundle.GetBytes();
        }
    }
}
