/*
 * Parses a PKCS#12-style container whose authenticated safe holds items that are either plain or
 * password-encrypted bag sequences. ParseSafeContents walks those items, DecryptBag and
 * DecryptContent undo PBES2 or legacy PKCS#12 encryption, and ParseBags fills parallel lists for
 * certificates and for shrouded keys. The first certificate becomes PrimaryCertificate, and
 * GetPrivateKey links a certificate to its key through matching attribute values. Every decryption
 * reads the shared storePassword.
 */
using System;
using System.Security.Cryptography;

namespace App.Networking
{
    sealed class SafeContents
    {
        /// <summary>
        /// Certificates, LocalKeyIds and CertFriendlyNames each gain one item per certificate bag,
        /// so one index addresses the same certificate in all three.
        /// </summary>
        public DataBuffer Certificates;
        public DataBuffer LocalKeyIds;
        //FRIENDLY NAME
        public DataBuffer CertFriendlyNames;
        //PRIVATE KEY
        public DataBuffer PrivateKeys;

        //LocalKeyId
        public DataBuffer KeyFriendlyNames;
        /// <summary>
        /// PrivateKeys, KeyFriendlyNames and KeyLocalIds stay aligned per key bag in the same way,
        /// which GetPrivateKey relies on.
        /// </summary>
        public DataBuffer KeyLocalIds;

        public Byte[] RawData;
        public CertificateHolder PrimaryCertificate;
        public KeyStore PrivateKey;

        private string storePassword;

        /// <summary>
        /// keyState.T holds the algorithm OID of the key most recently handled by
        /// DecryptPrivateKey, overwritten for each key.
        /// </summary>
        private fA.EdKeyState keyState;

        public SafeContents()
        {
            keyState = new fA.EdKeyState();
            Certificates = new DataBuffer();
            LocalKeyIds = new DataBuffer();
            CertFriendlyNames = new DataBuffer();
            PrivateKeys = new DataBuffer();
            KeyFriendlyNames = new DataBuffer();
            KeyLocalIds = new DataBuffer();
            RawData = SecurityProvider.EmptyBytes;
            PrimaryCertificate = null;
            PrivateKey = null;
            storePassword = "";
            keyState.T = "";
        }

        public void ParseSafeContents(byte[]  _src, string password)
        {
            // Null or empty input returns without touching any field, leaving PrimaryCertificate
            // null.
            if (_src == null || _src.Length == 0) return;

            if (!ByteUtil.JW(_src)) _src = ByteUtil.W(1, _src);

            storePassword = password;
            Asn1Value contentInfo = new ContentInfoParser();
            (contentInfo as ContentInfoParser).DecodeComplete(_src);

            Asn1Value authSafe = new Asn1Sequence();
            // The authenticated safe is decoded only when the outer content is an octet string;
            // otherwise authSafe is used as newly constructed.
            if ((contentInfo as ContentInfoParser).ahj.G.t is OctetContent) (authSafe as Asn1Sequence).DecodeComplete(((OctetContent)(object)(contentInfo as ContentInfoParser).ahj.G.t).content);

            for (int i = 0; i < (authSafe as Asn1Sequence).ChildCount(); i++)
            {
                Asn1Value item = (authSafe as Asn1Sequence).GetChild(i);

                if ((item as Pkcs7Document).G.t is OctetContent)
                {
                    ParseBags(((item as Pkcs7Document).G.t as OctetContent).content);
                }
                else if ((item as Pkcs7Document).G.t is EncryptedContent)
                {
                    Asn1Value encrypted = ((EncryptedContent)(object)(item as Pkcs7Document).G.t);
                    // The algorithm OID chooses between PBES2 and the legacy PKCS#12 schemes; the
                    // d.V parameters are passed on for DecryptContent to parse.
                    string algorithmOid = (encrypted as EncryptedContent).t.d.t.s;
                    byte[] decrypted = DecryptBag((encrypted as EncryptedContent).t.b.content, algorithmOid, (encrypted as EncryptedContent).t.d.V);
                    ParseBags(decrypted);
                }
            }

            // RawData holds the input after any ByteUtil.W conversion, not necessarily the
            // caller's bytes.
            RawData = _src;
            PrimaryCertificate = Certificates.Q() == 0 ? null : new CertificateHolder((CertificateData)Certificates.m(0));
            // A container with no certificate bag fails here even if it holds keys.
            if (PrimaryCertificate == null) throw new CryptoException("error");

            // Walks the certificates in bag order and keeps only the first whose key id resolves
            // through GetPrivateKey to a value for which ByteUtil.JQ is false. PrivateKey stays
            // null when none does.
            for (int i = 0; i < LocalKeyIds.Q(); i++)
            {
                if (!ByteUtil.JQ(GetPrivateKey((string)LocalKeyIds.m(i))))
                {
                    PrivateKey = new KeyStore();
                    KeyUtils.HN(PrivateKey, GetPrivateKey((string)LocalKeyIds.m(i)));
                    return;
                }
            }
        }

