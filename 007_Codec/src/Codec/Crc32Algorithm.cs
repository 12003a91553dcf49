/*
 * Computes a CRC-32 checksum over bytes passed to ProcessByte or Write, readable as a number
 * through GetLength or as four bytes through ReadAll; both update paths index one shared 256-entry
 * table.
 */
namespace Codec {
using System;
internal sealed  class   Crc32Algorithm  : IBufferStream {
    internal static UInt32 FinalXorMask;
    private static UInt32[] CrcTable;

    private static void BuildTable() {
        for (int i = 0; i < 256; i++) {
            UInt32 num2 = (UInt32) i;
            for (int j = 0; j < 8; j++) {
                // Entry i is byte value i run through eight right shifts, XORing in the reflected
                // polynomial whenever the bit about to be dropped is 1.
                if ((num2 & 1) == 1) {
                    num2 = (num2 >> 1) ^ 0xedb88320;
                }
                else {
                    num2 = num2 >> 1;
                }
            }
            CrcTable[i] = num2;
        }
    }

    [System.Security.SecuritySafeCritical]
    static Crc32Algorithm() {
        FinalXorMask = 0xffffffff;
        CrcTable = new UInt32[256];
        BuildTable();
    }


    private UInt32 crc = 0u;

    public Crc32Algorithm() {
        BuildTable();
    }

    public Int64 GetLength() {
        return this.crc;
    }

    public void ProcessByte(int buf)  {
        // crc is stored finalized, so each update undoes the final XOR first and reapplies it
        // after; a stored 0 thus starts from 0xffffffff, and calls can be chained.
        this.crc ^= FinalXorMask;
        this.crc = CrcTable[((int) ((ulong) this.crc ^ ((ulong) buf)) & 0xff)] ^ (this.crc >> 8);
        this.crc ^= FinalXorMask;
    }

    public void Write(byte[] buffer, int offset, int count) {
        this.crc ^= FinalXorMask;
        while (--count >= 0) {
            this.crc = CrcTable[((int) this.crc ^ buffer[offset++]) & 0xff] ^ ((this.crc >> 8) & 0xffffff);
        }
        this.crc ^= FinalXorMask;
    }

    public byte[] ReadAll() {
        long num2 = this.GetLength();
        byte[] buffer = new byte[4];
        for (int num = 0; num < 4; num++) {
            // Big-endian: buffer[0] holds bits 24-31 and buffer[3] holds bits 0-7.
            buffer[num] = (byte) ((num2 >> (0x18 - (num * 8))) & 0xffL);
        }
        return buffer;
    }
}
}
