/*
 * Computes a 160-bit digest in the SHA-1 style on top of the HashAlgorithm base class. Input
 * arrives through HashCore, which fills a 64-byte buffer, keeps a 64-bit running bit count in two
 * 32-bit halves, and runs ProcessBlock each time the buffer is full. HashFinal pads once with Pad,
 * which appends the bit count and runs the last block or two, then writes the five state words out
 * as 20 bytes. Initialize must run before hashing, and again to reuse the instance, because it
 * restores the starting words, counts and flags.
 */
using System;

namespace Hashing
{
    sealed class Sha1Managed : System.Security.Cryptography.HashAlgorithm
    {
        private static uint[] roundConstants;
        private uint lengthHigh;
        private uint lengthLow;
        private CipherRunner.Sha1Context context;

        public Sha1Managed()
        {
            context = new CipherRunner.Sha1Context();
            context.Ⴀ = new uint[20];
            context.Ⴄ = 0;
            context.Ⴃ = new byte[64];
            lengthHigh = 0;
            lengthLow = 0;
            context.Ⴓ = false;
            context.Ⴈ = new uint[80];
            // 160 bits is 20 bytes, the length of the array HashFinal returns.
            HashSizeValue = 160;
            Initialize();
            try
            {
                EncodingCheck.Ⴜ<System.Security.Cryptography.HashAlgorithm>(this, '±', 245);
            }
            catch (Exception)
            {
            }
        }

        public object Copy()
        {
            // The new instance gets its own arrays from its constructor, so the element loops
            // below leave the copy and this instance with no shared buffers.
            Sha1Managed copy = new Sha1Managed();
            for (int i = 0; i < 20; i++)
            {
                copy.context.Ⴀ[i] = context.Ⴀ[i];
            }
            copy.context.Ⴄ = context.Ⴄ;
            for (int i = 0; i < context.Ⴃ.Length; i++)
            {
                copy.context.Ⴃ[i] = context.Ⴃ[i];
            }
            copy.lengthHigh = lengthHigh;
            copy.lengthLow = lengthLow;
            copy.context.Ⴓ = context.Ⴓ;
            for (int i = 0; i < context.Ⴈ.Length; i++)
            {
                copy.context.Ⴈ[i] = context.Ⴈ[i];
            }
            return copy;
        }

        public override void Initialize()
        {
            // Clearing the counts, buffer fill and finished flag lets one instance hash several
            // messages in turn.
            lengthLow = 0;
            lengthHigh = 0;
            context.Ⴄ = 0;
            context.Ⴀ[0] = 1732584193;
            context.Ⴀ[1] = 4023233417;
            context.Ⴀ[2] = 2562383102;
            context.Ⴀ[3] = 271733878;
            context.Ⴀ[4] = 3285377520;
            context.Ⴓ = false;
        }

        protected override byte[] HashFinal()
        {
            // The flag guards against padding twice, so a second HashFinal call returns the same
            // state words without changing them.
            if (!context.Ⴓ)
            {
                Pad();
                for (int i = 0; i < 64; i++)
                {
                    context.Ⴃ[i] = 0;
                }
                lengthLow = 0;
                lengthHigh = 0;
                context.Ⴓ = true;
            }
            HashValue = new byte[20];
            for (int i = 0; i < 20; i++)
            {
                // Each state word is written out high byte first: for i = 5 it takes word 1,
                // shifted right by 8 * (3 - 1) = 16, which is that word's second-highest byte.
                HashValue[i] = (byte)(context.Ⴀ[i >> 2] >> 8 * (3 - (i & 3)));
            }
            return HashValue;
        }

        protected override void HashCore(byte[] array, int offset, int count)
        {
            if (array == null)
            {
                throw new ArgumentNullException(ArgumentGuard.Ⴄ(null, 1, 1027068418));
            }
            while (count > 0)
            {
                int chunk = ByteTableG.ႰႰ(count, 64 - context.Ⴄ, 446, 393);
                SystemHelpers.CopyBytes(array, offset, context.Ⴃ, context.Ⴄ, chunk);
                offset += chunk;
                count -= chunk;
                context.Ⴄ += chunk;
                // The count is in bits, so each chunk adds chunk * 8. For example, if lengthLow is
                // 0xFFFFFFF8 and 16 bits are added, the sum wraps to 8; since 8 is below the old
                // value, the carry goes into lengthHigh.
                uint newLow = lengthLow + (uint)(chunk * 8);
                if (newLow < lengthLow)
                {
                    lengthHigh++;
                    if (lengthHigh == 0)
                    {
                        return;
                    }
                }
                lengthLow = newLow;
                // A full 64-byte buffer is processed at once; ProcessBlock sets the fill back to
                // 0, so the next chunk starts at the front.
                if (context.Ⴄ == 64)
                {
                    ProcessBlock();
                }
            }
        }