        private void ParseBags(byte[] data)
        {
            SetValue bags = new BagSequenceReader();
            bags.DecodeComplete(data);

            for (int i = 0; i < bags.ChildCount(); i++)
            {
                SafeBagElement bag = (SafeBagElement)bags.GetChild(i);

                // Bags are told apart by the decoded type of d.t: PbeParameters is handled as a
                // certificate bag and EncryptedKeyInfo as a shrouded key bag, and other types are
                // ignored.
                if (bag.d.t is PbeParameters)
                {
                    PbeParameters certBag = (PbeParameters)bag.d.t;
                    // Only certificate bags of the 1.2.840.113549.1.9.22.1 (X.509) type are
                    // decoded; others add nothing to any list.
                    if (certBag.b.s.Equals("1.2.840.113549.1.9.22.1"))
                    {
                        CertificateData certificate = new CertificateData();
                        certificate.DecodeComplete(((OctetStringValue)certBag.U.t).content);
                        // A missing attribute still adds an empty string, which keeps the three
                        // lists aligned.
                        LocalKeyIds.Add(GetAttributeValue(bag.x.children, "1.2.840.113549.1.9.21"));
                        CertFriendlyNames.Add(GetAttributeValue(bag.x.children, "1.2.840.113549.1.9.20"));
                        Certificates.Add(certificate);
                    }
                }
                else if (bag.d.t is EncryptedKeyInfo)
                {
                    // The .21 value goes into KeyFriendlyNames here, the same attribute that
                    // certificates store in LocalKeyIds, so GetPrivateKey can match the two.
                    KeyFriendlyNames.Add(GetAttributeValue(bag.x.children, "1.2.840.113549.1.9.21"));
                    KeyLocalIds.Add(GetAttributeValue(bag.x.children, "1.2.840.113549.1.9.20"));
                    // ByteUtil.P labels the decrypted key bytes "PRIVATE KEY", and ByteUtil.Je
                    // turns them into the stored string.
                    PrivateKeys.Add(ByteUtil.Je(ByteUtil.P(DecryptPrivateKey((EncryptedKeyInfo)bag.d.t), "PRIVATE KEY")));
                }
            }
        }

        private string GetAttributeValue(DataBuffer attributes, string oid)
        {
            // Only the first value of an attribute with a matching OID is checked; if its tag is
            // not the expected one, the search goes on to later attributes and finally returns "".
            for (int i = 0; i < attributes.Q(); i++)
            {
                BagAttribute attribute = (BagAttribute)attributes.m(i);
                if (!attribute.d.s.Equals(oid)) continue;

                Asn1Value value = attribute.x.GetChild(0);
                byte[] bytes = value.content;

                // For .21 only an OCTET STRING (tag 4) is accepted, and its bytes are rendered
                // with ByteUtil.p.
                if (oid.Equals("1.2.840.113549.1.9.21") && value.Tag == 4)
                    return "" + ByteUtil.p(bytes, 0, bytes.Length);

                // For .20 only a BMPString (tag 30) is accepted. It is decoded as UTF-16BE and
                // trailing NUL characters are stripped, so "Key\0\0" becomes "Key".
                if (oid.Equals("1.2.840.113549.1.9.20") && value.Tag == 30)
                {
                    string name = ByteUtil.JA(bytes, "UTF-16BE");
                    while (name.Length > 0 && name[name.Length - 1] == 0)
                        name = ByteUtil.X(name, 0, name.Length - 1);
                    return name;
                }
            }
            return "";
        }

