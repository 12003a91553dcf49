/*
 * Gives BaseWriter a MemoryStream over a caller's byte array, or a slice of it, instead of a file.
 */
using Ciphers;

using System.IO;

namespace Ciphers
{
    internal sealed class EmbeddedStream : BaseWriter
    {
        internal EmbeddedStream(byte[] buffer) : base((new MemoryStream(buffer)))
        {
        }

        /// <summary>
        /// The stream covers only count bytes from index, and cannot grow past that slice.
        /// </summary>
        internal EmbeddedStream(byte[] buffer, int index, int count) : base((new MemoryStream(buffer, index, count)))
        {
        }

        static EmbeddedStream()
        {
            Session.RegisterResourceResolver();
        }
    }
}
