/*
 * Wraps another stream and forwards each Stream member, together with the wrapped stream and two
 * extra arguments, to the same static helpers the cipher wrapper calls, so its behaviour follows
 * entirely from those helpers. Close runs the base close before passing a non-null inner stream on
 * to be closed. A static constructor runs the shared initializer, and a generic helper parses an
 * integer from a value typed as a reference type.
 */
using System.IO;
namespace Codec
{
    internal sealed class PassThroughStream : Stream
    {
        private Stream baseStream;

        public PassThroughStream(Stream stream)
        {
            baseStream = stream;
        }

        public override bool CanRead
        {
            get
            {
                return Hash384Algorithm.HasStreamAccess<Stream>(baseStream, '\u035E', 821);
            }
        }

        public override bool CanSeek
        {
            get
            {
                return Settings.IsSeekable<Stream>(baseStream, 841, 838);
            }
        }

        public override bool CanWrite
        {
            get
            {
                return Hash384Algorithm.HasStreamAccess<Stream>(baseStream, '\u00D9', 181);
            }
        }

        public override void Flush()
        {
            DataProcessorOne.WriteChunk<Stream>(baseStream, 831, 794);
        }

        public override long Length
        {
            get
            {
                return LongStreamOps.GetValue<Stream>(baseStream, 179, '\u0094');
            }
        }

        public override long Position
        {
            get
            {
                return LongStreamOps.GetValue<Stream>(baseStream, 154, '\u00B2');
            }
            set
            {
                CodecException.SetPosition<Stream>(baseStream, value, '\u0391', '\u03B7');
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return CipherDecryptor.ReadBuffer<Stream>(baseStream, buffer, offset, count, 707, '\u02ED');
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return ListViewEnabler.Seek<Stream>(baseStream, offset, origin, '\u03AD', '\u03E6');
        }

        public override void SetLength(long value)
        {
            SetLengthOps.SetLength<Stream>(baseStream, value, 1022, 942);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            WriteStreamOps.Write<Stream>(baseStream, buffer, offset, count, '\u032C', '\u0364');
        }

        public override void Close()
        {
            // The order matches the cipher wrapper: the base close runs first, then the inner
            // stream is closed only when one was supplied.
            base.Close();
            if (baseStream != null)
            {
                CloseStreamOps.Close<Stream>(baseStream, 78, 7);
            }
        }

        static PassThroughStream()
        {
            StaticInitializer.Initialize();
        }

        internal static bool TryParseInt<T0>(T0 value, ref int result, char key1, int key2) where T0 : class
        {
            // The double cast through object succeeds only when the value is a string; any other
            // type throws InvalidCastException. A null value reaches TryParse as null, which
            // returns false. For example, "42" yields true with result 42, while "4x" yields false
            // and resets result to 0.
            return int.TryParse((string)(object)value, out result);
        }
    }
}
