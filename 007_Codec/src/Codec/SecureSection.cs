/*
 * Reads a public key from ASN.1 data through Message. It enters the outer sequence, skips an
 * optional algorithm identifier, and unwraps an optional bit string that holds an inner sequence.
 * It then reads two integers into Primary and Secondary before calling Initialize. The static
 * helpers each make a single framework call (a TextBox password character, a Marshal copy, a
 * socket's remote end point or a date offset) only when key XOR selector equals a fixed value.
 * Otherwise they do nothing or return null or a default value.
 */
namespace Codec {
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Windows.Forms;

    internal sealed class SecureSection : ExtendedHandler {
        public SecureSection(byte[] data, string identifier) {
            Message reader = new Message(data);
            byte[] element;
            try {
                reader.EnterSequence();
                // Unlike GridViewSection, no version integer is read here. The first element is
                // either the algorithm identifier or the first key integer.
                element = reader.ReadElement();
            } catch (Exception) {
                throw new WrappedException(280, ErrorMessages.Get('y', 6, 2043366604, 3));
            }
            if ((reader.LastTag() & 16) == 16) {
                Message algorithm = new Message(element);
                algorithm.ReadObjectIdentifier();
                algorithm.ReadNull();
                element = reader.ReadElement();
            }
            // A BIT STRING (tag 3) begins with a byte that counts unused bits. SubArray drops that
            // byte so that the rest can be parsed as the inner sequence. Tags such as 3 also pass
            // later mask tests, which is why this unwrap must come before the integer check.
            if ((reader.LastTag() & 3) == 3) {
                reader = new Message(ByteEncoder.SubArray(element, 1, element.Length - 1));
                reader.EnterSequence();
                element = reader.ReadElement();
            }
            // The next element must carry the integer bit, or the data is rejected before any
            // field is set.
            if ((reader.LastTag() & 2) != 2) {
                throw new WrappedException(280, StringHelper.Decode(695702900, 5, 'A', 3));
            }
            try {
                // The first integer becomes Primary and the next becomes Secondary. The values are
                // kept in the order they appear.
                this.Primary = new BigNumber(1, element);
                this.Secondary = new BigNumber(1, reader.ReadElement());
            } catch (Exception) {
                throw new WrappedException(280, ErrorMessages.Get('b', 0, 2043366606, 1));
            }
            this.Initialize(identifier);
        }

        [SecuritySafeCritical]
        internal static void ApplyPasswordChar<TTextBox>(TTextBox textBox, char passwordChar, short key, short selector) where TTextBox : TextBox {
            if ((key ^ selector) == 99) {
                textBox.PasswordChar = passwordChar;
            }
        }

        [SecuritySafeCritical]
        internal static void CopyBytes(IntPtr source, byte[] destination, int startIndex, int length, short key, short selector) {
            if ((key ^ selector) == 99) {
                // Copies length bytes from unmanaged memory into destination starting at
                // startIndex. If the check fails, destination is untouched.
                Marshal.Copy(source, destination, startIndex, length);
            }
        }

        [SecuritySafeCritical]
        internal static EndPoint GetRemoteEndPoint<TSocket>(TSocket socket, int key, short selector) where TSocket : Socket {
            // A result other than 54 returns null instead of the end point, so callers cannot tell
            // a failed check from a null end point.
            if ((key ^ selector) == 54) {
                return socket.RemoteEndPoint;
            }
            return null;
        }

        [SecuritySafeCritical]
        internal static DateTime OffsetDate(ref DateTime date, double days, short key, short selector) {
            // AddDays returns a new value, so date is not modified despite being passed by ref. A
            // failed check returns default(DateTime), not the input.
            if ((selector ^ key) == 39) {
                return date.AddDays(days);
            }
            return default(DateTime);
        }

        [SecuritySafeCritical]
        static SecureSection() {
            ResourceDecoder.RegisterResourceResolver();
        }
    }
}
