/*
 * Computes a message digest or keyed HMAC over in-memory bytes, a path-based source or a
 * caller-supplied stream, and reports progress and errors to an optional HashObserver.
 * GetLastError maps the algorithm code to a named algorithm object and sets the starting state.
 * TransformData then feeds blocks through a small state machine that re-initializes after each
 * final block, so the next call starts a fresh digest. ProcessStream opens a source with
 * PrepareSource, pushes 256 KiB chunks through TransformData, finishes with an empty final block
 * and always calls CloseSource. GetHash turns the captured digest into the form chosen by
 * SetFinalPending.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace App.Networking
{
    internal sealed class HashProcessor : SecurityProvider
    {
        /// <summary>
        /// States 0 and 4 belong to the plain hash path (ready, finished) and 1 to 3 to the keyed
        /// path (created, key set, finished); IsMono and TransformData both branch on them.
        /// </summary>
        private const int StateHashReady = 0;
        private const int StateKeyedCreated = 1;
        private const int StateKeyedReady = 2;
        private const int StateKeyedFinished = 3;
        private const int StateHashFinished = 4;

        /// <summary>
        /// Only one of Algorithm and keyedAlgorithm is non-null after GetLastError, and the state
        /// tells which one is in use.
        /// </summary>
        protected internal HashAlgorithm Algorithm;
        private KeyedHashAlgorithm keyedAlgorithm;
        protected internal HashObserver Listener;
        protected internal StreamWrapper Source;
        protected internal ByteBuffer InputData;
        protected internal BlobTable SourceBuffer;
        private ByteBuffer outputBuffer;
        private ByteBuffer hmacKey;
        /// <summary>
        /// Always set by GetLastError and advanced by TransformData, so it must stay consistent
        /// with the algorithm field that is non-null.
        /// </summary>
        private int state;
        /// <summary>
        /// Expected input size for progress percentages; -1 when PrepareSource could not determine
        /// it.
        /// </summary>
        private long totalLength;
        /// <summary>
        /// Set by SetFinalPending and reset to true by ResetState; it decides which conversion
        /// GetHash applies.
        /// </summary>
        private bool encodeOutput;
        private bool usePlatformHash;
        private bool closeInputStream;
        private CertApi.HashSettings settings;

        public HashProcessor(object owner, object config) : base(config)
        {
            settings = new CertApi.HashSettings();
            Listener = null;
            Source = null;
            InputData = new ByteBuffer();
            SourceBuffer = new BlobTable();
            outputBuffer = new ByteBuffer();
            hmacKey = new ByteBuffer();
            usePlatformHash = false;
            settings.t = false;
            if (owner is HashObserver)
            {
                Listener = (HashObserver)owner;
            }
            // ResetState builds the default algorithm, so the fields it touches must already
            // exist; closeInputStream and settings.Y are set afterwards, so they are not left to
            // ResetState.
            ResetState();
            closeInputStream = true;
            settings.Y = 1;
        }

        public void SetInputData(byte[] data)
        {
            SourceBuffer.w(data);
        }

        public byte[] GetHash()
        {
            // IsMono divided by 8 is compared with the buffer length, so rawLength is true only
            // while the buffer still holds a digest of the algorithm's natural size and not an
            // already converted form.
            bool rawLength = outputBuffer.v() == IsMono() / 8;
            // Nothing is converted when encodeOutput is false and the length already matches, or
            // in the other two mixed cases; the buffer is converted only when its current form
            // differs from the one encodeOutput asks for.
            if (encodeOutput || !rawLength)
            {
                ByteBuffer copy = new ByteBuffer();
                copy.U(outputBuffer.Q(), outputBuffer.v());
                if (encodeOutput && rawLength)
                {
                    outputBuffer.n();
                    HashUtilities.WriteBytes(copy.Q(), copy.v(), outputBuffer);
                }
                else if (!encodeOutput && !rawLength)
                {
                    outputBuffer.n();
                    HashUtilities.WriteHex(copy.b(), outputBuffer);
                }
            }
            return outputBuffer.Q();
        }

        public void SetAlgorithm(int algorithm)
        {
            settings.x = algorithm;
            // Changing the code rebuilds the algorithm at once, so an unsupported code throws here
            // rather than when data is hashed.
            GetLastError();
        }

        public void SetFinalPending(bool value)
        {
            encodeOutput = value;
        }

        public int IsMono()
        {
            if (state == StateHashReady || state == StateHashFinished)
            {
                return CryptoHelpers.GetHashSize(Algorithm);
            }
            // Keyed states use the HMAC's size; a plain hash and a keyed one can be configured
            // alike, so the state decides.
            return CryptoHelpers.GetHashSize(keyedAlgorithm);
        }

        public void SetUsePlatformHash(bool value)
        {
            if (value != usePlatformHash)
            {
                usePlatformHash = value;
                GetLastError();
            }
        }

        public void ProcessStream()
        {
            // Data is pulled in 262144-byte chunks and each chunk is copied out of the shared
            // buffer before being hashed.
            byte[] buffer = new byte[262144];
            int read = 0;
            outputBuffer.n();
            PrepareSource();
            try
            {
                try
                {
                    do
                    {
                        read = Source.Read(buffer);
                        if (read > 0)
                        {
                            TransformData(ByteUtil.O(buffer, 0, read), false);
                        }
                        // Called with 0 on the last pass too; AdvanceProgress ignores that.
                        AdvanceProgress(read);
                    } while (read > 0);
                    // The empty final block is what captures the digest into outputBuffer and
                    // moves the state to a finished value.
                    TransformData(SecurityProvider.EmptyBytes, true);
                }
                catch (IOException ex)
                {
                    throw new CryptoException(104, "An I/O exception has occurred: " + CryptoException.DescribeException(ex));
                }
            }
            finally
            {
                // Runs even after an exception, so Source is always cleared and a stream opened
                // here is closed.
                CloseSource();
            }
        }

        public byte[] TransformData(byte[] data, bool isFinal)
        {
            int length = data.Length;
            outputBuffer.n();
            try
            {
                // A finished state means the previous digest was completed; re-initializing here
                // lets the same object hash a new message without calling ResetState.
                if (state == StateHashFinished)
                {
                    Algorithm.Initialize();
                    state = StateHashReady;
                }
                else if (state == StateKeyedFinished)
                {
                    keyedAlgorithm.Initialize();
                    state = StateKeyedCreated;
                }
            }
            catch (CryptographicException ex)
            {
                throw new CryptoException(ex);
            }

            // The key from hmacKey is applied once per message, on the first block after creation
            // or re-initialization, and then the state moves to KeyedReady.
            if (state == StateKeyedCreated)
            {
                try
                {
                    CryptoHelpers.SetHmacKey(keyedAlgorithm, hmacKey.Q());
                }
                catch (CryptographicException ex)
                {
                    throw new CryptoException(ex);
                }
                state = StateKeyedReady;
            }
            else if (state == StateHashReady)
            {
                // Codes 17 to 20 are the sha3 entries in GetLastError; for them settings.Y is
                // passed to the algorithm on every call made while the state is StateHashReady.
                if (settings.x >= 17 && settings.x <= 20)
                {
                    ((ManagedSha3512)Algorithm).H(settings.Y);
                }
            }

            // Example: a keyed run goes KeyedCreated, then KeyedReady on the first block, then
            // KeyedFinished on the final block; the next call re-initializes it back to
            // KeyedCreated.
            if (isFinal)
            {
                try
                {
                    if (state == StateKeyedReady)
                    {
                        keyedAlgorithm.TransformFinalBlock(data, 0, length);
                        outputBuffer.g(CryptoHelpers.GetHashValue(keyedAlgorithm));
                        state = StateKeyedFinished;
                    }
                    else
                    {
                        Algorithm.TransformFinalBlock(data, 0, length);
                        outputBuffer.g(CryptoHelpers.GetHashValue(Algorithm));
                        state = StateHashFinished;
                    }
                }
                catch (Exception ex)
                {
                    throw new CryptoException(0, CryptoException.DescribeException(ex));
                }
            }
            else
            {
                try
                {
                    if (state == StateKeyedReady)
                    {
                        keyedAlgorithm.TransformBlock(data, 0, length, null, 0);
                    }
                    else
                    {
                        Algorithm.TransformBlock(data, 0, length, null, 0);
                    }
                }
                catch (Exception ex)
                {
                    throw new CryptoException(0, CryptoException.DescribeException(ex));
                }
            }
            // The buffer was reset at the top, so only a final call leaves a digest in it.
            return outputBuffer.Q();
        }

        /// <summary>
        /// Serves as both getter and setter: when property.F() is true the current value is
        /// returned as text, otherwise the property's value is applied and "" is returned.
        /// </summary>
        protected internal override string ReadProperty(ConfigProperty property)
        {
            // HashSize is read-only; a set attempt falls through the chain to the base class.
            if (property.w("HashSize") && property.F())
            {
                return "" + IsMono();
            }

            if (property.w("SHA3Version"))
            {
                if (property.F())
                {
                    return "" + settings.Y;
                }
                settings.Y = property.Q();
            }
            else if (property.w("CloseInputStreamAfterProcessing"))
            {
                if (property.F())
                {
                    return "" + closeInputStream;
                }
                closeInputStream = property.D();
            }
            else if (property.w("UseFIPSCompliantAPI"))
            {
                if (property.F())
                {
                    return base.ReadProperty(property);
                }
                // The algorithm is rebuilt only when the FIPS flag actually changes, because
                // GetLastError picks the provider from that flag.
                if (SecurityProvider.UseFipsCompliantApi != property.D())
                {
                    base.ReadProperty(property);
                    GetLastError();
                }
            }
            else if (property.w("UsePlatformHash"))
            {
                if (property.F())
                {
                    return usePlatformHash ? "True" : "False";
                }
                SetUsePlatformHash(property.D());
            }
            else
            {
                return base.ReadProperty(property);
            }
            return "";
        }

        protected internal void ResetState()
        {
            // Code 2 maps to "sha256" in GetLastError, which makes it the default algorithm.
            settings.x = 2;
            GetLastError();
            hmacKey.n();
            SourceBuffer.j();
            InputData.n();
            outputBuffer.n();
            CloseSource();
            totalLength = 0L;
            settings.H = 0L;
            // Forces the plain-hash state even though GetLastError already set it, so a reset
            // always starts from StateHashReady.
            state = StateHashReady;
            encodeOutput = true;
        }

        protected internal void GetLastError()
        {
            Algorithm = null;
            keyedAlgorithm = null;
            // Provider 1 is the default; the FIPS flag takes precedence over usePlatformHash, and
            // the provider is passed only when a plain hash is created, never for keyed ones.
            int provider = 1;
            if (SecurityProvider.UseFipsCompliantApi)
            {
                provider = 2;
            }
            else if (usePlatformHash)
            {
                provider = 3;
            }

            string hashName = null;
            string keyedName = null;
            switch (settings.x)
            {
                case 0: hashName = "sha1"; break;
                case 1: hashName = "sha224"; break;
                case 2: hashName = "sha256"; break;
                case 3: hashName = "sha384"; break;
                case 4: hashName = "sha512"; break;
                case 21: hashName = "SHA512/224"; break;
                case 22: hashName = "SHA512/256"; break;
                case 5: hashName = "md2"; break;
                case 6: hashName = "md4"; break;
                case 7: hashName = "md5"; break;
                case 8: hashName = "ripemd160"; break;
                case 9: hashName = "md5sha1"; break;
                case 10: keyedName = "hmacmd5"; break;
                case 16: keyedName = "hmacripemd160"; break;
                case 11: keyedName = "hmacsha1"; break;
                case 13: keyedName = "hmacsha256"; break;
                case 14: keyedName = "hmacsha384"; break;
                case 15: keyedName = "hmacsha512"; break;
                case 12: keyedName = "hmacsha224"; break;
                case 17: hashName = "sha3_224"; break;
                case 18: hashName = "sha3_256"; break;
                case 19: hashName = "sha3_384"; break;
                case 20: hashName = "sha3_512"; break;
                // Both algorithm fields are already null here, so after this exception the object
                // has no usable algorithm until a supported code is set.
                default:
                    state = StateHashReady;
                    throw new CryptoException(101, "Unsupported algorithm");
            }

            try
            {
                if (hashName != null)
                {
                    Algorithm = CryptoHelpers.CreateHashAlgorithmWithProvider(hashName, provider);
                    Algorithm.Initialize();
                    state = StateHashReady;
                }
                else
                {
                    keyedAlgorithm = CryptoHelpers.CreateKeyedHashAlgorithm(keyedName);
                    keyedAlgorithm.Initialize();
                    state = StateKeyedCreated;
                }
            }
            catch (CryptographicException)
            {
                // A non-null field means creation succeeded but Initialize failed, which is
                // reported differently from a name the helper could not create.
                if (Algorithm != null || keyedAlgorithm != null)
                {
                    throw new CryptoException(101, "Initialization error");
                }
                throw new CryptoException(101, "Unsupported algorithm");
            }
        }

        private void PrepareSource()
        {
            totalLength = 0L;
            settings.H = 0L;
            settings.t = false;
            bool fromFile = false;
            // Without a caller-supplied stream a source is built here, and settings.t is set so
            // CloseSource will close it; a caller's stream is closed only when closeInputStream
            // allows it.
            if (Source == null)
            {
                settings.t = true;
                // A non-empty InputData takes priority over the bytes stored by SetInputData.
                if (InputData.v() > 0)
                {
                    fromFile = true;
                    try
                    {
                        Source = new ByteArraySource(InputData.b());
                    }
                    catch (FileNotFoundException ex)
                    {
                        throw new CryptoException(305, "An I/O exception has occurred: " + CryptoException.DescribeException(ex));
                    }
                }
                else
                {
                    Source = new ByteContent(SourceBuffer.m());
                }
            }
            else
            {
                settings.t = closeInputStream;
            }

            try
            {
                if (fromFile)
                {
                    totalLength = HashUtilities.ParseLength(InputData.b());
                }
                else
                {
                    totalLength = Source.GetRemaining();
                }
            }
            catch (Exception)
            {
                // Any failure to get the length is not fatal; -1 makes AdvanceProgress report -1
                // as the percentage.
                totalLength = -1L;
            }
        }

        private void CloseSource()
        {
            try
            {
                if (settings.t && Source != null)
                {
                    Source.Close();
                }
            }
            catch (IOException)
            {
                throw new CryptoException(304, "Error writing data.");
            }
            finally
            {
                // Clearing Source even after a failed close makes the next PrepareSource build a
                // fresh source.
                Source = null;
            }
        }

        public void AdvanceProgress(long count)
        {
            if (count <= 0L)
            {
                return;
            }
            settings.H += count;
            int percent = -1;
            if (totalLength > 0L)
            {
                // Example: 300 bytes of 1200 gives 300*100/1200 = 25; the cap at 100 covers
                // sources longer than the length measured beforehand.
                percent = (int)(settings.H * 100L / totalLength);
                if (percent > 100)
                {
                    percent = 100;
                }
            }
            ReportProgress(settings.H, percent);
        }

        public override void FireError(int code, string description)
        {
            // Errors and progress go nowhere unless the constructor's owner was a HashObserver.
            if (Listener != null)
            {
                Listener.n(code, description);
            }
        }

        public void ReportProgress(long bytesProcessed, int percent)
        {
            if (Listener != null)
            {
                Listener.V(bytesProcessed, percent);
            }
        }
    }
}
