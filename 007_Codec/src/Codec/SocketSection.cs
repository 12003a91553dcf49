/*
 * Builds a key object from two length-prefixed byte arrays read from a BinaryBuffer that the
 * caller has already positioned. The first array goes to Secondary and the second to Primary, and
 * then Initialize runs. The static helpers set a socket option, read all lines of a file or return
 * a TabControl's selected page. Each acts only when key XOR selector equals its fixed value and
 * otherwise does nothing or returns null.
 */
namespace Codec {
    using System;
    using System.IO;
    using System.Net.Sockets;
    using System.Security;
    using System.Windows.Forms;

    internal sealed class SocketSection : ExtendedHandler {
        /// <summary>
        /// The reader is shared with the caller. Both reads advance its position, so the caller's
        /// buffer is left just past the two arrays, including after a partial failure.
        /// </summary>
        public SocketSection(BinaryBuffer reader, string identifier) {
            try {
                // The order of the reads is fixed: the first array is stored in Secondary and the
                // second in Primary.
                this.Secondary = new BigNumber(1, reader.ReadByteArray());
                this.Primary = new BigNumber(1, reader.ReadByteArray());
            } catch (Exception) {
                throw new WrappedException(280, ErrorMessages.Get('±', 13, 2043366606, 1));
            }
            this.Initialize(identifier);
        }

        [SecuritySafeCritical]
        internal static void SetOption<TSocket>(TSocket socket, SocketOptionLevel level, SocketOptionName name, int value, int key, char selector) where TSocket : Socket {
            if ((key ^ selector) == 93) {
                socket.SetSocketOption(level, name, value);
            }
        }

        [SecuritySafeCritical]
        internal static string[] ReadLines<TPath>(TPath path, char key, short selector) where TPath : class {
            if ((key ^ selector) == 39) {
                // The path is cast to string at run time, so a non-string TPath throws. The whole
                // file is read into memory at once.
                return File.ReadAllLines((string) (object) path);
            }
            return null;
        }

        [SecuritySafeCritical]
        internal static TabPage GetSelectedTab<TTabs>(TTabs tabs, int key, short selector) where TTabs : TabControl {
            if ((key ^ selector) == 95) {
                return tabs.SelectedTab;
            }
            return null;
        }

        [SecuritySafeCritical]
        static SocketSection() {
            ResourceDecoder.RegisterResourceResolver();
        }
    }
}
