using System;
using System.Security.Cryptography;

namespace App.Networking
{
    internal sealed class Salsa20Engine
    {
        private uint[] workingState;
        private int rounds;
        private ConnectorForm.BufferState buffer;
        public Salsa20Engine()
        {
            buffer = new ConnectorForm.BufferState();
            buffer.Words = new uint[StateWords];
            workingState = new uint[StateWords];
            buffer.Bytes = new byte[StateWords * 4];
            buffer.Offset = 0;
            rounds = DefaultRounds;
            buffer.Length = XSalsaMode;
        }
        public static int DefaultRounds = 20;
        public static int StateWords = 16;
        public static int InitialCounter = 0;
        public static int XSalsaMode = 1;
        private static uint[] Sigma = new uint[] { 1634760805U, 857760878U, 2036477234U, 1797285236U };
        private static uint[] Tau = new uint[] { 1634760805U, 824206446U, 2036477238U, 1797285236U };
        public void Setup(byte[] key, byte[] iv, ulong position, int numRounds, int encryptionMode)
        {
            InitializeState(buffer.Words, key, iv, position, encryptionMode);
            buffer.Length = encryptionMode; rounds = numRounds;
        }
        public void ApplyKeyStream(byte[] data)
        {
            Salsa20Engine.XorKeyStream(data, buffer.Words, workingState, buffer.Bytes, buffer.Offset, rounds);
            buffer.Offset = (buffer.Offset + data.Length) & 0x3F;
        }

        public void Encrypt(byte[] data)
        {
            ApplyKeyStream(data);
        }
       
        private static void ComputeBlock(int numRounds, uint[] source, uint[] x, byte[] bytes)
        {
            Array.Copy(source, 0, x, 0, Salsa20Engine.StateWords);
            for (int i = numRounds; i > 0; i -= 2)
            {
                x[4] ^= Rotate(x[0] + x[12], 7);
                x[8] ^= Rotate(x[4] + x[0], 9);
                x[12] ^= Rotate(x[8] + x[4], 13);
                x[0] ^= Rotate(x[12] + x[8], 18);
                x[9] ^= Rotate(x[5] + x[1], 7);
                x[13] ^= Rotate(x[9] + x[5], 9);
                x[1] ^= Rotate(x[13] + x[9], 13);
                x[5] ^= Rotate(x[1] + x[13], 18);
                x[14] ^= Rotate(x[10] + x[6], 7);
                x[2] ^= Rotate(x[14] + x[10], 9);
                x[6] ^= Rotate(x[2] + x[14], 13);
                x[10] ^= Rotate(x[6] + x[2], 18);
                x[3] ^= Rotate(x[15] + x[11], 7);
                x[7] ^= Rotate(x[3] + x[15], 9);
                x[11] ^= Rotate(x[7] + x[3], 13);
                x[15] ^= Rotate(x[11] + x[7], 18);
                x[1] ^= Rotate(x[0] + x[3], 7);
                x[2] ^= Rotate(x[1] + x[0], 9);
                x[3] ^= Rotate(x[2] + x[1], 13);
                x[0] ^= Rotate(x[3] + x[2], 18);
                x[6] ^= Rotate(x[5] + x[4], 7);
                x[7] ^= Rotate(x[6] + x[5], 9);
                x[4] ^= Rotate(x[7] + x[6], 13);
                x[5] ^= Rotate(x[4] + x[7], 18);
                x[11] ^= Rotate(x[10] + x[9], 7);
                x[8] ^= Rotate(x[11] + x[10], 9);
                x[9] ^= Rotate(x[8] + x[11], 13);
                x[10] ^= Rotate(x[9] + x[8], 18);
                x[12] ^= Rotate(x[15] + x[14], 7);
                x[13] ^= Rotate(x[12] + x[15], 9);
                x[14] ^= Rotate(x[13] + x[12], 13);
                x[15] ^= Rotate(x[14] + x[13], 18);
            }
            for (int i = 0; i < Salsa20Engine.StateWords; i++)
            {
                x[i] += source[i];
                WriteUInt32(x[i], bytes, i * 4);
            }
        }