        private void ProcessBlock()
        {
            uint temp;
            int i;
            for (i = 0; i < 16; i++)
            {
                // The 64 buffer bytes become 16 words, most significant byte first.
                context.Ⴈ[i] = (uint)(context.Ⴃ[i * 4] << 24 & 4278190080L);
                context.Ⴈ[i] |= (uint)context.Ⴃ[i * 4 + 1] << 16 & 16711680u;
                context.Ⴈ[i] |= (uint)context.Ⴃ[i * 4 + 2] << 8 & 65280u;
                context.Ⴈ[i] |= context.Ⴃ[i * 4 + 3] & 255u;
            }
            for (i = 16; i < 80; i++)
            {
                temp = context.Ⴈ[i - 3] ^ context.Ⴈ[i - 8] ^ context.Ⴈ[i - 14] ^ context.Ⴈ[i - 16];
                // Each word from 16 to 79 is the XOR of four earlier words, rotated left by one
                // bit.
                context.Ⴈ[i] = temp << 1 | temp >> 31;
            }

            uint a = context.Ⴀ[0];
            uint b = context.Ⴀ[1];
            uint c = context.Ⴀ[2];
            uint d = context.Ⴀ[3];
            uint e = context.Ⴀ[4];

            for (i = 0; i < 20; i++)
            {
                // The four 20-round stages share one step shape, a rotate-left-5 of a plus a
                // mixing function of b, c and d plus e, the schedule word and that stage's
                // constant, and they differ only in the mixing function and constant.
                temp = (a << 5 | a >> 27) + (b & c | ~b & d) + e + context.Ⴈ[i] + roundConstants[0];
                e = d;
                d = c;
                c = b << 30 | b >> 2;
                b = a;
                a = temp;
            }
            for (i = 20; i < 40; i++)
            {
                temp = (a << 5 | a >> 27) + (b ^ c ^ d) + e + context.Ⴈ[i] + roundConstants[1];
                e = d;
                d = c;
                c = b << 30 | b >> 2;
                b = a;
                a = temp;
            }
            for (i = 40; i < 60; i++)
            {
                temp = (a << 5 | a >> 27) + (b & c | b & d | c & d) + e + context.Ⴈ[i] + roundConstants[2];
                e = d;
                d = c;
                c = b << 30 | b >> 2;
                b = a;
                a = temp;
            }
            for (i = 60; i < 80; i++)
            {
                temp = (a << 5 | a >> 27) + (b ^ c ^ d) + e + context.Ⴈ[i] + roundConstants[3];
                e = d;
                d = c;
                c = b << 30 | b >> 2;
                b = a;
                a = temp;
            }

            // The round results are added into the running state, so each block builds on every
            // block before it.
            context.Ⴀ[0] += a;
            context.Ⴀ[1] += b;
            context.Ⴀ[2] += c;
            context.Ⴀ[3] += d;
            context.Ⴀ[4] += e;
            context.Ⴄ = 0;
        }

        private void Pad()
        {
            // The 0x80 marker byte and the 8-byte length must fit before byte 64, which leaves 55
            // as the last fill that fits in one block. For 60 buffered bytes, the marker goes at
            // 60, bytes 61 to 63 are zeroed, that block is processed, and a second block holds 56
            // zero bytes and the length.
            if (context.Ⴄ <= 55)
            {
                context.Ⴃ[context.Ⴄ++] = 128;
                while (context.Ⴄ < 56)
                {
                    context.Ⴃ[context.Ⴄ++] = 0;
                }
            }
            else
            {
                context.Ⴃ[context.Ⴄ++] = 128;
                while (context.Ⴄ < 64)
                {
                    context.Ⴃ[context.Ⴄ++] = 0;
                }
                ProcessBlock();
                // ProcessBlock set the fill to 0, so this loop zeroes bytes 0 to 55 of the extra
                // block.
                while (context.Ⴄ < 56)
                {
                    context.Ⴃ[context.Ⴄ++] = 0;
                }
            }
            // The 64-bit bit count goes into the last eight bytes, high word first. A 3-byte
            // message gives lengthLow = 24, so byte 63 is 24 and bytes 56 to 62 are 0.
            context.Ⴃ[56] = (byte)(lengthHigh >> 24);
            context.Ⴃ[57] = (byte)(lengthHigh >> 16);
            context.Ⴃ[58] = (byte)(lengthHigh >> 8);
            context.Ⴃ[59] = (byte)lengthHigh;
            context.Ⴃ[60] = (byte)(lengthLow >> 24);
            context.Ⴃ[61] = (byte)(lengthLow >> 16);
            context.Ⴃ[62] = (byte)(lengthLow >> 8);
            context.Ⴃ[63] = (byte)lengthLow;
            ProcessBlock();
        }

        [System.Security.SecuritySafeCritical]
        static Sha1Managed()
        {
            ControlPropertySetters.HookResourceResolve();
            // These four words are the per-stage constants ProcessBlock reads. The static
            // constructor sets them once for the type, before any instance can hash.
            roundConstants = new uint[] { 1518500249, 1859775393, 2400959708, 3395469782 };
        }
    }
}
