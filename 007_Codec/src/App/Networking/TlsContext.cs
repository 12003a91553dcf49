/*
 * Holds the per-connection TLS handshake and record state, and performs the version-dependent
 * cryptography built on it. The handshake fills the version, randoms, certificates, secrets and
 * transcript. IsServer then decides which direction each key lands in and which Finished label is
 * chosen. HashIndex, set by UpdateHashAlgorithm, selects the digest for transcript hashes, the PRF
 * and non-TLS 1.3 signing. The RSA, DSA and curve parameters are rebuilt from a Certificate on
 * each call, unless SetRsaParameters has supplied an RSA override. A single 512-bit temporary RSA
 * key is shared by every instance in the process.
 */
using System;
using System.Security.Cryptography;
using App.Networking;

namespace App.Networking
{
    /// <summary>
    /// The security parameters for a TLS connection.
    /// </summary>
    internal sealed class TlsContext
    {
        /// <summary>
        /// Process-wide temporary RSA key, exported with its private parts. It is filled once by
        /// GetOrCreateRsaParameters and then returned by every later call.
        /// </summary>
        private static RSAParameters tempRsaParameters;

        private static object tempRsaSync = new object();

        /// <summary>
        /// Set only after tempRsaParameters is written, so readers outside the lock can skip
        /// locking once it is true.
        /// </summary>
        private static bool tempRsaCreated = false;

        public bool IsServer = true;

        public bool IsResumed = false;

        public short ProtocolVersion;

        public short CompressionMethod;

        public byte[] ClientRandom;

        public byte[] ServerRandom;

        public byte[] SessionId;

        public byte[] MasterSecret;

        public Certificate LocalCertificate = null;

        /// <summary>
        /// 0 selects MD5SHA1, 1 selects SHA256 and 2 selects SHA384 in ComputeHandshakeHash,
        /// SignData and the PRF choice. It stays 0 until UpdateHashAlgorithm or CopyFrom changes
        /// it.
        /// </summary>
        public int HashIndex = 0;

        public Certificate PeerCertificate = null;

        /// <summary>
        /// RSA override returned by GetRsaPublicParameters in place of the certificate key, but
        /// only while rsaParametersSet.Flag is true.
        /// </summary>
        private RSAParameters rsaParameters;

        public KeyAgreement KeyExchange;

        public RecordCipherState ReadCipher = new RecordCipherState();

        public RecordCipherState WriteCipher = new RecordCipherState();

        public byte[] ClientWriteKey;

        public byte[] ServerWriteKey;

        public byte[] ClientWriteIv;

        public byte[] ServerWriteIv;

        public byte[] ClientMacSecret;

        public byte[] ServerMacSecret;

        public int ServerSignatureScheme;

        public byte[] PreMasterSecret;

        public int ClientSignatureScheme;

        public bool UseExtendedMasterSecret;

        public int RecordSequence;

        public byte[] HandshakeMessages;

        private KeyBase.StateBox rsaParametersSet = new KeyBase.StateBox();

        public TlsContext()
        {
            // Starts cleared so GetRsaPublicParameters reads the certificate until
            // SetRsaParameters is called.
            rsaParametersSet.Flag = false;
        }

        public bool IsSsl3()
        {
            // Versions are compared as the whole 16-bit wire value: 768 is 0x0300, and each later
            // version adds one.
            return ProtocolVersion == 768;
        }

        public bool IsTls10OrLater()
        {
            return ProtocolVersion >= 769;
        }

        public bool IsTls11OrLater()
        {
            return ProtocolVersion >= 770;
        }

        public bool IsTls12()
        {
            return ProtocolVersion == 771;
        }

        public bool IsTls13()
        {
            return IsTls13Version(ProtocolVersion);
        }

        public CipherEngine GetState(bool d)
        {
            // True selects the sending direction's cipher and false the receiving one.
            return d ? WriteCipher.Cipher : ReadCipher.Cipher;
        }

        public bool IsWriteTls10OrLater()
        {
            return WriteCipher.IsActive();
        }

        public bool IsReadTls10OrLater()
        {
            return ReadCipher.IsActive();
        }