        private static void InitializeState(uint[] state, byte[] key, byte[] iv, ulong position, int encryptionMode)
        {
            bool isXsalsa20 = encryptionMode == Salsa20Engine.XSalsaMode;

            if (isXsalsa20 == false && ((key.Length != 32) && (key.Length != 16)))
                throw new CryptographicException("salsa20 requires a 128 or 256 bit key");
            if (isXsalsa20 == true && (key.Length != 32))
                throw new CryptographicException("xsalsa20 requires a 256 bit key");

            if (!isXsalsa20 && (iv.Length != 8))
                throw new CryptographicException("salsa20 requires exactly 64 bit iv");
            if (isXsalsa20 && iv.Length != 24)
                throw new CryptographicException("xsalsa20 requires exactly 192 bit iv");

            bool is128 = key.Length == 16;
            for (int i = 0; i < 4; i++)
            {
                state[5 * i] = is128 ? Salsa20Engine.Tau[i] : Salsa20Engine.Sigma[i];
            }
            state[1] = Salsa20Engine.ReadUInt32(key, 0);
            state[2] = Salsa20Engine.ReadUInt32(key, 4);
            state[3] = Salsa20Engine.ReadUInt32(key, 8);
            state[4] = Salsa20Engine.ReadUInt32(key, 12);
            state[11] = Salsa20Engine.ReadUInt32(key, is128 ? 0 : 16);
            state[12] = Salsa20Engine.ReadUInt32(key, is128 ? 4 : 20);
            state[13] = Salsa20Engine.ReadUInt32(key, is128 ? 8 : 24);
            state[14] = Salsa20Engine.ReadUInt32(key, is128 ? 12 : 28);
            state[6] = Salsa20Engine.ReadUInt32(iv, 0);
            state[7] = Salsa20Engine.ReadUInt32(iv, 4);
            state[8] = (uint)position;
            state[9] = (uint)(position >> 32);
            if (!isXsalsa20) return;
            // derive initial state for 192 bit iv (xsalsa20)
            state[8] = Salsa20Engine.ReadUInt32(iv, 8);
            state[9] = Salsa20Engine.ReadUInt32(iv, 12);
            uint[] y = new uint[Salsa20Engine.StateWords];
            ComputeBlock(Salsa20Engine.DefaultRounds, state, y, new byte[Salsa20Engine.StateWords * 4]);
            state[1] = y[0] - state[0];
            state[2] = y[5] - state[5];
            state[3] = y[10] - state[10];
            state[4] = y[15] - state[15];
            state[11] = y[6] - state[6];
            state[12] = y[7] - state[7];
            state[13] = y[8] - state[8];
            state[14] = y[9] - state[9];
            state[6] = Salsa20Engine.ReadUInt32(iv, 16);
            state[7] = Salsa20Engine.ReadUInt32(iv, 20);
            state[8] = (uint)position;
            state[9] = (uint)(position >> 32);
        }

        /// <summary>
        /// XOR array with salsa20 key stream
        /// </summary>
        internal static void XorKeyStream(byte[] data, uint[] state, uint[] x, byte[] bytes, int bytesUsed, int numRounds)
        {
            for (int j = 0; j < data.Length; j++)
            {
                int i = (j + bytesUsed) % 64;

                if (i == 0)
                {
                    ComputeBlock(numRounds, state, x, bytes);
                    IncrementCounter(state);
                }

                data[j] = (byte)(bytes[i] ^ data[j]);
            }
        }

        private static uint ReadUInt32(byte[] data, int offset)
        {
            return (uint)(
                            ((data[offset + 0] << 0) & 0xff) |
                            ((data[offset + 1] << 8) & 0xff00) |
                            ((data[offset + 2] << 16) & 0xff0000) |
                            ((data[offset + 3] << 24) & 0xff000000));
        }
        private static void WriteUInt32(uint value, byte[] bytes, int offset)
        {
            bytes[offset++] = (byte)value;
            bytes[offset++] = (byte)(value >> 8);
            bytes[offset++] = (byte)(value >> 16);
            bytes[offset] = (byte)(value >> 24);
        }

        private static uint Rotate(uint value, int numberOfBits)
        {
            return (value << numberOfBits) | (value >> -numberOfBits);
        }
        /// <summary>
        /// Salsa20 increment, allows for 64 bit position
        /// </summary>
        private static void IncrementCounter(uint[] state)
        {
            ref uint x = ref state[8];
            x++;
            if (x == 0) state[9]++;
        }
        
    }
}
