/*
 * Signs and verifies data with elliptic-curve keys held in one CurveKeyPair, state.KeySchedule.
 * ECDSA runs on one of two backends chosen by useCng: Windows CNG through the ncrypt.dll bindings,
 * or managed big-number math. Edwards keys skip both backends and go to the static Ed25519 and
 * Ed448 routines further down, which refuse to run when useCng is set. SignData and VerifyData
 * hash the message first, while SignDigest and VerifyDigest take a ready digest. state.Rounds
 * picks raw r||s or DER output, and state.Buffer and state.IsFinished pick the EdDSA context and
 * prehash modes. CNG keys travel as byte blobs built by BuildKeyBlob and parsed by LoadEccBlob,
 * and handles are released through FreeHandle in finally blocks.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace App.Networking
{
    /// <summary>
    /// Only one key is live at a time: every signing, verification and CNG export reads or replaces
    /// state.KeySchedule, so a caller that switches curves must set CurveId or import parameters
    /// before the next operation.
    /// </summary>
    internal sealed class CngEcdsaAlgorithm : AsymmetricAlgorithm
    {
        /// <summary>
        /// When true, ECDSA signing, verification and key generation go through ncrypt.dll and both
        /// EdDSA methods throw. Only the constructor and SetManagedMode assign it.
        /// </summary>
        private bool useCng;
        /// <summary>
        /// Passed to CurveKeyPair.IsValid in ImportParameters and ValidateKey. Only the constructor
        /// assigns it, and it assigns false.
        /// </summary>
        private bool strictValidation;
        private int keySize;
        private int feedbackSize;
        private PaddingMode padding;
        private int mode;
        private bool disposed;

        /// <summary>
        /// Shared mutable settings read by most methods: KeySchedule is the key, Rounds the ECDSA
        /// signature format, IsDirty the hash-reduction rule, Buffer the EdDSA context and
        /// IsFinished the EdDSA prehash flag.
        /// </summary>
        private XteaAlgorithm.CipherState state;

        /// <summary>
        /// Each binding returns a CNG status where zero means success. Callers pass nonzero values
        /// to CheckStatus, except VerifyHashWithCng, which turns a failed verification into false.
        /// </summary>
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        static extern uint NCryptOpenStorageProvider(out IntPtr phProvider, string pszProviderName, int dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        static extern uint NCryptCreatePersistedKey(IntPtr hProvider, out IntPtr phKey, string pszAlgId, string pszKeyName, int dwLegacyKeySpec, int dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        static extern uint NCryptSetProperty(IntPtr hObject, string pszProperty, byte[] pbInput, int cbInput, uint dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        static extern uint NCryptFinalizeKey(IntPtr hKey, int dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        static extern uint NCryptExportKey(IntPtr hKey, IntPtr hExportKey, string pszBlobType, IntPtr pParameterList, [Out] byte[] pbOutput, int cbOutput, out int pcbResult, int dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        static extern uint NCryptSignHash(IntPtr hKey, IntPtr pPadding, byte[] pbHashValue, int cbHashValue, [Out] byte[] pbSignature, int cbSignature, out int pcbResult, int dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        static extern uint NCryptVerifySignature(IntPtr hKey, IntPtr pPadding, byte[] pbHashValue, int cbHashValue, byte[] pbSignature, int cbSignature, int dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        static extern uint NCryptImportKey(IntPtr hProvider, IntPtr hImportKey, string pszBlobType, IntPtr pParameterList, out IntPtr phKey, byte[] pbData, int cbData, int dwFlags);
        [DllImport("ncrypt.dll", CharSet = CharSet.Unicode)]
        static extern uint NCryptFreeObject(IntPtr hObject);

        /// <summary>
        /// Starts with an empty CurveKeyPair, so DuplicateKey generates a key if HasPublicKey
        /// reports none. ECDSA defaults to the managed backend with raw r||s output (Rounds 0), and
        /// EdDSA defaults to pure mode with an empty context.
        /// </summary>
        public CngEcdsaAlgorithm()
        {
            state.KeySchedule = new CurveKeyPair();
            state.Rounds = 0;
            strictValidation = false;
            state.IsDirty = false;
            state.Length = 0;
            state.Offset = 0;
            keySize = 256;
            feedbackSize = 0;
            padding = PaddingMode.PKCS7;
            mode = 0;
            disposed = false;
            state.IsInitialized = true;
            state.IsValid = false;
            // An empty rather than null context lets the Ed25519 path fall through to the plain
            // signer and lets the Ed448 path hash a zero-length context without a null check.
            state.Buffer = EmptyContext;
            state.IsFinished = false;
            useCng = false;
        }

        /// <summary>
        /// True selects the CNG backend for ECDSA and makes both EdDSA methods throw; false selects
        /// the managed big-number code.
        /// </summary>
        public void SetManagedMode(bool value)
        {
            useCng = value;
        }

        /// <summary>
        /// Stored in state.Rounds. With 0 both backends return r followed by s as fixed-width
        /// halves. With 1 both emit a DER integer pair, and SignHashManaged also DER-encodes for
        /// any other nonzero value.
        /// </summary>
        public void SetFormat(int format)
        {
            state.Rounds = format;
        }

        /// <summary>
        /// Writes into the current key object. LoadEccBlob pairs ids 0, 1 and 2 with 32, 48 and
        /// 66-byte coordinates, and GetAlgorithmName maps the same ids to the P256, P384 and P521
        /// CNG names.
        /// </summary>
        public void SetCurveId(int curveId)
        {
            state.KeySchedule.CurveId = curveId;
        }

        /// <summary>
        /// Reports state.IsFinished. When true, EdDSA treats its input as a 64-byte digest instead
        /// of the message itself.
        /// </summary>
        public bool IsPrehashed()
        {
            return state.IsFinished;
        }

        /// <summary>
        /// Fixed name reported through the AsymmetricAlgorithm contract, independent of the curve
        /// or backend in use.
        /// </summary>
        public override string SignatureAlgorithm
        {
            get
            {
                return "ECDsa";
            }
        }

        /// <summary>
        /// Null because this class only signs and verifies; key agreement is offered separately by
        /// the static DeriveSharedSecret.
        /// </summary>
        public override string KeyExchangeAlgorithm
        {
            get
            {
                return null;
            }
        }

        public override void FromXmlString(string xmlString)
        {
        }

        public override string ToXmlString(bool includePrivateParameters)
        {
            return "";
        }

        ~CngEcdsaAlgorithm()
        {
        }

        protected override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Generates a key lazily when HasPublicKey reports none. The CNG route accepts only curves
        /// for which IsNistCurve is true and fills the key through GenerateCngKey and LoadEccBlob.
        /// The managed route replaces KeySchedule with CurveKeyPair.Create for the stored CurveId.
        /// The result is always a new CurveKeyPair filled by CopyFrom, never the internal object,
        /// and includePrivate is forwarded to CopyFrom.
        /// </summary>
        public CurveKeyPair DuplicateKey(bool includePrivate)
        {
            if (!state.KeySchedule.HasPublicKey())
            {
                if (useCng)
                {
                    if (state.KeySchedule.IsNistCurve())
                    {
                        GenerateCngKey();
                    }
                    else
                    {
                        throw new CryptoException("Cannot create key with CNG.");
                    }
                }
                else
                {
                    state.KeySchedule = CurveKeyPair.Create(state.KeySchedule.CurveId);
                }
            }

            CurveKeyPair copy = new CurveKeyPair();
            copy.CopyFrom(state.KeySchedule, includePrivate);
            return copy;
        }

        /// <summary>
        /// Rejects parameters that fail IsValid under strictValidation before touching the stored
        /// key, so a failed import leaves the previous key in place. Accepted parameters are copied
        /// in with the private part requested.
        /// </summary>
        public void ImportParameters(CurveKeyPair parameters)
        {
            if (!parameters.IsValid(strictValidation))
            {
                throw new CryptographicException("Specified ECC parameters are invalid.");
            }

            state.KeySchedule.CopyFrom(parameters, true);
        }

        /// <summary>
        /// ECDSA keys hash the data with a Sha1Hash instance and sign the digest through
        /// SignDigest. Edwards keys skip that hash and pass the data straight to SignEdDsaMessage,
        /// where the mode flags decide any hashing.
        /// </summary>
        public byte[] SignData(byte[] data)
        {
            if (state.KeySchedule.IsEdwards())
            {
                return SignEdDsaMessage(data);
            }

            HashAlgorithm sha1 = new Sha1Hash();
            return SignDigest(sha1.ComputeHash(data));
        }

        /// <summary>
        /// Same split as SignData: Edwards keys verify the raw data, and other keys verify a
        /// Sha1Hash digest through VerifyDigest.
        /// </summary>
        public bool VerifyData(byte[] data, byte[] signature)
        {
            if (state.KeySchedule.IsEdwards())
            {
                return VerifyEdDsaMessage(data, signature);
            }

            HashAlgorithm sha1 = new Sha1Hash();
            return VerifyDigest(sha1.ComputeHash(data), signature);
        }

        /// <summary>
        /// For Edwards keys the input is accepted only in prehash mode, where it must be a 64-byte
        /// digest. For ECDSA the checks run in order: null hash, missing public coordinates,
        /// missing private scalar. Only then is the backend picked, so a public-only key fails
        /// before any CNG handle is opened.
        /// </summary>
        public byte[] SignDigest(byte[] hash)
        {
            if (state.KeySchedule.IsEdwards())
            {
                if (IsPrehashed())
                {
                    return SignEdDsaMessage(hash);
                }

                throw new CryptoException("PureEdDSA is not supported by signHash.");
            }

            if (hash == null)
            {
                throw new ArgumentNullException("rgbHash");
            }

            if (state.KeySchedule.PointX == null || state.KeySchedule.PointY == null)
            {
                throw new CryptographicException("Specified ECC parameters are invalid.");
            }

            if (state.KeySchedule.PrivateScalar == null)
            {
                throw new CryptographicException("Cannot sign without a private key.");
            }

            // Both backends receive the same digest bytes. The CNG path imports the key again on
            // every call instead of keeping a handle between calls.
            if (useCng)
            {
                return SignHashWithCng(hash);
            }

            return SignHashManaged(hash);
        }

        /// <summary>
        /// Mirrors the checks in SignDigest but needs no private scalar, since only the public
        /// point takes part in verification. A null signature is rejected before the backend is
        /// chosen.
        /// </summary>
        public bool VerifyDigest(byte[] hash, byte[] signature)
        {
            if (state.KeySchedule.IsEdwards())
            {
                if (IsPrehashed())
                {
                    return VerifyEdDsaMessage(hash, signature);
                }

                throw new CryptoException("PureEdDSA is not supported by signHash.");
            }

            if (hash == null)
            {
                throw new ArgumentNullException("rgbHash");
            }

            if (signature == null)
            {
                throw new ArgumentNullException("rgbSignature");
            }

            if (state.KeySchedule.PointX == null || state.KeySchedule.PointY == null)
            {
                throw new CryptographicException("Specified ECC parameters are invalid.");
            }

            if (useCng)
            {
                return VerifyHashWithCng(hash, signature);
            }

            return VerifyHashManaged(hash, signature);
        }

        /// <summary>
        /// Parses a CNG ECC blob made of an 8-byte header followed by X, Y and, for private blobs,
        /// the private scalar, all of one coordinate size. The coordinate size is inferred from the
        /// remaining length and mapped to CurveId.
        /// </summary>
        public void LoadEccBlob(byte[] blob)
        {
            // An even blob[3] means a private blob with three equal parts; an odd one means a
            // public blob with two.
            bool isPrivate = blob[3] % 2 == 0;
            int parts = isPrivate ? 3 : 2;
            // Example: a 104-byte private blob gives (104 - 8) / 3 = 32, so CurveId 0. A 72-byte
            // public blob also gives (72 - 8) / 2 = 32. A 206-byte private blob gives 66, so
            // CurveId 2. Any other quotient throws before the key is changed.
            int size = (blob.Length - 8) / parts;
            if (size == 32)
            {
                state.KeySchedule.CurveId = 0;
            }
            else if (size == 48)
            {
                state.KeySchedule.CurveId = 1;
            }
            else if (size == 66)
            {
                state.KeySchedule.CurveId = 2;
            }
            else
            {
                throw new CryptoException("Invalid CNGKey");
            }

            state.KeySchedule.PointX = new byte[size];
            state.KeySchedule.PointY = new byte[size];
            // Offsets advance by size: X starts at 8, Y at 8 + size, and the private scalar at 8 +
            // 2·size. For size 32 that is 8, 40 and 72.
            int offset = 8;
            Array.Copy(blob, offset, state.KeySchedule.PointX, 0, state.KeySchedule.PointX.Length);
            offset += size;
            Array.Copy(blob, offset, state.KeySchedule.PointY, 0, state.KeySchedule.PointY.Length);
            if (isPrivate)
            {
                state.KeySchedule.PrivateScalar = new byte[size];
                offset += size;
                Array.Copy(blob, offset, state.KeySchedule.PrivateScalar, 0, state.KeySchedule.PrivateScalar.Length);
            }
        }

        /// <summary>
        /// Assembles the blob that ImportCngKey hands to NCryptImportKey. It writes the text EC,
        /// then K for key exchange or S for signing, then one digit per curve and visibility, then
        /// the size passed through ByteUtil.Jy with width 4, then X, Y and optionally d, each
        /// fitted to the key's byte length.
        /// </summary>
        private byte[] BuildKeyBlob(byte[] x, byte[] y, byte[] d, bool includePrivate, bool isKeyExchange)
        {
            TextBuilder builder = new TextBuilder();
            builder.yf("EC");
            builder.yf(isKeyExchange ? 'K' : 'S');
            int size = state.KeySchedule.GetByteLength();
            // The digit is even when includePrivate is set (2, 4, 6) and odd otherwise (1, 3, 5),
            // the same even-for-private rule that LoadEccBlob applies to blob[3]. Curve ids other
            // than 0, 1 and 2 throw with code 702.
            if (state.KeySchedule.CurveId == 0)
            {
                builder.yf(includePrivate ? "2" : "1");
            }
            else if (state.KeySchedule.CurveId == 1)
            {
                builder.yf(includePrivate ? "4" : "3");
            }
            else if (state.KeySchedule.CurveId == 2)
            {
                builder.yf(includePrivate ? "6" : "5");
            }
            else
            {
                throw new CryptoException(702, "Not supported curve.");
            }

            builder.yf(ByteUtil.Jy((long)size, 4));
            // x and y pass through ByteUtil.n before fitting, while d is fitted as given. All
            // three are fitted to the same size, so the blob length depends only on the curve and
            // includePrivate.
            builder.yf(CurveKeyPair.FitToLength(ByteUtil.n(x), size));
            builder.yf(CurveKeyPair.FitToLength(ByteUtil.n(y), size));
            if (includePrivate)
            {
                builder.yf(CurveKeyPair.FitToLength(d, size));
            }

            return builder.c();
        }

        /// <summary>
        /// Maps CurveId to the CNG algorithm identifier used by NCryptCreatePersistedKey. An
        /// unknown id returns an empty name rather than throwing.
        /// </summary>
        private string GetAlgorithmName()
        {
            if (state.KeySchedule.CurveId == 0)
            {
                return AlgorithmP256;
            }

            if (state.KeySchedule.CurveId == 1)
            {
                return AlgorithmP384;
            }

            if (state.KeySchedule.CurveId == 2)
            {
                return AlgorithmP521;
            }

            return "";
        }

        /// <summary>
        /// Opens the storage provider only while the handle is still zero, so a provider opened
        /// earlier in the same operation is reused. Callers start from IntPtr.Zero and release the
        /// handle with FreeHandle.
        /// </summary>
        private void OpenProvider(ref IntPtr provider)
        {
            if (provider.Equals(IntPtr.Zero))
            {
                uint status = NCryptOpenStorageProvider(out provider, StorageProviderName, 0);
                if (status != 0)
                {
                    CheckStatus(status);
                }
            }
        }

        /// <summary>
        /// Turns a nonzero CNG status into a CryptoException. Three known code groups get fixed
        /// messages, and any other code is shown in hex; for example, status 0x1234 becomes Inner
        /// Error: 0x1234. Zero returns silently, so the nonzero tests in the callers only save a
        /// call.
        /// </summary>
        private void CheckStatus(uint status)
        {
            if (status == 0)
            {
                return;
            }

            if (status == 0x80090026)
            {
                throw new CryptoException("Inner Error: The supplied handle is invalid.");
            }

            if (status == 0x80090028 || status == 0x80090029)
            {
                throw new CryptoException("Inner Error: The buffer supplied to a function was too small.");
            }

            if (status == 0x80090027)
            {
                throw new CryptoException("Inner Error: The parameter is incorrect.");
            }

            throw new CryptoException("Inner Error: 0x" + Convert.ToString((long)status, 16));
        }

        /// <summary>
        /// Imports the stored key as a private signing blob, then calls NCryptSignHash twice: first
        /// without an output buffer to learn the size, then with a buffer of that size. CNG writes
        /// r and s as two equal halves, which Rounds 1 converts to DER.
        /// </summary>
        private byte[] SignHashWithCng(byte[] hash)
        {
            byte[] signature = null;
            IntPtr provider = IntPtr.Zero;
            IntPtr key = IntPtr.Zero;
            ImportCngKey(state.KeySchedule.PointX, state.KeySchedule.PointY, state.KeySchedule.PrivateScalar, true, false, ref key, ref provider);
            try
            {
                int size;
                // With a null buffer and length 0, this call only reports the required signature
                // length in size.
                uint status = NCryptSignHash(key, IntPtr.Zero, hash, hash.Length, null, 0, out size, 0);
                if (status != 0)
                {
                    CheckStatus(status);
                }

                signature = new byte[size];
                status = NCryptSignHash(key, IntPtr.Zero, hash, hash.Length, signature, signature.Length, out size, 0);
                if (status != 0)
                {
                    CheckStatus(status);
                }

                // Only Rounds 1 converts. With Rounds 0 the halves are returned exactly as CNG
                // produced them.
                if (state.Rounds == 1)
                {
                    signature = ReencodeSignatureHalves(signature);
                }
            }
            finally
            {
                FreeHandle(ref provider);
                FreeHandle(ref key);
            }

            return signature;
        }

        /// <summary>
        /// Normalizes the signature first because NCryptVerifySignature takes fixed-width halves.
        /// The key is imported as a public blob even though PrivateScalar is passed in, because
        /// includePrivate is false and BuildKeyBlob then leaves d out. A nonzero verification
        /// status yields false rather than an exception, while import failures still throw.
        /// </summary>
        private bool VerifyHashWithCng(byte[] hash, byte[] signature)
        {
            signature = ConvertSignatureFormat(signature, state.KeySchedule.CurveId);
            IntPtr provider = IntPtr.Zero;
            IntPtr key = IntPtr.Zero;
            try
            {
                ImportCngKey(state.KeySchedule.PointX, state.KeySchedule.PointY, state.KeySchedule.PrivateScalar, false, false, ref key, ref provider);
                uint status = NCryptVerifySignature(key, IntPtr.Zero, hash, hash.Length, signature, signature.Length, 0);
                return status == 0;
            }
            finally
            {
                FreeHandle(ref provider);
                FreeHandle(ref key);
            }
        }

        /// <summary>
        /// Creates a new key in the provider for the current CurveId, sets its Export Policy
        /// property and finalizes it. It then exports the private blob with the size-then-fill
        /// pattern and loads that blob into KeySchedule. Setting the property has to precede
        /// NCryptFinalizeKey, and the export has to follow it, because CNG only uses a persisted
        /// key once it is finalized.
        /// </summary>
        private void GenerateCngKey()
        {
            IntPtr provider = IntPtr.Zero;
            IntPtr key = IntPtr.Zero;
            try
            {
                OpenProvider(ref provider);
                // A null key name is passed, and the algorithm string comes from GetAlgorithmName
                // for the stored CurveId.
                uint status = NCryptCreatePersistedKey(provider, out key, GetAlgorithmName(), null, 0, 0);
                if (status != 0)
                {
                    CheckStatus(status);
                }

                // BitConverter produces the four bytes of the int in machine byte order, which is
                // the buffer the property call receives.
                byte[] policy = BitConverter.GetBytes(ExportPolicyValue);
                status = NCryptSetProperty(key, "Export Policy", policy, policy.Length, 0x80000000);
                if (status != 0)
                {
                    CheckStatus(status);
                }

                status = NCryptFinalizeKey(key, 0);
                if (status != 0)
                {
                    CheckStatus(status);
                    return;
                }

                int size = 0;
                // The first export call has no buffer and only reports the blob size, which sizes
                // the array for the second call.
                status = NCryptExportKey(key, IntPtr.Zero, "ECCPRIVATEBLOB", IntPtr.Zero, null, 0, out size, 0);
                if (status != 0)
                {
                    CheckStatus(status);
                }

                byte[] blob = new byte[size];
                status = NCryptExportKey(key, IntPtr.Zero, "ECCPRIVATEBLOB", IntPtr.Zero, blob, blob.Length, out size, 0);
                if (status != 0)
                {
                    CheckStatus(status);
                }

                // LoadEccBlob derives CurveId again from the blob length and replaces X, Y and the
                // private scalar in KeySchedule.
                LoadEccBlob(blob);
            }
            finally
            {
                FreeHandle(ref provider);
                FreeHandle(ref key);
            }
        }

        /// <summary>
        /// Rebuilds a signature that TryReadRsaKeyFields accepts: o is placed first and Q second,
        /// each fitted to the curve byte length. With a 32-byte length, both parts become 32 bytes
        /// and the result is 64 bytes. Input the parser rejects is returned unchanged.
        /// </summary>
        protected static byte[] ConvertSignatureFormat(byte[] signature, int curveId)
        {
            RsaKeyFields parts = new RsaKeyFields();
            if (!CryptoHelpers.TryReadRsaKeyFields(signature, parts))
            {
                return signature;
            }

            int size = CurveKeyPair.GetByteLengthById(curveId);
            parts.o = CurveKeyPair.FitToLength(parts.o, size);
            parts.Q = CurveKeyPair.FitToLength(parts.Q, size);
            byte[] result = new byte[parts.o.Length + parts.Q.Length];
            Array.Copy(parts.o, 0, result, 0, parts.o.Length);
            Array.Copy(parts.Q, 0, result, parts.o.Length, parts.Q.Length);
            return result;
        }

        /// <summary>
        /// Any handle already in key is freed before NCryptImportKey overwrites it, so a live
        /// handle is not left open. The blob type string and the blob contents both come from
        /// includePrivate, which keeps the declared type in step with whether d was appended.
        /// </summary>
        private void ImportCngKey(byte[] x, byte[] y, byte[] d, bool includePrivate, bool isKeyExchange, ref IntPtr key, ref IntPtr provider)
        {
            byte[] blob = BuildKeyBlob(x, y, d, includePrivate, isKeyExchange);
            OpenProvider(ref provider);
            FreeHandle(ref key);
            uint status = NCryptImportKey(provider, IntPtr.Zero, includePrivate ? "ECCPRIVATEBLOB" : "ECCPUBLICBLOB", IntPtr.Zero, out key, blob, blob.Length, 0);
            if (status != 0)
            {
                CheckStatus(status);
            }
        }

        /// <summary>
        /// Zeroing the handle after the free makes a second FreeHandle on the same variable do
        /// nothing. This matters because ImportCngKey frees key and the finally blocks free it
        /// again.
        /// </summary>
        private void FreeHandle(ref IntPtr handle)
        {
            if (handle != IntPtr.Zero)
            {
                NCryptFreeObject(handle);
                handle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Checks the curve before the key. A missing or invalid curve throws Invalid curve
        /// parameters; after that, IsValid with strictValidation decides whether The key is invalid
        /// is thrown.
        /// </summary>
        private void ValidateKey()
        {
            bool valid = state.KeySchedule.GetCurve() != null && state.KeySchedule.GetCurve().IsValid();
            if (!valid) throw new CryptographicException("Invalid curve parameters");
            if (!state.KeySchedule.IsValid(strictValidation))
            {
                throw new CryptographicException("The key is invalid");
            }
        }

        /// <summary>
        /// Managed ECDSA signing. It loads the curve constants into BigNumber2 values and reduces
        /// or truncates the digest to e. It then draws a random k and builds a point from the
        /// generator and k, repeating until r, the point's x coordinate mod n, is nonzero. Finally
        /// it computes s = k⁻¹·(d·r + e) mod n.
        /// </summary>
        private byte[] SignHashManaged(byte[] hash)
        {
            NamedCurve curve = state.KeySchedule.GetCurve();
            byte[] order = curve.Order;
            byte[] modulus = curve.EncodedPoint;
            byte[] privateKey = state.KeySchedule.PrivateScalar;
            byte[] coefficientA = curve.CoefficientA;
            byte[] coefficientB = curve.CoefficientB;
            byte[] generatorX = curve.GeneratorX;
            byte[] generatorY = curve.GeneratorY;
            int formType = curve.FormType;
            int pointMode = curve.PointMode;
            // Every curve constant and the private scalar must be non-null and non-empty. This
            // check runs before ValidateKey, so missing material reports Bad key material rather
            // than a curve error.
            bool valid = order != null && order.Length != 0
                && modulus != null && modulus.Length != 0
                && privateKey != null && privateKey.Length != 0
                && coefficientA != null && coefficientA.Length != 0
                && coefficientB != null && coefficientB.Length != 0
                && generatorX != null && generatorX.Length != 0
                && generatorY != null && generatorY.Length != 0;
            if (!valid)
            {
                throw new CryptographicException("Bad key material.");
            }

            ValidateKey();
            BigNumber2 e = new BigNumber2();
            BigNumber2 gx = new BigNumber2();
            BigNumber2 gy = new BigNumber2();
            BigNumber2 a = new BigNumber2();
            BigNumber2 b = new BigNumber2();
            BigNumber2 n = new BigNumber2();
            BigNumber2 p = new BigNumber2();
            BigNumber2 d = new BigNumber2();
            BigNumber2 r = new BigNumber2();
            BigNumber2 s = new BigNumber2();
            BigNumber2 pointX = new BigNumber2();
            BigNumber2 pointY = new BigNumber2();
            BigNumber2 k = new BigNumber2();
            BigNumber2 kInverse = new BigNumber2();
            BigNumber2 remainder = new BigNumber2();
            // EncodedPoint serves as the field modulus p. The generator and coefficients are
            // loaded through NamedCurve.LoadFieldElement with p, while the order, digest and
            // private scalar are read as plain numbers.
            BigNumber2.FromBytesRange(modulus, 0, modulus.Length, p);
            BigNumber2.FromBytesRange(order, 0, order.Length, n);
            NamedCurve.LoadFieldElement(generatorX, p, ref gx);
            NamedCurve.LoadFieldElement(generatorY, p, ref gy);
            NamedCurve.LoadFieldElement(coefficientA, p, ref a);
            NamedCurve.LoadFieldElement(coefficientB, p, ref b);
            // orderBytes is the order length in bytes, rounded up: a 256-bit order gives (256 + 7)
            // >> 3 = 32, and a 521-bit order gives 66. It sizes the random k and the encoded r and
            // s.
            int orderBytes = BigNumber2.BitLength(n) + 7 >> 3;
            BigNumber2.FromBytesRange(hash, 0, hash.Length, e);
            BigNumber2.FromBytesRange(privateKey, 0, privateKey.Length, d);
            // Rounds 1 with IsDirty reduces e modulo n when e exceeds n; otherwise e keeps only
            // its leftmost order-length bits. For example, a 64-byte digest with a 384-bit order
            // is shifted right by 512 - 384 = 128 bits. A 20-byte digest with a 256-bit order has
            // shift 160 - 256, which is negative, so e stays whole.
            if (state.Rounds == 1 && state.IsDirty)
            {
                if (BigNumber2.IsGreater(e, n))
                {
                    BigNumber2.Divide(e, n, ref remainder);
                    BigNumber2.CopyFrom(ref e, remainder);
                }
            }
            else
            {
                int shift = (hash.Length << 3) - BigNumber2.BitLength(n);
                if (shift > 0)
                {
                    BigNumber2.ShiftRight(e, shift);
                }
            }

            do
            {
                // The size argument is (orderBytes + 3) >> 2, which is 8 for a 32-byte order and
                // 17 for a 66-byte one. k is then replaced by its remainder mod n, and a zero
                // remainder is lifted by adding 1, so k is never zero.
                BigNumber2.Randomize(k, orderBytes + 3 >> 2);
                BigNumber2.Divide(k, n, ref remainder);
                if (BigNumber2.IsZero(remainder))
                    BigNumber2.AddScalar(remainder, 1u, k);
                else
                    BigNumber2.CopyFrom(ref k, remainder);
                // The curve's PointMode selects PointMath.b or PointMath.n, called with the
                // generator and k; any other mode throws. A zero r sends the loop back for a new
                // k.
                if (pointMode == 24577)
                {
                    PointMath.b(gx, gy, p, a, k, formType, ref pointX, ref pointY);
                }
                else if (pointMode == 24578)
                {
                    PointMath.n(gx, gy, a, b, p, k, formType, ref pointX, ref pointY);
                }
                else
                {
                    throw new CryptographicException("Unsupported field");
                }

                BigNumber2.Divide(pointX, n, ref r);
            }
            while (BigNumber2.IsZero(r));
            // After the loop pointX and pointY are no longer needed, so they serve as scratch:
            // pointY = d·r, then pointX = d·r + e, then pointY = pointX·k⁻¹, and s is its
            // remainder mod n.
            BigNumber2.ModInverse(k, n, ref remainder, ref kInverse);
            BigNumber2.Multiply(d, r, ref pointY);
            BigNumber2.Add(pointY, e, pointX);
            BigNumber2.Multiply(pointX, kInverse, ref pointY);
            BigNumber2.Divide(pointY, n, ref s);
            // r and s each pass through PointMath.d with orderBytes. Rounds 0 concatenates them
            // with r first; any other value DER-encodes them with EncodeDerIntegerPair.
            byte[] rBytes = PointMath.d(r, orderBytes);
            byte[] sBytes = PointMath.d(s, orderBytes);
            byte[] signature;
            if (state.Rounds == 0)
            {
                signature = new byte[rBytes.Length + sBytes.Length];
                Array.Copy(rBytes, 0, signature, 0, rBytes.Length);
                Array.Copy(sBytes, 0, signature, rBytes.Length, sBytes.Length);
            }
            else
            {
                signature = CryptoHelpers.EncodeDerIntegerPair(rBytes, sBytes);
            }

            return signature;
        }

        /// <summary>
        /// Managed ECDSA verification. It computes w = s⁻¹ mod n, u1 = e·w mod n and u2 = r·w mod
        /// n, then combines the point from u1 with the generator and the point from u2 with the
        /// public key. It accepts when the combined x coordinate mod n equals r.
        /// </summary>
        private bool VerifyHashManaged(byte[] hash, byte[] signature)
        {
            NamedCurve curve = state.KeySchedule.GetCurve();
            ValidateKey();
            RsaKeyFields parts = new RsaKeyFields();
            // isDer also steers the digest rule below, so the same digest can be reduced
            // differently depending on how the signature was encoded.
            bool isDer = CryptoHelpers.TryReadRsaKeyFields(signature, parts);
            if (!isDer)
            {
                // Raw split example: a 64-byte signature with a 32-byte key length gives r from
                // bytes 0–31 and s from bytes 32–63. A signature no longer than the key length
                // leaves nothing for s and returns false.
                int size = state.KeySchedule.GetByteLength();
                parts.o = new byte[size];
                Array.Copy(signature, 0, parts.o, 0, size);
                int rest = signature.Length - size;
                if (rest <= 0) return false;
                parts.Q = new byte[rest];
                Array.Copy(signature, size, parts.Q, 0, rest);
            }

            byte[] order = curve.Order;
            byte[] modulus = curve.EncodedPoint;
            byte[] coefficientA = curve.CoefficientA;
            byte[] coefficientB = curve.CoefficientB;
            byte[] generatorX = curve.GeneratorX;
            byte[] generatorY = curve.GeneratorY;
            byte[] publicX = state.KeySchedule.PointX;
            byte[] publicY = state.KeySchedule.PointY;
            int formType = curve.FormType;
            int pointMode = curve.PointMode;
            bool valid = order != null && order.Length != 0
                && modulus != null && modulus.Length != 0
                && coefficientA != null && coefficientA.Length != 0
                && coefficientB != null && coefficientB.Length != 0
                && generatorX != null && generatorX.Length != 0
                && generatorY != null && generatorY.Length != 0
                && publicX != null && publicX.Length != 0
                && publicY != null && publicY.Length != 0;
            if (!valid)
            {
                throw new CryptographicException("Bad key material.");
            }

            BigNumber2 e = new BigNumber2();
            BigNumber2 gx = new BigNumber2();
            BigNumber2 gy = new BigNumber2();
            BigNumber2 a = new BigNumber2();
            BigNumber2 b = new BigNumber2();
            BigNumber2 n = new BigNumber2();
            BigNumber2 p = new BigNumber2();
            BigNumber2 qx = new BigNumber2();
            BigNumber2 qy = new BigNumber2();
            BigNumber2 r = new BigNumber2();
            BigNumber2 s = new BigNumber2();
            BigNumber2 w = new BigNumber2();
            BigNumber2 firstX = new BigNumber2();
            BigNumber2 firstY = new BigNumber2();
            BigNumber2 secondX = new BigNumber2();
            BigNumber2 secondY = new BigNumber2();
            BigNumber2 u1 = new BigNumber2();
            BigNumber2 u2 = new BigNumber2();
            BigNumber2 temp = new BigNumber2();
            BigNumber2.FromBytesRange(modulus, 0, modulus.Length, p);
            BigNumber2.FromBytesRange(order, 0, order.Length, n);
            NamedCurve.LoadFieldElement(generatorX, p, ref gx);
            NamedCurve.LoadFieldElement(generatorY, p, ref gy);
            NamedCurve.LoadFieldElement(coefficientA, p, ref a);
            NamedCurve.LoadFieldElement(coefficientB, p, ref b);
            int fieldBytes = BigNumber2.BitLength(p) + 7 >> 3;
            // Public coordinates longer than the field byte length return false before they are
            // loaded; with a 256-bit p, each may be at most 32 bytes.
            if (publicX.Length > fieldBytes || publicY.Length > fieldBytes) return false;
            NamedCurve.LoadFieldElement(publicX, p, ref qx);
            NamedCurve.LoadFieldElement(publicY, p, ref qy);
            BigNumber2.FromBytesRange(hash, 0, hash.Length, e);
            BigNumber2.FromBytesRange(parts.o, 0, parts.o.Length, r);
            BigNumber2.FromBytesRange(parts.Q, 0, parts.Q.Length, s);
            // The reduce-modulo-n branch applies only to raw signatures when IsDirty is set. DER
            // signatures and every other case truncate by shifting, using the same formula as
            // signing.
            if (!isDer && state.IsDirty)
            {
                if (BigNumber2.IsGreater(e, n))
                {
                    BigNumber2.Divide(e, n, ref temp);
                    BigNumber2.CopyFrom(ref e, temp);
                }
            }
            else
            {
                int shift = (hash.Length << 3) - BigNumber2.BitLength(n);
                if (shift > 0)
                {
                    BigNumber2.ShiftRight(e, shift);
                }
            }

            // r or s above n, or equal to zero, fails at once, before s is inverted.
            if (BigNumber2.IsGreater(r, n) || BigNumber2.IsGreater(s, n) || BigNumber2.IsZero(r) || BigNumber2.IsZero(s))
                return false;

            // temp holds each product before its reduction mod n and is reused for the next one.
            BigNumber2.ModInverse(s, n, ref temp, ref w);
            BigNumber2.Multiply(w, e, ref temp);
            BigNumber2.Divide(temp, n, ref u1);
            BigNumber2.Multiply(w, r, ref temp);
            BigNumber2.Divide(temp, n, ref u2);
            // u1 with the generator and u2 with the public point go through the routine for the
            // curve's PointMode. The two results are then combined into gx and gy, overwriting
            // generator values that are no longer needed.
            if (pointMode == 24577)
            {
                PointMath.b(gx, gy, p, a, u1, formType, ref firstX, ref firstY);
                PointMath.b(qx, qy, p, a, u2, formType, ref secondX, ref secondY);
                PointMath.U(firstX, firstY, secondX, secondY, p, a, formType, ref gx, ref gy);
            }
            else if (pointMode == 24578)
            {
                PointMath.n(gx, gy, a, b, p, u1, formType, ref firstX, ref firstY);
                PointMath.n(qx, qy, a, b, p, u2, formType, ref secondX, ref secondY);
                PointMath.f(firstX, firstY, secondX, secondY, a, p, formType, ref gx, ref gy);
            }
            else
            {
                throw new CryptographicException("Unsupported field");
            }

            // A combined x with no words fails; otherwise x mod n is compared with r.
            if (gx.WordCount == 0) return false;
            BigNumber2.Divide(gx, n, ref temp);
            return BigNumber2.IsEqual(temp, r);
        }

        public static string EcPublicKeyOid = "1.2.840.10045.2.1";
        public static string HashType = "HASH";
        public static string HmacType = "HMAC";
        public static string TlsPrfType = "TLS_PRF";
        public static string ConcatKdfType = "SP800_56A_CONCAT";
        public static int NoneKind = 0;
        public static int FirstKind = 1;
        public static int SecondKind = 2;
        public static int ThirdKind = 3;
        public static int FourthKind = 4;
        public static int FifthKind = 5;
        public static int EighthKind = 8;
        public static int NinthKind = 9;
        public static int TenthKind = 10;
        public static int EleventhKind = 11;
        public static int TwelfthKind = 12;
        /// <summary>
        /// CNG algorithm identifiers returned by GetAlgorithmName for CurveId 0, 1 and 2.
        /// </summary>
        private static string AlgorithmP256 = "ECDSA_P256";
        private static string AlgorithmP384 = "ECDSA_P384";
        private static string AlgorithmP521 = "ECDSA_P521";
        /// <summary>
        /// Provider that OpenProvider opens for each CNG operation.
        /// </summary>
        private static string StorageProviderName = "Microsoft Software Key Storage Provider";
        /// <summary>
        /// Written as four bytes into the key's Export Policy property by GenerateCngKey.
        /// </summary>
        private static int ExportPolicyValue = 2;
        /// <summary>
        /// Default EdDSA context. Its zero length selects the plain Ed25519 signer and gives Ed448
        /// an empty context.
        /// </summary>
        private static byte[] EmptyContext = new byte[0];
        /// <summary>
        /// Messages for the argument checks in the EdDSA signers and verifiers below.
        /// </summary>
        private static string BadKeyLength = "Bad key parameter length";
        private static string BadPublicKeyLength = "Bad public key parameter length";
        private static string BadSecretKeyLength = "Bad secret key parameter length";
        private static string BadSignatureLength = "Bad signature parameter length";
        private static string BadHashLength = "Bad message hash length";
        private static string BadContextLength = "Bad context parameter length";
        /// <summary>
        /// Prefixes hashed ahead of the context length and the context. The Ed25519 pair serves the
        /// context and prehash variants, and the Ed448 pair the plain and prehash variants. Within
        /// each pair the two tables differ only in their final byte.
        /// </summary>
        private static byte[] Ed25519ContextPrefix = new byte[] {
        0x53, 0x69, 0x67, 0x45, 0x64, 0x32, 0x35, 0x35, 0x31, 0x39, 0x20, 0x6E,
        0x6F, 0x20, 0x45, 0x64, 0x32, 0x35, 0x35, 0x31, 0x39, 0x20, 0x63, 0x6F,
        0x6C, 0x6C, 0x69, 0x73, 0x69, 0x6F, 0x6E, 0x73, 0x00
    };
        private static byte[] Ed25519PrehashPrefix = new byte[] {
        0x53, 0x69, 0x67, 0x45, 0x64, 0x32, 0x35, 0x35, 0x31, 0x39, 0x20, 0x6E,
        0x6F, 0x20, 0x45, 0x64, 0x32, 0x35, 0x35, 0x31, 0x39, 0x20, 0x63, 0x6F,
        0x6C, 0x6C, 0x69, 0x73, 0x69, 0x6F, 0x6E, 0x73, 0x01
    };
        private static byte[] Ed448ContextPrefix = new byte[] {
        0x53, 0x69, 0x67, 0x45, 0x64, 0x34, 0x34, 0x38, 0x00
    };
        private static byte[] Ed448PrehashPrefix = new byte[] {
        0x53, 0x69, 0x67, 0x45, 0x64, 0x34, 0x34, 0x38, 0x01
    };
        private static byte[] DerivePublicKeyLabel = new byte[] {
        0x64, 0x65, 0x72, 0x69, 0x76, 0x65, 0x70, 0x6B
    };
        private static byte[] SignNonceLabel = new byte[] {
        0x73, 0x69, 0x67, 0x6E, 0x6F, 0x6E, 0x63, 0x65
    };

        /// <summary>
        /// Chooses the EdDSA variant from the key type and the mode flags. IsFinished selects the
        /// prehashed signer with prehashed true, so the message must be a 64-byte digest. Otherwise
        /// a non-empty Buffer selects the Ed25519 context signer and an empty one the plain signer.
        /// Ed448 has no separate context branch, so its plain signer hashes Buffer even when it is
        /// empty.
        /// </summary>
        public byte[] SignEdDsaMessage(byte[] message)
        {
            if (useCng) throw new CryptographicException("EdDSA is not available in CNG.");
            // Seed and public key must both exist and have equal lengths; the per-curve signers
            // then insist on 32 or 57 bytes.
            bool valid = state.KeySchedule.PrivateSeed != null && state.KeySchedule.PublicKey != null && state.KeySchedule.PrivateSeed.Length == state.KeySchedule.PublicKey.Length;
            if (!valid) throw new CryptographicException("Bad key material.");
            byte[] signature;
            if (state.KeySchedule.IsEd25519())
            {
                // Output buffers are 64 bytes for Ed25519 and 114 for Ed448, the sizes the signers
                // check.
                signature = new byte[64];
                if (state.IsFinished)
                {
                    SignEd25519Prehashed(message, 0, message.Length, true, state.Buffer, state.KeySchedule.PublicKey, state.KeySchedule.PrivateSeed, signature);
                }
                else if (state.Buffer != null && state.Buffer.Length != 0)
                {
                    SignEd25519WithContext(message, 0, message.Length, state.Buffer, state.KeySchedule.PublicKey, state.KeySchedule.PrivateSeed, signature);
                }
                else
                {
                    SignEd25519(message, 0, message.Length, state.KeySchedule.PublicKey, state.KeySchedule.PrivateSeed, signature);
                }
            }
            else if (state.KeySchedule.IsEd448())
            {
                signature = new byte[114];
                if (state.IsFinished)
                {
                    SignEd448Prehashed(message, 0, message.Length, true, state.Buffer, state.KeySchedule.PublicKey, state.KeySchedule.PrivateSeed, signature);
                }
                else
                {
                    SignEd448(message, 0, message.Length, state.Buffer, state.KeySchedule.PublicKey, state.KeySchedule.PrivateSeed, signature);
                }
            }
            else
            {
                throw new CryptographicException("Bad key material.");
            }

            return signature;
        }

        /// <summary>
        /// Uses the same mode selection as signing, but wrong key or signature lengths return false
        /// here instead of reaching the length exceptions in the verifiers. Keys of neither Edwards
        /// kind also return false.
        /// </summary>
        public bool VerifyEdDsaMessage(byte[] message, byte[] signature)
        {
            if (useCng) throw new CryptographicException("EdDSA is not available in CNG.");
            bool valid = state.KeySchedule.PublicKey != null && state.KeySchedule.PublicKey.Length == state.KeySchedule.GetByteLength();
            if (!valid) return false;
            if (state.KeySchedule.IsEd25519())
            {
                if (signature.Length != 64) return false;
                if (state.IsFinished)
                {
                    return VerifyEd25519Prehashed(message, 0, message.Length, true, state.Buffer, state.KeySchedule.PublicKey, signature);
                }

                if (state.Buffer != null && state.Buffer.Length != 0)
                {
                    return VerifyEd25519WithContext(message, 0, message.Length, state.Buffer, state.KeySchedule.PublicKey, signature);
                }

                return VerifyEd25519(message, 0, message.Length, state.KeySchedule.PublicKey, signature);
            }

            if (state.KeySchedule.IsEd448())
            {
                if (signature.Length != 114) return false;
                if (IsPrehashed()) return VerifyEd448Prehashed(message, 0, message.Length, true, state.Buffer, state.KeySchedule.PublicKey, signature);
                return VerifyEd448(message, 0, message.Length, state.Buffer, state.KeySchedule.PublicKey, signature);
            }

            return false;
        }

        /// <summary>
        /// Splits a raw signature into two equal halves and DER-encodes them as a pair. For
        /// example, a 96-byte CNG signature becomes r and s of 48 bytes each.
        /// </summary>
        protected static byte[] ReencodeSignatureHalves(byte[] signature)
        {
            byte[] r = new byte[signature.Length / 2];
            byte[] s = new byte[r.Length];
            Array.Copy(signature, 0, r, 0, r.Length);
            Array.Copy(signature, r.Length, s, 0, s.Length);
            return CryptoHelpers.EncodeDerIntegerPair(r, s);
        }

        /// <summary>
        /// Deterministic Ed25519 signing without a context. The seed is hashed with SHA512 into
        /// expanded, which is clamped in its first half. The second half is prefixed to the message
        /// to derive the nonce. The challenge hash covers the first 32 signature bytes, the public
        /// key and the message.
        /// </summary>
        private static void SignEd25519(byte[] message, int offset, int count, byte[] publicKey, byte[] privateSeed, byte[] signature)
        {
            if (!(privateSeed.Length == 32 && publicKey.Length == 32)) throw new CryptographicException(BadKeyLength);
            if (signature.Length < 64) throw new CryptographicException(BadSignatureLength);
            ProjectivePoint point = new ProjectivePoint();
            HashAlgorithm sha512 = CryptoHelpers.CreateHashAlgorithm("SHA512");
            byte[] expanded = sha512.ComputeHash(privateSeed, 0, privateSeed.Length);
            // Clamping: & 248 clears the three lowest bits of byte 0, and & 63 | 64 clears the top
            // two bits of byte 31 and sets the bit below them. For example, 0xFF becomes 0xF8 and
            // 0x7F respectively.
            expanded[0] = (byte)(expanded[0] & 248);
            expanded[31] = (byte)(expanded[31] & 63 | 64);
            // Initialize before each new hash keeps earlier input, such as the seed, out of the
            // nonce and challenge hashes.
            sha512.Initialize();
            // TransformBlock receives the same array as output at the same offset, so the copy
            // that HashAlgorithm makes leaves the input unchanged.
            sha512.TransformBlock(expanded, 32, 32, expanded, 32);
            sha512.TransformFinalBlock(message, offset, count);
            byte[] nonce = CryptoHelpers.GetHashValue(sha512);
            CurveScalarMath.U(nonce);
            CurveScalarMath.X(ref point, nonce);
            // The challenge hash below reads signature bytes 0–31, which only these calls fill, so
            // they must run first. The final call then receives offset 32, the challenge, expanded
            // and the nonce.
            CurveScalarMath.y(signature, point);
            sha512.Initialize();
            sha512.TransformBlock(signature, 0, 32, signature, 0);
            sha512.TransformBlock(publicKey, 0, 32, publicKey, 0);
            sha512.TransformFinalBlock(message, offset, count);
            byte[] challenge = CryptoHelpers.GetHashValue(sha512);
            CurveScalarMath.U(challenge);
            CurveScalarMath.J(signature, 32, challenge, expanded, nonce);
        }

        /// <summary>
        /// Same steps as SignEd25519, except that both hashes start with Ed25519ContextPrefix, the
        /// value ByteUtil.z gives for the context length, and the context itself. The context must
        /// be 1 to 255 bytes long.
        /// </summary>
        private static void SignEd25519WithContext(byte[] message, int offset, int count, byte[] context, byte[] publicKey, byte[] privateSeed, byte[] signature)
        {
            if (!(privateSeed.Length == 32 && publicKey.Length == 32)) throw new CryptographicException(BadKeyLength);
            if (!(context.Length != 0 && context.Length <= 255)) throw new CryptographicException(BadContextLength);
            if (signature.Length < 64) throw new CryptographicException(BadSignatureLength);
            ProjectivePoint point = new ProjectivePoint();
            HashAlgorithm sha512 = CryptoHelpers.CreateHashAlgorithm("SHA512");
            byte[] expanded = sha512.ComputeHash(privateSeed);
            expanded[0] = (byte)(expanded[0] & 248);
            expanded[31] = (byte)(expanded[31] & 63 | 64);
            sha512.Initialize();
            sha512.TransformBlock(Ed25519ContextPrefix, 0, Ed25519ContextPrefix.Length, Ed25519ContextPrefix, 0);
            // contextLength is computed once and fed to both hashes, so the nonce and the
            // challenge see identical prefixes.
            byte[] contextLength = ByteUtil.z(context.Length);
            sha512.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            sha512.TransformBlock(context, 0, context.Length, context, 0);
            sha512.TransformBlock(expanded, 32, 32, expanded, 32);
            sha512.TransformFinalBlock(message, offset, count);
            byte[] nonce = CryptoHelpers.GetHashValue(sha512);
            CurveScalarMath.U(nonce);
            CurveScalarMath.X(ref point, nonce);
            CurveScalarMath.y(signature, point);
            sha512.Initialize();
            sha512.TransformBlock(Ed25519ContextPrefix, 0, Ed25519ContextPrefix.Length, Ed25519ContextPrefix, 0);
            sha512.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            sha512.TransformBlock(context, 0, context.Length, context, 0);
            sha512.TransformBlock(signature, 0, 32, signature, 0);
            sha512.TransformBlock(publicKey, 0, 32, publicKey, 0);
            sha512.TransformFinalBlock(message, offset, count);
            byte[] challenge = CryptoHelpers.GetHashValue(sha512);
            CurveScalarMath.U(challenge);
            CurveScalarMath.J(signature, 32, challenge, expanded, nonce);
        }

        /// <summary>
        /// Ed25519 over a digest. With prehashed true, the input must be exactly 64 bytes and is
        /// used as the digest; otherwise it is hashed with SHA512 first. Both later hashes use
        /// Ed25519PrehashPrefix, and the context may be 0 to 255 bytes.
        /// </summary>
        private static void SignEd25519Prehashed(byte[] message, int offset, int count, bool prehashed, byte[] context, byte[] publicKey, byte[] privateSeed, byte[] signature)
        {
            if (!(privateSeed.Length == 32 && publicKey.Length == 32)) throw new CryptographicException(BadKeyLength);
            if (context.Length > 255) throw new CryptographicException(BadContextLength);
            if (signature.Length < 64) throw new CryptographicException(BadSignatureLength);
            ProjectivePoint point = new ProjectivePoint();
            HashAlgorithm sha512 = CryptoHelpers.CreateHashAlgorithm("SHA512");
            byte[] digest;
            if (prehashed)
            {
                if (count != 64) throw new CryptographicException(BadHashLength);
                digest = new byte[count];
                Array.Copy(message, offset, digest, 0, count);
            }
            else
            {
                digest = sha512.ComputeHash(message, offset, count);
                // Initialize resets the object after the message hash, before the same object
                // hashes the seed.
                sha512.Initialize();
            }

            byte[] expanded = sha512.ComputeHash(privateSeed, 0, privateSeed.Length);
            expanded[0] = (byte)(expanded[0] & 248);
            expanded[31] = (byte)(expanded[31] & 63 | 64);
            sha512.Initialize();
            sha512.TransformBlock(Ed25519PrehashPrefix, 0, Ed25519PrehashPrefix.Length, Ed25519PrehashPrefix, 0);
            byte[] contextLength = ByteUtil.z(context.Length);
            sha512.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            sha512.TransformBlock(context, 0, context.Length, context, 0);
            sha512.TransformBlock(expanded, 32, 32, expanded, 32);
            sha512.TransformFinalBlock(digest, 0, digest.Length);
            byte[] nonce = CryptoHelpers.GetHashValue(sha512);
            CurveScalarMath.U(nonce);
            CurveScalarMath.X(ref point, nonce);
            CurveScalarMath.y(signature, point);
            sha512.Initialize();
            sha512.TransformBlock(Ed25519PrehashPrefix, 0, Ed25519PrehashPrefix.Length, Ed25519PrehashPrefix, 0);
            sha512.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            sha512.TransformBlock(context, 0, context.Length, context, 0);
            sha512.TransformBlock(signature, 0, 32, signature, 0);
            sha512.TransformBlock(publicKey, 0, 32, publicKey, 0);
            sha512.TransformFinalBlock(digest, 0, digest.Length);
            byte[] challenge = CryptoHelpers.GetHashValue(sha512);
            CurveScalarMath.U(challenge);
            CurveScalarMath.J(signature, 32, challenge, expanded, nonce);
        }

        /// <summary>
        /// Computes a key-agreement secret from a private key and a peer key. X25519 and X448 peers
        /// produce 32 and 56 bytes through CurveScalarMath. Other curves combine the peer point
        /// with the private scalar through PointMath and return the resulting x coordinate, trimmed
        /// to the field length.
        /// </summary>
        public static byte[] DeriveSharedSecret(byte[] privateKey, CurveKeyPair peer, bool applyCofactor)
        {
            byte[] secret;
            if (peer.IsX25519())
            {
                secret = new byte[32];
                CurveScalarMath.s(privateKey, peer.PublicKey, secret);
            }
            else if (peer.IsX448())
            {
                secret = new byte[56];
                CurveScalarMath.z(privateKey, peer.PublicKey, secret);
            }
            else
            {
                NamedCurve curve = peer.GetCurve();
                byte[] peerX = peer.PointX;
                byte[] peerY = peer.PointY;
                byte[] order = curve.Order;
                byte[] modulus = curve.EncodedPoint;
                byte[] coefficientA = curve.CoefficientA;
                byte[] coefficientB = curve.CoefficientB;
                int formType = curve.FormType;
                int pointMode = curve.PointMode;
                BigNumber2 px = new BigNumber2();
                BigNumber2 py = new BigNumber2();
                BigNumber2 a = new BigNumber2();
                BigNumber2 b = new BigNumber2();
                BigNumber2 n = new BigNumber2();
                BigNumber2 p = new BigNumber2();
                BigNumber2 scalar = new BigNumber2();
                BigNumber2 resultX = new BigNumber2();
                BigNumber2 resultY = new BigNumber2();
                // Unlike the ECDSA paths, the peer coordinates and the coefficients are read
                // directly with FromBytesRange, without LoadFieldElement.
                BigNumber2.FromBytesRange(peerX, 0, peerX.Length, px);
                BigNumber2.FromBytesRange(peerY, 0, peerY.Length, py);
                BigNumber2.FromBytesRange(order, 0, order.Length, n);
                BigNumber2.FromBytesRange(privateKey, 0, privateKey.Length, scalar);
                BigNumber2.FromBytesRange(modulus, 0, modulus.Length, p);
                BigNumber2.FromBytesRange(coefficientA, 0, coefficientA.Length, a);
                BigNumber2.FromBytesRange(coefficientB, 0, coefficientB.Length, b);
                // With applyCofactor set and CurveType above 1, the scalar is multiplied by
                // CurveType through repeated addition. For CurveType 4 the loop adds the original
                // three times, giving 4·scalar.
                if (applyCofactor && curve.CurveType > 1)
                {
                    BigNumber2 original = new BigNumber2();
                    BigNumber2.CopyFrom(ref original, scalar);
                    for (int i = 1; i < curve.CurveType; i++)
                    {
                        BigNumber2.Add(scalar, original, scalar);
                    }
                }

                if (pointMode == 24577)
                {
                    PointMath.b(px, py, p, a, scalar, formType, ref resultX, ref resultY);
                }
                else if (pointMode == 24578)
                {
                    PointMath.n(px, py, a, b, p, scalar, formType, ref resultX, ref resultY);
                }
                else
                {
                    throw new CryptographicException("Unsupported field");
                }

                // raw is sized at four bytes per word of the x result and then trimmed from the
                // front to the field length. For example, GetBitLength 521 gives (521 + 7) >> 3 =
                // 66, so a 68-byte raw keeps its last 66 bytes. A raw no longer than that is
                // returned as it is.
                int length = resultX.WordCount * 4;
                byte[] raw = PointMath.d(resultX, length);
                int fieldBytes = curve.GetBitLength();
                fieldBytes = fieldBytes + 7 >> 3;
                if (raw.Length > fieldBytes)
                {
                    secret = new byte[fieldBytes];
                    Array.Copy(raw, raw.Length - fieldBytes, secret, 0, fieldBytes);
                }
                else
                {
                    secret = raw;
                }
            }

            return secret;
        }

        /// <summary>
        /// Checks a plain Ed25519 signature. It rejects when any of the top three bits of
        /// signature[63] is set or when i cannot load the public key into point. Otherwise it
        /// hashes signature bytes 0–31, the public key and the message, combines the result with
        /// point and the second half s, and accepts only when the 32 bytes from j equal the first
        /// half of the signature.
        /// </summary>
        private static bool VerifyEd25519(byte[] message, int offset, int count, byte[] publicKey, byte[] signature)
        {
            if (publicKey.Length != 32) throw new CryptographicException(BadPublicKeyLength);
            if (signature.Length != 64) throw new CryptographicException(BadSignatureLength);
            ProjectivePoint point = new ProjectivePoint();
            ResultPoint result = new ResultPoint();
            HashAlgorithm sha512 = CryptoHelpers.CreateHashAlgorithm("SHA512");
            // 224 masks bits 5 to 7: a signature[63] of 0x20 fails, while 0x1F passes.
            if (!((signature[63] & 224) == 0 && CurveScalarMath.i(ref point, publicKey)))
            {
                return false;
            }

            byte[] s = new byte[32];
            Array.Copy(signature, 32, s, 0, 32);
            sha512.TransformBlock(signature, 0, 32, signature, 0);
            sha512.TransformBlock(publicKey, 0, 32, publicKey, 0);
            sha512.TransformFinalBlock(message, offset, count);
            byte[] challenge = CryptoHelpers.GetHashValue(sha512);
            CurveScalarMath.U(challenge);
            CurveScalarMath.MultiplyAndAddScalars(ref result, challenge, point, s);
            byte[] check = new byte[32];
            CurveScalarMath.j(check, result);
            for (int i = 0; i < 32; i++)
            {
                if (check[i] != signature[i]) return false;
            }

            return true;
        }

        /// <summary>
        /// Same check as VerifyEd25519, with the context prefix, the length value and the context
        /// hashed first. A context outside 1 to 255 bytes throws.
        /// </summary>
        private static bool VerifyEd25519WithContext(byte[] message, int offset, int count, byte[] context, byte[] publicKey, byte[] signature)
        {
            if (publicKey.Length != 32) throw new CryptographicException(BadPublicKeyLength);
            if (signature.Length != 64) throw new CryptographicException(BadSignatureLength);
            if (!(context.Length != 0 && context.Length <= 255)) throw new CryptographicException(BadContextLength);
            ProjectivePoint point = new ProjectivePoint();
            ResultPoint result = new ResultPoint();
            HashAlgorithm sha512 = CryptoHelpers.CreateHashAlgorithm("SHA512");
            if (!((signature[63] & 224) == 0 && CurveScalarMath.i(ref point, publicKey)))
            {
                return false;
            }

            byte[] s = new byte[32];
            Array.Copy(signature, 32, s, 0, 32);
            byte[] contextLength = ByteUtil.z(context.Length);
            sha512.TransformBlock(Ed25519ContextPrefix, 0, Ed25519ContextPrefix.Length, Ed25519ContextPrefix, 0);
            sha512.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            sha512.TransformBlock(context, 0, context.Length, context, 0);
            sha512.TransformBlock(signature, 0, 32, signature, 0);
            sha512.TransformBlock(publicKey, 0, 32, publicKey, 0);
            sha512.TransformFinalBlock(message, offset, count);
            byte[] challenge = CryptoHelpers.GetHashValue(sha512);
            CurveScalarMath.U(challenge);
            CurveScalarMath.MultiplyAndAddScalars(ref result, challenge, point, s);
            byte[] check = new byte[32];
            CurveScalarMath.j(check, result);
            for (int i = 0; i < 32; i++)
            {
                if (check[i] != signature[i]) return false;
            }

            return true;
        }

        /// <summary>
        /// Counterpart of SignEd25519Prehashed. The public-key and signature-bit checks run before
        /// the digest is formed, and a prehashed input other than 64 bytes throws.
        /// </summary>
        private static bool VerifyEd25519Prehashed(byte[] message, int offset, int count, bool prehashed, byte[] context, byte[] publicKey, byte[] signature)
        {
            if (publicKey.Length != 32) throw new CryptographicException(BadPublicKeyLength);
            if (signature.Length != 64) throw new CryptographicException(BadSignatureLength);
            if (context.Length > 255) throw new CryptographicException(BadContextLength);
            ProjectivePoint point = new ProjectivePoint();
            ResultPoint result = new ResultPoint();
            if (!((signature[63] & 224) == 0 && CurveScalarMath.i(ref point, publicKey))) return false;
            HashAlgorithm sha512 = CryptoHelpers.CreateHashAlgorithm("SHA512");
            byte[] digest;
            if (prehashed)
            {
                if (count != 64) throw new CryptographicException(BadHashLength);
                digest = new byte[count];
                Array.Copy(message, offset, digest, 0, count);
            }
            else
            {
                digest = sha512.ComputeHash(message, offset, count);
                sha512.Initialize();
            }

            byte[] s = new byte[32];
            Array.Copy(signature, 32, s, 0, 32);
            byte[] contextLength = ByteUtil.z(context.Length);
            sha512.TransformBlock(Ed25519PrehashPrefix, 0, Ed25519PrehashPrefix.Length, Ed25519PrehashPrefix, 0);
            sha512.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            sha512.TransformBlock(context, 0, context.Length, context, 0);
            sha512.TransformBlock(signature, 0, 32, signature, 0);
            sha512.TransformBlock(publicKey, 0, 32, publicKey, 0);
            sha512.TransformFinalBlock(digest, 0, digest.Length);
            byte[] challenge = CryptoHelpers.GetHashValue(sha512);
            CurveScalarMath.U(challenge);
            CurveScalarMath.MultiplyAndAddScalars(ref result, challenge, point, s);
            byte[] check = new byte[32];
            CurveScalarMath.j(check, result);
            for (int i = 0; i < 32; i++)
            {
                if (check[i] != signature[i]) return false;
            }

            return true;
        }

        /// <summary>
        /// Ed448 signing with a context of 0 to 255 bytes. After shake.v(912), the seed is hashed
        /// to expanded, clamped and loaded into the 14-word scalar. The nonce hash covers
        /// Ed448ContextPrefix, the length value, the context, 57 bytes of expanded from offset 57
        /// and the message. The challenge hash covers the same prefix, the first 57 signature
        /// bytes, the public key and the message.
        /// </summary>
        private static void SignEd448(byte[] message, int offset, int count, byte[] context, byte[] publicKey, byte[] privateSeed, byte[] signature)
        {
            if (!(privateSeed.Length == 57 && publicKey.Length == 57)) throw new CryptographicException(BadKeyLength);
            if (context.Length > 255) throw new CryptographicException(BadContextLength);
            if (signature.Length != 114) throw new CryptographicException(BadSignatureLength);
            EdwardsPoint448State point = new EdwardsPoint448State();
            ManagedShake256 shake = new ManagedShake256();
            shake.v(912);
            byte[] expanded = shake.ComputeHash(privateSeed, 0, 57);
            // & 252 clears the two lowest bits of byte 0, and | 128 sets the top bit of byte 55;
            // for example, 0xFF becomes 0xFC and 0x00 becomes 0x80.
            expanded[0] = (byte)(expanded[0] & 252);
            expanded[55] = (byte)(expanded[55] | 128);
            uint[] scalar = new uint[14];
            CurveScalarMath.Ug(ref scalar, expanded);
            shake.Initialize();
            shake.v(912);
            shake.TransformBlock(Ed448ContextPrefix, 0, Ed448ContextPrefix.Length, Ed448ContextPrefix, 0);
            byte[] contextLength = ByteUtil.z(context.Length);
            shake.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            shake.TransformBlock(context, 0, context.Length, context, 0);
            shake.TransformBlock(expanded, 57, 57, expanded, 57);
            shake.TransformFinalBlock(message, offset, count);
            byte[] nonceHash = CryptoHelpers.GetHashValue(shake);
            uint[] nonce = new uint[14];
            CurveScalarMath.Wd(ref nonce, nonceHash, nonceHash.Length);
            CurveScalarMath.fU(point, nonce);
            // The challenge hash reads signature bytes 0–56 right after these calls, so they must
            // stay ahead of it.
            CurveScalarMath.Uy(signature, point);
            shake.Initialize();
            shake.v(912);
            shake.TransformBlock(Ed448ContextPrefix, 0, Ed448ContextPrefix.Length, Ed448ContextPrefix, 0);
            shake.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            shake.TransformBlock(context, 0, context.Length, context, 0);
            shake.TransformBlock(signature, 0, 57, signature, 0);
            shake.TransformBlock(publicKey, 0, 57, publicKey, 0);
            shake.TransformFinalBlock(message, offset, count);
            byte[] challengeHash = CryptoHelpers.GetHashValue(shake);
            uint[] challenge = new uint[14];
            CurveScalarMath.Wd(ref challenge, challengeHash, challengeHash.Length);
            // After Q is called with nonce by reference, Wm writes 56 bytes from nonce into s.
            // Those bytes land in signature bytes 57–112, and byte 113 is zeroed, which is the
            // value both Ed448 verifiers require.
            CurveScalarMath.Q(ref nonce, 14, challenge, 14, scalar, 14, -1);
            byte[] s = new byte[56];
            CurveScalarMath.Wm(ref s, nonce, 56);
            Array.Copy(s, 0, signature, 57, 56);
            signature[113] = 0;
        }

        /// <summary>
        /// Ed448 over a digest. A prehashed input must be exactly 64 bytes; otherwise the message
        /// is hashed after shake.v(512). The shake object is then reset and reused for the seed,
        /// nonce and challenge hashes with Ed448PrehashPrefix, following the steps of SignEd448.
        /// </summary>
        private static void SignEd448Prehashed(byte[] message, int offset, int count, bool prehashed, byte[] context, byte[] publicKey, byte[] privateSeed, byte[] signature)
        {
            if (!(privateSeed.Length == 57 && publicKey.Length == 57)) throw new CryptographicException(BadKeyLength);
            if (context.Length > 255) throw new CryptographicException(BadContextLength);
            if (signature.Length != 114) throw new CryptographicException(BadSignatureLength);
            EdwardsPoint448State point = new EdwardsPoint448State();
            ManagedShake256 shake = new ManagedShake256();
            byte[] digest;
            if (prehashed)
            {
                if (count != 64) throw new CryptographicException(BadHashLength);
                digest = new byte[count];
                Array.Copy(message, offset, digest, 0, count);
            }
            else
            {
                shake.v(512);
                digest = shake.ComputeHash(message, offset, count);
            }

            shake.Initialize();
            shake.v(912);
            byte[] expanded = shake.ComputeHash(privateSeed, 0, 57);
            expanded[0] = (byte)(expanded[0] & 252);
            expanded[55] = (byte)(expanded[55] | 128);
            uint[] scalar = new uint[14];
            CurveScalarMath.Ug(ref scalar, expanded);
            shake.Initialize();
            shake.v(912);
            shake.TransformBlock(Ed448PrehashPrefix, 0, Ed448PrehashPrefix.Length, Ed448PrehashPrefix, 0);
            byte[] contextLength = ByteUtil.z(context.Length);
            shake.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            shake.TransformBlock(context, 0, context.Length, context, 0);
            shake.TransformBlock(expanded, 57, 57, expanded, 57);
            shake.TransformFinalBlock(digest, 0, digest.Length);
            byte[] nonceHash = CryptoHelpers.GetHashValue(shake);
            uint[] nonce = new uint[14];
            CurveScalarMath.Wd(ref nonce, nonceHash, nonceHash.Length);
            CurveScalarMath.fU(point, nonce);
            CurveScalarMath.Uy(signature, point);
            shake.Initialize();
            shake.v(912);
            shake.TransformBlock(Ed448PrehashPrefix, 0, Ed448PrehashPrefix.Length, Ed448PrehashPrefix, 0);
            shake.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            shake.TransformBlock(context, 0, context.Length, context, 0);
            shake.TransformBlock(signature, 0, 57, signature, 0);
            shake.TransformBlock(publicKey, 0, 57, publicKey, 0);
            shake.TransformFinalBlock(digest, 0, digest.Length);
            byte[] challengeHash = CryptoHelpers.GetHashValue(shake);
            uint[] challenge = new uint[14];
            CurveScalarMath.Wd(ref challenge, challengeHash, challengeHash.Length);
            CurveScalarMath.Q(ref nonce, 14, challenge, 14, scalar, 14, -1);
            byte[] s = new byte[56];
            CurveScalarMath.Wm(ref s, nonce, 56);
            Array.Copy(s, 0, signature, 57, 56);
            signature[113] = 0;
        }

        /// <summary>
        /// Rejects unless signature[113] is zero and Ud accepts both the public key and the start
        /// of the signature. It also rejects when Ug returns 0 for the 57 bytes from offset 57.
        /// Only then does it hash the context prefix, the length value, the context, signature
        /// bytes 0–56, the public key and the message. The answer is Ua on the two points built
        /// from s, the public point, the challenge and the negated nonce point.
        /// </summary>
        private static bool VerifyEd448(byte[] message, int offset, int count, byte[] context, byte[] publicKey, byte[] signature)
        {
            if (publicKey.Length != 57) throw new CryptographicException(BadPublicKeyLength);
            if (signature.Length != 114) throw new CryptographicException(BadSignatureLength);
            if (context.Length > 255) throw new CryptographicException(BadContextLength);
            Ed448Projective combined = new Ed448Projective();
            Ed448Projective noncePoint = new Ed448Projective();
            Ed448Projective expected = new Ed448Projective();
            Ed448Scalar negated = new Ed448Scalar();
            EdwardsPoint448State publicPoint = new EdwardsPoint448State();
            EdwardsPoint448State rPoint = new EdwardsPoint448State();
            // Any of the three early checks failing returns false without hashing, so a malformed
            // signature costs no SHAKE work.
            if (!(signature[113] == 0 && CurveScalarMath.Ud(ref publicPoint, publicKey) && CurveScalarMath.Ud(ref rPoint, signature)))
            {
                return false;
            }

            byte[] sBytes = new byte[57];
            uint[] s = new uint[14];
            Array.Copy(signature, 57, sBytes, 0, 57);
            if (CurveScalarMath.Ug(ref s, sBytes) == 0u)
            {
                return false;
            }

            ManagedShake256 shake = new ManagedShake256();
            shake.v(912);
            shake.TransformBlock(Ed448ContextPrefix, 0, Ed448ContextPrefix.Length, Ed448ContextPrefix, 0);
            byte[] contextLength = ByteUtil.z(context.Length);
            shake.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            shake.TransformBlock(context, 0, context.Length, context, 0);
            shake.TransformBlock(signature, 0, 57, signature, 0);
            shake.TransformBlock(publicKey, 0, 57, publicKey, 0);
            shake.TransformFinalBlock(message, offset, count);
            byte[] challengeHash = CryptoHelpers.GetHashValue(shake);
            uint[] challenge = new uint[14];
            CurveScalarMath.Wd(ref challenge, challengeHash, challengeHash.Length);
            uint[] signatureScalar = new uint[14];
            CurveScalarMath.Ug(ref signatureScalar, signature);
            CurveScalarMath.Wp(ref expected, s, 448);
            CurveScalarMath.Ue(ref combined, publicPoint);
            CurveScalarMath.ff(ref combined, challenge);
            CurveScalarMath.Ue(ref noncePoint, rPoint);
            CurveScalarMath.Ui(ref negated, noncePoint);
            CurveScalarMath.UO(ref combined, negated);
            CurveScalarMath.P(expected);
            CurveScalarMath.P(combined);
            return CurveScalarMath.Ua(combined, expected);
        }

        /// <summary>
        /// Same checks as VerifyEd448, with a digest in place of the message and Ed448PrehashPrefix
        /// in the hash. The point and scalar checks run before the digest is formed, so a malformed
        /// signature returns false even when a prehashed input has the wrong length.
        /// </summary>
        private static bool VerifyEd448Prehashed(byte[] message, int offset, int count, bool prehashed, byte[] context, byte[] publicKey, byte[] signature)
        {
            if (publicKey.Length != 57) throw new CryptographicException(BadPublicKeyLength);
            if (signature.Length != 114) throw new CryptographicException(BadSignatureLength);
            if (context.Length > 255) throw new CryptographicException(BadContextLength);
            Ed448Projective combined = new Ed448Projective();
            Ed448Projective noncePoint = new Ed448Projective();
            Ed448Projective expected = new Ed448Projective();
            Ed448Scalar negated = new Ed448Scalar();
            EdwardsPoint448State publicPoint = new EdwardsPoint448State();
            EdwardsPoint448State rPoint = new EdwardsPoint448State();
            if (!(signature[113] == 0 && CurveScalarMath.Ud(ref publicPoint, publicKey) && CurveScalarMath.Ud(ref rPoint, signature))) return false;
            byte[] sBytes = new byte[57];
            uint[] s = new uint[14];
            Array.Copy(signature, 57, sBytes, 0, 57);
            // A zero result from Ug rejects the signature before any hash object is created.
            if (CurveScalarMath.Ug(ref s, sBytes) == 0u) return false;
            ManagedShake256 shake = new ManagedShake256();
            byte[] digest;
            if (prehashed)
            {
                if (count != 64) throw new CryptographicException(BadHashLength);
                digest = new byte[count];
                Array.Copy(message, offset, digest, 0, count);
            }
            else
            {
                shake.v(512);
                digest = shake.ComputeHash(message, offset, count);
            }

            shake.Initialize();
            shake.v(912);
            shake.TransformBlock(Ed448PrehashPrefix, 0, Ed448PrehashPrefix.Length, Ed448PrehashPrefix, 0);
            byte[] contextLength = ByteUtil.z(context.Length);
            shake.TransformBlock(contextLength, 0, contextLength.Length, contextLength, 0);
            shake.TransformBlock(context, 0, context.Length, context, 0);
            shake.TransformBlock(signature, 0, 57, signature, 0);
            shake.TransformBlock(publicKey, 0, 57, publicKey, 0);
            shake.TransformFinalBlock(digest, 0, digest.Length);
            byte[] challengeHash = CryptoHelpers.GetHashValue(shake);
            uint[] challenge = new uint[14];
            uint[] signatureScalar = new uint[14];
            CurveScalarMath.Wd(ref challenge, challengeHash, challengeHash.Length);
            CurveScalarMath.Ug(ref signatureScalar, signature);
            CurveScalarMath.Wp(ref expected, s, 448);
            CurveScalarMath.Ue(ref combined, publicPoint);
            CurveScalarMath.ff(ref combined, challenge);
            CurveScalarMath.Ue(ref noncePoint, rPoint);
            CurveScalarMath.Ui(ref negated, noncePoint);
            CurveScalarMath.UO(ref combined, negated);
            CurveScalarMath.P(expected);
            CurveScalarMath.P(combined);
            return CurveScalarMath.Ua(combined, expected);
        }
    }
}
