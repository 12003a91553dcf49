using System;
using System.IO;
using System.Windows.Forms;
using Ciphers;

namespace Ciphers
{
    /// <summary>
    /// Forwards every Stream member to the wrapped stream kept in holder.source; this adapter keeps
    /// no buffer or position of its own.
    /// </summary>
    internal sealed class StreamAdapter : Stream
    {
        //Fields
        private StreamSection.StreamHolder holder = new StreamSection.StreamHolder();

        //Constructors
        static StreamAdapter()
        {
            // Runs once per process, before any instance is built.
            Session.RegisterResourceResolver();
        }

        public StreamAdapter(Stream inner)
        {
            // A null inner stream is stored as-is; Close checks for null, but the other members
            // pass it on unchecked.
            holder.source = inner as Stream;
        }

        //Properties
        public override bool CanRead
        {
            get
            {
                return Group.Ⴅ<Stream>(holder.source, 888, 887);
            }
        }

        public override bool CanSeek
        {
            get
            {
                return TextMessage.IsSeekable<Stream>(holder.source, '\u0141', 300);
            }
        }

        public override bool CanWrite
        {
            get
            {
                return Group.Ⴅ<Stream>(holder.source, 519, 535);
            }
        }

        public override long Length
        {
            get
            {
                return NodeFactory.Ⴐ<Stream>(holder.source, '\u019D', 465);
            }
        }

        public override long Position
        {
            get
            {
                return ContentSection.Ⴍ<Stream>(holder.source, '\u010B', 370);
            }
            set
            {
                RijndaelLegacy.SeekStream<Stream>(holder.source, value, 358, '\u017F');
            }
        }

        //Methods
        public override void Flush()
        {
            ProcessHelper2.CloseStream<Stream>(holder.source, 40, 124);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return RijndaelDecryptor.ReadFromStream<Stream>(holder.source, buffer, offset, count, '\u0148', 322);
        }

        public override long Seek(long position, SeekOrigin origin)
        {
            return NodeBase.SeekStream<Stream>(holder.source, position, origin, '\u00C4', '\u00F3');
        }

        public override void SetLength(long length)
        {
            ControlHelper2.ႨႠ<Stream>(holder.source, length, 725, 660);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            ControlHelper2.Ⴐ<Stream>(holder.source, buffer, offset, count, 884, 847);
        }

        public override void Close()
        {
            // Base cleanup runs first, then the inner stream is closed, so closing the adapter
            // also closes the stream it wraps.
            base.Close();
            // This guard lets an adapter built around null be closed without touching the inner
            // stream.
            if (holder.source != null)
            {
                ProcessHelper2.CloseStream<Stream>(holder.source, 128, 211);
            }
        }

        /// <summary>
        /// The tab index is only assigned when second XOR first equals 120; any other key pair does
        /// nothing.
        /// </summary>
        internal static void SetTabIndex<T>(T tabPage, int tabIndex, char first, char second) where T : TabPage
        {
            if (((second ^ first) - 120) == 0)
            {
                tabPage.TabIndex = tabIndex;
            }
        }

        /// <summary>
        /// Combines the two delegates only when key1 XOR key2 equals 85; otherwise it returns null,
        /// not either input.
        /// </summary>
        internal static Delegate CombineDelegates<T, U>(T first, U second, char key1, char key2) where T : Delegate where U : Delegate
        {
            if (((key1 ^ key2) - 85) == 0)
            {
                return Delegate.Combine(first, second);
            }
            return null;
        }

        /// <summary>
        /// Fields are set and read elsewhere; this type only holds them.
        /// </summary>
        internal sealed class StreamState
        {
            internal int Offset;
            internal int Count;
            internal string Tag;
            internal bool IsClosed;
        }
    }

    /// <summary>
    /// Same forwarding as StreamAdapter, but the constructor accepts the inner stream through
    /// IDisposable.
    /// </summary>
    internal sealed class DisposableStreamAdapter : Stream
    {
        //Fields
        private StreamSection.StreamHolder holder = new StreamSection.StreamHolder();

        //Constructors
        static DisposableStreamAdapter()
        {
            Session.RegisterResourceResolver();
        }

        public DisposableStreamAdapter(Stream inner)
        {
            IDisposable disposable = inner;
            // The cast back to Stream yields null if the value is not a Stream; Close tolerates
            // that, and the other members forward it unchecked.
            holder.source = (object)disposable as Stream;
        }

        //Properties
        public override bool CanRead
        {
            get
            {
                return Group.Ⴅ<Stream>(holder.source, 533, 538);
            }
        }

        public override bool CanSeek
        {
            get
            {
                return TextMessage.IsSeekable<Stream>(holder.source, '\u0322', 847);
            }
        }

        public override bool CanWrite
        {
            get
            {
                return Group.Ⴅ<Stream>(holder.source, 850, 834);
            }
        }

        public override long Length
        {
            get
            {
                return NodeFactory.Ⴐ<Stream>(holder.source, '\u0380', 972);
            }
        }

        public override long Position
        {
            get
            {
                return ContentSection.Ⴍ<Stream>(holder.source, '\u00D6', 175);
            }
            set
            {
                RijndaelLegacy.SeekStream<Stream>(holder.source, value, 4, '\u001D');
            }
        }

        //Methods
        public override void Flush()
        {
            ProcessHelper2.CloseStream<Stream>(holder.source, 820, 864);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return RijndaelDecryptor.ReadFromStream<Stream>(holder.source, buffer, offset, count, '\u01B3', 441);
        }

        public override long Seek(long position, SeekOrigin origin)
        {
            return NodeBase.SeekStream<Stream>(holder.source, position, origin, '\u01CD', '\u01FA');
        }

        public override void SetLength(long length)
        {
            ControlHelper2.ႨႠ<Stream>(holder.source, length, 191, 254);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            ControlHelper2.Ⴐ<Stream>(holder.source, buffer, offset, count, 499, 456);
        }

        public override void Close()
        {
            // Closing this adapter also closes the wrapped stream, after base cleanup.
            base.Close();
            if (holder.source != null)
            {
                ProcessHelper2.CloseStream<Stream>(holder.source, 828, 879);
            }
        }

        /// <summary>
        /// Looks the type up only when key XOR check equals 34; otherwise it returns null without
        /// calling Type.GetType. A null return can therefore mean either a key mismatch or an
        /// unknown type name.
        /// </summary>
        internal static Type ResolveType<T>(T typeName, char key, int check) where T : class
        {
            if (((key ^ check) - 34) == 0)
            {
                return Type.GetType((string)(object)typeName);
            }
            return null;
        }

        /// <summary>
        /// MultiSelect is set only when second XOR first equals 100.
        /// </summary>
        internal static void SetMultiSelect<T>(T grid, bool multiSelect, char first, short second) where T : DataGridView
        {
            if (((second ^ first) - 100) == 0)
            {
                grid.MultiSelect = multiSelect;
            }
        }
    }
}