        /// <summary>
        /// An empty PKCS#12 password may have been applied either as no bytes or as a lone NUL.
        /// When decrypting with "" or "\0" fails or is not valid BER, the other form is tried once and used
        /// only if it gives valid BER. Its errors are ignored, and storePassword is always
        /// restored.
        /// </summary>
        private byte[] DecryptBag(byte[] s, string algorithmOid, Asn1Value o)
        {
            byte[] result = null;
            Exception firstError = null;
            bool emptyPassword = storePassword.Equals("") || storePassword.Equals("\0");
            try
            {
                result = DecryptContent(s, algorithmOid, o);
            }
            catch (Exception ex)
            {
                // With a non-empty password, the first error is rethrown unchanged; only the two
                // empty forms get a second try.
                if (!emptyPassword) throw;
                firstError = ex;
            }
            // A first attempt that did not throw but produced bytes that are not valid BER also
            // triggers the retry. If the retry fails too, the first error is the one thrown below.
            if (emptyPassword && (firstError != null || !BerCodec.IsValidBer(result)))
            {
                Object originalPassword = storePassword;
                try
                {
                    storePassword = (storePassword.Equals("")) ? ("\0") : ("");
                    byte[] v = DecryptContent(s, algorithmOid, o);
                    if (BerCodec.IsValidBer(v))
                    {
                        result = v;
                        firstError = null;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    storePassword = originalPassword as string;
                }
            }
            if (firstError != null) throw firstError;
            return result;
        }

        private byte[] DecryptContent(byte[] s, string algorithmOid, Asn1Value o)
        {
            // PBES2: segment 0 of the parameters holds the key-derivation values (salt, iteration
            // count, then the PRF OID), and segment 1 holds the cipher OID followed by its IV.
            if (algorithmOid.Equals("1.2.840.113549.1.5.13"))
            {
                BerCodec parameters = new BerCodec(o.content);
                BerCodec kdf = parameters.OpenSegment(0).OpenSegment(1);
                byte[] salt = kdf.ReadContent() as byte[];
                int iterations = kdf.ReadInteger();
                string hashOid = kdf.OpenNested().ReadObjectIdentifierText();
                BerCodec scheme = parameters.OpenSegment(1);
                string cipherOid = scheme.ReadObjectIdentifierText();
                byte[] iv = scheme.ReadContent() as byte[];

                string hashName;
                // Only HMAC-SHA256 is accepted as the PRF; any other OID fails with error 271.
                if (hashOid.Equals("1.2.840.113549.2.9"))
                    hashName = "hmacsha256";
                else
                    throw new CryptoException(271, "Cannot open certificate store: The specified hash algorithm is not supported for PBES2, oid=" + hashOid);

                string cipherName;
                // Only AES-256-CBC, AES-128-CBC and DES-EDE3-CBC are mapped. The chosen name goes
                // to KeyUtils.y together with storePassword, salt, hash name, iterations and IV.
                if (cipherOid.Equals("2.16.840.1.101.3.4.1.42"))
                    cipherName = "AES-256-CBC";
                else if (cipherOid.Equals("2.16.840.1.101.3.4.1.2"))
                    cipherName = "AES-128-CBC";
                else if (cipherOid.Equals("1.2.840.113549.3.7"))
                    cipherName = "DES-EDE3-CBC";
                else
                    throw new CryptoException(271, "Cannot open certificate store: The specified encryption algorithm is not supported for PBES2, oid=" + cipherOid);

                return KeyUtils.y(s, storePassword, cipherName, salt, false, hashName, iterations, iv);
            }
            else
            {
                // The legacy PKCS#12 OIDs map to a key size in bits. An unknown OID leaves 0 and
                // ends up returning an empty array.
                int keyBits = 0;
                if (algorithmOid.Equals("1.2.840.113549.1.12.1.1"))
                    keyBits = 128;
                else if (algorithmOid.Equals("1.2.840.113549.1.12.1.2"))
                    keyBits = 40;
                else if (algorithmOid.Equals("1.2.840.113549.1.12.1.3"))
                    keyBits = 192;
                else if (algorithmOid.Equals("1.2.840.113549.1.12.1.4"))
                    keyBits = 128;
                else if (algorithmOid.Equals("1.2.840.113549.1.12.1.5"))
                    keyBits = 128;
                else if (algorithmOid.Equals("1.2.840.113549.1.12.1.6"))
                    keyBits = 40;

                object encodedParameters = o.GetValueBytes();
                Asn1Value pbeParameters = new PbeParameterReader();
                (pbeParameters as PbeParameterReader).DecodeComplete(encodedParameters as byte[]);

                Pbkdf2KeyDerivation keyDerivation = new Pbkdf2KeyDerivation();
                keyDerivation.SetSalt(((PbeParameterReader)pbeParameters).F.content);
                // The salt comes from the parameters and the digest is fixed to SHA1; b.t is the
                // first argument to both derivations.
                keyDerivation.SetHashName("SHA1");
                keyDerivation.SetPassword(storePassword);

                try
                {
                    // The key length is keyBits / 8: for example 192 / 8 = 24 bytes for .3, or 40
                    // / 8 = 5 bytes for .6. The IV is requested as 8 bytes.
                    Object key = keyDerivation.DeriveSegmentOne(((PbeParameterReader)pbeParameters).b.t, keyBits / 8);
                    Object iv = keyDerivation.DeriveSegmentTwo(((PbeParameterReader)pbeParameters).b.t, 8);
                    Object decryptor = null;
                    if (algorithmOid.Equals("1.2.840.113549.1.12.1.1") || algorithmOid.Equals("1.2.840.113549.1.12.1.2"))
                    {
                        // .1 and .2 go through LegacyCipher.Q with the key alone; the derived IV
                        // is not used.
                        return LegacyCipher.Q(s, key as byte[]);
                    }
                    else if (algorithmOid.Equals("1.2.840.113549.1.12.1.3") || algorithmOid.Equals("1.2.840.113549.1.12.1.4"))
                    {
                        object cipher = CryptoHelpers.CreateSymmetricAlgorithm("3des");
                        CryptoHelpers.SetPaddingMode(cipher as SymmetricAlgorithm, PaddingMode.PKCS7);
                        CryptoHelpers.SetCipherMode(cipher as SymmetricAlgorithm, CipherMode.CBC);

                        decryptor = ((SymmetricAlgorithm)cipher).CreateDecryptor(key as byte[], iv as byte[]);
                        return (decryptor as ICryptoTransform).TransformFinalBlock(s, 0, s.Length);
                    }
                    else if (algorithmOid.Equals("1.2.840.113549.1.12.1.5") || algorithmOid.Equals("1.2.840.113549.1.12.1.6"))
                    {
                        object cipher = CryptoHelpers.CreateSymmetricAlgorithm("rc2");
                        CryptoHelpers.SetPaddingMode(cipher as SymmetricAlgorithm, PaddingMode.PKCS7);
                        CryptoHelpers.SetCipherMode(cipher as SymmetricAlgorithm, CipherMode.CBC);
                        // RC2 gets its key size set to keyBits (128 or 40) before the decryptor is
                        // created.
                        CryptoHelpers.SetSymmetricKeySize(cipher as SymmetricAlgorithm, keyBits);

                        decryptor = ((SymmetricAlgorithm)cipher).CreateDecryptor(key as byte[], iv as byte[]);
                        return (decryptor as ICryptoTransform).TransformFinalBlock(s, 0, s.Length);
                    }

                    return SecurityProvider.EmptyBytes;
                }
                catch (Exception ex)
                {
                    // Any failure, including bad PKCS7 padding from a wrong key, is reported as a
                    // wrong password with error 271. For an empty password, DecryptBag's retry
                    // then catches it.
                    throw new CryptoException(ex, 271, "Cannot open certificate store: The specified password is not correct.");
                }
            }
        }

        public string GetPrivateKey(string b)
        {
            // The first KeyFriendlyNames entry equal to b wins and the key at the same index is
            // returned, or "" when none matches.
            for (int i = 0; i < KeyFriendlyNames.Q(); i++)
            {
                if (((string)KeyFriendlyNames.m(i)).Equals(b)) return this.PrivateKeys.m(i) as string;
            }

            return "";
        }

        private byte[] DecryptPrivateKey(EncryptedKeyInfo d)
        {
            Object b = null;
            // Key bags use the same password handling as encrypted safe contents, including the
            // empty-password retry.
            if (d != null) b = DecryptBag(d.J.content, d.b.t.s, d.b.V);

            Asn1Value keyInfo = new PrivateKeyInfo2();
            try
            {
                (keyInfo as PrivateKeyInfo2).DecodeComplete((byte[])b);
            }
            catch (Exception)
            {
                // Plaintext that cannot be decoded as the key structure is reported as error 500.
                throw new CryptoException(500, "Private key could not be parsed.");
            }

            keyState.T = (keyInfo as PrivateKeyInfo2).c.t.s;

            // RSA keys are rebuilt with version 0 and only the algorithm OID carried over;
            // ByteUtil.r is applied to the ahm content and to the final encoding.
            if (keyState.T.Equals("1.2.840.113549.1.1.1"))
            {
                Object n = ByteUtil.r((keyInfo as PrivateKeyInfo2).ahm.content);
                keyInfo = new PrivateKeyInfo2();
                (keyInfo as PrivateKeyInfo2).O.t = 0;
                (keyInfo as PrivateKeyInfo2).c.t.s = keyState.T;
                (keyInfo as PrivateKeyInfo2).ahm.content = n as byte[];
                return ByteUtil.r((keyInfo as PrivateKeyInfo2).GetValueBytes());
            }
            else if (keyState.T.Equals("1.2.840.10040.4.1"))
            {
                // DSA and EC keys copy the whole algorithm identifier c, keeping its parameters,
                // and use version 0.
                Object n1 = ByteUtil.r((keyInfo as PrivateKeyInfo2).ahm.content);
                Asn1Value n2 = new PrivateKeyInfo2();
                (n2 as PrivateKeyInfo2).O.t = 0;
                (n2 as PrivateKeyInfo2).c = (keyInfo as PrivateKeyInfo2).c;
                (n2 as PrivateKeyInfo2).ahm.content = n1 as byte[];
                return ByteUtil.r((n2 as PrivateKeyInfo2).GetValueBytes());
            }
            else if (keyState.T.Equals("1.2.840.10045.2.1"))
            {
                Object n1 = ByteUtil.r((keyInfo as PrivateKeyInfo2).ahm.content);
                Asn1Value n2 = new PrivateKeyInfo2();
                (n2 as PrivateKeyInfo2).O.t = 0;
                (n2 as PrivateKeyInfo2).c = (keyInfo as PrivateKeyInfo2).c;
                (n2 as PrivateKeyInfo2).ahm.content = n1 as byte[];
                return ByteUtil.r((n2 as PrivateKeyInfo2).GetValueBytes());
            }
            else if (keyState.T.Equals("1.3.101.112") || keyState.T.Equals("1.3.101.113"))
            {
                // Ed25519 and Ed448 keys use version 1, and the ahn field from the source key is
                // carried into the output.
                Object n = ByteUtil.r((keyInfo as PrivateKeyInfo2).ahm.content);
                Asn1Value n1 = new PrivateKeyInfo2();
                (n1 as PrivateKeyInfo2).O.t = 1;
                (n1 as PrivateKeyInfo2).c = (keyInfo as PrivateKeyInfo2).c;
                (n1 as PrivateKeyInfo2).ahm.content = n as byte[];

                // When ahn is absent it is rebuilt: the seed is read from the inner content,
                // CurveKeyPair derives the public key, and that key is encoded under tag 0x81.
                if ((keyInfo as PrivateKeyInfo2).ahn == null || (keyInfo as PrivateKeyInfo2).ahn.Length == 0)
                {
                    CurveKeyPair n2 = new CurveKeyPair();
                    n2.SetCurveByOid((keyInfo as PrivateKeyInfo2).c.t.s);

                    BerCodec p = new BerCodec(n as byte[]);
                    n2.PrivateSeed = p.ReadContent();
                    n2.EnsurePublicKey();
                    Object ax = new BerCodec();
                    (ax as BerCodec).WriteBytesAs(n2.PublicKey, 0x81);
                    (keyInfo as PrivateKeyInfo2).ahn = (ax as BerCodec).GetEncodedBytes();
                }

                (n1 as PrivateKeyInfo2).ahn = (keyInfo as PrivateKeyInfo2).ahn;
                return ByteUtil.r((n1 as PrivateKeyInfo2).GetValueBytes());
            }
            return null;
        }

    }
}