        public void SetRsaParameters(RSAParameters d)
        {
            // After this call, GetRsaPublicParameters returns d for any RSA certificate, including
            // the one used by WriteEncryptedKey and VerifySignature.
            rsaParameters = d;
            rsaParametersSet.Flag = true;
        }

        public int GetKeyLength()
        {
            // The order of precedence is an explicit key exchange, then the fixed 512 whenever
            // CanUseRsaKey is true, then the modulus of a certificate key.
            if (KeyExchange != null)
            {
                return KeyExchange.GetKeyBits();
            }
            if (CanUseRsaKey())
            {
                return 512;
            }
            try
            {
                // A server reads LocalCertificate's public key and a client reads
                // PeerCertificate's private key. Any exception, such as a null or non-RSA
                // certificate, falls through to return 0.
                RSAParameters d = ((!IsServer) ? GetRsaPrivateParameters(PeerCertificate) : GetRsaPublicParameters(LocalCertificate));
                return new BigNumber(1, d.Modulus).b();
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public void SetWriteKeys(byte[] d, byte[] e)
        {
            // d and e belong to the server's sending direction. A server encrypts with them, while
            // a client decrypts with them.
            if (IsServer)
            {
                WriteCipher.InitializeCipher(d, e);
            }
            else
            {
                ReadCipher.InitializeCipher(d, e);
            }
        }

        public void SetReadKeys(byte[] d, byte[] e)
        {
            // This mirrors SetWriteKeys: a server decrypts with d and e, while a client encrypts
            // with them.
            if (IsServer)
            {
                ReadCipher.InitializeCipher(d, e);
            }
            else
            {
                WriteCipher.InitializeCipher(d, e);
            }
        }

        public void SetMacKeys(byte[] d, byte[] e)
        {
            // d is the key for server-to-client records, so a server writes with it and a client
            // reads with it. e covers the opposite direction.
            if (IsServer)
            {
                ReadCipher.SetKey(e);
                WriteCipher.SetKey(d);
            }
            else
            {
                ReadCipher.SetKey(d);
                WriteCipher.SetKey(e);
            }
        }

        public void SetIvs(byte[] d, byte[] e)
        {
            // The IVs follow the same split as SetMacKeys: d is used for traffic the server sends
            // and e for traffic the client sends.
            if (IsServer)
            {
                ReadCipher.SetIv(e);
                WriteCipher.SetIv(d);
            }
            else
            {
                ReadCipher.SetIv(d);
                WriteCipher.SetIv(e);
            }
        }

        public static bool IsTls13Version(int d)
        {
            // 772 is 0x0304. It is static so a version can be tested before any context holds it.
            return d == 772;
        }

        public void UpdateHashAlgorithm()
        {
            // The result overwrites HashIndex, so call this after ProtocolVersion and the read
            // cipher are settled, and before any transcript hash, PRF or signature.
            HashIndex = ReadCipher.Cipher.D(ProtocolVersion);
        }

        public byte[] ComputeHandshakeHash(byte[] d)
        {
            byte[] array = null;
            // Any HashIndex other than 0, 1 or 2 throws instead of hashing.
            switch (HashIndex)
            {
                case 2:
                    array = CryptoHelpers.CreateHashAlgorithm("SHA384").ComputeHash(d);
                    break;
                case 1:
                    array = CryptoHelpers.CreateHashAlgorithm("SHA256").ComputeHash(d);
                    break;
                case 0:
                    array = CryptoHelpers.TryCreateHashAlgorithm("MD5SHA1").ComputeHash(d);
                    break;
                default:
                    throw new CryptoException(276, "Unsupported TLS version.");
            }
            return array;
        }

        /// <summary>
        /// Builds the signed content for a TLS 1.3 CertificateVerify: 64 bytes of 0x20, a context
        /// label, a zero byte and the transcript hash. The label is the client's when e matches
        /// IsServer and the server's otherwise. The scheme is ClientSignatureScheme when e is true
        /// and ServerSignatureScheme otherwise.
        /// </summary>
        public byte[] ComputeFinishedMessage(byte[] d, bool e)
        {
            byte[] array = ComputeHandshakeHash(d);
            ByteBuffer2 buffer = new ByteBuffer2();
            for (int i = 0; i < 64; i++)
            {
                buffer.AppendByte(32);
            }
            if (IsServer)
            {
                if (e)
                {
                    buffer.Append(TlsUtilities.ClientCertificateVerifyLabel);
                }
                else
                {
                    buffer.Append(TlsUtilities.ServerCertificateVerifyLabel);
                }
            }
            else if (e)
            {
                buffer.Append(TlsUtilities.ServerCertificateVerifyLabel);
            }
            else
            {
                buffer.Append(TlsUtilities.ClientCertificateVerifyLabel);
            }
            buffer.AppendByte(0);
            buffer.Append(array);
            int num = ((!e) ? ServerSignatureScheme : ClientSignatureScheme);
            // For the TLS 1.3 EdDSA codes (ed25519 is 2055, ed448 is 2056), the unhashed buffer is
            // returned because that algorithm signs the message itself. Every other scheme has its
            // content hashed once more with the scheme's digest.
            if (num == 2055 || num == 2056)
            {
                return buffer.ToArray();
            }
            string hashName = TlsUtilities.GetHashAlgorithmName(num);
            byte[] data = buffer.ToArray();
            return CryptoHelpers.CreateHashAlgorithm(hashName).ComputeHash(data);
        }

        /// <summary>
        /// When d is true, the peer's label is returned, so a server gets the client label. When d
        /// is false, the local side's own label is returned. SSL3 uses the tags and later versions
        /// use the Finished labels.
        /// </summary>
        public byte[] GetFinishedLabel(bool d)
        {
            byte[] array = null;
            if (d)
            {
                if (IsSsl3())
                {
                    array = ((!IsServer) ? TlsUtilities.ServerTag : TlsUtilities.ClientTag);
                }
                else
                {
                    array = (IsServer ? TlsUtilities.ClientFinishedLabel : TlsUtilities.ServerFinishedLabel);
                }
            }
            else if (IsSsl3())
            {
                array = ((!IsServer) ? TlsUtilities.ClientTag : TlsUtilities.ServerTag);
            }
            else
            {
                array = ((!IsServer) ? TlsUtilities.ClientFinishedLabel : TlsUtilities.ServerFinishedLabel);
            }
            return array;
        }

        public SessionTicket CreateRandomSeed()
        {
            // The client random is passed first, then the server random.
            return new SessionTicket(ClientRandom, ServerRandom);
        }

        /// <summary>
        /// Copies only the session-level fields, such as for resumption. Keys, cipher states,
        /// IsServer, KeyExchange and the signature schemes are left untouched. The arrays are
        /// shared by reference, so in-place changes to them show in both contexts.
        /// </summary>
        public void CopyFrom(TlsContext d)
        {
            SessionId = d.SessionId;
            CompressionMethod = d.CompressionMethod;
            IsResumed = d.IsResumed;
            ServerRandom = d.ServerRandom;
            rsaParameters = d.rsaParameters;
            rsaParametersSet.Flag = d.rsaParametersSet.Flag;
            PeerCertificate = d.PeerCertificate;
            LocalCertificate = d.LocalCertificate;
            ProtocolVersion = d.ProtocolVersion;
            MasterSecret = d.MasterSecret;
            ClientRandom = d.ClientRandom;
            HashIndex = d.HashIndex;
        }

        /// <summary>
        /// Returns false as soon as HK() on the read cipher is false. With a peer certificate, it
        /// returns true only when b() of its modulus exceeds 512. A CryptographicException while
        /// reading the key counts as true, and other exceptions propagate. With no peer
        /// certificate, it returns true.
        /// </summary>
        public bool CanUseRsaKey()
        {
            if (!ReadCipher.Cipher.HK())
            {
                return false;
            }
            if (PeerCertificate != null)
            {
                try
                {
                    RSAParameters d = GetRsaPrivateParameters(PeerCertificate);
                    return new BigNumber(1, d.Modulus).b() > 512;
                }
                catch (CryptographicException)
                {
                    return true;
                }
            }
            return true;
        }

        public static RSAParameters GetOrCreateRsaParameters()
        {
            // This is double-checked locking: the unlocked test avoids the lock after creation,
            // and the second test inside the lock keeps two racing threads from each generating a
            // key.
            if (!tempRsaCreated)
            {
                lock (tempRsaSync)
                {
                    if (!tempRsaCreated)
                    {
                        RSA rsa = (RSA)CryptoHelpers.CreateAsymmetricAlgorithm("RSA");
                        CryptoHelpers.SetAsymmetricKeySize(rsa, 512);
                        tempRsaParameters = rsa.ExportParameters(true);
                        tempRsaCreated = true;
                    }
                }
            }
            return tempRsaParameters;
        }

        public byte[] ComputePrf(byte[] d, byte[] e, byte[] f, int i)
        {
            byte[] array = f;
            // An empty e is skipped, so the PRF receives f alone instead of a fresh concatenated
            // copy. For example, with a 13-byte label in e and a 64-byte seed in f, a 77-byte
            // array is passed.
            if (e.Length > 0)
            {
                array = TlsUtilities.ConcatBytes(e, f);
            }
            return ComputePrfForVersion(d, array, i);
        }

        public byte[] ComputePrfForVersion(byte[] d, byte[] e, int f)
        {
            byte[] array;
            // SSL3 is checked before HashIndex, so it always takes its own function. Any HashIndex
            // other than 1 or 2, including 0, falls back to f.
            if (IsSsl3())
            {
                array = PrfFunctions.n(d, e, f);
            }
            else if (HashIndex == 1)
            {
                array = PrfFunctions.c(d, e, f);
            }
            else if (HashIndex == 2)
            {
                array = PrfFunctions.U(d, e, f);
            }
            else
            {
                array = PrfFunctions.f(d, e, f);
            }
            return array;
        }

        public void WriteEncryptedKey(byte[] d, PacketBuffer e)
        {
            Certificate certificate = LocalCertificate;
            // Only key type 1 (RSA) is supported. The payload is encrypted under the public
            // parameters, which may be the SetRsaParameters override.
            if (certificate.GetKeyType() == 1)
            {
                byte[] array = CryptoHelpers.EncryptPayload(GetRsaPublicParameters(certificate), d, false);
                int num = array.Length;
                // From TLS 1.0 on, the ciphertext gets a two-byte length prefix, while SSL3 writes
                // it bare. Because num equals the full length, the range starts at offset 0 and
                // covers the whole array.
                if (IsTls10OrLater())
                {
                    e.WriteUInt16(num);
                }
                e.WriteRange(array, array.Length - num, num);
                return;
            }
            throw new CryptoException(278, "Public Key Encryption only supported with RSA certificates");
        }

        public byte[] EncryptWithPublicKey(byte[] d)
        {
            Certificate certificate = PeerCertificate;
            if (certificate.GetKeyType() == 1)
            {
                // When CanUseRsaKey is true, the shared temporary key is used instead of the
                // certificate's own private key. The result of DecryptPayload loses a single
                // leading zero byte.
                RSAParameters parameters = ((!CanUseRsaKey()) ? GetRsaPrivateParameters(certificate) : GetOrCreateRsaParameters());
                return StripLeadingZero(CryptoHelpers.DecryptPayload(parameters, d, false));
            }
            throw new CryptoException(278, "Public Key Encryption only supported with RSA certificates");
        }

        public bool VerifySignature(byte[] d, byte[] e, string f)
        {
            // The PSS flag can only be true under TLS 1.3 with a ServerSignatureScheme of 2052 to
            // 2054.
            return VerifyWithCertificate(LocalCertificate, d, e, f, IsRsaPssScheme(ServerSignatureScheme));
        }

        public bool VerifyWithOptions(byte[] d, byte[] e, string f, bool i)
        {
            return VerifyWithCertificate(LocalCertificate, d, e, f, i);
        }

        private bool VerifyWithCertificate(Certificate d, byte[] e, byte[] f, string i, bool o)
        {
            // Key type 1 is verified as RSA, type 3 with a hash name, and type 4 without one.
            // Every other type goes to the DSA path, which throws unless the type is 2.
            switch (d.GetKeyType())
            {
                case 1:
                    return CryptoHelpers.VerifyWithParameters(GetRsaPublicParameters(d), f, e, i, o, i, -1);
                case 3:
                    return CryptoHelpers.VerifyPayload(GetCurveKey(d), f, e, i);
                case 4:
                    return CryptoHelpers.VerifyMessage(GetCurveKey(d), f, e, "");
                default:
                    return CryptoHelpers.VerifyPayload(GetDsaPublicParameters(d), f, e, i);
            }
        }

        public byte[] SignData(byte[] d)
        {
            Certificate certificate = PeerCertificate;
            // The signing key comes from PeerCertificate's private key info.
            switch (certificate.GetKeyType())
            {
                case 1:
                    {
                        string hashName = "MD5SHA1";
                        if (HashIndex == 1)
                        {
                            hashName = "SHA256";
                        }
                        if (HashIndex == 2)
                        {
                            hashName = "SHA384";
                        }
                        RSAParameters parameters = GetRsaPrivateParameters(certificate);
                        // Under TLS 1.3 the digest comes from ClientSignatureScheme, overriding
                        // the HashIndex choice made above.
                        if (IsTls13())
                        {
                            hashName = TlsUtilities.GetHashAlgorithmName(ClientSignatureScheme);
                        }
                        object signature = CryptoHelpers.SignPayloadWithFlag(parameters, d, hashName, IsRsaPssScheme(ClientSignatureScheme));
                        return signature as byte[];
                    }
                case 3:
                    {
                        string hashName = "MD5SHA1";
                        if (HashIndex == 1)
                        {
                            hashName = "SHA256";
                        }
                        if (HashIndex == 2)
                        {
                            hashName = "SHA384";
                        }
                        if (IsTls13())
                        {
                            hashName = TlsUtilities.GetHashAlgorithmName(ClientSignatureScheme);
                        }
                        return CryptoHelpers.SignWithParameters(GetCurveKey(certificate), d, hashName, false, null, 0, true);
                    }
                default:
                    {
                        // Under TLS 1.3, key type 4 signs the message directly. All other types
                        // are signed as DSA over SHA1.
                        if (IsTls13() && certificate.GetKeyType() == 4)
                        {
                            return CryptoHelpers.SignMessage(GetCurveKey(certificate), d, "");
                        }
                        byte[] signature = (byte[])CryptoHelpers.SignPayload(GetDsaPrivateParameters(certificate), d, "SHA1");
                        // The raw DSA signature is split into a 20-byte r and the remaining bytes
                        // as s, then DER-encoded as an integer pair. For example, a 40-byte
                        // signature gives bytes 0 to 19 as r and 20 to 39 as s.
                        byte[] array = new byte[20];
                        byte[] array2 = new byte[signature.Length - array.Length];
                        ArrayUtil.b(signature, 0, array, 0, array.Length);
                        ArrayUtil.b(signature, array.Length, array2, 0, array2.Length);
                        return CryptoHelpers.EncodeDerIntegerPair(array, array2);
                    }
            }
        }

        /// <summary>
        /// Removes at most one leading zero: [0, 0x8F, 1] becomes [0x8F, 1], and [0, 0, 1] becomes
        /// [0, 1]. An empty array throws IndexOutOfRangeException on d[0].
        /// </summary>
        public static byte[] StripLeadingZero(byte[] d)
        {
            if (d[0] != 0)
            {
                return d;
            }
            byte[] array = new byte[d.Length - 1];
            ArrayUtil.b(d, 1, array, 0, array.Length);
            return array;
        }

        private RSAParameters GetRsaPrivateParameters(Certificate d)
        {
            if (d == null)
            {
                throw new CryptoException(278, "Have no Certificate to get private keys from");
            }
            RSAParameters result = default(RSAParameters);
            // A certificate whose info is not a PrivateKeyInfo fails the cast with
            // InvalidCastException.
            PrivateKeyInfo privateKey = (PrivateKeyInfo)d.GetCertificateInfo();
            result.Modulus = ToParameterBytes(privateKey.GetModulus());
            result.D = ToParameterBytes(privateKey.GetPrivateExponent());
            // Only Modulus and D are always filled. The other CRT fields stay null unless the key
            // is an RsaPrivateKeyStructure.
            if (privateKey is RsaPrivateKeyStructure)
            {
                RsaPrivateKeyStructure rsaKey = (RsaPrivateKeyStructure)privateKey;
                result.Exponent = ToParameterBytes(rsaKey.GetPublicExponent());
                result.P = ToParameterBytes(rsaKey.GetPrimeP());
                result.Q = ToParameterBytes(rsaKey.GetPrimeQ());
                result.DP = ToParameterBytes(rsaKey.GetPrimeExponentP());
                result.DQ = ToParameterBytes(rsaKey.GetCrtCoefficient());
                result.InverseQ = ToParameterBytes(rsaKey.GetPrimeExponentQ());
            }
            return result;
        }

        private RSAParameters GetRsaPublicParameters(Certificate d)
        {
            if (d != null && d.GetKeyType() == 1)
            {
                // The override wins over whatever RSA certificate is passed in.
                if (rsaParametersSet.Flag)
                {
                    return rsaParameters;
                }
                RsaPublicKeyStructure publicKey = (RsaPublicKeyStructure)d.GetPublicKey();
                RSAParameters result = default(RSAParameters);
                // A missing public key yields parameters with a null Modulus and Exponent instead
                // of throwing.
                if (publicKey != null)
                {
                    result.Modulus = ToParameterBytes(publicKey.GetModulus());
                    result.Exponent = ToParameterBytes(publicKey.GetPublicExponent());
                }
                return result;
            }
            throw new CryptoException(278, "No RSA Public Key Available");
        }

        private DSAParameters GetDsaPrivateParameters(Certificate d)
        {
            if (d == null)
            {
                throw new CryptoException(278, "Have no Certificate to get private keys from");
            }
            DsaPublicKeyInfo keyInfo = (DsaPublicKeyInfo)d.GetCertificateInfo();
            DSAParameters result = default(DSAParameters);
            object parameters = null;
            // A null key info leaves X and the domain parameters unset instead of throwing.
            if (keyInfo != null)
            {
                result.X = ToParameterBytes(keyInfo.GetX());
                parameters = keyInfo.GetParameters();
            }
            if (parameters != null)
            {
                result.P = ToParameterBytes(((DsaParameterStructure)parameters).GetP());
                result.G = ToParameterBytes(((DsaParameterStructure)parameters).GetG());
                result.Q = ToParameterBytes(((DsaParameterStructure)parameters).GetQ());
            }
            return result;
        }

        private DSAParameters GetDsaPublicParameters(Certificate d)
        {
            // Only key type 2 is accepted, and a null public key also ends in the exception below.
            if (d != null && d.GetKeyType() == 2)
            {
                DsaPublicKeyStructure publicKey = (DsaPublicKeyStructure)d.GetPublicKey();
                if (publicKey != null)
                {
                    DSAParameters result = default(DSAParameters);
                    object parameters = null;
                    if (publicKey != null)
                    {
                        result.Y = ToParameterBytes(publicKey.GetY());
                        parameters = publicKey.GetParameters();
                    }
                    if (parameters != null)
                    {
                        result.P = ToParameterBytes(((DsaParameterStructure)parameters).GetP());
                        result.G = ToParameterBytes(((DsaParameterStructure)parameters).GetG());
                        result.Q = ToParameterBytes(((DsaParameterStructure)parameters).GetQ());
                    }
                    return result;
                }
            }
            throw new CryptoException(278, "No DSA Public Key Available");
        }

        private CurveKeyPair GetCurveKey(Certificate d)
        {
            // Key type 4 is read with KeyUtils.X and every other type with KeyUtils.P.
            return d.GetKeyType() == 4 ? ((CurveKeyPair)KeyUtils.X(d)) : ((CurveKeyPair)KeyUtils.P(d));
        }

        private byte[] ToParameterBytes(BigNumber d)
        {
            // A null number maps to null, so the matching RSAParameters or DSAParameters field is
            // left unset.
            if (d == null)
            {
                return null;
            }
            // The bytes from W() are rebuilt as a positive BigNumber, and one leading zero byte is
            // then dropped, for the parameter structs.
            return StripLeadingZero(new BigNumber(1, d.W()).W());
        }

        private bool IsRsaPssScheme(int d)
        {
            // Outside TLS 1.3 this is always false, so every earlier version signs and verifies
            // with PKCS#1 v1.5.
            if (!IsTls13())
            {
                return false;
            }
            // 2052, 2053 and 2054 are the TLS 1.3 rsa_pss_rsae codes for SHA-256, SHA-384 and
            // SHA-512.
            if (d == 2052 || d == 2053 || d == 2054)
            {
                return true;
            }
            return false;
        }
    }
}
