/*
 * Wraps another Stream and forwards each overridden read, write, seek, length, position and flush
 * member to it unchanged, so the wrapper reports and behaves as the inner stream does, and closing
 * the wrapper also closes the inner one. Alongside it sit small generic accessors that each return
 * or set one property of a framework object without reading their key and salt arguments, plus a
 * holder type for a StringBuilder.
 */
using System;
using System.IO;

namespace Codec
{
    internal sealed class WrappedStream : Stream
    {
        static WrappedStream()
        {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }

        /// <summary>
        /// Set only by the constructor; a null stream is accepted there, after which forwarded
        /// members throw while Close skips it.
        /// </summary>
        private Stream inner;
        public WrappedStream(Stream e) { inner = e; }

        public override bool CanRead
        {
            get
            {
                return inner.CanRead;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return inner.CanSeek;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return inner.CanWrite;
            }
        }

        public override void Flush()
        {
            inner.Flush();
        }

        public override long Length
        {
            get
            {
                return inner.Length;
            }
        }

        public override long Position
        {
            get
            {
                return inner.Position;
            }
            set
            {
                inner.Position = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return inner.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return inner.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            inner.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            inner.Write(buffer, offset, count);
        }

        public override void Close()
        {
            // Stream.Close runs the base dispose logic first, then the inner stream is closed, and
            // the null check keeps Close from throwing when no inner stream was given.
            base.Close();
            if (inner != null)
                inner.Close();
        }

        /// <summary>
        /// The key and salt arguments are not read here or in the accessors below; only the wrapped
        /// property or call result matters.
        /// </summary>
        internal static int GetCaptureLength<T0>(T0 capture, int key, int salt) where T0 : System.Text.RegularExpressions.Capture
        {
            return capture.Length;
        }

        internal static string GetEncodingWebName<T0>(T0 encoding, short key, char salt) where T0 : System.Text.Encoding
        {
            return encoding.WebName;
        }

        internal static bool CheckFileExists<T0>(T0 info, short key, int salt) where T0 : System.IO.FileSystemInfo
        {
            return info.Exists;
        }

        internal static int GetCalendarWeekOfYear<T0>(T0 calendar, DateTime time, System.Globalization.CalendarWeekRule rule, DayOfWeek firstDayOfWeek, short key, int salt) where T0 : System.Globalization.Calendar
        {
            return calendar.GetWeekOfYear(time, rule, firstDayOfWeek);
        }

        internal static int GetCertificateVersion<T0>(T0 certificate, short key, char salt) where T0 : System.Security.Cryptography.X509Certificates.X509Certificate2
        {
            return certificate.Version;
        }

        /// <summary>
        /// The name is cast through object to string, so a T0 that is not a string throws
        /// InvalidCastException at run time.
        /// </summary>
        internal static void SetColumnName<T0, T1>(T1 column, T0 name, short key, char salt) where T0 : class where T1 : System.Windows.Forms.DataGridViewColumn
        {
            column.Name = (string)(object)name;
        }

        internal sealed class TextHolder
        {
            /// <summary>
            /// The constructor leaves Builder null, so callers must assign it before use.
            /// </summary>
            internal System.Text.StringBuilder Builder;
            internal TextHolder() { }
        }
    }
}
