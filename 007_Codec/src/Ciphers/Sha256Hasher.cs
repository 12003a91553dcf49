/*
 * Computes a SHA-256 digest as a HashAlgorithm. HashCore copies input bytes into a 64-byte buffer
 * and keeps a running bit count. ProcessBlock runs the compression rounds over each full block and
 * folds the result into the eight-word HashState. HashFinal pads the last block with the bit
 * length and writes the state out as 32 big-endian bytes. Initialize loads the starting state and
 * resets the counters, and Duplicate copies every field so that a partly fed hash can be forked.
 */
using System;
using System.Security.Cryptography;

namespace Ciphers;

internal class Sha256Hasher : HashAlgorithm
{
    public static uint[] RoundConstants;
    protected uint[] HashState;
    /// <summary>
    /// Number of bytes in buffer still waiting for a full block; HashCore processes the block at
    /// 64, so between calls this stays in the range 0 to 63.
    /// </summary>
    private int bufferLength;
    private byte[] buffer;
    /// <summary>
    /// Set by HashCore when the bit count carries out of Ⴓ; from then on no more input is buffered
    /// or counted.
    /// </summary>
    private bool overflow;
    private PropertyLookup.BitCounter bitCount;

    public Sha256Hasher()
    {
        HashState = new uint[8];
        bufferLength = 0;
        buffer = new byte[64];
        bitCount.Ⴓ = 0U;
        bitCount.Ⴅ = 0U;
        bitCount.Ⴀ = false;
        overflow = false;
        HashSizeValue = 256;
        try
        {
            GeneralHelpers.InitializeHash<HashAlgorithm>(this, 'U', 56);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Copies element by element into e's own arrays, so afterwards the two hashers share no
    /// arrays.
    /// </summary>
    protected void CopyStateTo(Sha256Hasher e)
    {
        for (var p = 0; p < HashState.Length; p++) {
            e.HashState[p] = HashState[p];
        }

        e.bufferLength = bufferLength;
        for (var p = 0; p < buffer.Length; p++) {
            e.buffer[p] = buffer[p];
        }

        e.bitCount.Ⴓ = bitCount.Ⴓ;
        e.bitCount.Ⴅ = bitCount.Ⴅ;
        e.bitCount.Ⴀ = bitCount.Ⴀ;
        e.overflow = overflow;
    }

    /// <summary>
    /// Builds a plain Sha256Hasher, so fields added by a derived type are not carried into the
    /// copy.
    /// </summary>
    public virtual object Duplicate()
    {
        var e = new Sha256Hasher();
        CopyStateTo(e);
        return e as Sha256Hasher;
    }

    public override void Initialize()
    {
        bitCount.Ⴅ = 0U;
        bitCount.Ⴓ = 0U;
        bufferLength = 0;
        HashState[0] = 1779033703U;
        HashState[1] = 3144134277U;
        HashState[2] = 1013904242U;
        HashState[3] = 2773480762U;
        HashState[4] = 1359893119U;
        HashState[5] = 2600822924U;
        HashState[6] = 528734635U;
        HashState[7] = 1541459225U;
        bitCount.Ⴀ = false;
        overflow = false;
    }

    /// <summary>
    /// Callers pass shifts from 2 to 25; C# masks shift counts to five bits.
    /// </summary>
    private uint RotateRight(uint e, int p)
    {
        return e >> p | e << 32 - p;
    }

    protected override byte[] HashFinal()
    {
        // Ⴀ stops the message from being padded twice: after the first HashFinal the buffer and
        // counts are cleared and Ⴀ is set, so a repeat call only re-reads HashState.
        if (!bitCount.Ⴀ) {
            PadMessage();
            for (var e = 0; e < buffer.Length; e++) {
                buffer[e] = 0;
            }

            bitCount.Ⴅ = 0U;
            bitCount.Ⴓ = 0U;
            bitCount.Ⴀ = true;
        }

        HashValue = new byte[HashSizeValue / 8];
        for (var e = 0; e < HashValue.Length; e++) {
            // Takes word e>>2 and shifts it right by 24, 16, 8 or 0 for e mod 4 = 0 to 3, which
            // gives big-endian bytes; for example, e=5 takes HashState[1] >> 16.
            HashValue[e] = (byte) (HashState[e >> 2] >> (((3 - e) & 3) << 3));
        }

        object p = HashValue;
        return (byte[]) p;
    }

    protected override void HashCore(byte[] e, int p, int a)
    {
        if (e == null)
            throw new ArgumentNullException();

        // Each byte adds 8 to Ⴅ; when Ⴅ wraps to zero the carry goes into Ⴓ, and if Ⴓ also wraps,
        // overflow ends the loop.
        while (a > 0 && !overflow) {
            a -= 1;
            buffer[bufferLength++] = e[p++];
            bitCount.Ⴅ += 8U;
            if (bitCount.Ⴅ == 0U) {
                bitCount.Ⴓ += 1U;
                if (bitCount.Ⴓ == 0U)
                    overflow = true;
            }

            // Processing at exactly 64 bytes means buffer never overruns and PadMessage always
            // starts with fewer than 64 bytes.
            if (bufferLength == 64)
                ProcessBlock();
        }
    }

    private void ProcessBlock()
    {
        var e = new uint[64];
        // Loads 16 big-endian words; for example, bytes 01 02 03 04 become 0x01020304.
        for (var p = 0; p < 16; p++) {
            e[p] = (uint) buffer[p * 4] << 24 & 4278190080U;
            e[p] |= (uint) buffer[p * 4 + 1] << 16 & 16711680U;
            e[p] |= (uint) buffer[p * 4 + 2] << 8 & 65280U;
            e[p] |= buffer[p * 4 + 3] & 255U;
        }

        // Builds the message schedule: each later word mixes four earlier ones, and the additions
        // wrap mod 2^32.
        for (var p = 16; p < 64; p++) {
            uint num1 = RotateRight(e[p - 15], 7) ^ RotateRight(e[p - 15], 18) ^ e[p - 15] >> 3;
            uint num2 = RotateRight(e[p - 2], 17) ^ RotateRight(e[p - 2], 19) ^ e[p - 2] >> 10;
            e[p] = e[p - 16] + num1 + e[p - 7] + num2;
        }

        uint a = HashState[0];
        uint b = HashState[1];
        uint c = HashState[2];
        uint d = HashState[3];
        uint f = HashState[4];
        uint g = HashState[5];
        uint h = HashState[6];
        uint k = HashState[7];

        // Each round shifts the eight working variables down one slot and feeds the new values
        // into a and f.
        for (var p = 0; p < 64; p++) {
            uint sum0 = RotateRight(a, 2) ^ RotateRight(a, 13) ^ RotateRight(a, 22);
            uint majority = a & b ^ a & c ^ b & c;
            uint temp2 = sum0 + majority;
            uint sum1 = RotateRight(f, 6) ^ RotateRight(f, 11) ^ RotateRight(f, 25);
            uint choice = f & g ^ ~f & h;
            uint temp1 = k + sum1 + choice + RoundConstants[p] + e[p];
            k = h;
            h = g;
            g = f;
            f = d + temp1;
            d = c;
            c = b;
            b = a;
            a = temp1 + temp2;
        }

        // Adds the round output into the chaining state and empties the buffer for the next block.
        HashState[0] += a;
        HashState[1] += b;
        HashState[2] += c;
        HashState[3] += d;
        HashState[4] += f;
        HashState[5] += g;
        HashState[6] += h;
        HashState[7] += k;
        bufferLength = 0;
    }

    private void PadMessage()
    {
        // With up to 55 bytes there is room for the 0x80 marker and the 8-byte length in this
        // block; for example, 55 bytes put the marker at index 55 and the length at 56.
        var flag = bufferLength <= 55;
        if (flag) {
            buffer[bufferLength++] = 128;
            while (bufferLength < 56) {
                buffer[bufferLength++] = 0;
            }
        }
        else {
            // With 56 to 63 bytes the length no longer fits, so this block is filled with zeros
            // and processed, and a new block of zeros then carries the length.
            buffer[bufferLength++] = 128;
            while (bufferLength < 64) {
                buffer[bufferLength++] = 0;
            }

            ProcessBlock();
            while (bufferLength < 56) {
                buffer[bufferLength++] = 0;
            }
        }

        // Writes the bit count big-endian, with Ⴓ in bytes 56 to 59 and Ⴅ in bytes 60 to 63.
        buffer[56] = (byte) (bitCount.Ⴓ >> 24);
        buffer[57] = (byte) (bitCount.Ⴓ >> 16);
        buffer[58] = (byte) (bitCount.Ⴓ >> 8);
        buffer[59] = (byte) bitCount.Ⴓ;
        buffer[60] = (byte) (bitCount.Ⴅ >> 24);
        buffer[61] = (byte) (bitCount.Ⴅ >> 16);
        buffer[62] = (byte) (bitCount.Ⴅ >> 8);
        buffer[63] = (byte) bitCount.Ⴅ;
        ProcessBlock();
    }

    static Sha256Hasher()
    {
        Session.RegisterResourceResolver();
        // Holds one constant per round, which ProcessBlock reads as RoundConstants[p].
        RoundConstants = new[]
        {
            1116352408U, 1899447441U, 3049323471U, 3921009573U, 961987163U, 1508970993U, 2453635748U, 2870763221U,
            3624381080U, 310598401U, 607225278U, 1426881987U, 1925078388U, 2162078206U, 2614888103U, 3248222580U,
            3835390401U, 4022224774U, 264347078U, 604807628U, 770255983U, 1249150122U, 1555081692U, 1996064986U,
            2554220882U, 2821834349U, 2952996808U, 3210313671U, 3336571891U, 3584528711U, 113926993U, 338241895U,
            666307205U, 773529912U, 1294757372U, 1396182291U, 1695183700U, 1986661051U, 2177026350U, 2456956037U,
            2730485921U, 2820302411U, 3259730800U, 3345764771U, 3516065817U, 3600352804U, 4094571909U, 275423344U,
            430227734U, 506948616U, 659060556U, 883997877U, 958139571U, 1322822218U, 1537002063U, 1747873779U,
            1955562222U, 2024104815U, 2227730452U, 2361852424U, 2428436474U, 2756734187U, 3204031479U, 3329325298U
        };
    }
}
