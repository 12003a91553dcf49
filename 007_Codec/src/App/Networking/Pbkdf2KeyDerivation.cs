using System;
using System.Text;
using System.Security.Cryptography;
namespace App.Networking
{
    internal sealed class Pbkdf2KeyDerivation
    {
        private string hashName;
        private ManagedTea.KdfSettings settings;
        public Pbkdf2KeyDerivation()
        {
            settings = new ManagedTea.KdfSettings();
            hashName = "MD5";
            settings.H = "";
            settings.u = new byte[0];
        }
        public void SetHashName(string hashName)
        {
            this.hashName = hashName;
        }
        public void SetPassword(string value)
        {
            settings.H = value;
        }
        public void SetSalt(byte[] value)
        {
            settings.u = value;
        }
        public byte[] DeriveSegmentOne(int count, int bytes)
        {
            byte[] derivationXor = new byte[64];
            for (int i = 0; i < 64; i++)
            {
                derivationXor[i] = 1;
            }
            return Derive(count, derivationXor, bytes);
        }
        public byte[] DeriveSegmentTwo(int count, int bytes)
        {
            byte[] derivationXor = new byte[64];
            for (int i = 0; i < 64; i++)
            {
                derivationXor[i] = 2;
            }
            return Derive(count, derivationXor, bytes);
        }
        public byte[] DeriveSegmentThree(int count, int bytes)
        {
            byte[] derivationXor = new byte[64];

            for (int i = 0; i < 64; i++)
            {
                derivationXor[i] = 3;
            }
            byte[] b = Derive(count, derivationXor, bytes);
            return b;
        }
        private byte[] Derive(int count, byte[] derivationXor, int bytes)
        {
            System.Security.Cryptography.HashAlgorithm hash = CryptoHelpers.CreateHashAlgorithm(hashName);

            int hashSize = hash.HashSize / 8;

            byte[] paddedTempBuffer = null;
            byte[] paddedInstanceBytes = null;

            if (settings.u == null || settings.u.Length == 0)
            {
                paddedTempBuffer = SecurityProvider.EmptyBytes;
            }
            else
            {
                paddedTempBuffer = new byte[64 * (int)Math.Ceiling(((double)settings.u.Length) / ((double)64))];
                for (int i = 0; i < paddedTempBuffer.Length; i++)
                {
                    paddedTempBuffer[i] = settings.u[i % settings.u.Length];
                }
            }
            byte[] passwordBytes = this.GetPasswordBytes();
            if (passwordBytes == null || passwordBytes.Length == 0)
            {
                paddedInstanceBytes = SecurityProvider.EmptyBytes;
            }
            else
            {
                paddedInstanceBytes = new byte[64 * (int)Math.Ceiling(((double)passwordBytes.Length) / ((double)64))];
                for (int i = 0; i < paddedInstanceBytes.Length; i++)
                {
                    paddedInstanceBytes[i] = passwordBytes[i % passwordBytes.Length];
                }
            }

            ByteBuffer2 buffer = new ByteBuffer2();
            buffer.Append(paddedTempBuffer);
            buffer.Append(paddedInstanceBytes);
            byte[] kd = buffer.ToArray();
            int tempCount = (int)Math.Ceiling(((double)bytes) / ((double)hashSize));
            byte[] finalValue = SecurityProvider.EmptyBytes;
            for (int i = 0; i < tempCount; i++)
            {
                hash.Initialize();
                hash.TransformBlock(derivationXor, 0, derivationXor.Length, derivationXor, 0);
                hash.TransformFinalBlock(kd, 0, kd.Length);
                byte[] temp = CryptoHelpers.GetHashValue(hash);
                for (int iterations = 1; iterations < count; iterations++)
                {
                    hash.Initialize();
                    temp = hash.ComputeHash(temp);
                }

                byte[] iv = new byte[64];
                for (int j = 0; j < iv.Length; j++)
                {
                    iv[j] = temp[j % temp.Length];
                }
                for (int j = 0; j < kd.Length / 64; j++)
                {
                    int x = 1;
                    for (int k = 63; k >= 0; k--)
                    {
                        x += (kd[(j * 64) + k] & 0xFF) + (iv[k] & 0xFF);
                        kd[(j * 64) + k] = (byte)x;
                        x = x >> 8;
                    }
                }

                byte[] encodedBuffer = ByteUtil.r(finalValue);
                byte[] newFinalValue = new byte[encodedBuffer.Length + temp.Length];
                Array.Copy(encodedBuffer, 0, newFinalValue, 0, encodedBuffer.Length);
                Array.Copy(temp, 0, newFinalValue, encodedBuffer.Length, temp.Length);
                finalValue = newFinalValue;
            }

            buffer = new ByteBuffer2();
            buffer.Append(finalValue);
            byte[] output = buffer.GetRange(0, bytes);
            return output;
        }
        private byte[] GetPasswordBytes()
        {
            byte[] encodedBuffer;
            if (settings.H.Length == 0)
            {
                encodedBuffer = SecurityProvider.EmptyBytes;
            }
            else
            {
                encodedBuffer = new byte[(settings.H.Length + 1) * 2];
                System.Text.Encoding.BigEndianUnicode.GetBytes(settings.H, 0, settings.H.Length, encodedBuffer, 0);
            }
            return encodedBuffer;
        }
    }
}
