/*
 * Helpers for HashProcessor: GetHash uses two of them to rewrite digest bytes in the buffer, and
 * PrepareSource uses the third to measure the input length for progress.
 */
namespace App.Networking
{
    internal sealed class HashUtilities
    {
        public static void WriteBytes(byte[] data, int length, ByteBuffer target)
        {
            target.w(ByteUtil.DecodeLatin1(ByteUtil.EncodeRangeByFormat(8, data, 0, length, true)));
        }

        public static void WriteHex(string hex, ByteBuffer target)
        {
            // Input of odd length is skipped and the target is left unchanged, so GetHash then
            // returns an empty result.
            if (hex.Length % 2 != 0)
            {
                return;
            }
            target.c(ByteUtil.DecodeByFormat(8, ByteUtil.EncodeLatin1(hex)));
        }

        public static long ParseLength(string path)
        {
            // The length comes from a FileTarget built on the path; its failures reach
            // PrepareSource, which then uses -1.
            FileTarget file = new FileTarget(path);
            return file.GetLength();
        }

        internal sealed class PendingBlock
        {
            internal byte[] Data;
            internal int Length;
            internal long Position;
        }

        internal sealed class ChunkHeader
        {
            internal int Count;
            internal byte[] Data;
            internal DataBuffer Payload;
        }
    }
}
