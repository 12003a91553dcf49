using System;
using System.Security.Cryptography;
namespace App.Networking
{
    internal sealed class KeyMaterialDeriver
    {
        private string hashAlgorithm = "MD5";
        private string password = "";
        private byte[] salt = new byte[0];
        public void SetHashAlgorithm(String hashName)
        {
            hashAlgorithm = hashName;
        }
        public void SetPassword(String value)
        {
            password = value;
        }
        public void SetSalt(byte[] value)
        {
            salt = value;
        }
        public void DeriveKeyAndIv(int iterations, byte[] key, byte[] iv, bool requiresEmptyIterationBeforeUse)
        {
            int keyIvSize = 0;
            if (key != null)
            {
                keyIvSize += key.Length;
            }
            if (iv != null)
            {
                keyIvSize += iv.Length;
            }
            byte[] keyIv = KeyMaterialDeriver.ComputePbkdf(iterations, hashAlgorithm, password, salt, keyIvSize, requiresEmptyIterationBeforeUse);
            int keyIvOffset = 0;
            if (key != null)
            {
                Array.Copy(keyIv, keyIvOffset, key, 0, key.Length);
                keyIvOffset += key.Length;
            }
            if (iv != null)
            {
                Array.Copy(keyIv, keyIvOffset, iv, 0, iv.Length);
                keyIvOffset += iv.Length;
            }
        }
        public static byte[] ComputePbkdf(int iterations, string hashAlgorithm, string password, byte[] salt, int dklen, bool requiresEmptyIterationBeforeUse)
        {
            if (hashAlgorithm.ToLower().IndexOf("hmac") < 0)
            {
                return CryptoHelpers.DeriveKeyBytes(iterations, hashAlgorithm, password, salt, dklen);
            }
            else
            {
                System.Security.Cryptography.HashAlgorithm hash = CryptoHelpers.CreateHashAlgorithm(hashAlgorithm);
                byte[] passwordBytes = EmptyBytes;
                if (password != null && password.Length > 0)
                {
                    passwordBytes = ByteUtil.EncodeLatin1(password);
                }
                if (salt == null)
                {
                    salt = EmptyBytes;
                }

                byte[] derivedKey = new byte[dklen];
                byte[] initialData = EmptyBytes;
                int numBytesFromCurrentHMAC;
                int derivedKeyPosition = 0;
                int iteration = 0;
                while (derivedKeyPosition < dklen)
                {
                    hash.Initialize();
                    if (!requiresEmptyIterationBeforeUse)
                    {
                        hash.TransformBlock(initialData, 0, initialData.Length, initialData, 0);
                    }
                    hash.TransformBlock(passwordBytes, 0, passwordBytes.Length, passwordBytes, 0);
                    if (requiresEmptyIterationBeforeUse)
                    {
                        hash.TransformBlock(initialData, 0, initialData.Length, initialData, 0);
                    }
                    hash.TransformFinalBlock(salt, 0, salt.Length);
                    initialData = CryptoHelpers.GetHashValue(hash);
                    for (int i = 1; i < iterations; i++)
                    {
                        hash.Initialize();
                        initialData = hash.ComputeHash(initialData);
                    }

                    for (numBytesFromCurrentHMAC = 0; derivedKeyPosition < dklen && numBytesFromCurrentHMAC < initialData.Length; derivedKeyPosition++, numBytesFromCurrentHMAC++)
                    {
                        derivedKey[derivedKeyPosition] = initialData[numBytesFromCurrentHMAC];
                    }
                    iteration++;
                    numBytesFromCurrentHMAC = 0;
                }
                return derivedKey;
            }
        }
        private static byte[] EmptyBytes = new byte[0];
    }
}
