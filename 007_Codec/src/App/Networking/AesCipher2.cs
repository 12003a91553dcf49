/*
 * Wraps the Windows CNG (BCrypt) AES provider to encrypt and decrypt byte ranges in ECB, CBC, CFB
 * and a counter mode built here on top of ECB. Initialize must run first: it opens the provider,
 * sets the chaining mode and imports the key, storing mode, padding and block size in settings.
 * Encrypt and Decrypt then process whole blocks through BCrypt, or through ProcessCtr in counter
 * mode, and add or strip padding on the final call. The counter array is shared state between
 * calls, carrying the chaining IV or the next counter block. Dispose or the finalizer releases the
 * native handles and unmanaged memory.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace App.Networking
{
    internal sealed class AesCipher2
    {
        /// <summary>
        /// Mode value that selects the counter path; Initialize, Encrypt and Decrypt compare
        /// settings.Mode against it.
        /// </summary>
        private const CipherMode CounterMode = (CipherMode)6;

        /// <summary>
        /// IV for CBC and CFB, or the next counter block in counter mode. It is updated in place,
        /// so each call continues from where the previous one ended.
        /// </summary>
        private byte[] counter;

        /// <summary>
        /// Length passed to BCrypt with counter. It is 0 in ECB so that no IV is given, and 16
        /// otherwise.
        /// </summary>
        private int counterLength = 0;

        private IntPtr algorithmHandle;

        private IntPtr keyHandle;

        /// <summary>
        /// Unmanaged buffer that BCrypt uses as the key object. It is freed only after keyHandle is
        /// destroyed, in ReleaseKey.
        /// </summary>
        private IntPtr keyObject;

        private IntPtr secondaryKeyHandle;

        /// <summary>
        /// Set once by the static constructor to whether an "XTS-AES" provider could be opened.
        /// </summary>
        private static bool isXtsSupported;

        /// <summary>
        /// Scratch space for the counter-mode keystream. It is reused across calls and only grown,
        /// never shrunk.
        /// </summary>
        private byte[] counterBuffer;

        private CertificateEntry.CipherSettings settings;

        static AesCipher2()
        {
            isXtsSupported = false;
            // Opens the provider only as a probe, then closes it at once so no handle outlives the
            // check.
            IntPtr phAlgorithm = IntPtr.Zero;
            int num = BCryptNative.BCryptOpenAlgorithmProvider(out phAlgorithm, "XTS-AES", null, 0);
            isXtsSupported = num == 0;
            if (phAlgorithm != IntPtr.Zero)
            {
                BCryptNative.BCryptCloseAlgorithmProvider(phAlgorithm, 0);
                phAlgorithm = IntPtr.Zero;
            }
        }

        ~AesCipher2()
        {
            ReleaseResources(disposing: false);
        }

        /// <summary>
        /// Later calls depend on this one. It also calls ReleaseKey first, so calling it again
        /// frees the previously imported key before importing the new one.
        /// </summary>
        public void Initialize(byte[] key, byte[] iv, bool forEncryption, CipherMode mode, System.Security.Cryptography.PaddingMode padding, int feedbackSize)
        {
            int num = 0;
            settings.Padding = padding;
            settings.Mode = mode;
            if (mode == CipherMode.ECB)
            {
                counter = null;
                counterLength = 0;
            }
            else
            {
                counter = new byte[16];
                counterLength = 16;
                // The counter starts as 16 zero bytes, and the iv bytes are copied over its start.
                NetworkHelpers.CopyBytes(iv, 0, counter, 0, iv.Length);
            }
            num = BCryptNative.BCryptOpenAlgorithmProvider(out algorithmHandle, "AES", null, 0);
            if (num != 0)
            {
                throw new CryptoException(1003, "Cannot open AES algorithm provider.");
            }
            byte[] ws;
            if (mode == CipherMode.CBC)
            {
                // BCrypt property values are wide strings, so each mode name is encoded as UTF-16
                // (Encoding.Unicode).
                System.Text.Encoding unicode = System.Text.Encoding.Unicode;
                string o = BCryptNative.ChainingModeCbc;
                ws = unicode.GetBytes(o);
            }
            else if (mode == CipherMode.ECB)
            {
                System.Text.Encoding unicode2 = System.Text.Encoding.Unicode;
                string o = BCryptNative.ChainingModeEcb;
                ws = unicode2.GetBytes(o);
            }
            else if (mode == CipherMode.CFB)
            {
                System.Text.Encoding unicode3 = System.Text.Encoding.Unicode;
                string o = BCryptNative.ChainingModeCfb;
                ws = unicode3.GetBytes(o);
            }
            else
            {
                // Counter mode uses plain ECB underneath. ProcessCtr encrypts the counter blocks
                // itself and XORs the result with the data.
                if (mode != CounterMode)
                {
                    throw new CryptoException(1001, "Invalid cipher mode.");
                }
                System.Text.Encoding unicode4 = System.Text.Encoding.Unicode;
                string o = BCryptNative.ChainingModeEcb;
                ws = unicode4.GetBytes(o);
            }
            BCryptNative.SetPropertyOrThrow(algorithmHandle, BCryptNative.ChainingMode, ws);
            if (mode == CipherMode.CFB)
            {
                // In CFB, settings.KeySize holds the segment size in bytes, which is the block
                // unit for padding and length checks. For example, feedbackSize 8 gives 1 and
                // feedbackSize 128 gives 16.
                settings.KeySize = feedbackSize / 8;
                byte[] ws2 = BitConverter.GetBytes(settings.KeySize);
                num = BCryptNative.SetPropertyWithFlags(algorithmHandle, BCryptNative.MessageBlockLength, ws2, 0);
                // For this one status code, only a 16-byte segment is treated as fatal. Other
                // segment sizes continue with the provider's default message block length.
                if (num == -1073741637)
                {
                    if (settings.KeySize == 16)
                    {
                        throw new CryptoException(1001, "CFB 128 cipher mode is not supported.");
                    }
                }
                else if (num != 0)
                {
                    throw new CryptoException(1001, "Failed to set cipher mode. Error code: " + num);
                }
            }
            else
            {
                settings.KeySize = 16;
            }
            ReleaseKey();
            // The ObjectLength property gives the size of the key object BCrypt needs, which is
            // allocated before the import.
            byte[] array2 = BCryptNative.GetPropertyBytes(algorithmHandle, BCryptNative.ObjectLength);
            int num3 = BitConverter.ToInt32(array2, 0);
            keyObject = System.Runtime.InteropServices.Marshal.AllocHGlobal(num3);
            // Builds a key data blob: the magic bytes, a 4-byte version field with its low byte
            // set to 1, the 4-byte key length, then the raw key bytes.
            byte[] array3 = new byte[BCryptNative.KeyMagicKdbm.Length + 4 + 4 + key.Length];
            int num4 = 0;
            NetworkHelpers.CopyBytes(BCryptNative.KeyMagicKdbm, 0, array3, num4, BCryptNative.KeyMagicKdbm.Length);
            num4 += BCryptNative.KeyMagicKdbm.Length;
            array3[num4] = 1;
            num4 += 4;
            byte[] ws3 = BitConverter.GetBytes(key.Length);
            NetworkHelpers.CopyBytes(ws3, 0, array3, num4, 4);
            num4 += 4;
            NetworkHelpers.CopyBytes(key, 0, array3, num4, key.Length);
            num = (int)BCryptNative.BCryptImportKey(algorithmHandle, IntPtr.Zero, BCryptNative.KeyDataBlobName, out keyHandle, keyObject, num3, array3, array3.Length, 0u);
            if (num != 0)
            {
                throw new CryptoException(1004, "Cannot import key. Error code: " + num);
            }
        }

        public CipherMode GetMode()
        {
            return settings.Mode;
        }

        public System.Security.Cryptography.PaddingMode GetPadding()
        {
            return settings.Padding;
        }

        public int GetBlockSize()
        {
            return settings.KeySize;
        }

        /// <summary>
        /// Returns the number of bytes written to output. The padding block is added only when
        /// isFinal is true and padding is not None.
        /// </summary>
        public int Encrypt(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, bool isFinal)
        {
            int num = 0;
            bool flag = settings.Mode == CounterMode;
            int num2;
            // CFB with 1-byte segments and no padding accepts any length, so the remainder is
            // forced to 0.
            if (settings.Padding == System.Security.Cryptography.PaddingMode.None && settings.KeySize == 1)
            {
                num2 = 0;
            }
            else
            {
                num2 = inputCount % 16;
            }
            if (isFinal)
            {
                if (num2 > 0 && settings.Padding == System.Security.Cryptography.PaddingMode.None)
                {
                    throw new CryptoException(1002, "Length is not a multiple of InputBlockSize and Padding is set to None.");
                }
                // Requires room for the data plus one padding block. For example, inputCount 20
                // needs 20 + 16 − 4 = 32 bytes.
                if (settings.Padding != System.Security.Cryptography.PaddingMode.None && output.Length - outputOffset < inputCount + settings.KeySize - num2)
                {
                    throw new CryptoException(1005, "The output buffer is too small.");
                }
            }
            else if (num2 > 0)
            {
                throw new CryptoException(1005, "Length must be a multiple of InputBlockSize.");
            }
            int num3 = 0;
            int num4 = 0;
            int num5 = inputCount - num2;
            byte[] obj = input;
            byte[] obj2 = output;
            // Processes only the whole-block part (inputCount − num2) and advances both offsets by
            // the bytes produced. The trailing partial block is left for the padding step.
            while (num5 > num3)
            {
                num5 = inputCount - num2 - num3;
                if (flag)
                {
                    num4 = ProcessCtr(input, inputOffset, num5, output, outputOffset);
                }
                else
                {
                    // The BCrypt call reads and writes from index 0, so any non-zero offset goes
                    // through a temporary copy.
                    if (inputOffset > 0)
                    {
                        obj = new byte[num5];
                        Array.Copy(input, inputOffset, obj, 0, obj.Length);
                    }
                    if (outputOffset > 0)
                    {
                        obj2 = new byte[num5];
                    }
                    // Passing counter as the IV lets BCrypt update it in place, which carries CBC
                    // and CFB chaining into the next call.
                    num = BCryptNative.BCryptEncrypt(keyHandle, obj, num5, IntPtr.Zero, counter, counterLength, obj2, obj2.Length, out num4, 0);
                    if (num != 0)
                    {
                        throw new CryptoException(1005, "Encrypt Error: " + num);
                    }
                    if (outputOffset > 0)
                    {
                        Array.Copy(obj2, 0, output, outputOffset, num4);
                    }
                }
                num3 += num4;
                inputOffset += num4;
                outputOffset += num4;
            }
            if (isFinal && settings.Padding != System.Security.Cryptography.PaddingMode.None)
            {
                // Builds the last block from the num2 leftover bytes plus 16 − num2 padding bytes.
                // When num2 is 0, the block is all padding. With input of 20 bytes, 4 data bytes
                // get 12 padding bytes, for 32 bytes of output.
                obj = new byte[16];
                Array.Copy(input, inputOffset, obj, 0, num2);
                ApplyPadding(obj, num2, 16 - num2, settings.Padding);
                if (flag)
                {
                    num4 = ProcessCtr(obj, 0, obj.Length, obj, 0);
                }
                else
                {
                    num = BCryptNative.BCryptEncrypt(keyHandle, obj, obj.Length, IntPtr.Zero, counter, counterLength, obj, obj.Length, out num4, 0);
                    if (num != 0)
                    {
                        throw new CryptoException(1005, "Encrypt Error: " + num);
                    }
                }
                Array.Copy(obj, 0, output, outputOffset, num4);
                num3 += num4;
            }
            return num3;
        }

        /// <summary>
        /// Returns the plaintext length. On the final call with padding, this is the length after
        /// the padding is removed.
        /// </summary>
        public int Decrypt(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, bool isFinal)
        {
            if (inputCount == 0)
            {
                return 0;
            }
            int num = 0;
            bool flag = settings.Mode == CounterMode;
            // The final call needs space for at least one block.
            if (isFinal && output.Length - outputOffset < settings.KeySize)
            {
                throw new CryptoException(1005, "The output buffer is too small.");
            }
            // The input must be a whole number of blocks (settings.KeySize bytes each), or the
            // call throws.
            if (inputCount % settings.KeySize > 0)
            {
                throw new CryptoException(1005, "Length must be a multiple of InputBlockSize.");
            }
            int num2 = 0;
            int num3 = 0;
            int num4 = inputCount;
            byte[] obj = input;
            byte[] obj2 = output;
            while (num4 > num2)
            {
                num4 = inputCount - num2;
                if (flag)
                {
                    // In counter mode, output is written at outputOffset plus the bytes already
                    // produced, so the data lands contiguously.
                    num3 = ProcessCtr(input, inputOffset, num4, output, outputOffset + num2);
                }
                else
                {
                    if (inputOffset > 0)
                    {
                        obj = new byte[num4];
                        Array.Copy(input, inputOffset, obj, 0, obj.Length);
                    }
                    if (outputOffset > 0)
                    {
                        obj2 = new byte[num4];
                    }
                    num = BCryptNative.BCryptDecrypt(keyHandle, obj, num4, IntPtr.Zero, counter, counterLength, obj2, obj2.Length, out num3, 0);
                    if (num != 0)
                    {
                        throw new CryptoException(1005, "Decrypt Error: " + num);
                    }
                    if (outputOffset > 0)
                    {
                        Array.Copy(obj2, 0, output, outputOffset + num2, num3);
                    }
                }
                num2 += num3;
                inputOffset += num3;
            }
            if (isFinal && settings.Padding != System.Security.Cryptography.PaddingMode.None)
            {
                // Strips padding from the decrypted range and copies the shorter result back to
                // the same place. For example, 32 decrypted bytes ending in PKCS7 byte 12 give 20.
                obj2 = RemovePadding(output, outputOffset, num2, settings.Padding);
                Array.Copy(obj2, 0, output, outputOffset, obj2.Length);
                num2 = obj2.Length;
            }
            return num2;
        }

        /// <summary>
        /// Builds a keystream by encrypting successive counter values with ECB, then XORs it with
        /// the input. The counter advances once per block, including a partial last block, so any
        /// unused keystream is dropped and the next call starts a new block.
        /// </summary>
        private int ProcessCtr(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
        {
            int num = 0;
            int num2 = count;
            // Rounds count up to whole blocks. For example, count 40 with counterLength 16 gives 3
            // blocks, or 48 bytes.
            long num3 = (count + counterLength - 1) / counterLength;
            int num4 = (int)(num3 * counterLength);
            if (counterBuffer.Length < num4)
            {
                counterBuffer = new byte[num4];
            }
            for (int i = 0; i < num3; i++)
            {
                Array.Copy(counter, 0, counterBuffer, i * counterLength, counterLength);
                IncrementCounter(counter, 1);
            }
            // Encrypts the counter blocks in place with no IV, because the provider is in ECB mode
            // here.
            int num5 = BCryptNative.BCryptEncrypt(keyHandle, counterBuffer, num4, IntPtr.Zero, null, 0, counterBuffer, num4, out num, 0);
            if (num5 != 0)
            {
                throw new CryptoException(1005, "ProcessCTR Error: " + num5);
            }
            // Limits the result to the requested count, so the extra keystream from padding the
            // last block is ignored.
            if (num > num2)
            {
                num = num2;
            }
            for (int i = 0; i < num; i++)
            {
                output[i + outputOffset] = (byte)(input[i + inputOffset] ^ counterBuffer[i]);
            }
            return num;
        }

        /// <summary>
        /// Adds amount to value as a big-endian number, so the last byte changes first and carries
        /// move toward index 0.
        /// </summary>
        private void IncrementCounter(byte[] value, int amount)
        {
            if (amount == 1)
            {
                // Fast path for adding 1: trailing 0xFF bytes wrap to 0 until a byte can be
                // incremented. For example, 00 FF becomes 01 00, and all-FF wraps to all zeros.
                for (int num = value.Length - 1; num >= 0; num--)
                {
                    if ((value[num] & 0xFF) == 255)
                    {
                        value[num] = 0;
                        continue;
                    }
                    value[num]++;
                    break;
                }
                return;
            }
            for (int num2 = value.Length - 1; num2 >= 0; num2--)
            {
                // Adds the low byte of amount to each position from the end, shifting amount
                // right. A carry out of a byte is added back into the shifted amount.
                int num3 = amount & 0xFF;
                amount >>= 8;
                int num4 = value[num2];
                if (num4 + num3 > 255)
                {
                    value[num2] = (byte)((num4 + num3) & 0xFF);
                    amount++;
                }
                else
                {
                    value[num2] = (byte)(value[num2] + num3);
                    if (amount == 0)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Suppresses finalization, since ReleaseResources has already freed everything the
        /// finalizer would.
        /// </summary>
        public void Dispose()
        {
            ReleaseResources(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the key first and then the provider it was created from. Each handle is zeroed
        /// afterwards, so repeated calls do nothing.
        /// </summary>
        private void ReleaseResources(bool disposing)
        {
            ReleaseKey();
            if (algorithmHandle != IntPtr.Zero)
            {
                BCryptNative.BCryptCloseAlgorithmProvider(algorithmHandle, 0);
                algorithmHandle = IntPtr.Zero;
            }
        }

        private void ReleaseKey()
        {
            if (keyHandle != IntPtr.Zero)
            {
                // Destroys the key before its backing keyObject memory is freed below.
                BCryptNative.BCryptDestroyKey(keyHandle);
                keyHandle = IntPtr.Zero;
            }
            if (keyObject != IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(keyObject);
                keyObject = IntPtr.Zero;
            }
            if (secondaryKeyHandle != IntPtr.Zero)
            {
                BCryptNative.BCryptDestroyKey(secondaryKeyHandle);
                secondaryKeyHandle = IntPtr.Zero;
            }
            if (settings.NativeHandle != IntPtr.Zero)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(settings.NativeHandle);
                settings.NativeHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Fills count bytes starting at offset. A count of zero or less, or PaddingMode.None,
        /// leaves the buffer unchanged.
        /// </summary>
        private static void ApplyPadding(byte[] buffer, int offset, int count, System.Security.Cryptography.PaddingMode padding)
        {
            if (count <= 0)
            {
                return;
            }
            switch (padding)
            {
                case System.Security.Cryptography.PaddingMode.ISO10126:
                    // ISO10126 writes random bytes followed by a final length byte. ANSIX923
                    // writes zeros followed by the length byte, and PKCS7 repeats the length byte
                    // in every position.
                    CryptoHelpers.FillRandomRange(buffer, offset, count - 1);
                    buffer[offset + count - 1] = (byte)count;
                    break;
                case System.Security.Cryptography.PaddingMode.ANSIX923:
                    {
                        for (int num2 = 0; num2 < count - 1; num2++)
                        {
                            buffer[offset + num2] = 0;
                        }
                        buffer[offset + count - 1] = (byte)count;
                        break;
                    }
                case System.Security.Cryptography.PaddingMode.Zeros:
                    {
                        for (int num3 = 0; num3 < count; num3++)
                        {
                            buffer[offset + num3] = 0;
                        }
                        break;
                    }
                case System.Security.Cryptography.PaddingMode.PKCS7:
                    {
                        for (int i = 0; i < count; i++)
                        {
                            buffer[offset + i] = (byte)count;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns a new array holding the first count bytes minus the padding length. With no
        /// padding mode, or count 0, this is a plain copy.
        /// </summary>
        private static byte[] RemovePadding(byte[] buffer, int offset, int count, System.Security.Cryptography.PaddingMode padding)
        {
            int num = 0;
            if (count > 0)
            {
                switch (padding)
                {
                    case System.Security.Cryptography.PaddingMode.ISO10126:
                        {
                            // These modes take the pad length from the last byte only and do not
                            // check the other padding bytes.
                            num = buffer[offset + count - 1];
                            break;
                        }
                    case System.Security.Cryptography.PaddingMode.ANSIX923:
                        {
                            num = buffer[offset + count - 1];
                            break;
                        }
                    case System.Security.Cryptography.PaddingMode.Zeros:
                        {
                            // Zeros padding counts trailing zero bytes. For example, data ending
                            // 41 00 00 gives 2, so any genuine trailing zeros are also removed.
                            while (count > num && buffer[offset + count - num - 1] == 0)
                            {
                                num++;
                            }
                            break;
                        }
                    case System.Security.Cryptography.PaddingMode.PKCS7:
                        {
                            num = buffer[offset + count - 1];
                            break;
                        }
                }
                // A pad length larger than the data throws, which usually means the key or data is
                // wrong.
                if (num > count)
                {
                    throw new CryptoException(1002, "Invalid padding. This may be an indication that the key is incorrect.");
                }
            }
            byte[] destinationArray = new byte[count - num];
            Array.Copy(buffer, offset, destinationArray, 0, destinationArray.Length);
            return destinationArray;
        }

        /// <summary>
        /// Starts with a 16-byte block size and every native handle zero, so releasing before
        /// Initialize does nothing.
        /// </summary>
        public AesCipher2()
        {
            settings = new CertificateEntry.CipherSettings();
            settings.KeySize = 16;
            algorithmHandle = IntPtr.Zero;
            keyHandle = IntPtr.Zero;
            keyObject = IntPtr.Zero;
            secondaryKeyHandle = IntPtr.Zero;
            settings.NativeHandle = IntPtr.Zero;
            // Starts counterBuffer as SecurityProvider.EmptyBytes, so ProcessCtr allocates a real
            // buffer the first time it runs.
            counterBuffer = SecurityProvider.EmptyBytes;
        }
    }
}
