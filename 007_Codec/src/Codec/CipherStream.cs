/*
 * Wraps another stream and forwards each Stream member to a static helper, passing the wrapped
 * stream and two extra arguments on every call. Its reads, writes, seeks and capability checks
 * therefore report whatever those helpers return for the inner stream. Closing runs the base close
 * first and then hands the inner stream to a close helper. A static constructor runs a shared
 * initializer before the type is first used, and two generic helpers set a symmetric algorithm's
 * key size and fetch a process's main module.
 */
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;
namespace Codec
{
    internal sealed class CipherStream : Stream
    {
        /// <summary>
        /// The inner stream that every member routes through; it holds null if the constructor was
        /// given null, and within this class only Close checks for that.
        /// </summary>
        private readonly Stream baseStream;

        public CipherStream(Stream stream)
        {
            // The as-cast yields the same reference, so a null argument is stored as null rather
            // than rejected.
            baseStream = stream as Stream;
        }

        public override bool CanRead
        {
            get
            {
                return Hash384Algorithm.HasStreamAccess<Stream>(baseStream, '\u0270', 539);
            }
        }

        public override bool CanSeek
        {
            get
            {
                return Settings.IsSeekable<Stream>(baseStream, 488, 487);
            }
        }

        public override bool CanWrite
        {
            get
            {
                return Hash384Algorithm.HasStreamAccess<Stream>(baseStream, '\u02E1', 653);
            }
        }

        public override void Flush()
        {
            DataProcessorOne.WriteChunk<Stream>(baseStream, 892, 857);
        }

        public override long Length
        {
            get
            {
                return LongStreamOps.GetValue<Stream>(baseStream, 910, '\u03A9');
            }
        }

        public override long Position
        {
            get
            {
                return LongStreamOps.GetValue<Stream>(baseStream, 30, '6');
            }
            set
            {
                CodecException.SetPosition<Stream>(baseStream, value, '\u038B', '\u03AD');
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return CipherDecryptor.ReadBuffer<Stream>(baseStream, buffer, offset, count, 351, '\u0171');
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return ListViewEnabler.Seek<Stream>(baseStream, offset, origin, '\u00C9', '\u0082');
        }

        public override void SetLength(long value)
        {
            SetLengthOps.SetLength<Stream>(baseStream, value, 341, 261);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            WriteStreamOps.Write<Stream>(baseStream, buffer, offset, count, '\u01D7', '\u019F');
        }

        public override void Close()
        {
            // The base close runs first, and the inner stream is handed to the close helper
            // afterwards; the null check keeps that helper from ever receiving a null stream.
            base.Close();
            if (baseStream != null)
            {
                CloseStreamOps.Close<Stream>(baseStream, 692, 765);
            }
        }

        static CipherStream()
        {
            StaticInitializer.Initialize();
        }

        internal static void ConfigureKeySize<T0>(T0 algorithm, int keySize, int key1, char key2) where T0 : SymmetricAlgorithm
        {
            // SymmetricAlgorithm throws CryptographicException when the size is not one of the
            // algorithm's legal key sizes, so callers must pass a supported value.
            algorithm.KeySize = keySize;
        }

        internal static ProcessModule GetMainModule<T0>(T0 process, short key1, int key2) where T0 : Process
        {
            return process.MainModule;
        }
    }
}
