/*
 * Bridges managed byte arrays and native certificate pointers for CryptoAPI-style message work:
 * detached signature verification, multi-recipient encryption, decryption, raw hash signing, and
 * one doubling step in a 128-bit binary field. The encrypt, decrypt and sign paths each pin their
 * arrays and call the native routine twice. The first pass has no output pointer, and the second
 * writes into an array sized from the count the first pass returned. Failures become
 * NSSystemException, carrying the last-error text from RtlLib. EncryptData and SignHash release
 * native resources in finally blocks, so those resources are released on every exit path.
 */
using System;
using App.Networking;
using System.Security.Cryptography;

namespace nsoftware.Sys.Internal.Public
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal sealed class CSystemCrypto
    {
        /// <summary>
        /// The combined encoding value fills both the encrypt and decrypt parameter structures.
        /// AT_SIGNATURE is tested against the key spec in SignHash.
        /// </summary>
        private const int X509_ASN_ENCODING = 0x00000001;
        private const int PKCS7_ASN_ENCODING = 0x00010000;
        private const int AT_SIGNATURE = 2;

        /// <summary>
        /// Pins the signature and message, then describes a single detached message: count 1, a
        /// pointer to one message pointer, and a pointer to cbMsg as its length. Only cbMsg bytes
        /// of msg are described, not msg.Length.
        /// </summary>
        internal static unsafe bool CryptVerifyDetachedMessageSignature(ref CRYPT_VERIFY_MESSAGE_PARA pVerifyPara, uint dwSignerIndex, byte[] sig, byte[] msg, int cbMsg, IntPtr ppSignerCert)
        {
            CERT_CONTEXT* pSigner = (CERT_CONTEXT*)(void*)ppSignerCert;
            fixed (byte* _sig = sig)
            {
                fixed (byte* _msg = msg)
                {
                    // The message pointer is copied into a local because the native call needs the
                    // address of a pointer, and a fixed variable's address cannot be taken.
                    byte* _msg_array = _msg;
                    return CryptApi.H(ref pVerifyPara, dwSignerIndex, _sig, sig.Length, 1, &_msg_array, &cbMsg, &pSigner);
                }
            }
        }

        /// <summary>
        /// Encrypts blockToEncrypt for every certificate in recCerts. Ownership of those
        /// certificate contexts and of prov passes to this method, which releases them in the
        /// finally block whether or not encryption succeeds.
        /// </summary>
        internal static unsafe byte[] EncryptData(byte[] encryptingAlg, byte[] blockToEncrypt, IntPtr[] recCerts,
            int encryptingAlgorithmBitLen, SMIMECryptProv prov)
        {
            var classArray = new CERT_CONTEXT*[recCerts.Length];
            for (int i = 0; i < recCerts.Length; i++)
            {
                classArray[i] = (CERT_CONTEXT*)(void*)recCerts[i];
            }

            // Declared outside the fixed blocks, so the address stored in pvEncryptionAuxInfo
            // stays valid through both native calls.
            KeyLengthParams extraEncryptionInfo;
            try
            {
                fixed (byte* algPtr = encryptingAlg)
                {
                    fixed (byte* ptr2 = blockToEncrypt)
                    {
                        fixed (CERT_CONTEXT** classArrayptr = classArray)
                        {
                            var encryptionStruct = new EncryptParams()
                            {
                                cbSize = sizeof(EncryptParams),
                                dwMsgEncodingType = X509_ASN_ENCODING | PKCS7_ASN_ENCODING,
                                hCryptProv = prov.Deref()
                            };
                            // No algorithm parameters are sent. The identifier is the pinned
                            // encryptingAlg bytes, valid only inside this fixed block, which
                            // covers both calls.
                            encryptionStruct.ContentEncryptionAlgorithm.Parameters.cbData = 0;
                            encryptionStruct.ContentEncryptionAlgorithm.Parameters.pbData = IntPtr.Zero;
                            encryptionStruct.ContentEncryptionAlgorithm.pszObjId = algPtr;

                            // A bit length of zero leaves the auxiliary information null. Any
                            // other value is passed as the requested key length.
                            if (encryptingAlgorithmBitLen != 0)
                            {
                                extraEncryptionInfo.cbSize = sizeof(KeyLengthParams);
                                extraEncryptionInfo.cbKeyLen = encryptingAlgorithmBitLen;
                                encryptionStruct.pvEncryptionAuxInfo = &extraEncryptionInfo;
                            }
                            else
                            {
                                encryptionStruct.pvEncryptionAuxInfo = null;
                            }
                            encryptionStruct.dwFlags = 0;
                            encryptionStruct.dwInnerContentType = 0;

                            // The first call passes a null output pointer and only dataSize's
                            // address; the array is then sized from the value written there.
                            int dataSize = 0;
                            bool result = CryptApi.Y(&encryptionStruct, recCerts.Length, classArrayptr, ptr2,
                                blockToEncrypt.Length, null, &dataSize);

                            if (!result) throw new NSSystemException(RtlLib.FormatLastError());
                            var dataWithSize = new byte[dataSize];
                            fixed (byte* ptr1 = dataWithSize)
                            {
                                result = CryptApi.Y(&encryptionStruct, recCerts.Length, classArrayptr,
                                    ptr2, blockToEncrypt.Length, ptr1, &dataSize);
                                if (!result) throw new NSSystemException(RtlLib.FormatLastError());

                                // dataSize may be smaller after the second call, so only that many
                                // bytes are copied into the returned array.
                                var retVal = new byte[dataSize];
                                Array.Copy(dataWithSize, 0, retVal, 0, dataSize);
                                return retVal;

                            }
                        }
                    }
                }
            }
            finally
            {
                // Every non-null recipient entry is freed and then nulled, so the loop releases
                // each certificate at most once, even when a native call throws partway through.
                prov.Release();


                for (int i = 0; i < classArray.Length; i++)
                {
                   
                    if (classArray[i] != null)
                    {
                       
                        WinSSL.CertFreeCertificateContext(recCerts[i]);
                        CryptApi.n(classArray[i]);
                        classArray[i] = null;
                    }

                }
            }
        }

        /// <summary>
        /// Decrypts with one certificate store. The parameter block points at certStorePtr's own
        /// slot, which lives for the whole method.
        /// </summary>
        internal static unsafe byte[] DecryptData(byte[] decodedMessage, IntPtr certStorePtr)
        {
            fixed (byte* ptr1 = decodedMessage)
            {
                var decryptionStruct = new DecryptParams()
                {
                    cbSize = sizeof(DecryptParams),
                    dwMsgAndCertEncodingType = X509_ASN_ENCODING | PKCS7_ASN_ENCODING,
                    cCertStore = 1,
                    rghCertStore = (void**)(&certStorePtr)
                };
                // The sizing pass sends null output. Errors include the numeric code ahead of the
                // formatted text.
                int dataSize;
                bool result = CryptApi.E(&decryptionStruct, ptr1, decodedMessage.Length, null, &dataSize, null);
                if (!result)
                    throw new NSSystemException(RtlLib.GetLastError() + ": " + RtlLib.FormatLastError());

                var dataWithSize = new byte[dataSize];
                fixed (byte* ptr2 = dataWithSize)
                {
                    result = CryptApi.E(&decryptionStruct, ptr1, decodedMessage.Length, ptr2, &dataSize, null);
                    if (!result)
                        throw new NSSystemException(RtlLib.GetLastError() + ": " + RtlLib.FormatLastError());

                    // Trims to the final byte count returned by the second call.
                    var retVal = new byte[dataSize];
                    System.Array.Copy(dataWithSize, 0, retVal, 0, dataSize);
                    return retVal;
                }
            }
        }
        /// <summary>
        /// Signs already-hashed or raw bytes with the certificate's private key. It acquires the
        /// key, then creates a hash object, adds the data, and signs in two passes, finally
        /// reordering the bytes of the result.
        /// </summary>
        internal static unsafe byte[] SignHash(byte[] toSign, IntPtr certHandle, int hashAlgorithm)
        {
            bool fCallerFreeProv = true;
            IntPtr certPrivateKey = IntPtr.Zero;
            IntPtr hash = IntPtr.Zero;

            try
            {
                int pdwKeySpec = 0;
                // The call sets fCallerFreeProv, and that flag alone decides whether the provider
                // is released in the finally block.
                bool success = WinSSL.CryptAcquireCertificatePrivateKey(certHandle, 1, ref certPrivateKey, ref pdwKeySpec, ref fCallerFreeProv);
                if (!success)
                {
                    throw new NSSystemException(RtlLib.GetLastError() + ": " + RtlLib.FormatLastError());
                }

                success = CryptApi.b(certPrivateKey, hashAlgorithm, IntPtr.Zero, 0, ref hash);
                if (!success)
                {
                    throw new NSSystemException(RtlLib.GetLastError() + ": " + RtlLib.FormatLastError());
                }

                fixed (byte* ptr = toSign)
                {
                    success = CryptApi.P(hash, ptr, toSign.Length, 0);
                }
                if (!success)
                {
                    throw new NSSystemException(RtlLib.GetLastError() + ": " + RtlLib.FormatLastError());
                }

                // The sizing pass passes no output buffer. A size of zero is treated as a failure,
                // even when the call reports success.
                int pcbSignature = 0;
                success = CryptApi.I(hash, pdwKeySpec, IntPtr.Zero, 0, null, ref pcbSignature);

                if (!success)
                {
                    throw new NSSystemException(RtlLib.GetLastError() + ": " + RtlLib.FormatLastError());
                }

                if (pcbSignature == 0)
                    throw new NSSystemException("Could not calculate signature size.");
                var signature = new byte[pcbSignature];
                fixed (byte* sig = signature)
                {
                    success = CryptApi.I(hash, pdwKeySpec, IntPtr.Zero, 0, sig, ref pcbSignature);
                    if (!success)
                    {
                        throw new NSSystemException(RtlLib.GetLastError() + ": " + RtlLib.FormatLastError());
                    }
                    if (pcbSignature == 0)
                        throw new NSSystemException("Could not sign data.");
                }
                // When the key spec has the AT_SIGNATURE bit, each half is reversed on its own;
                // otherwise the whole array is reversed. For example, a 40-byte signature becomes
                // bytes 0–19 and 20–39, each reversed.
                if ((pdwKeySpec & AT_SIGNATURE) != 0)
                {
                    int nBytes = (int)(pcbSignature / 2);
                    Array.Reverse(signature, 0, nBytes);
                    Array.Reverse(signature, nBytes, nBytes);
                }
                else
                {
                    Array.Reverse(signature);
                }

                return signature;
            }
            finally
            {
                // The hash object is always released. The key provider is released only if it was
                // acquired and the acquire call asked the caller to free it.
                if (hash != IntPtr.Zero)
                {
                    CryptApi.Z(hash);
                }
                if (certPrivateKey != IntPtr.Zero && fCallerFreeProv)
                {
                    WinSSL.CryptReleaseContext(certPrivateKey, 0);
                }
            }
        }

        /// <summary>
        /// Doubles a 16-byte little-endian value in GF(2^128) using the reduction constant 0x87. It
        /// reads the array as two native 64-bit words, so it assumes a little-endian machine and at
        /// least 16 bytes of data.
        /// </summary>
        internal static unsafe void Mul2(byte[] data)
        {
            // Both top bits are captured before shifting. Bit 63 (top of data[7]) carries into the
            // high word, and bit 127 (top of data[15]) triggers the reduction.
            byte carry = (byte)((data[7] & 0x80) >> 7);
            byte carryOut = (byte)((data[15] & 0x80) >> 7);
            // shift left by 1
            fixed (byte* ptr = data)
            {
                ulong* ptr64 = (ulong*)ptr;
                *(ptr64) <<= 1;
                ptr64++;
                *(ptr64) <<= 1;
                *(ptr64) += carry;
            }
            // For example, if data[15] is 0x80 and every other byte is zero, the shift clears
            // everything, carryOut is 1, and data[0] becomes 0x87.
            if (carryOut > 0)
            {
                data[0] ^= 0x87;
            }
        }
    }
}
